/*
 * Shows one group of voice clips, picked by a Guid passed in the launching intent, with a header,
 * a list of the group's clips and a button that downloads every clip. OnCreate fetches the group,
 * fills the views and then attaches the handlers. The handlers share the loaded group, the
 * purchase flag and one MediaPlayer. A tap downloads, decrypts and plays a clip. A long press
 * downloads and decrypts a clip, then opens a menu to share it, share an image from the service,
 * or set it as ringtone, notification or alarm; interstitial ads are gated by a play counter kept
 * in shared preferences.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

using Com.Nostra13.Universalimageloader.Core;

using NordeTo.Droid.Common;
using NordeTo.Droid.DataModel;
using NordeTo.Droid.Services;
using NordeTo.Droid.UI;

namespace NordeTo.Droid.Activities
{
    /// <summary>
    /// Portrait only. With SingleTop, launching this activity while it is already on top of its
    /// task reuses the running instance instead of stacking another.
    /// </summary>
    [Activity(Label = "@string/app_name", ParentActivity = typeof(MainActivity), ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class DetailActivity : Activity, IDialogInterfaceOnCancelListener
    {
        /// <summary>
        /// Both extras are read with GetStringExtra and parsed in OnCreate, so the caller must put
        /// the id as a Guid string and the flag as a string bool.Parse accepts, such as "True";
        /// otherwise parsing throws.
        /// </summary>
        public static readonly string EXTRA_PARAM_ID = "detail:_id";
        public static readonly string IS_PURCHASED_ID = "IS_PURCHASED_ID";

        /// <summary>
        /// Created in OnCreate before any handler is attached. It is shown only by
        /// ShowAdIfRequired, and only when IsLoaded is true.
        /// </summary>
        InterstitialAd _interstitialAd;

        ImageView _headerImageView;
        TextView _headerTitle;
        TextView _headerDescription;
        ListView _list;

        /// <summary>
        /// Assigned once the service call in OnCreate completes. Handlers use list positions
        /// directly as indices into its Items.
        /// </summary>
        VoiceDataGroup _voiceDataGroup;

        FloatingActionButton _floatingActionButton;

        /// <summary>
        /// When false, ads may appear and the three "set as" menu entries only show the premium
        /// alert.
        /// </summary>
        bool _isPurchased;

        /// <summary>
        /// Raised by OnCancel and checked before each clip in FloatingActionButtonClick. A clip
        /// that is already downloading finishes first.
        /// </summary>
        bool cancelDownload = false;
        /// <summary>
        /// One player serves the whole activity, so starting a clip stops and replaces whatever was
        /// playing.
        /// </summary>
        readonly MediaPlayer player = new MediaPlayer();

        /// <summary>
        /// Kept so RefreshFloatingButtonVisibility can make the list redraw after a download
        /// changes which files are cached.
        /// </summary>
        Adapters.VoiceDataGroupAdapter _voiceDataGroupAdapter;

        /// <summary>
        /// The views are looked up and the handlers attached only after the group has been awaited,
        /// so no handler can run with a null group. The intent extras are parsed before the await.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityDetail);

            // The ad is set up first so it can load while the group is fetched. The listener is
            // handed a callback that requests a new ad.
            _interstitialAd = new InterstitialAd(this);
            _interstitialAd.AdUnitId = "YOUR_AD_UNIT_ID";
            _interstitialAd.AdListener = new NordeToAdListener(() => RequestNewInterstitial());

            RequestNewInterstitial();


            Guid id = Guid.Parse(Intent.GetStringExtra(EXTRA_PARAM_ID));

            _isPurchased = bool.Parse(Intent.GetStringExtra(IS_PURCHASED_ID));

            // Until this fetch completes, the activity shows the bare layout with nothing filled
            // in.
            _voiceDataGroup = await new NordeToService().GetGroupAsync(id);

            _headerImageView = FindViewById<ImageView>(Resource.Id.headerImageView);
            _headerTitle = FindViewById<TextView>(Resource.Id.headerTitle);
            _headerDescription = FindViewById<TextView>(Resource.Id.headerDescription);
            _list = FindViewById<ListView>(Resource.Id.list);
            _floatingActionButton = FindViewById<FloatingActionButton>(Resource.Id.fab);

            _list.ItemClick += ListItemClick;
            _list.ItemLongClick += ListItemLongClick;
            _floatingActionButton.Click += FloatingActionButtonClick;

            LoadItem(_voiceDataGroup);

            // After three seconds the ad check runs once, and that check also adds one to the
            // shared play counter.
            new Handler().PostDelayed(() => ShowAdIfRequired(), 3000);
        }

        /// <summary>
        /// Starts loading a fresh interstitial from a default request. It runs at start-up, through
        /// the listener callback, and right after an ad is shown.
        /// </summary>
        private void RequestNewInterstitial()
        {
            AdRequest adRequest = new AdRequest.Builder().Build();

            Log.Debug("DEBUG", "Loading ad! ");

            _interstitialAd.LoadAd(adRequest);
        }

        /// <summary>
        /// Downloads the group's clips one after another. Progress appears both in a cancellable
        /// dialog and in notification 1, and both are removed at the end.
        /// </summary>
        private async void FloatingActionButtonClick(object sender, EventArgs e)
        {
            GAService.GetGASInstance().Track_App_Event("Android", string.Format("Download all '{0}'", _voiceDataGroup.Name));

            var progressDialog = new NordeToProgressDialog(this, string.Format("Download audio di '{0}'", _voiceDataGroup.Name), true);
            progressDialog.SetOnCancelListener(this);
            // Cleared as each run starts, so a cancel that came after the last clip can't stop this run.
            cancelDownload = false;
            progressDialog.Show();

            var notifyManager = (NotificationManager)this.GetSystemService(Context.NotificationService);
            // One builder is reused for every clip. Each Notify with id 1 replaces the previous
            // progress notification rather than adding another.
            var builder = new NotificationCompat.Builder(this);

            try
            {
                int count = _voiceDataGroup.Items.Count;
                int currentItem = 0;

                foreach (var voiceDataItem in _voiceDataGroup.Items)
                {
                    // Checked between clips, not during one. The flag is cleared on the way out so
                    // it doesn't carry into a later run.
                    if (cancelDownload)
                    {
                        cancelDownload = false;
                        break;
                    }

                    currentItem++;

                    // This is integer division: for example, clip 3 of 7 gives 300 / 7 = 42. An
                    // empty group never enters the loop, so count is never zero here.
                    int value = currentItem * 100 / count;

                    var message = string.Format(this.Resources.GetString(Resource.String.message_loading), voiceDataItem.Name);

                    builder.SetContentTitle(this.Resources.GetString(Resource.String.app_name))
                                           .SetContentText(message)
                                           .SetContentInfo(_voiceDataGroup.Name)
                                           .SetProgress(100, value, false)
                                           .SetSmallIcon(Resource.Drawable.icon);
                    notifyManager.Notify(1, builder.Build());

                    progressDialog.UpdateMessage(message);

                    // The returned path is ignored here. The await only keeps the downloads in
                    // sequence, and a failure on any clip jumps to the catch and ends the whole
                    // run.
                    await FileDownloader.Download(voiceDataItem.AudioUrl, true);
                }

                // Reached when the loop finishes or is cancelled. The button hides itself if every
                // file is now cached, and the list redraws.
                notifyManager.Cancel(1);
                RefreshFloatingButtonVisibility();
            }
            catch (Exception exc)
            {
                // A failure stops the loop at the failing clip and shows a single alert for the
                // whole run.
                Log.Debug("DEBUG", "FloatingActionButtonClick Exception - " + exc);

                new Android.App.AlertDialog.Builder(this,Resource.Style.RingtoneChangedDialogStyle)
                     .SetTitle(Resources.GetString(Resource.String.app_name))
                     .SetIcon(Resource.Drawable.icon)
                     .SetMessage(Resources.GetString(Resource.String.message_alert_download))
                     .SetPositiveButton("Ok", (s, a) => { })
                     .Show();
            }
            finally
            {
                // Runs on every path, so the dialog and the notification go away after an error
                // too. Cancelling the notification a second time does nothing.
                progressDialog?.Dismiss();
                notifyManager.Cancel(1);
            }
        }

        /// <summary>
        /// Fills the header and the list from the group. The adapter is assigned before the refresh
        /// call because the refresh uses it. The header image is handed to ImageLoader, which loads
        /// it asynchronously.
        /// </summary>
        private void LoadItem(VoiceDataGroup voiceDataGroup)
        {
            _headerTitle.Text = voiceDataGroup.Name;
            _headerDescription.Text = voiceDataGroup.Description;

            _voiceDataGroupAdapter = new Adapters.VoiceDataGroupAdapter(this, voiceDataGroup);

            _list.Adapter = _voiceDataGroupAdapter;

            RefreshFloatingButtonVisibility();

            ImageLoader.Instance.DisplayImage(_voiceDataGroup.ImageUrl, _headerImageView);
        }

        /// <summary>
        /// Invisible rather than Gone, so the button keeps its space in the layout.
        /// </summary>
        private void RefreshFloatingButtonVisibility()
        {
            _floatingActionButton.Visibility = AreAllItemsDownloaded(_voiceDataGroup) ? ViewStates.Invisible : ViewStates.Visible;

            _voiceDataGroupAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// A clip counts as downloaded when a file named by Utils.GetUniqueName of its URL exists
        /// in the cache directory, so this must match where FileDownloader stores files. The check
        /// stops at the first missing file. An empty group counts as fully downloaded, which hides
        /// the button.
        /// </summary>
        private bool AreAllItemsDownloaded(VoiceDataGroup voiceDataGroup)
        {
            foreach (var voiceDataItem in voiceDataGroup.Items)
            {
                string dirPath = Utils.GetCacheDirectory(this);
                string fileName = Utils.GetUniqueName(voiceDataItem.AudioUrl);

                if (!File.Exists(Path.Combine(dirPath, fileName)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The ad check runs before anything else, so each tap adds to the play counter even if
        /// loading later fails.
        /// </summary>
        private async void ListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var voiceDataItem = _voiceDataGroup.Items[e.Position];

            ShowAdIfRequired();

            GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio Listen '{0}'", voiceDataItem.Name));

            var progressDialog = new NordeToProgressDialog(this,
                                                               string.Format(Resources.GetString(Resource.String.message_loading), voiceDataItem.Name),
                                                               false);
            try
            {

                progressDialog.Show();

                // The network check runs even when the clip is already cached. Without a
                // connection the throw lands in the catch and the download alert shows.
                if(!Utils.IsNetworkAvailable(this))
                {
                    throw new InvalidOperationException("Internet connection not available");
                }

                var audioPath = await FileDownloader.Download(voiceDataItem.AudioUrl, true);
                // Refreshes right after the download and before decrypting, so the button and list
                // reflect the new file even if decryption or playback fails.
                RefreshFloatingButtonVisibility();

                var decryptedPath = DecryptAndSaveTempFile(audioPath);
                // Closed before playback so the dialog isn't up while the clip plays. The finally
                // block calls Dismiss again.
                progressDialog.Dismiss();

                PlayAudio(decryptedPath);

                // The play is counted only after Start returns, so a clip that fails to download,
                // decrypt or play is never counted.
                await new NordeToService().SaveCount(voiceDataItem.Id);
            }
            catch (Exception exc)
            {
                Log.Debug("DEBUG", "ListItemClicked Exception - " + exc);

                new Android.App.AlertDialog.Builder(this)
                     .SetIcon(Resource.Drawable.icon)
                     .SetTitle(Resources.GetString(Resource.String.app_name))
                     .SetMessage(Resources.GetString(Resource.String.message_alert_download))
                     .SetPositiveButton("Ok", (s, a) => { })
                     .Show();
            }
            finally
            {
                 progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Every call counts as one play under "TotalPlay" in the default shared preferences. For a
        /// user who hasn't purchased, every fifth count shows the interstitial if one is loaded and
        /// then requests the next one.
        /// </summary>
        private void ShowAdIfRequired()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            var totalPlays = prefs.GetLong("TotalPlay", 0);

            totalPlays = totalPlays + 1;

            var editor = prefs.Edit();
            editor.PutLong("TotalPlay", totalPlays);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so the next read already sees the new count.
            editor.Apply();

            Log.Debug("DEBUG", "Total play is " + totalPlays);

            // every 5 play
            if (!_isPurchased && (totalPlays % 5 == 0))
            {
                Log.Debug("DEBUG", "You shoud see Ad");

                if (_interstitialAd.IsLoaded)
                {
                    Log.Debug("DEBUG", "You see Ad now");

                    _interstitialAd.Show();
                    RequestNewInterstitial();
                }
                else
                {
                    // No ad is ready, so the count steps back and the next call lands on the
                    // multiple of five again. For example, stored 9 becomes 10, 10 % 5 is 0, no ad
                    // is loaded, and 9 is written back.
                    totalPlays = totalPlays - 1;

                    editor.PutLong("TotalPlay", totalPlays);
                    editor.Apply();
                }
            }
        }

        /// <summary>
        /// The clip is downloaded and decrypted before the menu appears, so every menu action works
        /// on the decrypted temp file. The outer dialog is dismissed in finally as soon as the menu
        /// is shown, not when an entry is chosen.
        /// </summary>
        private async void ListItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var voiceDataItem = _voiceDataGroup.Items[e.Position];

            var progressDialog = new NordeToProgressDialog(this,
                                                               string.Format(Resources.GetString(Resource.String.message_loading), voiceDataItem.Name),
                                                               false);

            try
            {
                progressDialog.Show();

                var audioPath = await FileDownloader.Download(voiceDataItem.AudioUrl, true);
                RefreshFloatingButtonVisibility();

                var decryptedPath = DecryptAndSaveTempFile(audioPath);

                var popup = new Android.Support.V7.Widget.PopupMenu(this, e.View);
                popup.MenuInflater.Inflate(Resource.Menu.list_context_menu, popup.Menu);
                // The handler has its own try/catch because it runs later, after this method's try
                // has ended. Any error in an action shows the same download alert.
                popup.MenuItemClick += async(o, args) =>
                {
                    try
                    {
                        switch (args.Item.ItemId)
                        {
                            case Resource.Id.sendItem:
                                GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio Share '{0}'", voiceDataItem.Name));

                                ShareAudio(decryptedPath);

                                await new NordeToService().SaveCount(voiceDataItem.Id);
                                break;
                            case Resource.Id.sendImageItem:
                                GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio Image Share '{0}'", voiceDataItem.Name));

                                var progressDialogSocial = new NordeToProgressDialog(this,
                                                                    string.Format(Resources.GetString(Resource.String.message_social_wait), voiceDataItem.Name),
                                                                    false);
                                try
                                {
                                    progressDialogSocial.Show();
                                    // The service returns a path that ShareImage copies from, so
                                    // it must be a local file. The social dialog is dismissed in
                                    // finally even if this call throws.
                                    var imagePath = await new NordeToService().GetSocialImage(voiceDataItem.Id);

                                    ShareImage(imagePath);
                                }
                                finally
                                {
                                    progressDialogSocial.Dismiss();
                                }

                                break;
                            case Resource.Id.setasRingtone:
                                {
                                    // Only purchased users may change system sounds. Others get
                                    // the premium alert and nothing is written.
                                    if (!_isPurchased)
                                    {
                                        new Android.App.AlertDialog.Builder(this)
                                          .SetIcon(Resource.Drawable.icon)
                                          .SetTitle(Resources.GetString(Resource.String.app_name))
                                          .SetMessage(Resources.GetString(Resource.String.message_alert_premium))
                                          .SetPositiveButton("Ok", (s, a) => { })
                                          .Show();
                                    }
                                    else
                                    {
                                        GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio Ringtone '{0}'", voiceDataItem.Name));

                                        SetRingtone(RingtoneType.Ringtone, decryptedPath);

                                        Toast.MakeText(this, Resources.GetString(Resource.String.message_alert_ringtone), ToastLength.Short).Show();
                                    }
                                }
                                break;
                            case Resource.Id.setasNotification:
                                {
                                    // Same premium gate as the ringtone entry, but the file goes
                                    // to the notification slot.
                                    if (!_isPurchased)
                                    {
                                        new Android.App.AlertDialog.Builder(this)
                                          .SetIcon(Resource.Drawable.icon)
                                          .SetTitle(Resources.GetString(Resource.String.app_name))
                                          .SetMessage(Resources.GetString(Resource.String.message_alert_premium))
                                          .SetPositiveButton("Ok", (s, a) => { })
                                          .Show();
                                    }
                                    else
                                    {
                                        GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio Ringtone '{0}'", voiceDataItem.Name));

                                        SetRingtone(RingtoneType.Notification, decryptedPath);

                                        Toast.MakeText(this, Resources.GetString(Resource.String.message_alert_notification), ToastLength.Short).Show();
                                    }
                                }
                                break;
                            case Resource.Id.setasAlarm:
                                {
                                    // Same premium gate again, for the alarm slot.
                                    if (!_isPurchased)
                                    {
                                        new Android.App.AlertDialog.Builder(this)
                                          .SetIcon(Resource.Drawable.icon)
                                          .SetTitle(Resources.GetString(Resource.String.app_name))
                                          .SetMessage(Resources.GetString(Resource.String.message_alert_premium))
                                          .SetPositiveButton("Ok", (s, a) => { })
                                          .Show();
                                    }
                                    else
                                    {
                                        GAService.GetGASInstance().Track_App_Event("Android", string.Format("Audio WakeUp '{0}'", voiceDataItem.Name));

                                        SetRingtone(RingtoneType.Alarm, decryptedPath);

                                        Toast.MakeText(this, Resources.GetString(Resource.String.message_alert_alarm), ToastLength.Short).Show();
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Debug("DEBUG", "MenuItemClick Exception - " + exc);

                        new Android.App.AlertDialog.Builder(this)
                             .SetIcon(Resource.Drawable.icon)
                             .SetTitle(Resources.GetString(Resource.String.app_name))
                             .SetMessage(Resources.GetString(Resource.String.message_alert_download))
                             .SetPositiveButton("Ok", (s, a) => { })
                             .Show();
                    }
                };

                // Shows the menu anchored at the pressed row and returns at once. The handler
                // above runs later, when an entry is chosen.
                popup.Show();
            }
            catch(Exception exc)
            {
                Log.Debug("DEBUG", "ListItemLongClick Exception - " + exc);

                new Android.App.AlertDialog.Builder(this)
                     .SetIcon(Resource.Drawable.icon)
                     .SetTitle(Resources.GetString(Resource.String.app_name))
                     .SetMessage(Resources.GetString(Resource.String.message_alert_download))
                     .SetPositiveButton("Ok", (s, a) => { })
                     .Show();
            }
            finally
            {
                progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Copies the clip to the public ringtone folder under one fixed name per type, for example
        /// "NordeToRingtone.mp3", so each new choice overwrites the previous one. The clip is then
        /// registered with the media store and made the system default for that type.
        /// </summary>
        private void SetRingtone(RingtoneType ringtoneType, String decryptedPath)
        {

            // Uses the public Ringtones folder on external storage. CreateDirectory below does
            // nothing if the folder already exists.
            string destinationDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryRingtones).AbsolutePath;
            string prefix = $"NordeTo{ringtoneType}";
            string fileName = $"{prefix}.mp3";
            String tmpPath = Path.Combine(destinationDir, fileName);

            Directory.CreateDirectory(destinationDir);

            // Copied with overwrite, so a previous clip of the same type is replaced in place.
            File.Copy(decryptedPath, tmpPath, true);

            var value = new ContentValues();
            // The row marks the file as exactly one of ringtone, notification or alarm, matching
            // ringtoneType, and never as music. Its title is the prefix, such as "NordeToAlarm".
            value.Put(MediaStore.MediaColumns.Data, tmpPath);
            value.Put(MediaStore.MediaColumns.Title, prefix);
            value.Put(MediaStore.MediaColumns.MimeType, "audio/mp3");
            value.Put(MediaStore.Audio.Media.InterfaceConsts.IsRingtone, ringtoneType == RingtoneType.Ringtone);
            value.Put(MediaStore.Audio.Media.InterfaceConsts.IsNotification, ringtoneType == RingtoneType.Notification);
            value.Put(MediaStore.Audio.Media.InterfaceConsts.IsAlarm, ringtoneType == RingtoneType.Alarm);
            value.Put(MediaStore.Audio.Media.InterfaceConsts.IsMusic, false);

            // Chooses the internal or external audio table from the path; this file is on external
            // storage.
            var uri = MediaStore.Audio.Media.GetContentUriForPath(tmpPath);

            try
            {
                // Removes any earlier row for the same path before inserting, so the fixed file
                // name doesn't pile up duplicate media entries. Any exception is swallowed.
                this.ApplicationContext.ContentResolver.Delete(uri, MediaStore.MediaColumns.Data + "=?", new[] { tmpPath });
            }
            catch (Exception)
            {
                //  file doesn't exist
            }
            var outuri = this.ApplicationContext.ContentResolver.Insert(uri, value);

            // The URI of the new row becomes the system default for the given type.
            RingtoneManager.SetActualDefaultRingtoneUri(this.ApplicationContext, ringtoneType, outuri);
        }

        /// <summary>
        /// Decrypts a cached clip into a single file named "tmp" in the cache directory. Every call
        /// replaces that file and returns the same path.
        /// </summary>
        private String DecryptAndSaveTempFile(String path)
        {
            // Reads the whole cached file into memory and decrypts it in one piece.
            var data = File.ReadAllBytes(path);
            var decryptedBytes = CryptoComponent.Decrypt(data);

            string destinationPath = Path.Combine(this.CacheDir.AbsolutePath, "tmp");
            // Written beside it and moved over it, so a clip still playing keeps its own file.
            File.WriteAllBytes(destinationPath + ".new", decryptedBytes);
            File.Move(destinationPath + ".new", destinationPath, true);

            return destinationPath;
        }

        /// <summary>
        /// Reset comes first because the shared player may still be playing or prepared from an
        /// earlier clip, and SetDataSource needs the idle state. Prepare is synchronous, so it
        /// blocks until the local file is ready.
        /// </summary>
        private void PlayAudio(string path)
        {
            player.Reset();
            player.SetDataSource(path);
            player.Prepare();
            player.Start();
        }

        /// <summary>
        /// The clip is copied to a fixed public name, "nordeto.mp3", so each share replaces the
        /// file from the previous one. The receiving app reads it through a file URI.
        /// </summary>
        private void ShareAudio(string path)
        {
            Intent shareIntent = new Intent(Intent.ActionSend);

            // Uses the public Music folder, created if it is missing.
            string destinationDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryMusic).AbsolutePath;
            string tmpPath = Path.Combine(destinationDir, "nordeto.mp3");

            Directory.CreateDirectory(destinationDir);

            File.Copy(path, tmpPath, true);

            // The chooser gets a URI for the public copy, not for the cache or temp file, so the
            // receiving app reads from shared storage.
            Android.Net.Uri uri = Android.Net.Uri.Parse("file:///" + tmpPath);

            shareIntent.SetType("audio/mp3");
            shareIntent.PutExtra(Intent.ExtraStream, uri);

            this.StartActivity(Intent.CreateChooser(shareIntent, this.Resources.GetString(Resource.String.chooser_text)));
        }

        /// <summary>
        /// Works like audio sharing but uses the Pictures folder and the fixed name "nordeto.png".
        /// </summary>
        private void ShareImage(String path)
        {
            Intent shareIntent = new Intent(Intent.ActionSend);
            string destinationDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            string tmpPath = Path.Combine(destinationDir, "nordeto.png");

            Directory.CreateDirectory(destinationDir);

            File.Copy(path, tmpPath, true);

            Android.Net.Uri uri = Android.Net.Uri.Parse("file:///" + tmpPath );

            // The MIME type is a wildcard, so any app that accepts images can appear in the
            // chooser, although the file is saved with a .png name.
            shareIntent.SetType("image/*");
            shareIntent.PutExtra(Intent.ExtraStream, uri);

            this.StartActivity(Intent.CreateChooser(shareIntent, this.Resources.GetString(Resource.String.chooser_text)));
        }

        /// <summary>
        /// Called when the download-all dialog is cancelled. It only raises the flag; the loop sees
        /// it before starting the next clip.
        /// </summary>
        public void OnCancel(IDialogInterface dialog)
        {
            this.cancelDownload = true;
        }
    }
}
