#pragma warning disable 1591

namespace Families.Droid
{
	public partial class Resource
	{
		
		public class Id
		{
			
			public const int ALT = 2131558490;
			
			public const int AlbumCreate_Date_TextInputLayout = 2131558584;
			
			public const int AlbumCreate_Fragment_Date = 2131558585;
			
			public const int AlbumCreate_Name_EditText = 2131558583;
			
			public const int AlbumDetail_Comments_RecyclerView = 2131558600;
			
			public const int AlbumDetail_Fab_FromCameraRoll = 2131558597;
			
			public const int AlbumDetail_Fab_FromGallery = 2131558598;
			
			public const int AlbumDetail_Fab_Menu = 2131558596;
			
			public const int AlbumDetail_Fragment_Comments_EmptyLayout = 2131558599;
			
			public const int AlbumDetail_Fragment_Pictures_EmptyLayout = 2131558605;
			
			public const int AlbumDetail_Pictures_Picture = 2131558607;
			
			public const int AlbumDetail_Pictures_RecyclerView = 2131558606;
			
			public const int AlbumDetail_Toolbar_Menu_Delete = 2131558870;
			
			public const int AlbumDetail_Toolbar_Menu_Edit = 2131558869;
			
			public const int AlbumDetail_Toolbar_Menu_Share = 2131558868;
			
			public const int AlbumDetailAppBarLayout = 2131558586;
			
			public const int AlbumDetailCollapsingToolbar = 2131558587;
			
			public const int AlbumDetailCommentPostDate = 2131558603;
			
			public const int AlbumDetailCommentPosterAvatar = 2131558601;
			
			public const int AlbumDetailCommentPosterName = 2131558602;
			
			public const int AlbumDetailCommentText = 2131558604;
			
			public const int AlbumDetailExpandedContainer = 2131558591;
			
			public const int AlbumDetailExpandedDate = 2131558593;
			
			public const int AlbumDetailExpandedTitle = 2131558592;
			
			public const int AlbumDetailHeaderImage = 2131558588;
			
			public const int AlbumDetailHeaderTitle = 2131558590;
			
			public const int AlbumDetailPager = 2131558595;
			
			public const int AlbumDetailTabLayout = 2131558594;
			
			public const int AlbumDetailToolbar = 2131558589;
			
			public const int AlbumEdit_Date_TextInputLayout = 2131558609;
			
			public const int AlbumEdit_Fragment_Date = 2131558610;
			
			public const int AlbumEdit_Name_EditText = 2131558608;
			
			public const int AlbumList_Album_Name = 2131558615;
			
			public const int AlbumList_Album_NbPictures = 2131558616;
			
			public const int AlbumList_Album_Thumbnail = 2131558614;
			
			public const int AlbumList_CreateButton = 2131558613;
			
			public const int AlbumList_Fragment_EmptyLayout = 2131558611;
			
			public const int AlbumList_RecyclerView = 2131558612;
			
			public const int CTRL = 2131558491;
			
			public const int ChangePassword_Toolbar = 2131558626;
			
			public const int ChangePassword_UpdateButton = 2131558627;
			
			public const int CommentList_Comment_Date = 2131558648;
			
			public const int CommentList_Comment_Header = 2131558646;
			
			public const int CommentList_Comment_PosterAvatar = 2131558645;
			
			public const int CommentList_Comment_PosterName = 2131558647;
			
			public const int CommentList_Comment_Text = 2131558649;
			
			public const int Comments_List = 2131558642;
			
			public const int Comments_NewComment = 2131558643;
			
			public const int Comments_SendComment = 2131558644;
			
			public const int Comments_Title = 2131558641;
			
			public const int Common_QrCode_Code = 2131558650;
			
			public const int Common_QrCode_Image = 2131558651;
			
			public const int Common_SlideShow_BottomToolbar = 2131558664;
			
			public const int Common_SlideShow_CommentButton = 2131558665;
			
			public const int Common_SlideShow_Fragment_Picture = 2131558667;
			
