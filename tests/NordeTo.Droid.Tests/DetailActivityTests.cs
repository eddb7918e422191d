/*
 * Drives DetailActivity for the Classici group through the device. Each test opens the activity
 * with the group id and a purchase flag, then taps or long-presses the first list row. It then
 * checks the screen text, clips in the cache and on external storage, shared intents, preferences
 * and the server's play count. Open, Play, LongPress and Cached are combined in each test.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Provider;
using Android.Views;
using Android.Widget;
using NordeTo.Droid.Activities;
using NordeTo.Droid.Common;
using Xunit;

namespace NordeTo.Droid.Tests;

/// <summary>The group page, on DetailActivity started with its two extras.</summary>
public class DetailActivityTests : AppTest
{
    private static DetailActivity Open(bool purchased)
    {
        var intent = new Intent(Application.Context, typeof(DetailActivity)).PutExtra(DetailActivity.EXTRA_PARAM_ID, Classici);
        // The flag is sent as bool.ToString(), "True" or "False", the same string form
        // MainActivityTests reads back from a tapped group.
        Device.Input(() => Application.Context.StartActivity(intent.PutExtra(DetailActivity.IS_PURCHASED_ID, purchased.ToString())));
        return (DetailActivity)Device.Top;
    }

    private static void Play(Activity detail) => Device.Input(() => detail.FindViewById<ListView>(Resource.Id.list).PerformItemClick(0));

    private static void LongPress(Activity detail, int menuItemId, Action meanwhile = null)
    {
        Device.Input(() => detail.FindViewById<ListView>(Resource.Id.list).PerformItemLongClick(0));
        // Runs after the long press and before the menu action, so a test can change state, such
        // as emptying the cache, right before the action reads it.
        meanwhile?.Invoke();
        Tap(Device.Popup.Menu, menuItemId);
    }

    /// <summary>
    /// Downloaded clips are the files in this directory, so its file count is the number of clips
    /// fetched.
    /// </summary>
    private static string[] Cached(Activity detail) => Directory.GetFiles(Utils.GetCacheDirectory(detail));

    [Fact]
    public void OpeningShowsTheGroupAndCountsAPlayThreeSecondsLater()
    {
        var detail = Open(false);

        Assert.Equal(new[] { "[DetailActivity] ", "Classici", "Proverbi di una volta, sempre validi.", "Tutto fa brodo.", "Meglio tardi che mai." }, Device.Screen());
        Assert.Equal(ViewStates.Visible, detail.FindViewById<View>(Resource.Id.fab).Visibility);
        Assert.True(Saw("image: "));
        // TotalPlay is still unset just after opening; it reaches 1 only after the 3000 ms wait.
        Device.Wait(3000);
        Assert.Equal(1, Preference("TotalPlay"));
    }

    [Fact]
    public void PlayingAClipDecryptsItPlaysItCountsItAndTakesItFromTheCacheAfterwards()
    {
        var detail = Open(false);
        var plays = PlayCount(FirstClassico);

        Play(detail);
        // The decrypted clip, written to "tmp" in CacheDir, must match the source WAV byte for
        // byte.
        Assert.Equal(Source("clips/4.wav"), File.ReadAllBytes(Path.Combine(detail.CacheDir.AbsolutePath, "tmp")));
        Assert.Equal(plays + 1, PlayCount(FirstClassico));
        Assert.Equal(ViewStates.Visible, detail.FindViewById<View>(Resource.Id.itemDownloaded).Visibility);

        // Backdating the one cached file to 2000 shows whether the second play downloads again:
        // the year stays 2000 only if the cached copy is reused, and there are still two
        // "playing:" lines.
        File.SetLastWriteTimeUtc(Cached(detail).Single(), new DateTime(2000, 1, 1));
        Play(detail);
        Assert.Equal(2000, File.GetLastWriteTimeUtc(Cached(detail).Single()).Year);
        Assert.Equal(2, Device.Output.Count(line => line.StartsWith("playing: ")));
    }

    [Fact]
    public void TheFifthPlayShowsAnAdvertToUnpaidUsersOnlyAndWithNoAdvertOfflineTheCounterStepsBack()
    {
        // With TotalPlay at 4, the next play is the fifth. A purchased user sees no advert. An
        // unpaid user sees one and the counter reaches 5.
        SetPreference("TotalPlay", 4);
        Play(Open(true));
        Assert.False(Saw("advert shown"));
        Device.Input(Device.Top.Finish);
        SetPreference("TotalPlay", 4);
        Play(Open(false));
        Assert.True(Saw("advert shown"));
        Assert.Equal(5, Preference("TotalPlay"));

        Device.Input(Device.Top.Finish);
        // Offline, the advert cannot load, so TotalPlay stays at 4 and the download alert appears.
        Device.NetworkAvailable = false;
        SetPreference("TotalPlay", 4);
        Play(Open(false));
        Assert.Equal(4, Preference("TotalPlay"));
        Assert.Contains(Text(Resource.String.message_alert_download), Device.Dialogs.Single().ToString());
    }

    [Fact]
    public void DownloadAllStopsBeforeTheNextClipWhenCancelledElseFetchesEveryClipAndHidesTheButton()
    {
        var fab = Open(false).FindViewById<View>(Resource.Id.fab);
        // The first progress notification cancels the open dialog, so download-all stops after one
        // clip: one cached file and the button still visible.
        Device.Shown += line =>
        {
            if (line.StartsWith("notification 1: ") && Device.Dialogs.Count > 0)
            {
                Device.Dialogs.Single().Cancel();
            }
        };
        Device.Input(() => fab.PerformClick());
        Assert.Single(Cached(Device.Top));
        Assert.Equal(ViewStates.Visible, fab.Visibility);

        // After the reset, the second run fetches both clips, hides the button and leaves no
        // dialog. Its last notification reports the final clip at 100%.
        Device.Reset();
        fab = Open(false).FindViewById<View>(Resource.Id.fab);
        Device.Input(() => fab.PerformClick());
        Assert.Equal(2, Cached(Device.Top).Length);
        Assert.Equal(ViewStates.Invisible, fab.Visibility);
        Assert.True(Saw("notification 1: NordeTo: Caricamento di Meglio tardi che mai.… (Classici) 100%"));
        Assert.Empty(Device.Dialogs);
    }

    [Fact]
    public void SendingAClipSharesItFromMusicAndCountsAPlay_SendingItsImageSharesTheSocialImageFromPictures_AFailedSendShowsTheAlert()
    {
        var detail = Open(false);
        var plays = PlayCount(FirstClassico);

        LongPress(detail, Resource.Id.sendItem);
        LongPress(detail, Resource.Id.sendImageItem);

        // The clip is shared from Music/nordeto.mp3 as a file URI, and the send also counts one
        // play. The image goes to Pictures/nordeto.png. The two sends make two intents.
        var path = Path.Combine(Device.Storage, "Music", "nordeto.mp3");
        Assert.Equal(Source("clips/4.wav"), File.ReadAllBytes(path));
        Assert.Equal("file:///" + path, Shared(Device.Intents[0]).Extras[Intent.ExtraStream].ToString());
        Assert.Equal(plays + 1, PlayCount(FirstClassico));
        Assert.Equal(Source("images/w.png"), File.ReadAllBytes(Path.Combine(Device.Storage, "Pictures", "nordeto.png")));
        Assert.Equal(2, Device.Intents.Count);

        // Deleting the cache between the long press and the tap makes the send fail, which shows
        // the download alert.
        LongPress(detail, Resource.Id.sendItem, () => Directory.Delete(detail.CacheDir.AbsolutePath, true));
        Assert.Contains(Text(Resource.String.message_alert_download), Device.Dialogs.Single().ToString());
    }

    [Fact]
    public void TheRingtoneNeedsTheFullVersionWithWhichTheClipBecomesTheDefaultInOneMediaStoreRow()
    {
        // An unpaid user gets the premium alert. A purchased user sets the ringtone twice, and
        // there is still a single MediaStore row.
        LongPress(Open(false), Resource.Id.setasRingtone);
        Assert.Contains(Text(Resource.String.message_alert_premium), Device.Dialogs.Single().ToString());
        Device.Input(Device.Top.Finish);
        var detail = Open(true);
        LongPress(detail, Resource.Id.setasRingtone);
        LongPress(detail, Resource.Id.setasRingtone);

        var path = Path.Combine(Device.Storage, "Ringtones", "NordeToRingtone.mp3");
        Assert.Equal(Source("clips/4.wav"), File.ReadAllBytes(path));
        // The row's key must equal the default ringtone URI, its Data column the copied file's
        // path, and its IsRingtone flag true.
        var row = Device.MediaStore.Single();
        Assert.Equal(row.Key, Device.DefaultSounds[RingtoneType.Ringtone].ToString());
        Assert.Equal(path, row.Value[MediaStore.MediaColumns.Data]);
        Assert.Equal(true, row.Value[MediaStore.Audio.Media.InterfaceConsts.IsRingtone]);
        Assert.True(Saw("toast: " + Text(Resource.String.message_alert_ringtone)));
    }
}
