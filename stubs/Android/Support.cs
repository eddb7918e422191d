// Stand-in for the Xamarin bindings that the app uses: Android Support v4, v7 AppCompat and
// Design, Google Play Services Ads, Xamarin.InAppBilling and Universal Image Loader.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    /// <summary>
    /// A system Back press is handled the same way in this stub: a popped fragment change consumes
    /// it, and with an empty back stack the activity's own handling runs.
    /// </summary>
    public class FragmentActivity : Activity
    {
        private FragmentManager _supportFragmentManager;

        public FragmentManager SupportFragmentManager => _supportFragmentManager ??= new FragmentManager(this);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }

    public class Fragment
    {
        internal string Tag;

        public Bundle Arguments { get; set; }
        public bool IsVisible { get; internal set; }
        public FragmentActivity Activity { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }

    public class FragmentManager
    {
        private readonly FragmentActivity _activity;
        private readonly Dictionary<int, Fragment> _shown = new();
        private readonly Stack<Action> _backStack = new();

        internal FragmentManager(FragmentActivity activity) => _activity = activity;

        public int BackStackEntryCount => _backStack.Count;

        public FragmentTransaction BeginTransaction() => new(this);

        public Fragment FindFragmentByTag(string tag) => _shown.Values.FirstOrDefault(f => f.Tag == tag);

        public bool PopBackStackImmediate()
        {
            if (_backStack.Count == 0)
            {
                return false;
            }
            _backStack.Pop()();
            return true;
        }

        internal void Replace(int containerViewId, Fragment fragment, bool addToBackStack)
        {
            var replaced = _shown.GetValueOrDefault(containerViewId);
            if (addToBackStack)
            {
                _backStack.Push(() => Show(containerViewId, replaced));
            }
            Show(containerViewId, fragment);
        }

        private void Show(int containerViewId, Fragment fragment)
        {
            if (_shown.Remove(containerViewId, out var old))
            {
                old.IsVisible = false;
            }
            var container = _activity.FindViewById<ViewGroup>(containerViewId);
            container.RemoveAllViews();
            if (fragment != null)
            {
                _shown[containerViewId] = fragment;
                fragment.Activity = _activity;
                fragment.IsVisible = true;
                container.AddView(fragment.OnCreateView(_activity.LayoutInflater, container, null));
            }
        }
    }

    public class FragmentTransaction
    {
        private readonly FragmentManager _manager;
        private int _containerViewId;
        private Fragment _fragment;
        private bool _addToBackStack;

        internal FragmentTransaction(FragmentManager manager) => _manager = manager;

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag = null)
        {
            _containerViewId = containerViewId;
            _fragment = fragment;
            fragment.Tag = tag;
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            _addToBackStack = true;
            return this;
        }

        /// <summary>
        /// The replacement happens here, at once, and 0 is returned; Android's Commit only
        /// schedules the transaction on the main thread and returns the back stack entry's id, or a
        /// negative number when AddToBackStack was not called.
        /// </summary>
        public int Commit()
        {
            _manager.Replace(_containerViewId, _fragment, _addToBackStack);
            return 0;
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }

        public void OpenDrawer(View drawerView) => Device.Show("drawer opened");

        public void OpenDrawer(int gravity) => Device.Show("drawer opened");

        public void CloseDrawers() => Device.Show("drawer closed");
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored and each call makes a fresh ActionBar, so a Subtitle set earlier
        /// is lost; AppCompat instead makes the given toolbar act as the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }

    public class ActionBar
    {
        public string Subtitle { get; set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }

        public void SetHomeButtonEnabled(bool enabled) { }

        public void SetHomeAsUpIndicator(int resId) { }
    }

    public static class NotificationCompat
    {
        public class Builder
        {
            private string _title;
            private string _text;
            private string _info;
            private int _progress;

            public Builder(Context context) { }

            public Builder SetContentTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _text = text;
                return this;
            }

            public Builder SetContentInfo(string info)
            {
                _info = info;
                return this;
            }

            /// <summary>
            /// This stub stores a whole percent, so max 200 and progress 50 give 25, a max of 0
            /// throws DivideByZeroException and indeterminate is ignored; the support library's
            /// builder keeps all three values as given.
            /// </summary>
            public Builder SetProgress(int max, int progress, bool indeterminate)
            {
                _progress = progress * 100 / max;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Notification Build() => new() { Text = $"{_title}: {_text} ({_info}) {_progress}%" };
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public void SetNavigationIcon(int resId) { }
    }

    public class PopupMenu
    {
        public PopupMenu(Context context, View anchor)
        {
            Menu = new Menu(item => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs { Item = item }));
        }

        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new();

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            Device.Popup = this;
            Device.Show("popup: " + Menu);
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public IMenuItem Item { get; init; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
            Menu = new Menu(item => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs { MenuItem = item }));
        }

        public IMenu Menu { get; }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public IMenuItem MenuItem { get; init; }
        }
    }

    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context) { }
    }

    public class TabLayout : ViewGroup
    {
        private readonly List<Tab> _tabs = new();

        public TabLayout(Context context) : base(context) { }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab NewTab() => new(this);

        public void AddTab(Tab tab)
        {
            tab.Position = _tabs.Count;
            _tabs.Add(tab);
        }

        public Tab GetTabAt(int index) => _tabs[index];

        public override string ToString() => string.Join(" | ", _tabs.Select(t => t.Text));

        public class Tab
        {
            private readonly TabLayout _parent;

            internal Tab(TabLayout parent) => _parent = parent;

            public string Text { get; private set; }
            public int Position { get; internal set; }

            public Tab SetText(int resId)
            {
                Text = _parent.Context.Resources.GetString(resId);
                return this;
            }

            public void Select() => _parent.TabSelected?.Invoke(_parent, new TabSelectedEventArgs { Tab = this });
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public Tab Tab { get; init; }
        }
    }
}