			public const int Common_SlideShow_Pager = 2131558662;
			
			public const int Common_SlideShow_SavePictureButton = 2131558666;
			
			public const int Common_SlideShow_TopToolbar = 2131558663;
			
			public const int ConnectionButton = 2131558765;
			
			public const int Contact_Toolbar = 2131558668;
			
			public const int EventCreate_Date_TextInputLayout = 2131558687;
			
			public const int EventCreate_Fragment_Date = 2131558688;
			
			public const int EventCreate_Fragment_Switch = 2131558689;
			
			public const int EventDetail_AppBarLayout = 2131558690;
			
			public const int EventDetail_Attendee_Avatar = 2131558704;
			
			public const int EventDetail_Attendee_IsRelativeLayout = 2131558705;
			
			public const int EventDetail_Attendee_IsRelativeText = 2131558706;
			
			public const int EventDetail_Attendee_Name = 2131558707;
			
			public const int EventDetail_Attendees_RecyclerView = 2131558702;
			
			public const int EventDetail_CollapsingToolbarLayout = 2131558691;
			
			public const int EventDetail_Comments_RecyclerView = 2131558709;
			
			public const int EventDetail_Event_Title = 2131558695;
			
			public const int EventDetail_Fab_FromCameraRoll = 2131558699;
			
			public const int EventDetail_Fab_FromGallery = 2131558700;
			
			public const int EventDetail_Fab_Menu = 2131558698;
			
			public const int EventDetail_Fragment_Attendees_EmptyLayout = 2131558701;
			
			public const int EventDetail_Fragment_Comments_EmptyLayout = 2131558708;
			
			public const int EventDetail_Fragment_Pictures_EmptyLayout = 2131558714;
			
			public const int EventDetail_Picture_Avatar = 2131558717;
			
			public const int EventDetail_Pictures_Picture = 2131558716;
			
			public const int EventDetail_Pictures_RecyclerView = 2131558715;
			
			public const int EventDetail_TabLayout = 2131558696;
			
			public const int EventDetail_Toobar_Header = 2131558694;
			
			public const int EventDetail_Toolbar = 2131558692;
			
			public const int EventDetail_Toolbar_Menu_Delete = 2131558873;
			
			public const int EventDetail_Toolbar_Menu_Leave = 2131558874;
			
			public const int EventDetail_Toolbar_Menu_QrCode = 2131558872;
			
			public const int EventDetail_Toolbar_Menu_Share = 2131558871;
			
			public const int EventDetail_Toolbar_Title = 2131558693;
			
			public const int EventDetail_ViewPager = 2131558697;
			
			public const int EventDetailCommentPostDate = 2131558712;
			
			public const int EventDetailCommentPosterAvatar = 2131558710;
			
			public const int EventDetailCommentPosterName = 2131558711;
			
			public const int EventDetailCommentText = 2131558713;
			
			public const int EventList_Event_Avatar = 2131558725;
			
			public const int EventList_Event_Date = 2131558728;
			
			public const int EventList_Event_Info = 2131558727;
			
			public const int EventList_Event_Name = 2131558726;
			
			public const int EventList_Event_Thumbnail = 2131558724;
			
			public const int EventList_Fragment_EmptyLayout = 2131558718;
			
			public const int EventList_Fragment_Fab_WithCode = 2131558721;
			
			public const int EventList_Fragment_Fab_WithName = 2131558723;
			
			public const int EventList_Fragment_Fab_WithQrCode = 2131558722;
			
			public const int EventList_Fragment_FloatingActionMenu = 2131558720;
			
			public const int EventList_RecyclerView = 2131558719;
			
			public const int FUNCTION = 2131558492;
			
			public const int FamilyAddMember_Member_SelectedOverlay = 2131558732;
			
			public const int FamilyAddMember_Member_Thumbnail = 2131558731;
			
			public const int FamilyAddMember_RecyclerView = 2131558730;
			
			public const int FamilyAddMember_Toolbar = 2131558729;
			
			public const int FamilyAddMember_Toolbar_Menu_Validate = 2131558875;
			
