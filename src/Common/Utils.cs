using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Net;

namespace NordeTo.Droid.Common
{
    /// <summary>The network state and the names of the clip cache.</summary>
    public static class Utils
    {
        public static bool IsNetworkAvailable(Context context)
        {
            var connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var activeNetwork = connectivityManager.ActiveNetworkInfo;
            return activeNetwork != null && activeNetwork.IsConnected;
        }

        /// <summary>The folder where FileDownloader keeps the downloaded files.</summary>
        public static string GetCacheDirectory(Context context)
        {
            return Path.Combine(context.CacheDir.AbsolutePath, "downloads");
        }

        /// <summary>A URL's file name in the cache: the hex MD5 of the URL.</summary>
        public static string GetUniqueName(string url)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url)));
        }
    }
}
