using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NordeTo.Droid.Services;
using Xunit;

namespace NordeTo.Droid.Tests;

/// <summary>NordeToService against the API stand-in.</summary>
public class NordeToServiceTests : AppTest
{
    [Fact]
    public async Task EachCallAnswersWithTheApisDataAndTheCategoriesAreKeptUnlessARefreshIsForced()
    {
        var service = new NordeToService();
        var kept = await service.GetCategoriesAsync(false);
        var plays = PlayCount(FirstClassico);

        Assert.Same(kept, await new NordeToService().GetCategoriesAsync(false));
        Assert.NotSame(kept, await service.GetCategoriesAsync(true));
        Assert.Equal(new[] { "Film", "Proverbi" }, kept.Select(c => c.Name));
        Assert.Equal(new[] { "Commedie", "Drammi" }, (await service.GetCategory(kept.First().Id)).Groups.Select(g => g.Name));
        Assert.Equal(6, (await service.GetItems()).Count());
        Assert.Equal(FirstClassico, (await service.GetGroupAsync(Guid.Parse(Classici))).Items[0].Id);
        await service.SaveCount(FirstClassico);
        Assert.Equal(plays + 1, PlayCount(FirstClassico));
        Assert.Equal(Source("images/w.png"), File.ReadAllBytes(await service.GetSocialImage(FirstClassico)));
    }
}