			public const int FamilyDetail_AddMember_FloatingButton = 2131558735;
			
			public const int FamilyDetail_Member_Avatar = 2131558736;
			
			public const int FamilyDetail_Member_Email = 2131558738;
			
			public const int FamilyDetail_Member_Name = 2131558737;
			
			public const int FamilyDetail_RecyclerView = 2131558734;
			
			public const int FamilyDetail_Toolbar = 2131558733;
			
			public const int FamilyDetail_Toolbar_Menu_Delete = 2131558876;
			
			public const int FamilyList_Toolbar = 2131558855;
			
			public const int Home_BottomBar_Item_Album = 2131558878;
			
			public const int Home_BottomBar_Item_Event = 2131558879;
			
			public const int Home_BottomBar_Item_Family = 2131558880;
			
			public const int Home_BottomBar_Item_News = 2131558877;
			
			public const int Home_BottomBar_Item_Notification = 2131558881;
			
			public const int Home_CoordinatorLayout = 2131558740;
			
			public const int Home_DrawerLayout = 2131558739;
			
			public const int Home_Frame_Fragments = 2131558742;
			
			public const int Home_NavigationView = 2131558743;
			
			public const int Home_NavigationView_Menu_Contact = 2131558882;
			
			public const int Home_NavigationView_Menu_Disconnect = 2131558884;
			
			public const int Home_NavigationView_Menu_Settings = 2131558883;
			
			public const int Home_Toolbar = 2131558741;
			
			public const int Home_Toolbar_Menu_ScanCode = 2131558885;
			
			public const int InvitationList_Invitation_AcceptRelativeButton = 2131558751;
			
			public const int InvitationList_Invitation_Avatar = 2131558749;
			
			public const int InvitationList_Invitation_Message = 2131558750;
			
			public const int InvitationList_Invitation_RefuseRelativeButton = 2131558752;
			
			public const int InvitationList_Invitations_EmptyLayout = 2131558747;
			
			public const int InvitationList_RecyclerView = 2131558748;
			
			public const int InvitationList_Toolbar = 2131558746;
			
			public const int Login_Email = 2131558763;
			
			public const int Login_Password = 2131558764;
			
			public const int META = 2131558493;
			
			public const int MemberDetail_Albums_EmptyLayout = 2131558774;
			
			public const int MemberDetail_Member_Avatar = 2131558771;
			
			public const int MemberDetail_RecyclerView = 2131558775;
			
			public const int MemberDetail_Toolbar_Menu_Delete = 2131558886;
			
			public const int MemberDetailAppBarLayout = 2131558766;
			
			public const int MemberDetailCollapsingToolbar = 2131558767;
			
			public const int MemberDetailExpandedContainer = 2131558770;
			
			public const int MemberDetailExpandedDate = 2131558773;
			
			public const int MemberDetailExpandedTitle = 2131558772;
			
			public const int MemberDetailHeaderTitle = 2131558769;
			
			public const int MemberDetailToolbar = 2131558768;
			
			public const int MemberList_Fragment_EmptyLayout = 2131558776;
			
			public const int MemberList_Fragment_Fab_AddMemberByCode = 2131558780;
			
			public const int MemberList_Fragment_Fab_AddMemberByEmail = 2131558779;
			
			public const int MemberList_Fragment_Fab_AddMemberByScan = 2131558781;
			
			public const int MemberList_Fragment_FloatingActionMenu = 2131558778;
			
			public const int MemberList_Member_Avatar = 2131558782;
			
			public const int MemberList_Member_Email = 2131558784;
			
			public const int MemberList_Member_Name = 2131558783;
			
			public const int MemberList_RecyclerView = 2131558777;
			
			public const int MvvmCrossTagId = 2131558429;
			
			public const int MvxBindingTagUnique = 2131558430;
			
			public const int NotificationList_Fragment_EmptyLayout = 2131558804;
			
			public const int NotificationList_Notification_Date = 2131558808;
			
			public const int NotificationList_Notification_Message = 2131558807;
			
