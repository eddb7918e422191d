/*
 * Base for activities that supply a layout id: OnCreate inflates it, looks for a view with id
 * toolbar and, if one is found, installs it as the support action bar with the up and home buttons
 * enabled.
 */
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

namespace NordeTo.Droid.Activities
{
    public abstract class BaseActivity : AppCompatActivity
    {
        protected abstract int LayoutResource
        {
            get;
        }

        public Toolbar Toolbar
        {
            get;
            set;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(LayoutResource);

            Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }

        /// <summary>
        /// Setting this changes the toolbar's navigation icon, so it needs a toolbar to have been
        /// found in OnCreate.
        /// </summary>
        protected int ActionBarIcon
        {
            set
            {
                Toolbar.SetNavigationIcon(value);
            }
        }
    }
}
