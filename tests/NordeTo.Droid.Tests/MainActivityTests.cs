/*
 * Launches MainActivity through the device and checks the drawer and category pages, the prompts
 * that depend on TotalStart, and opening a group from a link. It also checks the info page and
 * website, leaving on a double back, the full-version purchase state and SquareFrameLayout's
 * measuring. Purchases are seeded through InAppBillingServiceConnection.Purchases before the start
 * they should affect.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using NordeTo.Droid.Activities;
using Xamarin.InAppBilling;
using Xunit;

namespace NordeTo.Droid.Tests;

/// <summary>The main screen, from the launcher's start.</summary>
public class MainActivityTests : AppTest
{
    /// <summary>
    /// A group link is this prefix followed by a group id.
    /// </summary>
    private const string GroupLink = "http://api.voice-board.example/v1/Public/Groups/Details/";

    private static MainActivity Start() => (MainActivity)Device.Launch(typeof(MainActivity));

    [Fact]
    public void StartFillsTheDrawerShowsTheFirstCategoryAndCountsTheStart()
    {
        var main = Start();

        // The first category's groups are shown, with both categories in the drawer menu;
        // TotalStart becomes 1.
        Assert.Equal(new[] { "[MainActivity] ", "Commedie", "Drammi", "menu: Film | Proverbi" }, Device.Screen());
        Assert.True(Saw("drawer opened"));
        Assert.Equal(1, Preference("TotalStart"));
        Assert.False(main.IsPurchased);
    }

    [Fact]
    public void OfflineStartShowsTheErrorAndItsOkEndsTheApp()
    {
        Device.NetworkAvailable = false;
        Device.Launch(typeof(MainActivity));

        Press(DialogButtonType.Positive);

        Assert.True(Saw(Text(Resource.String.progress_message_error)));
        Assert.True(Saw("process killed"));
    }

    [Fact]
    public void TheSupportPromptsYesOpensTheStorePageAndAlreadySharesTheAppAsTheMenuDoes()
    {
        // TotalStart 4 and 99 each make a start that shows the prompt: one is answered Positive,
        // the other Negative. The first intent is the store page. Every later intent is a chooser
        // carrying the share text plus the store URL, and there are three intents in all.
        SetPreference("TotalStart", 4);
        Device.Input(Start().Finish);
        Press(DialogButtonType.Positive);
        SetPreference("TotalStart", 99);
        var main = Start();
        Press(DialogButtonType.Negative);
        Tap(main.OptionsMenu, Resource.Id.menu_share_app);

        Assert.Equal(Text(Resource.String.google_url), Device.Intents[0].DataString);
        Assert.All(Device.Intents.Skip(1), chooser => Assert.Equal(Text(Resource.String.share_text) + Text(Resource.String.google_url), Shared(chooser).GetStringExtra(Intent.ExtraText)));
        Assert.Equal(3, Device.Intents.Count);
    }

    [Fact]
    public void ChoosingACategoryShowsItsPageAndClosesTheDrawer()
    {
        var main = Start();

        // Drawer item ids are the hash codes of the category Guids, so the test computes the same
        // id for Proverbi.
        Tap(main.FindViewById<NavigationView>(Resource.Id.navigationView).Menu, Guid.Parse("1f7d334e-dde2-4727-a40b-8d9dbc1b6759").GetHashCode());

        // The first line carries the chosen category's title, followed by its groups.
        Assert.Equal(new[] { "[MainActivity] Proverbi", "Classici", "Di casa" }, Device.Screen().Take(3));
        Assert.True(Saw("drawer closed"));
    }

    [Fact]
    public void TappingAGroupOpensItsPageWithThePurchaseFlag()
    {
        var main = Start();

        // Index 1 is the second group; its id and "False" must reach the DetailActivity intent.
        Device.Input(() => main.FindViewById<GridView>(Resource.Id.grid).PerformItemClick(1));

        Assert.Equal("f79ce0d2-08e2-494c-b903-3cdf97c239dc", Device.Top.Intent.GetStringExtra(DetailActivity.EXTRA_PARAM_ID));
        Assert.Equal("False", Device.Top.Intent.GetStringExtra(DetailActivity.IS_PURCHASED_ID));
    }

    [Fact]
    public void AGroupLinkOpensTheGroupOnAColdStartAndWhileRunning()
    {
        // From a cold start the exact link opens the group; back then returns to the main screen.
        Device.Launch(typeof(MainActivity), GroupLink + Classici);
        Assert.Equal(Classici, Device.Top.Intent.GetStringExtra(DetailActivity.EXTRA_PARAM_ID));
        Device.Input(Device.Top.OnBackPressed);

        // A trailing slash or an unrelated page leaves MainActivity on top, while the exact link
        // opens the group while the app is running.
        Device.Launch(typeof(MainActivity), GroupLink + Classici + "/");
        Device.Launch(typeof(MainActivity), "http://www.voice-board.example/info");
        Assert.IsType<MainActivity>(Device.Top);
        Device.Launch(typeof(MainActivity), GroupLink + Classici);
        Assert.IsType<DetailActivity>(Device.Top);
    }

    [Fact]
    public void TheInfoPageGoesOnTheBackStackOnceOpensTheWebsiteAndBackReturnsToTheCategory()
    {
        var main = Start();

        Tap(main.OptionsMenu, Resource.Id.menu_info);
        // The second tap must not add another back stack entry; a single entry holds the info
        // page.
        Tap(main.OptionsMenu, Resource.Id.menu_info);
        Assert.Equal(1, main.SupportFragmentManager.BackStackEntryCount);
        Assert.Contains("tabs: Info | Versione completa", Device.Screen());

        Device.Input(() => main.FindViewById<View>(Resource.Id.websiteLink).PerformClick());
        Assert.Equal(Text(Resource.String.website_url), Device.Top.FindViewById<WebView>(Resource.Id.webView).Url);

        Device.Input(Device.Top.Finish);
        // After the web page closes, one back pops the info page and shows the first category
        // again.
        Device.Input(main.OnBackPressed);
        Assert.Contains("Commedie", Device.Screen());
    }

    [Fact]
    public void BackLeavesOnlyWhenPressedTwiceWithinTwoSeconds()
    {
        var main = Start();

        Device.Input(main.OnBackPressed);
        // Waiting the full 2000 ms lets the first press expire, so both presses show the toast;
        // the third press, close after the second, closes every activity.
        Device.Wait(2000);
        Device.Input(main.OnBackPressed);
        Assert.Equal(2, Device.Output.Count(line => line == "toast: " + Text(Resource.String.press_two_times_back)));

        Device.Input(main.OnBackPressed);
        Assert.Empty(Device.Activities);
    }

    [Fact]
    public void AnOwnedFullVersionIsSeenAtStartAndBuyingComesBackThroughTheActivity()
    {
        // The seeded "fullversion" purchase makes IsPurchased true from the start; the buy
        // button's result still comes back through the activity as Canceled.
        InAppBillingServiceConnection.Purchases.Add(new Purchase { ProductId = "fullversion" });
        var main = Start();

        Tap(main.OptionsMenu, Resource.Id.menu_info);
        Device.Input(() => main.FindViewById<TabLayout>(Resource.Id.tabs).GetTabAt(1).Select());
        Device.Input(() => main.FindViewById<View>(Resource.Id.buyButton).PerformClick());

        Assert.True(main.IsPurchased);
        Assert.True(Saw("purchase result: Canceled"));
    }

    /// <summary>
    /// 400 by 300 measures 300 square, a zero width with height 300 still gives 300, and 0 by 0
    /// gives 0.
    /// </summary>
    [Theory]
    [InlineData(400, 300, 300)]
    [InlineData(0, 300, 300)]
    [InlineData(0, 0, 0)]
    public void SquareFrameLayoutMeasuresSquare(int width, int height, int side)
    {
        var frame = new SquareFrameLayout(Application.Context);

        frame.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));

        Assert.Equal((side, side), (frame.MeasuredWidth, frame.MeasuredHeight));
    }
}
