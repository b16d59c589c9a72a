// The designer class the .NET for Android build generates from Resources/ (aapt's numbering: package
// 0x7f, one type byte per resource type in the order aapt meets them, entries in file order).
// Theme_MaterialComponents_DayNight_Dialog is the Material Components library's style, merged in by the build.
namespace _Microsoft.Android.Resource.Designer
{
    public partial class ResourceConstant
    {
        public partial class Drawable
        {
            /// <summary>
            /// Each value reads 0xPPTTEEEE: package 0x7f, then the type byte, then the entry index.
            /// Drawable is type 0x02 here, and its entries count up from 0.
            /// </summary>
            public const int ic_tile_default = 0x7f020000;
            public const int ic_tile_icon = 0x7f020001;
        }

        public partial class Layout
        {
            public const int activity_settings = 0x7f030000;
        }

        public partial class Xml
        {
            /// <summary>
            /// These name the XML files pref_general and shortcuts under Resources/xml.
            /// </summary>
            public const int pref_general = 0x7f040000;
            public const int shortcuts = 0x7f040001;
        }

        public partial class Array
        {
            public const int settings_timer_entries = 0x7f050000;
            public const int settings_timer_values = 0x7f050001;
        }

        public partial class Color
        {
            public const int colorAccent = 0x7f060000;
        }

        public partial class String
        {
            /// <summary>
            /// Adding or removing a string in Resources/ renumbers every later entry in file order.
            /// These values change between builds, so refer to them only through the names and
            /// never store the numbers.
            /// </summary>
            public const int app_name = 0x7f070000;
            public const int tile_subtitle = 0x7f070001;
            public const int tile_subtitle_active = 0x7f070002;
            public const int key_instructions_dialog_title = 0x7f070003;
            public const int key_instructions_dialog_message = 0x7f070004;
            public const int key_instructions_dialog_ok = 0x7f070005;
            public const int caffeine_notification_description = 0x7f070006;
            public const int notification_title = 0x7f070007;
            public const int notification_text = 0x7f070008;
            public const int notification_toggle = 0x7f070009;
            public const int allow_notifications_denied_message = 0x7f07000a;
            public const int expert_mode_turned_on = 0x7f07000b;
            public const int expert_mode_is_on = 0x7f07000c;
            public const int settings_requires_restart = 0x7f07000d;
            public const int settings_title_only_no_effect = 0x7f07000e;
            public const int settings_hide_icon_requires_system = 0x7f07000f;
            public const int settings_compatible_mode_auto_selected = 0x7f070010;
            public const int settings_compatible_mode_not_implemented = 0x7f070011;
            public const int settings_allow_dimming = 0x7f070012;
            public const int settings_allow_dimming_compatible_mode_is_on = 0x7f070013;
            public const int settings_allow_notifications_title = 0x7f070014;
            public const int settings_ignore_battery_optimization_title = 0x7f070015;
            public const int settings_timer_title = 0x7f070016;
            public const int settings_auto_off_title = 0x7f070017;
            public const int settings_compatible_mode_title = 0x7f070018;
            public const int settings_compatible_mode_summary = 0x7f070019;
            public const int settings_allow_dimming_title = 0x7f07001a;
            public const int settings_tile_title_title = 0x7f07001b;
            public const int lab_title = 0x7f07001c;
            public const int settings_title_only_title = 0x7f07001d;
            public const int settings_hide_icon_title = 0x7f07001e;
            public const int settings_exclude_from_recents_title = 0x7f07001f;
            public const int settings_expert_mode_title = 0x7f070020;
            public const int settings_developer_title = 0x7f070021;
            public const int settings_version_title = 0x7f070022;
            public const int battery_hint = 0x7f070023;
            public const int battery_optimization_help = 0x7f070024;
            public const int shortcut_toggle = 0x7f070025;
            public const int shortcut_on = 0x7f070026;
            public const int shortcut_off = 0x7f070027;
        }

        public partial class Plurals
        {
            /// <summary>
            /// Plurals are their own resource type. They are read with GetQuantityString, which
            /// picks the form by count, not with GetString.
            /// </summary>
            public const int expert_mode_countdown = 0x7f080000;
        }

        public partial class Style
        {
            public const int AppTheme = 0x7f090000;
            /// <summary>
            /// This style comes from the Material Components library merged in by the build. It
            /// gets an id in this package alongside the app's own AppTheme.
            /// </summary>
            public const int Theme_MaterialComponents_DayNight_Dialog = 0x7f090001;
        }

        public partial class Id
        {
            /// <summary>
            /// View ids are the last type here, 0x0a. They are assigned in the order the layouts
            /// declare them.
            /// </summary>
            public const int toolbar = 0x7f0a0000;
            public const int scroll_view = 0x7f0a0001;
            public const int battery_hint_card = 0x7f0a0002;
            public const int battery_optimization_help = 0x7f0a0003;
            public const int settings = 0x7f0a0004;
        }
    }
}