namespace Android.Gms.Ads
{
    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }

        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            // Loading finishes at once here, succeeding exactly when Device.NetworkAvailable is
            // true, and a failure calls no listener; the Mobile Ads SDK loads over the network and
            // reports a failure through OnAdFailedToLoad.
            IsLoaded = Device.NetworkAvailable;
            if (IsLoaded)
            {
                AdListener?.OnAdLoaded();
            }
        }

        /// <summary>
        /// OnAdClosed runs at once here, while the real advert calls it only after the user
        /// dismisses it.
        /// </summary>
        public void Show()
        {
            IsLoaded = false;
            Device.Show("advert shown");
            AdListener?.OnAdClosed();
        }
    }

    public class AdListener
    {
        public virtual void OnAdClosed() { }

        public virtual void OnAdLoaded() { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new();
        }
    }
}

namespace Xamarin.InAppBilling
{
    public class Product
    {
        public string ProductId { get; init; }
    }

    public class Purchase
    {
        public string ProductId { get; init; }
    }

    public class InAppBillingServiceConnection
    {
        public static readonly List<Purchase> Purchases = new();

        public InAppBillingServiceConnection(Activity activity, string publicKey) => BillingHandler = new InAppBillingHandler(activity);

        public InAppBillingHandler BillingHandler { get; }

        public event Action OnConnected;
        public event Action<int, string> OnInAppBillingError;

        public void Connect() => Device.Looper.Post(() => OnConnected?.Invoke(), 0);

        public void Disconnect() { }
    }

    public class InAppBillingHandler
    {
        private readonly Activity _activity;

        internal InAppBillingHandler(Activity activity) => _activity = activity;

        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnProductPurchasedError;
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<string> InAppBillingProcesingError;
        public event Action<int, Purchase, string, string> OnProductPurchased;

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType) => Task.FromResult<IList<Product>>(skuList.Select(sku => new Product { ProductId = sku }).ToList());

        public IList<Purchase> GetPurchases(string itemType) => InAppBillingServiceConnection.Purchases;

        public void BuyProduct(Product product)
        {
            Device.Show("purchase flow: " + product.ProductId);
            Device.Looper.Post(() => _activity.OnActivityResult(1001, Result.Canceled, null), 0);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data) => Device.Show("purchase result: " + resultCode);
    }
}

namespace Com.Nostra13.Universalimageloader.Core
{
    public class ImageLoader
    {
        private static readonly HttpClient Client = new();

        public static ImageLoader Instance { get; } = new();

        public async void DisplayImage(string uri, ImageView imageView)
        {
            // The bytes are fetched and reported but never put into imageView, where Universal
            // Image Loader would display them.
            var image = await Client.GetByteArrayAsync(uri);
            Device.Show($"image: {uri} ({image.Length} bytes)");
        }
    }
}
