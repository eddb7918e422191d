/*
 * Calls NordeToService directly against the running API server. The category list is shared across
 * service instances unless a refresh is forced, and GetItems lists every item.
 */
using System.Linq;
using System.Threading.Tasks;
using NordeTo.Droid.Services;
using Xunit;

namespace NordeTo.Droid.Tests;

/// <summary>NordeToService against the API stand-in; the activity tests take its other calls.</summary>
public class NordeToServiceTests : AppTest
{
    [Fact]
    public async Task TheCategoriesAreKeptUnlessARefreshIsForcedAndAllItemsAreListed()
    {
        var kept = await new NordeToService().GetCategoriesAsync(false);

        // Same instance from two separate service objects, so the kept list outlives one object;
        // passing true builds a new list.
        Assert.Same(kept, await new NordeToService().GetCategoriesAsync(false));
        Assert.NotSame(kept, await new NordeToService().GetCategoriesAsync(true));
        Assert.Equal(new[] { "Film", "Proverbi" }, kept.Select(c => c.Name));
        // The server holds six items in all.
        Assert.Equal(6, (await new NordeToService().GetItems()).Count());
    }
}
