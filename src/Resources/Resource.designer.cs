// Made by aapt from the files under Resources/.
namespace NordeTo.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int ic_downloaded = 0x7f020000;
            public const int ic_hamburger = 0x7f020001;
            public const int icon = 0x7f020002;
            public const int icon_rosso = 0x7f020003;
        }

        public partial class Id
        {
            public const int buyButton = 0x7f070011;
            public const int content_frame = 0x7f070002;
            public const int drawerlayout = 0x7f070000;
            public const int fab = 0x7f070009;
            public const int fullVersionPage = 0x7f070010;
            public const int grid = 0x7f07000c;
            public const int groupImage = 0x7f07000a;
            public const int groupName = 0x7f07000b;
            public const int headerDescription = 0x7f070007;
            public const int headerImageView = 0x7f070005;
            public const int headerTitle = 0x7f070006;
            public const int infoPage = 0x7f07000e;
            public const int itemDownloaded = 0x7f070013;
            public const int itemName = 0x7f070012;
            public const int list = 0x7f070008;
            public const int menu_info = 0x7f070019;
            public const int menu_share_app = 0x7f07001a;
            public const int navigationView = 0x7f070003;
            public const int sendImageItem = 0x7f070015;
            public const int sendItem = 0x7f070014;
            public const int setasAlarm = 0x7f070018;
            public const int setasNotification = 0x7f070017;
            public const int setasRingtone = 0x7f070016;
            public const int tabs = 0x7f07000d;
            public const int toolbar = 0x7f070001;
            public const int webView = 0x7f070004;
            public const int websiteLink = 0x7f07000f;
        }

        public partial class Layout
        {
            public const int activity_main = 0x7f030000;
            public const int activity_web_browser = 0x7f030001;
            public const int ActivityDetail = 0x7f030002;
            public const int category_cell = 0x7f030003;
            public const int fragment_category = 0x7f030004;
            public const int fragment_tabbed = 0x7f030005;
            public const int voice_item = 0x7f030006;
        }

        public partial class Menu
        {
            public const int list_context_menu = 0x7f060000;
            public const int main = 0x7f060001;
        }

        public partial class String
        {
            public const int app_name = 0x7f040000;
            public const int buy = 0x7f04001a;
            public const int chooser_text = 0x7f040013;
            public const int error_title = 0x7f040003;
            public const int full_version_text = 0x7f040019;
            public const int google_url = 0x7f040009;
            public const int info_text = 0x7f040016;
            public const int message_alert_alarm = 0x7f040012;
            public const int message_alert_download = 0x7f04000e;
            public const int message_alert_notification = 0x7f040011;
            public const int message_alert_premium = 0x7f04000f;
            public const int message_alert_ringtone = 0x7f040010;
            public const int message_loading = 0x7f04000c;
            public const int message_social_wait = 0x7f04000d;
            public const int press_two_times_back = 0x7f040004;
            public const int progress_message_error = 0x7f040002;
            public const int progress_message_loading = 0x7f040001;
            public const int share_text = 0x7f04000a;
            public const int share_title = 0x7f04000b;
            public const int support_already = 0x7f040008;
            public const int support_later = 0x7f040007;
            public const int support_message = 0x7f040005;
            public const int support_yes = 0x7f040006;
            public const int tab_full_version = 0x7f040015;
            public const int tab_info = 0x7f040014;
            public const int website = 0x7f040017;
            public const int website_url = 0x7f040018;
        }

        public partial class Style
        {
            public const int RingtoneChangedDialogStyle = 0x7f050000;
        }
    }
}