			public const int NotificationList_Notification_PosterAvatar = 2131558806;
			
			public const int NotificationList_RecyclerView = 2131558805;
			
			public const int PhotoBox_Pager = 2131558810;
			
			public const int PhotoBox_TabLayout = 2131558809;
			
			public const int Photos_EmptyLayout = 2131558811;
			
			public const int Photos_Picture = 2131558813;
			
			public const int Photos_RecyclerView = 2131558812;
			
			public const int Picture_AppBarLayout = 2131558815;
			
			public const int Picture_BottomToolbar = 2131558817;
			
			public const int Picture_CommentButton = 2131558818;
			
			public const int Picture_Image = 2131558814;
			
			public const int Picture_TopToolbar = 2131558816;
			
			public const int PicturePicker_Overlay = 2131558822;
			
			public const int PicturePicker_Picture = 2131558821;
			
			public const int PicturePicker_RecyclerView = 2131558820;
			
			public const int PicturePicker_Toolbar = 2131558819;
			
			public const int PicturePicker_Toolbar_Menu_Validate = 2131558887;
			
			public const int PublicationList_Fragment_EmptyLayout = 2131558829;
			
			public const int PublicationList_Fragment_RecyclerView_Empty = 2131558830;
			
			public const int PublicationList_Publication_AlbumName = 2131558833;
			
			public const int PublicationList_Publication_Date = 2131558834;
			
			public const int PublicationList_Publication_Images_First = 2131558837;
			
			public const int PublicationList_Publication_Images_Fourth = 2131558841;
			
			public const int PublicationList_Publication_Images_Second = 2131558838;
			
			public const int PublicationList_Publication_Images_Third = 2131558839;
			
			public const int PublicationList_Publication_ImagesGrid = 2131558836;
			
			public const int PublicationList_Publication_Plus = 2131558840;
			
			public const int PublicationList_Publication_Plus_Text = 2131558842;
			
			public const int PublicationList_Publication_PosterAvatar = 2131558832;
			
			public const int PublicationList_Publication_PosterName = 2131558835;
			
			public const int PublicationList_RecyclerView = 2131558831;
			
			public const int QuickTour_Page1_Description = 2131558846;
			
			public const int QuickTour_Page1_Title = 2131558845;
			
			public const int QuickTour_Page2_Description = 2131558848;
			
			public const int QuickTour_Page2_ScanButton = 2131558849;
			
			public const int QuickTour_Page2_Title = 2131558847;
			
			public const int QuickTour_Page3_Description = 2131558853;
			
			public const int QuickTour_Page3_FinishButton = 2131558854;
			
			public const int QuickTour_Page3_Title = 2131558852;
			
			public const int QuickTour_Pager = 2131558843;
			
			public const int QuickTour_TextLayout = 2131558844;
			
			public const int RelativeList_Fragment_EmptyLayout = 2131558856;
			
			public const int RelativeList_Fragment_Fab_AddFamily = 2131558858;
			
			public const int RelativeList_RecyclerView = 2131558857;
			
			public const int RelativeList_Relative_Avatar = 2131558859;
			
			public const int RelativeList_Relative_MembersCount = 2131558861;
			
			public const int RelativeList_Relative_Name = 2131558860;
			
			public const int SHIFT = 2131558494;
			
			public const int SYM = 2131558495;
			
			public const int Settings_Content = 2131558863;
			
			public const int Settings_Toolbar = 2131558862;
			
			public const int ShareToRelatives_Fragment_Family_RecyclerView = 2131558655;
			
			public const int ShareToRelatives_Fragment_Family_SelectedOverlay = 2131558657;
			
			public const int ShareToRelatives_Fragment_Family_Thumbnail = 2131558656;
			
			public const int ShareToRelatives_Fragment_Member_Name = 2131558661;
			
			public const int ShareToRelatives_Fragment_Member_RecyclerView = 2131558658;
			
			public const int ShareToRelatives_Fragment_Member_SelectedOverlay = 2131558660;
			
