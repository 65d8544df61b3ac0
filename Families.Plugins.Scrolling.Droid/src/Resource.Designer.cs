#pragma warning disable 1591

namespace Families.Plugins.Scrolling.Droid {
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource ()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public class Attribute {
			
			// aapt resource value: 0x7f010004
			public static int fastScrollEnabled = 2130771972;
			
			// aapt resource value: 0x7f010007
			public static int fastScrollHorizontalThumbDrawable = 2130771975;
			
			// aapt resource value: 0x7f010008
			public static int fastScrollHorizontalTrackDrawable = 2130771976;
			
			// aapt resource value: 0x7f010005
			public static int fastScrollVerticalThumbDrawable = 2130771973;
			
			// aapt resource value: 0x7f010006
			public static int fastScrollVerticalTrackDrawable = 2130771974;
			
			// aapt resource value: 0x7f010010
			public static int font = 2130771984;
			
			// aapt resource value: 0x7f010009
			public static int fontProviderAuthority = 2130771977;
			
			// aapt resource value: 0x7f01000c
			public static int fontProviderCerts = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public static int fontProviderFetchStrategy = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public static int fontProviderFetchTimeout = 2130771982;
			
			// aapt resource value: 0x7f01000a
			public static int fontProviderPackage = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public static int fontProviderQuery = 2130771979;
			
			// aapt resource value: 0x7f01000f
			public static int fontStyle = 2130771983;
			
			// aapt resource value: 0x7f010011
			public static int fontWeight = 2130771985;
			
			// aapt resource value: 0x7f010000
			public static int layoutManager = 2130771968;
			
			// aapt resource value: 0x7f010002
			public static int reverseLayout = 2130771970;
			
			// aapt resource value: 0x7f010001
			public static int spanCount = 2130771969;
			
			// aapt resource value: 0x7f010003
			public static int stackFromEnd = 2130771971;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Boolean {
			
			// aapt resource value: 0x7f070000
			public static int abc_action_bar_embed_tabs = 2131165184;
			
			static Boolean()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f080000
			public static int notification_action_color_filter = 2131230720;
			
			// aapt resource value: 0x7f080001
			public static int notification_icon_bg_color = 2131230721;
			
			// aapt resource value: 0x7f080002
			public static int ripple_material_light = 2131230722;
			
			// aapt resource value: 0x7f080003
			public static int secondary_text_default_material_light = 2131230723;

			static Color()
            {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Dimension {
			
			// aapt resource value: 0x7f04000a
			public static int compat_button_inset_horizontal_material = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public static int compat_button_inset_vertical_material = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public static int compat_button_padding_horizontal_material = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public static int compat_button_padding_vertical_material = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public static int compat_control_corner_material = 2130968590;
			
			// aapt resource value: 0x7f040000
			public static int fastscroll_default_thickness = 2130968576;
			
			// aapt resource value: 0x7f040001
			public static int fastscroll_margin = 2130968577;
			
			// aapt resource value: 0x7f040002
			public static int fastscroll_minimum_range = 2130968578;
			
			// aapt resource value: 0x7f040003
			public static int item_touch_helper_max_drag_scroll_per_frame = 2130968579;
			
			// aapt resource value: 0x7f040004
			public static int item_touch_helper_swipe_escape_max_velocity = 2130968580;
			
			// aapt resource value: 0x7f040005
			public static int item_touch_helper_swipe_escape_velocity = 2130968581;
			
			// aapt resource value: 0x7f04000f
			public static int notification_action_icon_size = 2130968591;
			
			// aapt resource value: 0x7f040010
			public static int notification_action_text_size = 2130968592;
			
			// aapt resource value: 0x7f040011
			public static int notification_big_circle_margin = 2130968593;
			
			// aapt resource value: 0x7f040007
			public static int notification_content_margin_start = 2130968583;
			
			// aapt resource value: 0x7f040012
			public static int notification_large_icon_height = 2130968594;
			
			// aapt resource value: 0x7f040013
			public static int notification_large_icon_width = 2130968595;
			
			// aapt resource value: 0x7f040008
			public static int notification_main_column_padding_top = 2130968584;
			
			// aapt resource value: 0x7f040009
			public static int notification_media_narrow_margin = 2130968585;
			
			// aapt resource value: 0x7f040014
			public static int notification_right_icon_size = 2130968596;
			
			// aapt resource value: 0x7f040006
			public static int notification_right_side_padding_top = 2130968582;
			
			// aapt resource value: 0x7f040015
			public static int notification_small_icon_background_padding = 2130968597;
			
			// aapt resource value: 0x7f040016
			public static int notification_small_icon_size_as_large = 2130968598;
			
			// aapt resource value: 0x7f040017
			public static int notification_subtext_size = 2130968599;
			
			// aapt resource value: 0x7f040018
			public static int notification_top_pad = 2130968600;
			
			// aapt resource value: 0x7f040019
			public static int notification_top_pad_large_text = 2130968601;

			static Dimension()
            {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public static int notification_action_background = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int notification_bg = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int notification_bg_low = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int notification_bg_low_normal = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int notification_bg_low_pressed = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int notification_bg_normal = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int notification_bg_normal_pressed = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int notification_icon_background = 2130837511;

			// aapt resource value: 0x7f02000a
			public static int notification_template_icon_bg = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int notification_template_icon_low_bg = 2130837515;
			
			// aapt resource value: 0x7f020008
			public static int notification_tile_bg = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int notify_panel_notification_icon_bg = 2130837513;

			static Drawable()
            {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f05000c
			public static int action_container = 2131034124;
			
			// aapt resource value: 0x7f050018
			public static int action_divider = 2131034136;
			
			// aapt resource value: 0x7f05000d
			public static int action_image = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public static int action_text = 2131034126;
			
			// aapt resource value: 0x7f050019
			public static int actions = 2131034137;
			
			// aapt resource value: 0x7f050007
			public static int @async = 2131034119;
			
			// aapt resource value: 0x7f050008
			public static int blocking = 2131034120;
			
			// aapt resource value: 0x7f050017
			public static int chronometer = 2131034135;
			
			// aapt resource value: 0x7f050009
			public static int forever = 2131034121;
			
			// aapt resource value: 0x7f050010
			public static int icon = 2131034128;
			
			// aapt resource value: 0x7f05001a
			public static int icon_group = 2131034138;
			
			// aapt resource value: 0x7f050013
			public static int info = 2131034131;
			
			// aapt resource value: 0x7f05000a
			public static int italic = 2131034122;
			
			// aapt resource value: 0x7f050000
			public static int item_touch_helper_previous_elevation = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int line1 = 2131034113;
			
			// aapt resource value: 0x7f050002
			public static int line3 = 2131034114;
			
			// aapt resource value: 0x7f05000b
			public static int normal = 2131034123;

			// aapt resource value: 0x7f050015
			public static int notification_background = 2131034133;
			
			// aapt resource value: 0x7f050011
			public static int notification_main_column = 2131034129;
			
			// aapt resource value: 0x7f05000f
			public static int notification_main_column_container = 2131034127;
			
			// aapt resource value: 0x7f050014
			public static int right_icon = 2131034132;
			
			// aapt resource value: 0x7f050012
			public static int right_side = 2131034130;
			
			// aapt resource value: 0x7f050003
			public static int tag_transition_group = 2131034115;
			
			// aapt resource value: 0x7f050004
			public static int text = 2131034116;
			
			// aapt resource value: 0x7f050005
			public static int text2 = 2131034117;
			
			// aapt resource value: 0x7f050016
			public static int time = 2131034134;
			
			// aapt resource value: 0x7f050006
			public static int title = 2131034118;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f0a0000
			public static int status_bar_notification_info_maxnum = 2131361792;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public static int notification_action = 2130903040;		

			// aapt resource value: 0x7f030001
			public static int notification_action_tombstone = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int notification_template_custom_big = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int notification_template_icon_group = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int notification_template_part_chronometer = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int notification_template_part_time = 2130903045;

			static Layout()
            {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f060002
			public static int ApplicationName = 2131099650;
			
			// aapt resource value: 0x7f060001
			public static int Hello = 2131099649;
			
			// aapt resource value: 0x7f060000
			public static int status_bar_notification_info_overflow = 2131099648;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f090000
			public static int TextAppearance_Compat_Notification = 2131296256;

			// aapt resource value: 0x7f090001
			public static int TextAppearance_Compat_Notification_Info = 2131296257;
			
			// aapt resource value: 0x7f090006
			public static int TextAppearance_Compat_Notification_Line2 = 2131296262;
			
			// aapt resource value: 0x7f090002
			public static int TextAppearance_Compat_Notification_Time = 2131296258;
			
			// aapt resource value: 0x7f090003
			public static int TextAppearance_Compat_Notification_Title = 2131296259;

			// aapt resource value: 0x7f090004
			public static int Widget_Compat_NotificationActionContainer = 2131296260;
			
			// aapt resource value: 0x7f090005
			public static int Widget_Compat_NotificationActionText = 2131296261;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
		
		public class Styleable {
			
			public static int[] FontFamily = {
					2130771977,
					2130771978,
					2130771979,
					2130771980,
					2130771981,
					2130771982};
			
			// aapt resource value: 0
			public static int FontFamily_fontProviderAuthority = 0;
			
			// aapt resource value: 3
			public static int FontFamily_fontProviderCerts = 3;
			
			// aapt resource value: 4
			public static int FontFamily_fontProviderFetchStrategy = 4;
			
			// aapt resource value: 5
			public static int FontFamily_fontProviderFetchTimeout = 5;
			
			// aapt resource value: 1
			public static int FontFamily_fontProviderPackage = 1;
			
			// aapt resource value: 2
			public static int FontFamily_fontProviderQuery = 2;
			
			public static int[] FontFamilyFont = {
					16844082,
					16844083,
					16844095,
					2130771983,
					2130771984,
					2130771985};
			
			// aapt resource value: 0
			public static int FontFamilyFont_android_font = 0;
			
			// aapt resource value: 2
			public static int FontFamilyFont_android_fontStyle = 2;
			
			// aapt resource value: 1
			public static int FontFamilyFont_android_fontWeight = 1;
			
			// aapt resource value: 4
			public static int FontFamilyFont_font = 4;
			
			// aapt resource value: 3
			public static int FontFamilyFont_fontStyle = 3;
			
			// aapt resource value: 5
			public static int FontFamilyFont_fontWeight = 5;
			
			public static int[] RecyclerView = {
					16842948,
					16842993,
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976};
			
			// aapt resource value: 1
			public static int RecyclerView_android_descendantFocusability = 1;
			
			// aapt resource value: 0
			public static int RecyclerView_android_orientation = 0;
			
			// aapt resource value: 6
			public static int RecyclerView_fastScrollEnabled = 6;
			
			// aapt resource value: 9
			public static int RecyclerView_fastScrollHorizontalThumbDrawable = 9;
			
			// aapt resource value: 10
			public static int RecyclerView_fastScrollHorizontalTrackDrawable = 10;
			
			// aapt resource value: 7
			public static int RecyclerView_fastScrollVerticalThumbDrawable = 7;
			
			// aapt resource value: 8
			public static int RecyclerView_fastScrollVerticalTrackDrawable = 8;
			
			// aapt resource value: 2
			public static int RecyclerView_layoutManager = 2;
			
			// aapt resource value: 4
			public static int RecyclerView_reverseLayout = 4;
			
			// aapt resource value: 3
			public static int RecyclerView_spanCount = 3;
			
			// aapt resource value: 5
			public static int RecyclerView_stackFromEnd = 5;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
		}
	}
}
