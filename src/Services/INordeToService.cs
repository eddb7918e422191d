/*
 * Async contract for loading voice categories, a single category, items and a group by id, and for
 * saving a count for an item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NordeTo.Droid.DataModel;

namespace NordeTo.Droid.Services
{
    public interface INordeToService
    {
        Task<IEnumerable<VoiceDataCategory>> GetCategoriesAsync(bool forceRefresh);

        Task<VoiceDataCategory> GetCategory(Guid categoryId);

        Task<IEnumerable<VoiceDataItem>> GetItems();

	    Task SaveCount(Guid itemId);

        Task<VoiceDataGroup> GetGroupAsync(Guid groupId);
    }
}
