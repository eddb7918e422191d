/*
 * Wraps the voice board's HTTP API. Most calls turn a relative path into a GET or POST on one
 * shared HttpClient, and Get deserializes the JSON body into the model types. The category list is
 * kept in a static field that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NordeTo.Droid.Common;
using NordeTo.Droid.DataModel;

namespace NordeTo.Droid.Services
{
    /// <summary>The voice board's web API. Its base address is the API's own, or NORDETO_API_URL when that is set.</summary>
    public class NordeToService : INordeToService
    {
        /// <summary>
        /// Paths are resolved against BaseAddress, so it must end in a slash. With the default,
        /// "Categories" gives .../v1/Public/Categories, while a NORDETO_API_URL without the
        /// trailing slash would lose its last segment.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("NORDETO_API_URL") ?? "http://api.voice-board.example/v1/Public/")
        };

        private static IEnumerable<VoiceDataCategory> _categories;

        public async Task<IEnumerable<VoiceDataCategory>> GetCategoriesAsync(bool forceRefresh)
        {
            // The list is fetched only on the first call or when forceRefresh is set; later calls
            // return the stored list.
            if (forceRefresh || _categories == null)
            {
                _categories = await Get<List<VoiceDataCategory>>("Categories");
            }
            return _categories;
        }

        public Task<VoiceDataCategory> GetCategory(Guid categoryId)
        {
            return Get<VoiceDataCategory>("Categories/" + categoryId);
        }

        public Task<IEnumerable<VoiceDataItem>> GetItems()
        {
            return Get<IEnumerable<VoiceDataItem>>("Items");
        }

        public async Task SaveCount(Guid itemId)
        {
            // The POST has no body, and EnsureSuccessStatusCode throws HttpRequestException on any
            // status outside 2xx.
            var response = await Client.PostAsync("Items/" + itemId + "/Count", null);
            response.EnsureSuccessStatusCode();
        }

        public Task<VoiceDataGroup> GetGroupAsync(Guid groupId)
        {
            return Get<VoiceDataGroup>("Groups/Details/" + groupId);
        }

        /// <summary>Fetches the item's social image anew into the cache folder and returns its path.</summary>
        public Task<string> GetSocialImage(Guid itemId)
        {
            // Passing false for useCache makes FileDownloader fetch again on every call and
            // overwrite the file named by the MD5 of this absolute URL.
            return FileDownloader.Download(new Uri(Client.BaseAddress, "Items/" + itemId + "/SocialImage").ToString(), false);
        }

        private static async Task<T> Get<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(await Client.GetStringAsync(path));
        }
    }
}
