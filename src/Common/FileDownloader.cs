using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;

namespace NordeTo.Droid.Common
{
    /// <summary>Fetches files into the cache folder, one file a URL.</summary>
    public static class FileDownloader
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>Returns the local path of the URL's file. With useCache a file already in the cache is used as it is; else the file is fetched and stored.</summary>
        public static async Task<string> Download(string url, bool useCache)
        {
            string dirPath = Utils.GetCacheDirectory(Application.Context);
            string path = Path.Combine(dirPath, Utils.GetUniqueName(url));

            if (!useCache || !File.Exists(path))
            {
                var data = await Client.GetByteArrayAsync(url);
                Directory.CreateDirectory(dirPath);
                File.WriteAllBytes(path, data);
            }

            return path;
        }
    }
}
