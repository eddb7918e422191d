/*
 * Supplies a list with one row for each clip of a group. GetView writes the clip's name, and shows
 * the downloaded mark when the cache folder already holds a file for the clip's audio URL.
 */
using System.IO;
using Android.App;
using Android.Views;
using Android.Widget;
using NordeTo.Droid.Common;
using NordeTo.Droid.DataModel;

namespace NordeTo.Droid.Adapters
{
    /// <summary>A group's clips: one row a clip with its name, and a mark on the rows whose clip is already in the cache.</summary>
    public class VoiceDataGroupAdapter : BaseAdapter
    {
        private readonly Activity _activity;
        private readonly VoiceDataGroup _voiceDataGroup;

        public VoiceDataGroupAdapter(Activity activity, VoiceDataGroup voiceDataGroup)
        {
            _activity = activity;
            _voiceDataGroup = voiceDataGroup;
        }

        public override int Count => _voiceDataGroup.Items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var voiceDataItem = _voiceDataGroup.Items[position];
            var view = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.voice_item, parent, false);

            view.FindViewById<TextView>(Resource.Id.itemName).Text = voiceDataItem.Name;

            // Built the same way as the path in FileDownloader.Download (the cache folder plus the
            // hex MD5 of the URL), so a clip fetched there shows the mark on the next redraw.
            string filePath = Path.Combine(Utils.GetCacheDirectory(_activity), Utils.GetUniqueName(voiceDataItem.AudioUrl));
            // Invisible rather than Gone keeps the mark's space, so rows line up whether or not
            // their clip is cached.
            view.FindViewById<ImageView>(Resource.Id.itemDownloaded).Visibility = File.Exists(filePath) ? ViewStates.Visible : ViewStates.Invisible;

            return view;
        }
    }
}