			public const int ShareToRelatives_Fragment_Member_Thumbnail = 2131558659;
			
			public const int ShareToRelatives_TabLayout = 2131558653;
			
			public const int ShareToRelatives_Toolbar = 2131558652;
			
			public const int ShareToRelatives_Toolbar_Menu_Validate = 2131558888;
			
			public const int ShareToRelatives_ViewPager = 2131558654;
			
			public const int User_Avatar = 2131558744;
			
			public const int User_PhotoProgress = 2131558745;
			
			public const int action0 = 2131558788;
			
			public const int action_bar = 2131558568;
			
			public const int action_bar_activity_content = 2131558401;
			
			public const int action_bar_container = 2131558567;
			
			public const int action_bar_root = 2131558563;
			
			public const int action_bar_spinner = 2131558402;
			
			public const int action_bar_subtitle = 2131558535;
			
			public const int action_bar_title = 2131558534;
			
			public const int action_container = 2131558785;
			
			public const int action_context_bar = 2131558569;
			
			public const int action_divider = 2131558792;
			
			public const int action_image = 2131558786;
			
			public const int action_menu_divider = 2131558403;
			
			public const int action_menu_presenter = 2131558404;
			
			public const int action_mode_bar = 2131558565;
			
			public const int action_mode_bar_stub = 2131558564;
			
			public const int action_mode_close_button = 2131558536;
			
			public const int action_text = 2131558787;
			
			public const int actions = 2131558801;
			
			public const int activity_chooser_view_content = 2131558537;
			
			public const int @add = 2131558480;
			
			public const int adjust_height = 2131558433;
			
			public const int adjust_width = 2131558434;
			
			public const int alertTitle = 2131558556;
			
			public const int alignBounds = 2131558461;
			
			public const int alignMargins = 2131558462;
			
			public const int all = 2131558508;
			
			public const int always = 2131558496;
			
			public const int @async = 2131558524;
			
			public const int auto = 2131558439;
			
			public const int automatic = 2131558442;
			
			public const int barrier = 2131558520;
			
			public const int bb_bottom_bar_background_overlay = 2131558621;
			
			public const int bb_bottom_bar_background_view = 2131558620;
			
			public const int bb_bottom_bar_icon = 2131558624;
			
			public const int bb_bottom_bar_item_container = 2131558622;
			
			public const int bb_bottom_bar_outer_container = 2131558618;
			
			public const int bb_bottom_bar_shadow = 2131558619;
			
			public const int bb_bottom_bar_title = 2131558625;
			
			public const int bb_tablet_right_border = 2131558623;
			
			public const int bb_user_content_container = 2131558617;
			
			public const int beginning = 2131558488;
			
			public const int blocking = 2131558525;
			
			public const int bottom = 2131558453;
			
			public const int box_count = 2131558451;
			
			public const int button = 2131558452;
			
			public const int buttonPanel = 2131558543;
			
			public const int cancel_action = 2131558789;
			
			public const int cancel_button = 2131558632;
			
			public const int card_view = 2131558703;
			
			public const int center = 2131558456;
			
			public const int center_horizontal = 2131558463;
			
			public const int center_vertical = 2131558464;
			
			public const int chains = 2131558521;
			
			public const int checkbox = 2131558559;
			
			public const int chronometer = 2131558797;
			
			public const int clip_horizontal = 2131558465;
			
			public const int clip_vertical = 2131558466;
			
			public const int collapseActionView = 2131558497;
			
			public const int com_facebook_body_frame = 2131558636;
			
			public const int com_facebook_button_xout = 2131558638;
			
			public const int com_facebook_device_auth_instructions = 2131558631;
			
			public const int com_facebook_fragment_container = 2131558628;
			
			public const int com_facebook_login_fragment_progress_bar = 2131558633;
			
			public const int com_facebook_smart_instructions_0 = 2131558634;
			
			public const int com_facebook_smart_instructions_or = 2131558635;
			
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131558640;
			
			public const int com_facebook_tooltip_bubble_view_text_body = 2131558639;
			
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131558637;
			
