using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NordeTo.Droid.Services;
using Xunit;

namespace NordeTo.Droid.Tests
{
    /// <summary>NordeToService against the API stand-in.</summary>
    public class NordeToServiceTests : AppTest
    {
        [Fact]
        public async Task TheCategoriesAreKeptUnlessARefreshIsForced()
        {
            var kept = await new NordeToService().GetCategoriesAsync(false);

            Assert.Same(kept, await new NordeToService().GetCategoriesAsync(false));
            var fresh = await new NordeToService().GetCategoriesAsync(true);
            Assert.NotSame(kept, fresh);
            Assert.Equal(new[] { "Film", "Proverbi" }, fresh.Select(c => c.Name));
        }

        [Fact]
        public async Task EachCallAnswersWithTheApisData()
        {
            var service = new NordeToService();
            var plays = PlayCount(FirstClassico);

            Assert.Equal(new[] { "Commedie", "Drammi" }, (await service.GetCategory(Guid.Parse("c65e3bf0-0d2c-4718-9728-99c38cf2c4da"))).Groups.Select(g => g.Name));
            Assert.Equal(6, (await service.GetItems()).Count());
            Assert.Equal(FirstClassico, (await service.GetGroupAsync(Guid.Parse(Classici))).Items[0].Id);
            await service.SaveCount(FirstClassico);
            Assert.Equal(plays + 1, PlayCount(FirstClassico));
            Assert.Equal(Source("images/w.png"), File.ReadAllBytes(await service.GetSocialImage(FirstClassico)));
        }
    }
}
