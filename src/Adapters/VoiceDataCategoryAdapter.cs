/*
 * Supplies a grid with one cell for each group of the category it was given. Count is the length
 * of the group list. GetView fills the cell at a position with the group's name, and hands the
 * group's image URL and the cell's image view to the shared ImageLoader.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using NordeTo.Droid.DataModel;

namespace NordeTo.Droid.Adapters
{
    /// <summary>A category's groups: one square cell a group, with its image and name.</summary>
    public class VoiceDataCategoryAdapter : BaseAdapter
    {
        private readonly Activity _activity;
        private readonly VoiceDataCategory _voiceDataCategory;

        public VoiceDataCategoryAdapter(Activity activity, VoiceDataCategory voiceDataCategory)
        {
            _activity = activity;
            _voiceDataCategory = voiceDataCategory;
        }

        public override int Count => _voiceDataCategory.Groups.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var voiceDataGroup = _voiceDataCategory.Groups[position];
            // A cell that the grid passes back for reuse is refilled instead of inflated again, so
            // every field below must be set on each call.
            var view = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.category_cell, parent, false);

            view.FindViewById<TextView>(Resource.Id.groupName).Text = voiceDataGroup.Name;
            ImageLoader.Instance.DisplayImage(voiceDataGroup.ImageUrl, view.FindViewById<ImageView>(Resource.Id.groupImage));

            return view;
        }
    }
}