			public const int confirmation_code = 2131558629;
			
			public const int container = 2131558675;
			
			public const int contentFrame = 2131558865;
			
			public const int contentPanel = 2131558546;
			
			public const int coordinator = 2131558676;
			
			public const int custom = 2131558553;
			
			public const int customPanel = 2131558552;
			
			public const int dark = 2131558440;
			
			public const int decor_content_parent = 2131558566;
			
			public const int default_activity_button = 2131558540;
			
			public const int design_bottom_sheet = 2131558678;
			
			public const int design_menu_item_action_area = 2131558685;
			
			public const int design_menu_item_action_area_stub = 2131558684;
			
			public const int design_menu_item_text = 2131558683;
			
			public const int design_navigation_view = 2131558682;
			
			public const int dimensions = 2131558522;
			
			public const int direct = 2131558523;
			
			public const int disableHome = 2131558474;
			
			public const int display_always = 2131558443;
			
			public const int down = 2131558533;
			
			public const int editText1 = 2131558672;
			
			public const int editText2 = 2131558670;
			
			public const int edit_query = 2131558570;
			
			public const int end = 2131558467;
			
			public const int end_padder = 2131558803;
			
			public const int enterAlways = 2131558501;
			
			public const int enterAlwaysCollapsed = 2131558502;
			
			public const int exitUntilCollapsed = 2131558503;
			
			public const int expand_activities_button = 2131558538;
			
			public const int expanded_menu = 2131558558;
			
			public const int fab_label = 2131558432;
			
			public const int fill = 2131558468;
			
			public const int fill_horizontal = 2131558469;
			
			public const int fill_vertical = 2131558470;
			
			public const int @fixed = 2131558510;
			
			public const int forever = 2131558526;
			
			public const int frameLayout1 = 2131558851;
			
			public const int frameLayout2 = 2131558850;
			
			public const int ghost_view = 2131558410;
			
			public const int gone = 2131558512;
			
			public const int home = 2131558405;
			
			public const int homeAsUp = 2131558475;
			
			public const int horizontal = 2131558459;
			
			public const int icon = 2131558542;
			
			public const int icon_frame = 2131558823;
			
			public const int icon_group = 2131558802;
			
			public const int icon_only = 2131558436;
			
			public const int ifRoom = 2131558498;
			
			public const int image = 2131558539;
			
			public const int info = 2131558798;
			
			public const int inline = 2131558454;
			
			public const int invisible = 2131558513;
			
			public const int italic = 2131558527;
			
			public const int item_touch_helper_previous_elevation = 2131558400;
			
			public const int iv_progress_icon = 2131558754;
			
			public const int large = 2131558445;
			
			public const int largeLabel = 2131558674;
			
			public const int layout_background = 2131558753;
			
			public const int layout_progress = 2131558757;
			
			public const int layout_progress_holder = 2131558755;
			
			public const int layout_secondary_progress = 2131558756;
			
			public const int left = 2131558457;
			
			public const int light = 2131558441;
			
			public const int line1 = 2131558423;
			
			public const int line3 = 2131558424;
			
			public const int list = 2131558825;
			
			public const int listMode = 2131558472;
			
			public const int list_item = 2131558541;
			
			public const int loadingImage = 2131558761;
			
			public const int loadingProgressBar = 2131558759;
			
			public const int loadingProgressWheel = 2131558762;
			
			public const int lottie_layer_name = 2131558431;
			
			public const int marquee = 2131558532;
			
			public const int masked = 2131558867;
			
			public const int media_actions = 2131558791;
			
			public const int message = 2131558864;
			
			public const int middle = 2131558489;
			
			public const int mini = 2131558509;
			
			public const int multiply = 2131558481;
			
			public const int navigation_header_container = 2131558681;
			
			public const int never = 2131558499;
			
			public const int never_display = 2131558444;
			
			public const int none = 2131558435;
			
			public const int normal = 2131558446;
			
			public const int notification_background = 2131558800;
			
			public const int notification_main_column = 2131558794;
			
			public const int notification_main_column_container = 2131558793;
			
