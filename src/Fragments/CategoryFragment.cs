/*
 * Shows one category's groups in a grid. The view is returned at once, while the category is
 * fetched in the background by the Id in the fragment's arguments. Only after that does the grid
 * get its adapter and tap handler, which starts DetailActivity with the tapped group's Id and the
 * host's purchase flag.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using NordeTo.Droid.Activities;
using NordeTo.Droid.Adapters;
using NordeTo.Droid.Services;

namespace NordeTo.Droid.Fragments
{
    /// <summary>A category's page: its groups as a grid of square cells. A tap on a group opens its page with the purchase flag, as MainActivity does for a group link.</summary>
    public class CategoryFragment : Fragment
    {
        public static readonly string ExtraParamId = "category:_id";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_category, container, false);
            LoadCategory(view.FindViewById<GridView>(Resource.Id.grid));
            return view;
        }

        private async void LoadCategory(GridView grid)
        {
            // The arguments must hold a Guid string under ExtraParamId, since Guid.Parse throws on
            // a missing or malformed one.
            var categoryId = Guid.Parse(Arguments.GetString(ExtraParamId));
            var voiceDataCategory = await new NordeToService().GetCategory(categoryId);

            grid.Adapter = new VoiceDataCategoryAdapter(Activity, voiceDataCategory);
            grid.ItemClick += (sender, e) =>
            {
                var detailsIntent = new Intent(Activity, typeof(DetailActivity));
                detailsIntent.PutExtra(DetailActivity.EXTRA_PARAM_ID, voiceDataCategory.Groups[e.Position].Id.ToString());
                // The flag travels as text, "True" or "False", and the cast requires the fragment
                // to be hosted by MainActivity.
                detailsIntent.PutExtra(DetailActivity.IS_PURCHASED_ID, ((MainActivity)Activity).IsPurchased.ToString());
                Activity.StartActivity(detailsIntent);
            };
        }
    }
}
