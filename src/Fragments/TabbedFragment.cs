/*
 * Builds the info page. Two tabs added to the TabLayout switch between two views already in the
 * layout. A link opens the website URL from the string resources in WebBrowserActivity. The buy
 * button calls BuyApp on the hosting MainActivity, so the fragment must be hosted by that
 * activity.
 */
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Views;
using NordeTo.Droid.Activities;

namespace NordeTo.Droid.Fragments
{
    /// <summary>The info page, in two tabs: "Info", the app's text and its website, opened in WebBrowserActivity; "Full version", its text and the button that buys it.</summary>
    public class TabbedFragment : Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_tabbed, container, false);
            var infoPage = view.FindViewById<View>(Resource.Id.infoPage);
            var fullVersionPage = view.FindViewById<View>(Resource.Id.fullVersionPage);

            var tabs = view.FindViewById<TabLayout>(Resource.Id.tabs);
            tabs.AddTab(tabs.NewTab().SetText(Resource.String.tab_info));
            tabs.AddTab(tabs.NewTab().SetText(Resource.String.tab_full_version));
            // Tab positions follow the order of AddTab: 0 is Info and 1 is Full version. The
            // handler is attached after both tabs are added, so until a tab is picked each page
            // keeps the visibility the layout gives it.
            tabs.TabSelected += (sender, e) =>
            {
                infoPage.Visibility = e.Tab.Position == 0 ? ViewStates.Visible : ViewStates.Gone;
                fullVersionPage.Visibility = e.Tab.Position == 1 ? ViewStates.Visible : ViewStates.Gone;
            };

            view.FindViewById<View>(Resource.Id.websiteLink).Click += (sender, e) =>
            {
                var intent = new Intent(Activity, typeof(WebBrowserActivity));
                intent.PutExtra(WebBrowserActivity.EXTRA_PARAM_URL, Activity.Resources.GetString(Resource.String.website_url));
                Activity.StartActivity(intent);
            };
            view.FindViewById<View>(Resource.Id.buyButton).Click += (sender, e) => ((MainActivity)Activity).BuyApp();

            return view;
        }
    }
}