			public const int open_graph = 2131558448;
			
			public const int packed = 2131558518;
			
			public const int page = 2131558449;
			
			public const int parallax = 2131558506;
			
			public const int parent = 2131558514;
			
			public const int parentPanel = 2131558545;
			
			public const int parent_matrix = 2131558411;
			
			public const int percent = 2131558515;
			
			public const int pin = 2131558507;
			
			public const int progress_bar = 2131558630;
			
			public const int progress_circular = 2131558406;
			
			public const int progress_horizontal = 2131558407;
			
			public const int radio = 2131558561;
			
			public const int restart = 2131558528;
			
			public const int reverse = 2131558529;
			
			public const int right = 2131558458;
			
			public const int right_icon = 2131558799;
			
			public const int right_side = 2131558795;
			
			public const int save_image_matrix = 2131558412;
			
			public const int save_non_transition_alpha = 2131558413;
			
			public const int save_scale_type = 2131558414;
			
			public const int screen = 2131558482;
			
			public const int scroll = 2131558504;
			
			public const int scrollIndicatorDown = 2131558551;
			
			public const int scrollIndicatorUp = 2131558547;
			
			public const int scrollView = 2131558548;
			
			public const int scrollable = 2131558511;
			
			public const int search_badge = 2131558572;
			
			public const int search_bar = 2131558571;
			
			public const int search_button = 2131558573;
			
			public const int search_close_btn = 2131558578;
			
			public const int search_edit_frame = 2131558574;
			
			public const int search_go_btn = 2131558580;
			
			public const int search_mag_icon = 2131558575;
			
			public const int search_plate = 2131558576;
			
			public const int search_src_text = 2131558577;
			
			public const int search_voice_btn = 2131558581;
			
			public const int seekbar = 2131558826;
			
			public const int seekbar_value = 2131558827;
			
			public const int select_dialog_listview = 2131558582;
			
			public const int shortcut = 2131558560;
			
			public const int showCustom = 2131558476;
			
			public const int showHome = 2131558477;
			
			public const int showTitle = 2131558478;
			
			public const int small = 2131558447;
			
			public const int smallLabel = 2131558673;
			
			public const int snackbar_action = 2131558680;
			
			public const int snackbar_text = 2131558679;
			
			public const int snap = 2131558505;
			
			public const int spacer = 2131558544;
			
			public const int spinner = 2131558824;
			
			public const int split_action_bar = 2131558408;
			
			public const int spread = 2131558516;
			
			public const int spread_inside = 2131558519;
			
			public const int src_atop = 2131558483;
			
			public const int src_in = 2131558484;
			
			public const int src_over = 2131558485;
			
			public const int standard = 2131558437;
			
			public const int start = 2131558471;
			
			public const int status_bar_latest_event_content = 2131558790;
			
			public const int strong = 2131558530;
			
			public const int submenuarrow = 2131558562;
			
			public const int submit_area = 2131558579;
			
			public const int switchWidget = 2131558828;
			
			public const int tabMode = 2131558473;
			
			public const int tag_transition_group = 2131558425;
			
			public const int text = 2131558426;
			
			public const int text2 = 2131558427;
			
			public const int textSpacerNoButtons = 2131558550;
			
			public const int textSpacerNoTitle = 2131558549;
			
			public const int textView1 = 2131558669;
			
			public const int textView2 = 2131558671;
			
			public const int textViewStatus = 2131558760;
			
			public const int text_input_password_toggle = 2131558686;
			
			public const int textinput_counter = 2131558420;
			
			public const int textinput_error = 2131558421;
			
			public const int time = 2131558796;
			
			public const int title = 2131558428;
			
			public const int titleDividerNoCustom = 2131558557;
			
			public const int title_template = 2131558555;
			
			public const int top = 2131558455;
			
			public const int topPanel = 2131558554;
			
			public const int touch_outside = 2131558677;
			
			public const int transition_current_scene = 2131558415;
			
			public const int transition_layout_save = 2131558416;
			
