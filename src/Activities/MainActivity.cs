/*
 * Launcher activity that loads the voice categories over the network, lists them in the navigation
 * drawer and shows the chosen category as a fragment in the content frame. Startup runs in order:
 * load categories (a failure shows a dialog whose Ok kills the process), count the start and maybe
 * ask for support, connect in-app billing, wire the drawer, then on a fresh start select the first
 * category and handle any incoming view link. Links on the group-details path open DetailActivity
 * with the id and the purchase flag, which the billing callbacks keep current through
 * UpdateIsPurchased.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;
using Android.Net;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using NordeTo.Droid.Common;
using NordeTo.Droid.DataModel;
using NordeTo.Droid.Fragments;
using NordeTo.Droid.Services;
using NordeTo.Droid.UI;
using Xamarin.InAppBilling;

namespace NordeTo.Droid.Activities
{
    [Activity(Label = "NordeTo", MainLauncher = true, Icon = "@drawable/Icon", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable}, DataScheme = "http", DataHost = "api.voice-board.example", DataPathPrefix = "/v1/Public/Groups/Details/")]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable}, DataScheme = "http", DataHost = "www.voice-board.example", DataPathPrefix = "")]
    public class MainActivity : BaseActivity
    {
		private DrawerLayout _drawerLayout;
		private NavigationView _navigationView;

		// Filled once in OnCreate; each menu item id is its category's GetHashCode, and
		// ListItemClicked maps an id back by the same hash.
		private IEnumerable<VoiceDataCategory> _voiceDataCategories;

		// Set in StartBilling; FullVersionProduct stays null until the inventory query in the
		// connected handler returns, and _isPurchased stays false until UpdateIsPurchased runs.
		public InAppBillingServiceConnection ServiceConnection;
		private Product FullVersionProduct;
		private bool _isPurchased;

		protected override int LayoutResource
		{
			get
			{
				return Resource.Layout.activity_main;
			}
		}

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

			_drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerlayout);
			// Extra code to support indicator in action bar
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_hamburger);
			_navigationView = FindViewById<NavigationView>(Resource.Id.navigationView);

			NordeToProgressDialog progressDialog = new NordeToProgressDialog(this, this.Resources.GetString(Resource.String.progress_message_loading), false);
			try
			{
				// Show progress dialog
				progressDialog.Show();

				// Throwing here sends a missing connection into the same error dialog as a failed
				// download.
				if (!Utils.IsNetworkAvailable(this))
				{
					throw new InvalidOperationException("Internet connection not available");
				}

				_voiceDataCategories = await new NordeToService().GetCategoriesAsync(false);

				//Populate categories menu
				_navigationView.Menu.Clear();
				foreach (var category in _voiceDataCategories)
				{
					_navigationView.Menu.Add(0, category.GetHashCode(), 0, category.Name);
				}

				// Runs only after the categories have loaded, so a failed start is not counted.
				SupportUs();
			}
			catch (Exception ex)
			{
				Log.Debug("DEBUG", String.Format("ListItemClicked Exception - {0}", ex));
				new Android.App.AlertDialog.Builder(this)
					.SetIcon(Resource.Drawable.icon_rosso)
					.SetTitle(this.Resources.GetString(Resource.String.error_title))
					.SetMessage(Resource.String.progress_message_error)
					.SetPositiveButton("Ok", (sender, args) =>
					{
						// close app
						Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
					}).Show();
				// Without categories there is nothing to show: the dialog's Ok ends the app.
				return;
			}
			finally
			{
				// Runs on both paths, including the early return from the catch block, so the
				// loading dialog is always dismissed.
				progressDialog.Dismiss();
			}

            // Async start services
            await StartBilling();

            // The drawer handler is attached only after StartBilling returns; each selection swaps
            // the fragment, shows the item title as subtitle and closes the drawer.
            _navigationView.NavigationItemSelected += (sender, e) =>
            {
                ListItemClicked(e.MenuItem.ItemId);
                SupportActionBar.Subtitle = e.MenuItem.TitleFormatted.ToString();
                _drawerLayout.CloseDrawers();
            };

			// On recreation the fragment manager restores the shown fragment, so the initial
			// selection, drawer opening and link handling run only on a fresh start.
			if (savedInstanceState != null)
			{
				return;
			}

            ListItemClicked(_voiceDataCategories.First().Id.GetHashCode());

			_drawerLayout.OpenDrawer(_navigationView);

			// Handles a link that launched the activity; with SingleTop, later links arrive
			// through OnNewIntent directly.
			OnNewIntent(Intent);
        }

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);

			var action = intent.Action;
			var dataString = intent.DataString;

            // Only view intents carrying data can be links; the path check below then keeps only
            // group-details links.
            if (Intent.ActionView != action || string.IsNullOrWhiteSpace(dataString))
			{
				return;
			}

			if (!dataString.Contains("/v1/Public/Groups/Details/"))
			{
				return;
			}

			// Takes the text after the last slash: a final segment abc%20def gives the id abc def,
			// while a trailing slash gives an empty id and the method returns.
			string parameter = dataString.Substring(dataString.LastIndexOf("/", StringComparison.Ordinal) + 1);

			var id = parameter.Replace("%20", " ");

            if (string.IsNullOrWhiteSpace(id))
            {
                return;
            }

			var detailsIntent = new Intent(this, typeof(DetailActivity));
			detailsIntent.PutExtra(DetailActivity.EXTRA_PARAM_ID, id);
			// The purchase flag travels as the string True or False from bool.ToString.
			detailsIntent.PutExtra(DetailActivity.IS_PURCHASED_ID, IsPurchased.ToString());
			StartActivity(detailsIntent);
		}

        // Set by a first back press and cleared 2000 ms later by a posted callback.
        bool doubleBackToExitPressedOnce = false;

		public override void OnBackPressed()
        {
			// With fragments on the back stack (the info screen) back pops at once; otherwise
			// exiting needs a second press inside the 2000 ms window.
			if (doubleBackToExitPressedOnce || SupportFragmentManager.BackStackEntryCount > 0)
			{
                base.OnBackPressed();

                return;

			}

			doubleBackToExitPressedOnce = true;

            Toast.MakeText(this, this.Resources.GetString(Resource.String.press_two_times_back), ToastLength.Short).Show();

            new Handler().PostDelayed(() =>
           {
               doubleBackToExitPressedOnce = false;
            }, 2000);
        }

		private void SupportUs()
		{
			var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
			// Counts app starts in shared preferences; Apply saves without blocking the UI thread.
			long totalStart = prefs.GetLong("TotalStart", 0);
			totalStart = totalStart + 1;
			var prefEditor = prefs.Edit();
			prefEditor.PutLong("TotalStart", totalStart);
			prefEditor.Apply();

            // The prompt appears on the 5th start and on every 100th: a totalStart of 5 or 200
            // shows it, 6 or 150 does not.
            if (totalStart % 100 == 0 || totalStart == 5)
            {
				// Yes opens the store page, Later only closes the dialog, and the negative button
				// shares the app.
				new Android.App.AlertDialog.Builder(this)
					.SetTitle(Resource.String.error_title)
					.SetMessage(Resource.String.support_message)
					.SetIcon(Resource.Drawable.icon_rosso)
					.SetPositiveButton(Resource.String.support_yes, (sender, args) =>
					{
						VoteApp();
					})
					.SetNeutralButton(Resource.String.support_later, (sender, args) =>
					{
					})
					.SetNegativeButton(Resource.String.support_already, (sender, args) =>
					{
						ShareApp();
					}).Show();
            }
		}

		private void VoteApp()
		{
			var rateAppIntent = new Intent(Intent.ActionView);
			rateAppIntent.SetData(Android.Net.Uri.Parse(this.Resources.GetString(Resource.String.google_url)));
			StartActivity(rateAppIntent);
		}

		protected override void OnDestroy()
        {
            // Null when OnCreate returned early after a load failure, since StartBilling never
            // ran.
            if (ServiceConnection != null)
            {
                ServiceConnection.Disconnect();
            }
            base.OnDestroy();
        }

        // Registers every handler before connecting, so OnConnected is in place when the service
        // binds. Awaiting the task covers only the Connect call; inventory loading happens later,
        // inside OnConnected.
        private async Task StartBilling()
        {
            // Base-64 encoded public key associated with your app in Android Developer Portal
            var base64Key =
                "YOUR_BASE64_PUBLIC_KEY";

            //instantiate the service connection                   
            ServiceConnection = new InAppBillingServiceConnection(this, base64Key);

            //hook into events
            ServiceConnection.OnConnected += async () => {
                //load inventory or other user specific items
                // Attach to billing events   
                ServiceConnection.BillingHandler.OnGetProductsError += (responseCode, ownedItems) => {
                    Console.WriteLine("Error getting products");
                };

                ServiceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (ownedItems) =>
                {
                    Console.WriteLine("Invalid owned items bundle returned");
                };

                ServiceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) =>
                {
                    Console.WriteLine("Error purchasing item {0}", sku);
                };

                ServiceConnection.BillingHandler.OnPurchaseConsumedError += (responseCode, token) =>
                {
                    Console.WriteLine("Error consuming previous purchase");
                };

                ServiceConnection.BillingHandler.InAppBillingProcesingError += (message) =>
                {
                    Console.WriteLine("In app billing processing error {0}", message);
                };

                ServiceConnection.BillingHandler.OnProductPurchased += (response, purchase, data, signature) =>
                {
                    // A successful purchase re-reads the owned items so IsPurchased turns true
                    // without a restart.
                    UpdateIsPurchased();
                };

                // Queries the single full-version product id; the first product returned becomes
                // what BuyApp buys and what UpdateIsPurchased compares against.
                var purchases = await ServiceConnection.BillingHandler.QueryInventoryAsync(new List<string>() { "fullversion" }, "inapp");

                if (purchases != null)
                {
                    FullVersionProduct = purchases.First();
                }

                // Sets the flag from purchases already owned, so an earlier purchase counts from
                // startup.
                UpdateIsPurchased();
            };

            ServiceConnection.OnInAppBillingError += (error, message) =>
            {
                Console.WriteLine(message);
            };

            //Connect to the service
            await Task.Factory.StartNew(() => ServiceConnection.Connect());
        }


		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			// Passes purchase flow results to the billing handler so it can complete the flow
			// started by BuyProduct.
			ServiceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
		}

		private void ListItemClicked(int itemId)
		{
			// Matches the menu item id against each category's hash code; an unknown id returns
			// quietly, and two categories sharing a hash would make SingleOrDefault throw.
			var voiceDataCategory = _voiceDataCategories.SingleOrDefault(x => x.GetHashCode() == itemId);

			if (voiceDataCategory == null)
			{
				return;
			}

			Log.Debug("DEBUG", String.Format("ListItemClicked On - {0}", voiceDataCategory.Name));

			var arguments = new Bundle();
			// The fragment receives the category Id as a string in its arguments.
			arguments.PutString(CategoryFragment.ExtraParamId, voiceDataCategory.Id.ToString());
			var fragment = new CategoryFragment
			{
				Arguments = arguments
			};
			try
			{
                // Replace without AddToBackStack, so switching categories leaves nothing for back
                // to pop; a commit that throws is only logged.
                this.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).Commit();
			}
			catch (Exception ex)
			{
				Log.Debug("DEBUG", "ListItemClicked Exception - " + ex);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// The home button shows the hamburger indicator set in OnCreate and opens the
				// drawer instead of navigating up.
				case Android.Resource.Id.Home:
					_drawerLayout.OpenDrawer((int)GravityFlags.Start);
					return true;

				case Resource.Id.menu_info:
					var fragment = this.SupportFragmentManager.FindFragmentByTag("infofragment");
					// Tapping info while it is already visible does nothing, so repeated taps do
					// not stack copies on the back stack.
					if (fragment == null || !fragment.IsVisible)
					{
						Android.Support.V4.App.Fragment infoFragment = new TabbedFragment();
                        // Added to the back stack under Main, so back returns to the category and
                        // OnBackPressed skips the double-press check.
                        this.SupportFragmentManager.BeginTransaction().SetCustomAnimations(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut).Replace(Resource.Id.content_frame, infoFragment, "infofragment").AddToBackStack("Main").Commit();
					}
					return true;

				case Resource.Id.menu_share_app:
                    this.ShareApp();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		private void ShareApp()
		{
			GAService.GetGASInstance().Track_App_Event("Android", "App share");
			// The shared text is the share-text resource followed directly by the store URL
			// resource, with no separator.
			var shareBody = string.Format("{0}{1}",this.Resources.GetString(Resource.String.share_text),this.Resources.GetString(Resource.String.google_url));
			var sharingIntent = new Intent(Intent.ActionSend);
			sharingIntent.SetType("text/plain");
			sharingIntent.PutExtra(Intent.ExtraText, shareBody);
			StartActivity(Intent.CreateChooser(sharingIntent, this.Resources.GetString(Resource.String.share_title)));
		}


		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.main, menu);
			return true;
		}

		// Needs FullVersionProduct from the connected billing handler, so it can only buy after
		// billing has connected and queried the inventory.
		public void BuyApp()
		{
			ServiceConnection.BillingHandler.BuyProduct(FullVersionProduct);
		}

		public bool IsPurchased
		{
			get { return this._isPurchased; }
		}

		private void UpdateIsPurchased()
		{
			// True when any owned in-app purchase has the full-version product's id.
			var purchases = ServiceConnection.BillingHandler.GetPurchases("inapp");
			this._isPurchased =
				purchases.Any(x => x.ProductId == this.FullVersionProduct.ProductId);
		}
	}
}