			public const int transition_position = 2131558417;
			
			public const int transition_scene_layoutid_cache = 2131558418;
			
			public const int transition_transform = 2131558419;
			
			public const int tv_progress = 2131558758;
			
			public const int uniform = 2131558486;
			
			public const int unknown = 2131558450;
			
			public const int up = 2131558409;
			
			public const int useLogo = 2131558479;
			
			public const int vertical = 2131558460;
			
			public const int view_offset_helper = 2131558422;
			
			public const int visible = 2131558866;
			
			public const int weak = 2131558531;
			
			public const int wide = 2131558438;
			
			public const int withText = 2131558500;
			
			public const int wrap = 2131558517;
			
			public const int wrap_content = 2131558487;
			
			// aapt resource value: 0x7f0d01e9
			public const int albumDetailItem_pictureView = 2131558889;
			
			// aapt resource value: 0x7f0d01ea
			public const int albumEdit_dateEditText = 2131558890;
			
			// aapt resource value: 0x7f0d01eb
			public const int albumEdit_nameEditText = 2131558891;
			
			// aapt resource value: 0x7f0d01ec
			public const int albumItem_albumThumbnail = 2131558892;
			
			// aapt resource value: 0x7f0d01ed
			public const int albumItem_nameLabel = 2131558893;
			
			// aapt resource value: 0x7f0d01ee
			public const int albumItem_nbPicturesLabel = 2131558894;
			
			// aapt resource value: 0x7f0d01ef
			public const int commentItem_dateView = 2131558895;
			
			// aapt resource value: 0x7f0d01f0
			public const int commentItem_posterImageView = 2131558896;
			
			// aapt resource value: 0x7f0d01f1
			public const int commentItem_posterName = 2131558897;
			
			// aapt resource value: 0x7f0d01f2
			public const int commentItem_textView = 2131558898;
			
			// aapt resource value: 0x7f0d01f3
			public const int comment_date = 2131558899;
			
			// aapt resource value: 0x7f0d01f4
			public const int comment_poster_avatar = 2131558900;
			
			// aapt resource value: 0x7f0d01f5
			public const int comment_poster_name = 2131558901;
			
			// aapt resource value: 0x7f0d01f6
			public const int comment_text = 2131558902;
			
			// aapt resource value: 0x7f0d01f7
			public const int menu_photo_box = 2131558903;
			
			// aapt resource value: 0x7f0d01f8
			public const int qrCodeImageView = 2131558904;
			
			// aapt resource value: 0x7f0d01f9
			public const int qrCodeTextView = 2131558905;
			
			// aapt resource value: 0x7f0d01fa
			public const int tabs = 2131558906;
			
			// aapt resource value: 0x7f0d01fb
			public const int viewpager = 2131558907;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Integer
		{
			
			public const int abc_config_activityDefaultDur = 2131230721;
			
			public const int abc_config_activityShortDur = 2131230722;
			
			public const int app_bar_elevation_anim_duration = 2131230726;
			
			public const int bottom_sheet_slide_duration = 2131230727;
			
			public const int cancel_button_image_alpha = 2131230723;
			
			public const int config_tooltipAnimTime = 2131230724;
			
			public const int design_snackbar_text_max_lines = 2131230725;
			
			public const int google_play_services_version = 2131230720;

			public const int hide_password_duration = 2131230728;
			
			public const int gallery_columns = 2131230731;
			
			public const int photo_list_columns = 2131230733;

            public const int share_gallery_columns = 2131230732;

			public const int show_password_duration = 2131230729;
			
			public const int status_bar_notification_info_maxnum = 2131230730;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int chat_user_avatar_portrait = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int ic_empty_albums = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int ic_delete_black_48dp = 2130837506;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f040000
			public const int FragmentAlbumEdit = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int ItemAlbumDetailComments = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int ItemAlbumDetailPicture = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int ItemAlbumList = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int ItemCommentList = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int cell_share_to_family = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int fragment_albums_list = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int fragment_qrcode = 2130968583;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
	}
}
#pragma warning restore 1591
