#pragma warning disable 1591

namespace FamiliesShared.Droid {
	
	
	public partial class Resource {
		
		public partial class String {
			
			// aapt resource value: 0x7f0d0289
			public const int abc_action_bar_home_description = 2131559049;
			
			// aapt resource value: 0x7f0d028a
			public const int abc_action_bar_up_description = 2131559050;
			
			// aapt resource value: 0x7f0d028b
			public const int abc_action_menu_overflow_description = 2131559051;
			
			// aapt resource value: 0x7f0d028c
			public const int abc_action_mode_done = 2131559052;
			
			// aapt resource value: 0x7f0d028d
			public const int abc_activity_chooser_view_see_all = 2131559053;
			
			// aapt resource value: 0x7f0d028e
			public const int abc_activitychooserview_choose_application = 2131559054;
			
			// aapt resource value: 0x7f0d028f
			public const int abc_capital_off = 2131559055;
			
			// aapt resource value: 0x7f0d0290
			public const int abc_capital_on = 2131559056;
			
			// aapt resource value: 0x7f0d0291
			public const int abc_font_family_body_1_material = 2131559057;
			
			// aapt resource value: 0x7f0d0292
			public const int abc_font_family_body_2_material = 2131559058;
			
			// aapt resource value: 0x7f0d0293
			public const int abc_font_family_button_material = 2131559059;
			
			// aapt resource value: 0x7f0d0294
			public const int abc_font_family_caption_material = 2131559060;
			
			// aapt resource value: 0x7f0d0295
			public const int abc_font_family_display_1_material = 2131559061;
			
			// aapt resource value: 0x7f0d0296
			public const int abc_font_family_display_2_material = 2131559062;
			
			// aapt resource value: 0x7f0d0297
			public const int abc_font_family_display_3_material = 2131559063;
			
			// aapt resource value: 0x7f0d0298
			public const int abc_font_family_display_4_material = 2131559064;
			
			// aapt resource value: 0x7f0d0299
			public const int abc_font_family_headline_material = 2131559065;
			
			// aapt resource value: 0x7f0d029a
			public const int abc_font_family_menu_material = 2131559066;
			
			// aapt resource value: 0x7f0d029b
			public const int abc_font_family_subhead_material = 2131559067;
			
			// aapt resource value: 0x7f0d029c
			public const int abc_font_family_title_material = 2131559068;
			
			// aapt resource value: 0x7f0d029d
			public const int abc_menu_alt_shortcut_label = 2131559069;
			
			// aapt resource value: 0x7f0d029e
			public const int abc_menu_ctrl_shortcut_label = 2131559070;
			
			// aapt resource value: 0x7f0d029f
			public const int abc_menu_delete_shortcut_label = 2131559071;
			
			// aapt resource value: 0x7f0d02a0
			public const int abc_menu_enter_shortcut_label = 2131559072;
			
			// aapt resource value: 0x7f0d02a1
			public const int abc_menu_function_shortcut_label = 2131559073;
			
			// aapt resource value: 0x7f0d02a2
			public const int abc_menu_meta_shortcut_label = 2131559074;
			
			// aapt resource value: 0x7f0d02a3
			public const int abc_menu_shift_shortcut_label = 2131559075;
			
			// aapt resource value: 0x7f0d02a4
			public const int abc_menu_space_shortcut_label = 2131559076;
			
			// aapt resource value: 0x7f0d02a5
			public const int abc_menu_sym_shortcut_label = 2131559077;
			
			// aapt resource value: 0x7f0d02a6
			public const int abc_prepend_shortcut_label = 2131559078;
			
			// aapt resource value: 0x7f0d02a7
			public const int abc_search_hint = 2131559079;
			
			// aapt resource value: 0x7f0d02a8
			public const int abc_searchview_description_clear = 2131559080;
			
			// aapt resource value: 0x7f0d02a9
			public const int abc_searchview_description_query = 2131559081;
			
			// aapt resource value: 0x7f0d02aa
			public const int abc_searchview_description_search = 2131559082;
			
			// aapt resource value: 0x7f0d02ab
			public const int abc_searchview_description_submit = 2131559083;
			
			// aapt resource value: 0x7f0d02ac
			public const int abc_searchview_description_voice = 2131559084;
			
			// aapt resource value: 0x7f0d02ad
			public const int abc_shareactionprovider_share_with = 2131559085;
			
			// aapt resource value: 0x7f0d02ae
			public const int abc_shareactionprovider_share_with_application = 2131559086;
			
			// aapt resource value: 0x7f0d02af
			public const int abc_toolbar_collapse_description = 2131559087;
			
			// aapt resource value: 0x7f0d0000
			public const int About = 2131558400;
			
			// aapt resource value: 0x7f0d0001
			public const int Abt = 2131558401;
			
			// aapt resource value: 0x7f0d0002
			public const int Action = 2131558402;
			
			// aapt resource value: 0x7f0d0003
			public const int Add = 2131558403;
			
			// aapt resource value: 0x7f0d0004
			public const int AddAddress = 2131558404;
			
			// aapt resource value: 0x7f0d0005
			public const int AddBookmark = 2131558405;
			
			// aapt resource value: 0x7f0d0006
			public const int AddChild = 2131558406;
			
			// aapt resource value: 0x7f0d0007
			public const int AddEvent = 2131558407;
			
			// aapt resource value: 0x7f0d0008
			public const int AddHashtagToAll = 2131558408;
			
			// aapt resource value: 0x7f0d0009
			public const int AddHusbandBeforeParents = 2131558409;
			
			// aapt resource value: 0x7f0d000a
			public const int AddHusbandFirst = 2131558410;
			
			// aapt resource value: 0x7f0d000b
			public const int AddHusbandOrWife = 2131558411;
			
			// aapt resource value: 0x7f0d000c
			public const int AddLocation = 2131558412;
			
			// aapt resource value: 0x7f0d000d
			public const int AddMarriageInformation = 2131558413;
			
			// aapt resource value: 0x7f0d000e
			public const int AddNewAddress = 2131558414;
			
			// aapt resource value: 0x7f0d000f
			public const int AddNewDaughter = 2131558415;
			
			// aapt resource value: 0x7f0d0010
			public const int AddNewFamilyFile = 2131558416;
			
			// aapt resource value: 0x7f0d0011
			public const int AddNewLocation = 2131558417;
			
			// aapt resource value: 0x7f0d0012
			public const int AddNewName = 2131558418;
			
			// aapt resource value: 0x7f0d0013
			public const int AddNewPerson = 2131558419;
			
			// aapt resource value: 0x7f0d0014
			public const int AddNewPicture = 2131558420;
			
			// aapt resource value: 0x7f0d0015
			public const int AddNewSon = 2131558421;
			
			// aapt resource value: 0x7f0d0016
			public const int AddNewSource = 2131558422;
			
			// aapt resource value: 0x7f0d0017
			public const int AddNewSpouse = 2131558423;
			
			// aapt resource value: 0x7f0d0018
			public const int AddParentBeforeChildren = 2131558424;
			
			// aapt resource value: 0x7f0d0019
			public const int AddParentFirst = 2131558425;
			
			// aapt resource value: 0x7f0d001a
			public const int AddSharer = 2131558426;
			
			// aapt resource value: 0x7f0d001b
			public const int AddSource = 2131558427;
			
			// aapt resource value: 0x7f0d001c
			public const int AddSpouseBeforeMarriageInfo = 2131558428;
			
			// aapt resource value: 0x7f0d001d
			public const int AddToDoItem = 2131558429;
			
			// aapt resource value: 0x7f0d001e
			public const int AddToList = 2131558430;
			
			// aapt resource value: 0x7f0d001f
			public const int AddUnlinkedIndividual = 2131558431;
			
			// aapt resource value: 0x7f0d0020
			public const int AddWifeBeforeParents = 2131558432;
			
			// aapt resource value: 0x7f0d0021
			public const int AddWifeFirst = 2131558433;
			
			// aapt resource value: 0x7f0d0022
			public const int AddedDate = 2131558434;
			
			// aapt resource value: 0x7f0d0023
			public const int Address = 2131558435;
			
			// aapt resource value: 0x7f0d0024
			public const int Address1 = 2131558436;
			
			// aapt resource value: 0x7f0d0025
			public const int Address2 = 2131558437;
			
			// aapt resource value: 0x7f0d0026
			public const int AddressEvent = 2131558438;
			
			// aapt resource value: 0x7f0d0027
			public const int AddressMailing = 2131558439;
			
			// aapt resource value: 0x7f0d0028
			public const int AddressRepository = 2131558440;
			
			// aapt resource value: 0x7f0d0029
			public const int AddressView = 2131558441;
			
			// aapt resource value: 0x7f0d002a
			public const int Addresses = 2131558442;
			
			// aapt resource value: 0x7f0d002b
			public const int After = 2131558443;
			
			// aapt resource value: 0x7f0d002c
			public const int Age = 2131558444;
			
			// aapt resource value: 0x7f0d002d
			public const int All = 2131558445;
			
			// aapt resource value: 0x7f0d002e
			public const int AllIndividualsWhoUse = 2131558446;
			
			// aapt resource value: 0x7f0d002f
			public const int AllToDoList = 2131558447;
			
			// aapt resource value: 0x7f0d0030
			public const int AlmostCertainConclusion = 2131558448;
			
			// aapt resource value: 0x7f0d0031
			public const int AltGivenName = 2131558449;
			
			// aapt resource value: 0x7f0d0032
			public const int AltName = 2131558450;
			
			// aapt resource value: 0x7f0d0033
			public const int AltSurname = 2131558451;
			
			// aapt resource value: 0x7f0d0034
			public const int AlternateNames = 2131558452;
			
			// aapt resource value: 0x7f0d0035
			public const int AlternateNamesFor = 2131558453;
			
			// aapt resource value: 0x7f0d0036
			public const int And = 2131558454;
			
			// aapt resource value: 0x7f0d02b0
			public const int appbar_scrolling_view_behavior = 2131559088;
			
			// aapt resource value: 0x7f0d0037
			public const int AppTerminatedAbnormally = 2131558455;
			
			// aapt resource value: 0x7f0d0038
			public const int AssignedTo = 2131558456;
			
			// aapt resource value: 0x7f0d0039
			public const int Audio = 2131558457;
			
			// aapt resource value: 0x7f0d003a
			public const int Author = 2131558458;
			
			// aapt resource value: 0x7f0d003b
			public const int Baptism = 2131558459;
			
			// aapt resource value: 0x7f0d003c
			public const int BaseFolder = 2131558460;
			
			// aapt resource value: 0x7f0d003d
			public const int Bef = 2131558461;
			
			// aapt resource value: 0x7f0d003e
			public const int Before = 2131558462;
			
			// aapt resource value: 0x7f0d003f
			public const int Between = 2131558463;
			
			// aapt resource value: 0x7f0d0040
			public const int Birth = 2131558464;
			
			// aapt resource value: 0x7f0d0041
			public const int BirthOfSpouse = 2131558465;
			
			// aapt resource value: 0x7f0d0042
			public const int Bookmarks = 2131558466;
			
			// aapt resource value: 0x7f0d0043
			public const int BookmarksListView = 2131558467;
			
			// aapt resource value: 0x7f0d0044
			public const int Born = 2131558468;
			
			// aapt resource value: 0x7f0d02b1
			public const int bottom_sheet_behavior = 2131559089;
			
			// aapt resource value: 0x7f0d0045
			public const int Burial = 2131558469;
			
			// aapt resource value: 0x7f0d0046
			public const int Buried = 2131558470;
			
			// aapt resource value: 0x7f0d0047
			public const int Cal = 2131558471;
			
			// aapt resource value: 0x7f0d0048
			public const int CalculatingRelationships = 2131558472;
			
			// aapt resource value: 0x7f0d0049
			public const int CallNumber = 2131558473;
			
			// aapt resource value: 0x7f0d004a
			public const int Cancel = 2131558474;
			
			// aapt resource value: 0x7f0d004b
			public const int CannotDelete = 2131558475;
			
			// aapt resource value: 0x7f0d004c
			public const int CannotDial = 2131558476;
			
			// aapt resource value: 0x7f0d004d
			public const int CannotSendMail = 2131558477;
			
			// aapt resource value: 0x7f0d004e
			public const int Caption = 2131558478;
			
			// aapt resource value: 0x7f0d004f
			public const int Categories = 2131558479;
			
			// aapt resource value: 0x7f0d0050
			public const int Category = 2131558480;
			
			// aapt resource value: 0x7f0d0051
			public const int Cause = 2131558481;
			
			// aapt resource value: 0x7f0d0052
			public const int ChangeWillAffect = 2131558482;
			
			// aapt resource value: 0x7f0d02b2
			public const int character_counter_content_description = 2131559090;
			
			// aapt resource value: 0x7f0d02b3
			public const int character_counter_pattern = 2131559091;
			
			// aapt resource value: 0x7f0d0053
			public const int Checked = 2131558483;
			
			// aapt resource value: 0x7f0d0054
			public const int Child = 2131558484;
			
			// aapt resource value: 0x7f0d0055
			public const int ChildParentRelationship = 2131558485;
			
			// aapt resource value: 0x7f0d0056
			public const int ChildStatus = 2131558486;
			
			// aapt resource value: 0x7f0d0057
			public const int ChildView = 2131558487;
			
			// aapt resource value: 0x7f0d0058
			public const int Children = 2131558488;
			
			// aapt resource value: 0x7f0d0059
			public const int ChoosePhoto = 2131558489;
			
			// aapt resource value: 0x7f0d005a
			public const int ChoosePhotoFromClipboard = 2131558490;
			
			// aapt resource value: 0x7f0d005b
			public const int ChoosePhotoFromDropbox = 2131558491;
			
			// aapt resource value: 0x7f0d005c
			public const int ChoosePhotoFromGallery = 2131558492;
			
			// aapt resource value: 0x7f0d005d
			public const int Chris = 2131558493;
			
			// aapt resource value: 0x7f0d005e
			public const int Christening = 2131558494;
			
			// aapt resource value: 0x7f0d005f
			public const int Cir = 2131558495;
			
			// aapt resource value: 0x7f0d0060
			public const int CiteMasterSource = 2131558496;
			
			// aapt resource value: 0x7f0d0061
			public const int City = 2131558497;
			
			// aapt resource value: 0x7f0d0062
			public const int ClearBeforeSearch = 2131558498;
			
			// aapt resource value: 0x7f0d0063
			public const int ClearTag = 2131558499;
			
			// aapt resource value: 0x7f0d0064
			public const int ClearTagForAll = 2131558500;
			
			// aapt resource value: 0x7f0d0065
			public const int ClearValue = 2131558501;
			
			// aapt resource value: 0x7f0d0066
			public const int CloseDate = 2131558502;
			
			// aapt resource value: 0x7f0d0067
			public const int Closed = 2131558503;
			
			// aapt resource value: 0x7f0d0068
			public const int Colors = 2131558504;
			
			// aapt resource value: 0x7f0d0069
			public const int Comments = 2131558505;
			
			// aapt resource value: 0x7f0d02b4
			public const int common_google_play_services_enable_button = 2131559092;
			
			// aapt resource value: 0x7f0d02b5
			public const int common_google_play_services_enable_text = 2131559093;
			
			// aapt resource value: 0x7f0d02b6
			public const int common_google_play_services_enable_title = 2131559094;
			
			// aapt resource value: 0x7f0d02b7
			public const int common_google_play_services_install_button = 2131559095;
			
			// aapt resource value: 0x7f0d02b8
			public const int common_google_play_services_install_text = 2131559096;
			
			// aapt resource value: 0x7f0d02b9
			public const int common_google_play_services_install_title = 2131559097;
			
			// aapt resource value: 0x7f0d02ba
			public const int common_google_play_services_notification_channel_name = 2131559098;
			
			// aapt resource value: 0x7f0d02bb
			public const int common_google_play_services_notification_ticker = 2131559099;
			
			// aapt resource value: 0x7f0d02bc
			public const int common_google_play_services_unknown_issue = 2131559100;
			
			// aapt resource value: 0x7f0d02bd
			public const int common_google_play_services_unsupported_text = 2131559101;
			
			// aapt resource value: 0x7f0d02be
			public const int common_google_play_services_update_button = 2131559102;
			
			// aapt resource value: 0x7f0d02bf
			public const int common_google_play_services_update_text = 2131559103;
			
			// aapt resource value: 0x7f0d02c0
			public const int common_google_play_services_update_title = 2131559104;
			
			// aapt resource value: 0x7f0d02c1
			public const int common_google_play_services_updating_text = 2131559105;
			
			// aapt resource value: 0x7f0d02c2
			public const int common_google_play_services_wear_update_text = 2131559106;
			
			// aapt resource value: 0x7f0d02c3
			public const int common_open_on_phone = 2131559107;
			
			// aapt resource value: 0x7f0d02c4
			public const int common_signin_button_text = 2131559108;
			
			// aapt resource value: 0x7f0d02c5
			public const int common_signin_button_text_long = 2131559109;
			
			// aapt resource value: 0x7f0d006a
			public const int Condition = 2131558506;
			
			// aapt resource value: 0x7f0d006b
			public const int ConfirmChangeGender = 2131558507;
			
			// aapt resource value: 0x7f0d006c
			public const int ConfirmChangeLocation = 2131558508;
			
			// aapt resource value: 0x7f0d006d
			public const int ConfirmChangeSurname = 2131558509;
			
			// aapt resource value: 0x7f0d006e
			public const int ConfirmOverwrite = 2131558510;
			
			// aapt resource value: 0x7f0d006f
			public const int Confirmation = 2131558511;
			
			// aapt resource value: 0x7f0d0070
			public const int Contains = 2131558512;
			
			// aapt resource value: 0x7f0d0071
			public const int ConvincingEvidence = 2131558513;
			
			// aapt resource value: 0x7f0d0072
			public const int CopyPhotoToClipboard = 2131558514;
			
			// aapt resource value: 0x7f0d0073
			public const int Copyright = 2131558515;
			
			// aapt resource value: 0x7f0d0074
			public const int Correspondence = 2131558516;
			
			// aapt resource value: 0x7f0d0075
			public const int Country = 2131558517;
			
			// aapt resource value: 0x7f0d0076
			public const int Couple = 2131558518;
			
			// aapt resource value: 0x7f0d0077
			public const int CoupleHadNoChildren = 2131558519;
			
			// aapt resource value: 0x7f0d0078
			public const int CoupleNeverMarried = 2131558520;
			
			// aapt resource value: 0x7f0d0079
			public const int CreateList = 2131558521;
			
			// aapt resource value: 0x7f0d007a
			public const int Credits = 2131558522;
			
			// aapt resource value: 0x7f0d007b
			public const int Cremated = 2131558523;
			
			// aapt resource value: 0x7f0d007c
			public const int DataFormats = 2131558524;
			
			// aapt resource value: 0x7f0d007d
			public const int Date = 2131558525;
			
			// aapt resource value: 0x7f0d007e
			public const int DateFormat = 2131558526;
			
			// aapt resource value: 0x7f0d007f
			public const int Death = 2131558527;
			
			// aapt resource value: 0x7f0d0080
			public const int DeathCause = 2131558528;
			
			// aapt resource value: 0x7f0d0081
			public const int DeathOfSpouse = 2131558529;
			
			// aapt resource value: 0x7f0d0082
			public const int DefaultSettings = 2131558530;
			
			// aapt resource value: 0x7f0d0083
			public const int Delete = 2131558531;
			
			// aapt resource value: 0x7f0d0084
			public const int DeleteAll = 2131558532;
			
			// aapt resource value: 0x7f0d0085
			public const int DeleteAllBookmarks = 2131558533;
			
			// aapt resource value: 0x7f0d0086
			public const int DeleteBookmark = 2131558534;
			
			// aapt resource value: 0x7f0d0087
			public const int DeleteChild = 2131558535;
			
			// aapt resource value: 0x7f0d0088
			public const int DeleteEvent = 2131558536;
			
			// aapt resource value: 0x7f0d0089
			public const int DeleteFamilyFile = 2131558537;
			
			// aapt resource value: 0x7f0d008a
			public const int DeleteFile = 2131558538;
			
			// aapt resource value: 0x7f0d008b
			public const int DeleteName = 2131558539;
			
			// aapt resource value: 0x7f0d008c
			public const int DeletePerson = 2131558540;
			
			// aapt resource value: 0x7f0d008d
			public const int DeletePicture = 2131558541;
			
			// aapt resource value: 0x7f0d008e
			public const int DeleteSharer = 2131558542;
			
			// aapt resource value: 0x7f0d008f
			public const int DeleteSource = 2131558543;
			
			// aapt resource value: 0x7f0d0090
			public const int DeleteToDoItem = 2131558544;
			
			// aapt resource value: 0x7f0d0091
			public const int DescendantView = 2131558545;
			
			// aapt resource value: 0x7f0d0092
			public const int DescendantsOf = 2131558546;
			
			// aapt resource value: 0x7f0d0093
			public const int Description = 2131558547;
			
			// aapt resource value: 0x7f0d0094
			public const int Detail = 2131558548;
			
			// aapt resource value: 0x7f0d0095
			public const int DetailSourceListView = 2131558549;
			
			// aapt resource value: 0x7f0d0096
			public const int DetailSourceView = 2131558550;
			
			// aapt resource value: 0x7f0d0097
			public const int DetailedSearch = 2131558551;
			
			// aapt resource value: 0x7f0d0098
			public const int DetailedSearchView = 2131558552;
			
			// aapt resource value: 0x7f0d0099
			public const int DidNotMarry = 2131558553;
			
			// aapt resource value: 0x7f0d009a
			public const int Died = 2131558554;
			
			// aapt resource value: 0x7f0d009b
			public const int DisableUpdates = 2131558555;
			
			// aapt resource value: 0x7f0d009c
			public const int DisplayLDSInformation = 2131558556;
			
			// aapt resource value: 0x7f0d009d
			public const int Documents = 2131558557;
			
			// aapt resource value: 0x7f0d009e
			public const int DocumentsFor = 2131558558;
			
			// aapt resource value: 0x7f0d009f
			public const int Done = 2131558559;
			
			// aapt resource value: 0x7f0d00a0
			public const int DragToMovePin = 2131558560;
			
			// aapt resource value: 0x7f0d00a1
			public const int DuplicateFilename = 2131558561;
			
			// aapt resource value: 0x7f0d00a2
			public const int Edit = 2131558562;
			
			// aapt resource value: 0x7f0d00a3
			public const int EditorView = 2131558563;
			
			// aapt resource value: 0x7f0d00a4
			public const int Email = 2131558564;
			
			// aapt resource value: 0x7f0d00a5
			public const int EmailFile = 2131558565;
			
			// aapt resource value: 0x7f0d00a6
			public const int EnableUpdates = 2131558566;
			
			// aapt resource value: 0x7f0d00a7
			public const int EndDate = 2131558567;
			
			// aapt resource value: 0x7f0d00a8
			public const int EndOf = 2131558568;
			
			// aapt resource value: 0x7f0d00a9
			public const int EndOfMarriageTo = 2131558569;
			
			// aapt resource value: 0x7f0d00aa
			public const int EnterNewFamilyFileName = 2131558570;
			
			// aapt resource value: 0x7f0d00ab
			public const int EnterSearchName = 2131558571;
			
			// aapt resource value: 0x7f0d00ac
			public const int EnterUpTo = 2131558572;
			
			// aapt resource value: 0x7f0d00ad
			public const int EqualTo = 2131558573;
			
			// aapt resource value: 0x7f0d00ae
			public const int Error = 2131558574;
			
			// aapt resource value: 0x7f0d00af
			public const int ErrorNavigatingToWebsite = 2131558575;
			
			// aapt resource value: 0x7f0d00b0
			public const int ErrorUnpackingFile = 2131558576;
			
			// aapt resource value: 0x7f0d00b1
			public const int ErrorWithUrl = 2131558577;
			
			// aapt resource value: 0x7f0d00b2
			public const int Est = 2131558578;
			
			// aapt resource value: 0x7f0d00b3
			public const int Event = 2131558579;
			
			// aapt resource value: 0x7f0d00b4
			public const int EventSummary = 2131558580;
			
			// aapt resource value: 0x7f0d00b5
			public const int EventType = 2131558581;
			
			// aapt resource value: 0x7f0d00b6
			public const int EventTypeName = 2131558582;
			
			// aapt resource value: 0x7f0d00b7
			public const int EventView = 2131558583;
			
			// aapt resource value: 0x7f0d00b8
			public const int Events = 2131558584;
			
			// aapt resource value: 0x7f0d00b9
			public const int EventsFacts = 2131558585;
			
			// aapt resource value: 0x7f0d00ba
			public const int EventsFactsFor = 2131558586;
			
			// aapt resource value: 0x7f0d00bb
			public const int Exception = 2131558587;
			
			// aapt resource value: 0x7f0d00bc
			public const int ExceptionReporting = 2131558588;
			
			// aapt resource value: 0x7f0d00bd
			public const int Extracting = 2131558589;
			
			// aapt resource value: 0x7f0d02c6
			public const int fab_transformation_scrim_behavior = 2131559110;
			
			// aapt resource value: 0x7f0d02c7
			public const int fab_transformation_sheet_behavior = 2131559111;
			
			// aapt resource value: 0x7f0d00be
			public const int FailedGeocode = 2131558590;
			
			// aapt resource value: 0x7f0d00bf
			public const int FailedToGetCurrentLocation = 2131558591;
			
			// aapt resource value: 0x7f0d00c0
			public const int FamiliesSync1 = 2131558592;
			
			// aapt resource value: 0x7f0d00c1
			public const int FamiliesSync2 = 2131558593;
			
			// aapt resource value: 0x7f0d00c2
			public const int FamiliesSync3 = 2131558594;
			
			// aapt resource value: 0x7f0d00c3
			public const int FamilyFilesView = 2131558595;
			
			// aapt resource value: 0x7f0d00c4
			public const int FamilySearchID = 2131558596;
			
			// aapt resource value: 0x7f0d00c5
			public const int FamilyView = 2131558597;
			
			// aapt resource value: 0x7f0d00c6
			public const int Female = 2131558598;
			
			// aapt resource value: 0x7f0d00c7
			public const int FemaleColor = 2131558599;
			
			// aapt resource value: 0x7f0d00c8
			public const int Field = 2131558600;
			
			// aapt resource value: 0x7f0d00c9
			public const int FileId = 2131558601;
			
			// aapt resource value: 0x7f0d00ca
			public const int FileTypeCannotBeDisplayed = 2131558602;
			
			// aapt resource value: 0x7f0d00cb
			public const int FileTypeNotSupported = 2131558603;
			
			// aapt resource value: 0x7f0d00cc
			public const int FilenameExists = 2131558604;
			
			// aapt resource value: 0x7f0d00cd
			public const int FilenameHasInvalidCharacters = 2131558605;
			
			// aapt resource value: 0x7f0d00ce
			public const int FilterAndSort = 2131558606;
			
			// aapt resource value: 0x7f0d00cf
			public const int FilterOptions = 2131558607;
			
			// aapt resource value: 0x7f0d00d0
			public const int FindAGrave = 2131558608;
			
			// aapt resource value: 0x7f0d00d1
			public const int FindAGraveID = 2131558609;
			
			// aapt resource value: 0x7f0d00d2
			public const int From = 2131558610;
			
			// aapt resource value: 0x7f0d00d3
			public const int Gender = 2131558611;
			
			// aapt resource value: 0x7f0d00d4
			public const int General = 2131558612;
			
			// aapt resource value: 0x7f0d00d5
			public const int GeneralNotes = 2131558613;
			
			// aapt resource value: 0x7f0d00d6
			public const int GeneralToDoList = 2131558614;
			
			// aapt resource value: 0x7f0d00d7
			public const int GeoLocation = 2131558615;
			
			// aapt resource value: 0x7f0d00d8
			public const int GeoLocationView = 2131558616;
			
			// aapt resource value: 0x7f0d00d9
			public const int GivenName = 2131558617;
			
			// aapt resource value: 0x7f0d00da
			public const int GoogleMapsInaccessible = 2131558618;
			
			// aapt resource value: 0x7f0d00db
			public const int GoogleMapsNoAccess = 2131558619;
			
			// aapt resource value: 0x7f0d00dc
			public const int GreaterThan = 2131558620;
			
			// aapt resource value: 0x7f0d00dd
			public const int GreaterThanOrEqualTo = 2131558621;
			
			// aapt resource value: 0x7f0d00de
			public const int HadNoChildren = 2131558622;
			
			// aapt resource value: 0x7f0d00df
			public const int HashtagView = 2131558623;
			
			// aapt resource value: 0x7f0d00e0
			public const int Hashtags = 2131558624;
			
			// aapt resource value: 0x7f0d00e1
			public const int Help = 2131558625;
			
			// aapt resource value: 0x7f0d00e2
			public const int Help_AddressView = 2131558626;
			
			// aapt resource value: 0x7f0d00e3
			public const int Help_BookmarksListView = 2131558627;
			
			// aapt resource value: 0x7f0d00e4
			public const int Help_ChildSortView = 2131558628;
			
			// aapt resource value: 0x7f0d00e5
			public const int Help_ChildView = 2131558629;
			
			// aapt resource value: 0x7f0d00e6
			public const int Help_DescendantView = 2131558630;
			
			// aapt resource value: 0x7f0d00e7
			public const int Help_DetailSourceListView = 2131558631;
			
			// aapt resource value: 0x7f0d00e8
			public const int Help_DetailSourceView = 2131558632;
			
			// aapt resource value: 0x7f0d00e9
			public const int Help_DetailedSearchView = 2131558633;
			
			// aapt resource value: 0x7f0d00ea
			public const int Help_EditorView = 2131558634;
			
			// aapt resource value: 0x7f0d00eb
			public const int Help_EventView = 2131558635;
			
			// aapt resource value: 0x7f0d00ec
			public const int Help_FamilyFilesView = 2131558636;
			
			// aapt resource value: 0x7f0d00ed
			public const int Help_FamilyView = 2131558637;
			
			// aapt resource value: 0x7f0d00ee
			public const int Help_GeoLocationView = 2131558638;
			
			// aapt resource value: 0x7f0d00ef
			public const int Help_HashtagList = 2131558639;
			
			// aapt resource value: 0x7f0d00f0
			public const int Help_HashtagView = 2131558640;
			
			// aapt resource value: 0x7f0d00f1
			public const int Help_ImageInfoView = 2131558641;
			
			// aapt resource value: 0x7f0d00f2
			public const int Help_ImageListView = 2131558642;
			
			// aapt resource value: 0x7f0d00f3
			public const int Help_ImagesView = 2131558643;
			
			// aapt resource value: 0x7f0d00f4
			public const int Help_IndividualHashtagList = 2131558644;
			
			// aapt resource value: 0x7f0d00f5
			public const int Help_IndividualView = 2131558645;
			
			// aapt resource value: 0x7f0d00f6
			public const int Help_LatLongEditView = 2131558646;
			
			// aapt resource value: 0x7f0d00f7
			public const int Help_LocationListView = 2131558647;
			
			// aapt resource value: 0x7f0d00f8
			public const int Help_LocationSortView = 2131558648;
			
			// aapt resource value: 0x7f0d00f9
			public const int Help_LocationView = 2131558649;
			
			// aapt resource value: 0x7f0d00fa
			public const int Help_MarriageView = 2131558650;
			
			// aapt resource value: 0x7f0d00fb
			public const int Help_MasterHashtagList = 2131558651;
			
			// aapt resource value: 0x7f0d00fc
			public const int Help_MasterListView = 2131558652;
			
			// aapt resource value: 0x7f0d00fd
			public const int Help_MasterListsView = 2131558653;
			
			// aapt resource value: 0x7f0d00fe
			public const int Help_MasterSourceListView = 2131558654;
			
			// aapt resource value: 0x7f0d00ff
			public const int Help_MasterSourceView = 2131558655;
			
			// aapt resource value: 0x7f0d0100
			public const int Help_MediaListView = 2131558656;
			
			// aapt resource value: 0x7f0d0101
			public const int Help_NamesView = 2131558657;
			
			// aapt resource value: 0x7f0d0102
			public const int Help_PedigreeView = 2131558658;
			
			// aapt resource value: 0x7f0d0103
			public const int Help_SavedSearchesView = 2131558659;
			
			// aapt resource value: 0x7f0d0104
			public const int Help_SearchListView = 2131558660;
			
			// aapt resource value: 0x7f0d0105
			public const int Help_SettingsView = 2131558661;
			
			// aapt resource value: 0x7f0d0106
			public const int Help_SharedEventView = 2131558662;
			
			// aapt resource value: 0x7f0d0107
			public const int Help_SharedStoryView = 2131558663;
			
			// aapt resource value: 0x7f0d0108
			public const int Help_StoryListView = 2131558664;
			
			// aapt resource value: 0x7f0d0109
			public const int Help_StoryView = 2131558665;
			
			// aapt resource value: 0x7f0d010a
			public const int Help_SurnameListView = 2131558666;
			
			// aapt resource value: 0x7f0d010b
			public const int Help_SyncView = 2131558667;
			
			// aapt resource value: 0x7f0d010c
			public const int Help_TimelineView = 2131558668;
			
			// aapt resource value: 0x7f0d010d
			public const int Help_ToDoListView = 2131558669;
			
			// aapt resource value: 0x7f0d010e
			public const int Help_ToDoOptions = 2131558670;
			
			// aapt resource value: 0x7f0d010f
			public const int Help_ToDoView = 2131558671;
			
			// aapt resource value: 0x7f0d0110
			public const int HideBlankItems = 2131558672;
			
			// aapt resource value: 0x7f0d02c8
			public const int hide_bottom_view_on_scroll_behavior = 2131559112;
			
			// aapt resource value: 0x7f0d0111
			public const int High = 2131558673;
			
			// aapt resource value: 0x7f0d0112
			public const int HomePage = 2131558674;
			
			// aapt resource value: 0x7f0d0113
			public const int Hybrid = 2131558675;
			
			// aapt resource value: 0x7f0d0114
			public const int ID = 2131558676;
			
			// aapt resource value: 0x7f0d0115
			public const int Identity = 2131558677;
			
			// aapt resource value: 0x7f0d0116
			public const int ImageInfoView = 2131558678;
			
			// aapt resource value: 0x7f0d0117
			public const int ImagesView = 2131558679;
			
			// aapt resource value: 0x7f0d0118
			public const int ImportingFile = 2131558680;
			
			// aapt resource value: 0x7f0d0119
			public const int IncludeAlternateNames = 2131558681;
			
			// aapt resource value: 0x7f0d011a
			public const int IncludeIDWithName = 2131558682;
			
			// aapt resource value: 0x7f0d011b
			public const int IncludeMarriedNames = 2131558683;
			
			// aapt resource value: 0x7f0d011c
			public const int Index = 2131558684;
			
			// aapt resource value: 0x7f0d011d
			public const int Individual = 2131558685;
			
			// aapt resource value: 0x7f0d011e
			public const int IndividualEvent = 2131558686;
			
			// aapt resource value: 0x7f0d011f
			public const int IndividualEventSharers = 2131558687;
			
			// aapt resource value: 0x7f0d0120
			public const int IndividualHashtagList = 2131558688;
			
			// aapt resource value: 0x7f0d0121
			public const int IndividualView = 2131558689;
			
			// aapt resource value: 0x7f0d0122
			public const int Individuals = 2131558690;
			
			// aapt resource value: 0x7f0d0123
			public const int Initiatory = 2131558691;
			
			// aapt resource value: 0x7f0d0124
			public const int InvalidEmailAddress = 2131558692;
			
			// aapt resource value: 0x7f0d0125
			public const int InvalidFamilyFile = 2131558693;
			
			// aapt resource value: 0x7f0d0126
			public const int InvalidFilename = 2131558694;
			
			// aapt resource value: 0x7f0d0127
			public const int InvalidURL = 2131558695;
			
			// aapt resource value: 0x7f0d0128
			public const int Invisible = 2131558696;
			
			// aapt resource value: 0x7f0d0129
			public const int ItemBeingUsed = 2131558697;
			
			// aapt resource value: 0x7f0d012a
			public const int JustEnterName = 2131558698;
			
			// aapt resource value: 0x7f0d012b
			public const int LDSBaptism = 2131558699;
			
			// aapt resource value: 0x7f0d02ed
			public const int LDSConfirmation = 2131559149;
			
			// aapt resource value: 0x7f0d012c
			public const int LDSEndowment = 2131558700;
			
			// aapt resource value: 0x7f0d02ee
			public const int LDSInitiatory = 2131559150;
			
			// aapt resource value: 0x7f0d012d
			public const int LDSSealedToParents = 2131558701;
			
			// aapt resource value: 0x7f0d012e
			public const int LDSSealedToSpouse = 2131558702;
			
			// aapt resource value: 0x7f0d012f
			public const int LatLongEditView = 2131558703;
			
			// aapt resource value: 0x7f0d0130
			public const int Latitude = 2131558704;
			
			// aapt resource value: 0x7f0d0131
			public const int LatitudeLongitude = 2131558705;
			
			// aapt resource value: 0x7f0d0132
			public const int LessThan = 2131558706;
			
			// aapt resource value: 0x7f0d0133
			public const int LessThanOrEqualTo = 2131558707;
			
			// aapt resource value: 0x7f0d02c9
			public const int library_name = 2131559113;
			
			// aapt resource value: 0x7f0d0134
			public const int Like = 2131558708;
			
			// aapt resource value: 0x7f0d0135
			public const int LinkExistingDaughter = 2131558709;
			
			// aapt resource value: 0x7f0d0136
			public const int LinkExistingPerson = 2131558710;
			
			// aapt resource value: 0x7f0d0137
			public const int LinkExistingSon = 2131558711;
			
			// aapt resource value: 0x7f0d0138
			public const int Living = 2131558712;
			
			// aapt resource value: 0x7f0d0139
			public const int Load = 2131558713;
			
			// aapt resource value: 0x7f0d013a
			public const int Loading = 2131558714;
			
			// aapt resource value: 0x7f0d013b
			public const int LoadingSurnames = 2131558715;
			
			// aapt resource value: 0x7f0d013c
			public const int Localities = 2131558716;
			
			// aapt resource value: 0x7f0d013d
			public const int Locality = 2131558717;
			
			// aapt resource value: 0x7f0d013e
			public const int Location = 2131558718;
			
			// aapt resource value: 0x7f0d013f
			public const int LocationListView = 2131558719;
			
			// aapt resource value: 0x7f0d0140
			public const int LocationServicesDisabled = 2131558720;
			
			// aapt resource value: 0x7f0d0141
			public const int LocationSort = 2131558721;
			
			// aapt resource value: 0x7f0d0142
			public const int LocationView = 2131558722;
			
			// aapt resource value: 0x7f0d0143
			public const int Locations = 2131558723;
			
			// aapt resource value: 0x7f0d0144
			public const int Longitude = 2131558724;
			
			// aapt resource value: 0x7f0d0145
			public const int Low = 2131558725;
			
			// aapt resource value: 0x7f0d0146
			public const int MailSent = 2131558726;
			
			// aapt resource value: 0x7f0d0147
			public const int MailingAddress = 2131558727;
			
			// aapt resource value: 0x7f0d0148
			public const int Male = 2131558728;
			
			// aapt resource value: 0x7f0d0149
			public const int MaleColor = 2131558729;
			
			// aapt resource value: 0x7f0d014a
			public const int Map = 2131558730;
			
			// aapt resource value: 0x7f0d014b
			public const int MarginalEvidence = 2131558731;
			
			// aapt resource value: 0x7f0d014c
			public const int Marriage = 2131558732;
			
			// aapt resource value: 0x7f0d014d
			public const int MarriageEvent = 2131558733;
			
			// aapt resource value: 0x7f0d014e
			public const int MarriageEventSharers = 2131558734;
			
			// aapt resource value: 0x7f0d014f
			public const int MarriageNote = 2131558735;
			
			// aapt resource value: 0x7f0d0150
			public const int MarriageStatus = 2131558736;
			
			// aapt resource value: 0x7f0d0151
			public const int MarriageTo = 2131558737;
			
			// aapt resource value: 0x7f0d0152
			public const int MarriageView = 2131558738;
			
			// aapt resource value: 0x7f0d0153
			public const int MasterAddressList = 2131558739;
			
			// aapt resource value: 0x7f0d0154
			public const int MasterHashtagList = 2131558740;
			
			// aapt resource value: 0x7f0d0155
			public const int MasterListView = 2131558741;
			
			// aapt resource value: 0x7f0d0156
			public const int MasterLists = 2131558742;
			
			// aapt resource value: 0x7f0d0157
			public const int MasterListsView = 2131558743;
			
			// aapt resource value: 0x7f0d0158
			public const int MasterLocationList = 2131558744;
			
			// aapt resource value: 0x7f0d0159
			public const int MasterLocations = 2131558745;
			
			// aapt resource value: 0x7f0d015a
			public const int MasterSource = 2131558746;
			
			// aapt resource value: 0x7f0d015b
			public const int MasterSourceList = 2131558747;
			
			// aapt resource value: 0x7f0d015c
			public const int MasterSourceListView = 2131558748;
			
			// aapt resource value: 0x7f0d015d
			public const int MasterSourceView = 2131558749;
			
			// aapt resource value: 0x7f0d015e
			public const int MaximumCousinDistance = 2131558750;
			
			// aapt resource value: 0x7f0d015f
			public const int MaximumDescendantGenerations = 2131558751;
			
			// aapt resource value: 0x7f0d0160
			public const int MediaListView = 2131558752;
			
			// aapt resource value: 0x7f0d0161
			public const int Medical = 2131558753;
			
			// aapt resource value: 0x7f0d0162
			public const int MedicalNotes = 2131558754;
			
			// aapt resource value: 0x7f0d0163
			public const int Medium = 2131558755;
			
			// aapt resource value: 0x7f0d0164
			public const int ModifiedDate = 2131558756;
			
			// aapt resource value: 0x7f0d0165
			public const int MoveTheMap = 2131558757;
			
			// aapt resource value: 0x7f0d02ca
			public const int mr_button_content_description = 2131559114;
			
			// aapt resource value: 0x7f0d02cb
			public const int mr_cast_button_connected = 2131559115;
			
			// aapt resource value: 0x7f0d02cc
			public const int mr_cast_button_connecting = 2131559116;
			
			// aapt resource value: 0x7f0d02cd
			public const int mr_cast_button_disconnected = 2131559117;
			
			// aapt resource value: 0x7f0d02ce
			public const int mr_cast_dialog_title_view_placeholder = 2131559118;
			
			// aapt resource value: 0x7f0d02cf
			public const int mr_chooser_searching = 2131559119;
			
			// aapt resource value: 0x7f0d02d0
			public const int mr_chooser_title = 2131559120;
			
			// aapt resource value: 0x7f0d02d1
			public const int mr_controller_album_art = 2131559121;
			
			// aapt resource value: 0x7f0d02d2
			public const int mr_controller_casting_screen = 2131559122;
			
			// aapt resource value: 0x7f0d02d3
			public const int mr_controller_close_description = 2131559123;
			
			// aapt resource value: 0x7f0d02d4
			public const int mr_controller_collapse_group = 2131559124;
			
			// aapt resource value: 0x7f0d02d5
			public const int mr_controller_disconnect = 2131559125;
			
			// aapt resource value: 0x7f0d02d6
			public const int mr_controller_expand_group = 2131559126;
			
			// aapt resource value: 0x7f0d02d7
			public const int mr_controller_no_info_available = 2131559127;
			
			// aapt resource value: 0x7f0d02d8
			public const int mr_controller_no_media_selected = 2131559128;
			
			// aapt resource value: 0x7f0d02d9
			public const int mr_controller_pause = 2131559129;
			
			// aapt resource value: 0x7f0d02da
			public const int mr_controller_play = 2131559130;
			
			// aapt resource value: 0x7f0d02db
			public const int mr_controller_stop = 2131559131;
			
			// aapt resource value: 0x7f0d02dc
			public const int mr_controller_stop_casting = 2131559132;
			
			// aapt resource value: 0x7f0d02dd
			public const int mr_controller_volume_slider = 2131559133;
			
			// aapt resource value: 0x7f0d02de
			public const int mr_dialog_device_header = 2131559134;
			
			// aapt resource value: 0x7f0d02df
			public const int mr_dialog_route_header = 2131559135;
			
			// aapt resource value: 0x7f0d02e0
			public const int mr_system_route_name = 2131559136;
			
			// aapt resource value: 0x7f0d02e1
			public const int mr_user_route_category_name = 2131559137;
			
			// aapt resource value: 0x7f0d02e2
			public const int mtrl_chip_close_icon_content_description = 2131559138;
			
			// aapt resource value: 0x7f0d0166
			public const int Name = 2131558758;
			
			// aapt resource value: 0x7f0d0167
			public const int NamesView = 2131558759;
			
			// aapt resource value: 0x7f0d0168
			public const int NeverMarried = 2131558760;
			
			// aapt resource value: 0x7f0d0169
			public const int NewFamilyFile = 2131558761;
			
			// aapt resource value: 0x7f0d016a
			public const int NewHashtag = 2131558762;
			
			// aapt resource value: 0x7f0d016b
			public const int NewStory = 2131558763;
			
			// aapt resource value: 0x7f0d016c
			public const int No = 2131558764;
			
			// aapt resource value: 0x7f0d016d
			public const int NoApplicationForFileType = 2131558765;
			
			// aapt resource value: 0x7f0d016e
			public const int NoAvailableApplication = 2131558766;
			
			// aapt resource value: 0x7f0d016f
			public const int NoMaps = 2131558767;
			
			// aapt resource value: 0x7f0d0170
			public const int NoSelection = 2131558768;
			
			// aapt resource value: 0x7f0d0171
			public const int NoStartupFamily = 2131558769;
			
			// aapt resource value: 0x7f0d0172
			public const int NoWiFiAccess = 2131558770;
			
			// aapt resource value: 0x7f0d0173
			public const int None = 2131558771;
			
			// aapt resource value: 0x7f0d0174
			public const int NotDecidedYet = 2131558772;
			
			// aapt resource value: 0x7f0d0175
			public const int NotEqualTo = 2131558773;
			
			// aapt resource value: 0x7f0d0176
			public const int NotPrivate = 2131558774;
			
			// aapt resource value: 0x7f0d0177
			public const int Notes = 2131558775;
			
			// aapt resource value: 0x7f0d02e3
			public const int of = 2131559139;
			
			// aapt resource value: 0x7f0d0178
			public const int OK = 2131558776;
			
			// aapt resource value: 0x7f0d0179
			public const int OnOrAfter = 2131558777;
			
			// aapt resource value: 0x7f0d017a
			public const int OnlySearchList = 2131558778;
			
			// aapt resource value: 0x7f0d017b
			public const int Open = 2131558779;
			
			// aapt resource value: 0x7f0d017c
			public const int OpenDate = 2131558780;
			
			// aapt resource value: 0x7f0d017d
			public const int OpenInSafari = 2131558781;
			
			// aapt resource value: 0x7f0d017e
			public const int Options = 2131558782;
			
			// aapt resource value: 0x7f0d017f
			public const int Or = 2131558783;
			
			// aapt resource value: 0x7f0d0180
			public const int OrderEventsByDate = 2131558784;
			
			// aapt resource value: 0x7f0d0181
			public const int Other = 2131558785;
			
			// aapt resource value: 0x7f0d0182
			public const int Owner = 2131558786;
			
			// aapt resource value: 0x7f0d0183
			public const int Parents = 2131558787;
			
			// aapt resource value: 0x7f0d02e4
			public const int password_toggle_content_description = 2131559140;
			
			// aapt resource value: 0x7f0d02e5
			public const int path_password_eye = 2131559141;
			
			// aapt resource value: 0x7f0d02e6
			public const int path_password_eye_mask_strike_through = 2131559142;
			
			// aapt resource value: 0x7f0d02e7
			public const int path_password_eye_mask_visible = 2131559143;
			
			// aapt resource value: 0x7f0d02e8
			public const int path_password_strike_through = 2131559144;
			
			// aapt resource value: 0x7f0d0184
			public const int PedigreeView = 2131558788;
			
			// aapt resource value: 0x7f0d0185
			public const int Phone1 = 2131558789;
			
			// aapt resource value: 0x7f0d0186
			public const int Phone2 = 2131558790;
			
			// aapt resource value: 0x7f0d0187
			public const int PictureInformation = 2131558791;
			
			// aapt resource value: 0x7f0d0188
			public const int Pictures = 2131558792;
			
			// aapt resource value: 0x7f0d0189
			public const int PicturesFor = 2131558793;
			
			// aapt resource value: 0x7f0d018a
			public const int PicturesForAddress = 2131558794;
			
			// aapt resource value: 0x7f0d018b
			public const int Place = 2131558795;
			
			// aapt resource value: 0x7f0d02e9
			public const int place_autocomplete_clear_button = 2131559145;
			
			// aapt resource value: 0x7f0d02ea
			public const int place_autocomplete_search_hint = 2131559146;
			
			// aapt resource value: 0x7f0d018c
			public const int Position = 2131558796;
			
			// aapt resource value: 0x7f0d018d
			public const int PostalCode = 2131558797;
			
			// aapt resource value: 0x7f0d018e
			public const int Pre1970 = 2131558798;
			
			// aapt resource value: 0x7f0d018f
			public const int PreferredChild = 2131558799;
			
			// aapt resource value: 0x7f0d0190
			public const int PreferredPicture = 2131558800;
			
			// aapt resource value: 0x7f0d0191
			public const int PreferredSpouse = 2131558801;
			
			// aapt resource value: 0x7f0d0192
			public const int Prefix = 2131558802;
			
			// aapt resource value: 0x7f0d0193
			public const int PreparingForSync = 2131558803;
			
			// aapt resource value: 0x7f0d0194
			public const int PreviousSearch = 2131558804;
			
			// aapt resource value: 0x7f0d0195
			public const int PrimaryCondition = 2131558805;
			
			// aapt resource value: 0x7f0d0196
			public const int PrimarySortField = 2131558806;
			
			// aapt resource value: 0x7f0d0197
			public const int PriorException = 2131558807;
			
			// aapt resource value: 0x7f0d0198
			public const int Priorities = 2131558808;
			
			// aapt resource value: 0x7f0d0199
			public const int Priority = 2131558809;
			
			// aapt resource value: 0x7f0d019a
			public const int Privacy = 2131558810;
			
			// aapt resource value: 0x7f0d019b
			public const int Private = 2131558811;
			
			// aapt resource value: 0x7f0d019c
			public const int ProbableConclusion = 2131558812;
			
			// aapt resource value: 0x7f0d019d
			public const int PublicationFacts = 2131558813;
			
			// aapt resource value: 0x7f0d019e
			public const int QueryDate = 2131558814;
			
			// aapt resource value: 0x7f0d019f
			public const int RIN = 2131558815;
			
			// aapt resource value: 0x7f0d01a0
			public const int ReadFromPC = 2131558816;
			
			// aapt resource value: 0x7f0d01a1
			public const int ReadingFromPC = 2131558817;
			
			// aapt resource value: 0x7f0d01a2
			public const int RecalculateRelationships = 2131558818;
			
			// aapt resource value: 0x7f0d01a3
			public const int RecordedDate = 2131558819;
			
			// aapt resource value: 0x7f0d01a4
			public const int References = 2131558820;
			
			// aapt resource value: 0x7f0d01a5
			public const int RelationToFather = 2131558821;
			
			// aapt resource value: 0x7f0d01a6
			public const int RelationToMother = 2131558822;
			
			// aapt resource value: 0x7f0d01a7
			public const int Relationship = 2131558823;
			
			// aapt resource value: 0x7f0d01a8
			public const int RelationshipsCurrentlySet = 2131558824;
			
			// aapt resource value: 0x7f0d01a9
			public const int ReminderDate = 2131558825;
			
			// aapt resource value: 0x7f0d01aa
			public const int Remove = 2131558826;
			
			// aapt resource value: 0x7f0d01ab
			public const int RemoveHashtagFromAll = 2131558827;
			
			// aapt resource value: 0x7f0d01ac
			public const int Rename = 2131558828;
			
			// aapt resource value: 0x7f0d01ad
			public const int RenameFamilyFile = 2131558829;
			
			// aapt resource value: 0x7f0d01ae
			public const int RepositoryAddress = 2131558830;
			
			// aapt resource value: 0x7f0d01af
			public const int Research = 2131558831;
			
			// aapt resource value: 0x7f0d01b0
			public const int ResearchNotes = 2131558832;
			
			// aapt resource value: 0x7f0d01b1
			public const int Results = 2131558833;
			
			// aapt resource value: 0x7f0d01b2
			public const int Role = 2131558834;
			
			// aapt resource value: 0x7f0d01b3
			public const int Satellite = 2131558835;
			
			// aapt resource value: 0x7f0d01b4
			public const int Save = 2131558836;
			
			// aapt resource value: 0x7f0d01b5
			public const int SaveChanges = 2131558837;
			
			// aapt resource value: 0x7f0d01b6
			public const int SaveSearch = 2131558838;
			
			// aapt resource value: 0x7f0d01b7
			public const int SavedSearches = 2131558839;
			
			// aapt resource value: 0x7f0d01b8
			public const int SavedSearchesView = 2131558840;
			
			// aapt resource value: 0x7f0d01b9
			public const int Saving = 2131558841;
			
			// aapt resource value: 0x7f0d01ba
			public const int Search = 2131558842;
			
			// aapt resource value: 0x7f0d01bb
			public const int SearchByHashtag = 2131558843;
			
			// aapt resource value: 0x7f0d01bc
			public const int SearchByLocation = 2131558844;
			
			// aapt resource value: 0x7f0d01bd
			public const int SearchForPerson = 2131558845;
			
			// aapt resource value: 0x7f0d01be
			public const int SearchList = 2131558846;
			
			// aapt resource value: 0x7f0d01bf
			public const int SearchListOptions = 2131558847;
			
			// aapt resource value: 0x7f0d01c0
			public const int SearchListView = 2131558848;
			
			// aapt resource value: 0x7f0d01c1
			public const int Searching = 2131558849;
			
			// aapt resource value: 0x7f0d02eb
			public const int search_menu_title = 2131559147;
			
			// aapt resource value: 0x7f0d01c2
			public const int SecondCondition = 2131558850;
			
			// aapt resource value: 0x7f0d01c3
			public const int SecondSortField = 2131558851;
			
			// aapt resource value: 0x7f0d01c4
			public const int SeeNotes = 2131558852;
			
			// aapt resource value: 0x7f0d01c5
			public const int SelectAll = 2131558853;
			
			// aapt resource value: 0x7f0d01c6
			public const int SelectFileAction = 2131558854;
			
			// aapt resource value: 0x7f0d01c7
			public const int SelectFromNameList = 2131558855;
			
			// aapt resource value: 0x7f0d01c8
			public const int SelectHashtag = 2131558856;
			
			// aapt resource value: 0x7f0d01c9
			public const int SelectHashtags = 2131558857;
			
			// aapt resource value: 0x7f0d01ca
			public const int SelectHusband = 2131558858;
			
			// aapt resource value: 0x7f0d01cb
			public const int SelectMasterAddress = 2131558859;
			
			// aapt resource value: 0x7f0d01cc
			public const int SelectMasterLocation = 2131558860;
			
			// aapt resource value: 0x7f0d01cd
			public const int SelectNone = 2131558861;
			
			// aapt resource value: 0x7f0d01ce
			public const int SelectOneItem = 2131558862;
			
			// aapt resource value: 0x7f0d01cf
			public const int SelectParents = 2131558863;
			
			// aapt resource value: 0x7f0d01d0
			public const int SelectPerson = 2131558864;
			
			// aapt resource value: 0x7f0d01d1
			public const int SelectPicture = 2131558865;
			
			// aapt resource value: 0x7f0d01d2
			public const int SelectPreferredSpouse = 2131558866;
			
			// aapt resource value: 0x7f0d01d3
			public const int SelectSearch = 2131558867;
			
			// aapt resource value: 0x7f0d01d4
			public const int SelectSibling = 2131558868;
			
			// aapt resource value: 0x7f0d01d5
			public const int SelectSpouse = 2131558869;
			
			// aapt resource value: 0x7f0d01d6
			public const int SelectView = 2131558870;
			
			// aapt resource value: 0x7f0d01d7
			public const int SelectWife = 2131558871;
			
			// aapt resource value: 0x7f0d01d8
			public const int Self = 2131558872;
			
			// aapt resource value: 0x7f0d01d9
			public const int SendFileTo = 2131558873;
			
			// aapt resource value: 0x7f0d01da
			public const int SendMail = 2131558874;
			
			// aapt resource value: 0x7f0d01db
			public const int SendTo = 2131558875;
			
			// aapt resource value: 0x7f0d01dc
			public const int SetPreferredHusband = 2131558876;
			
			// aapt resource value: 0x7f0d01dd
			public const int SetPreferredWife = 2131558877;
			
			// aapt resource value: 0x7f0d01de
			public const int SetRelationships = 2131558878;
			
			// aapt resource value: 0x7f0d01df
			public const int SetStartupFamily = 2131558879;
			
			// aapt resource value: 0x7f0d01e0
			public const int SetTag = 2131558880;
			
			// aapt resource value: 0x7f0d01e1
			public const int SetTagForAll = 2131558881;
			
			// aapt resource value: 0x7f0d01e2
			public const int Settings = 2131558882;
			
			// aapt resource value: 0x7f0d01e3
			public const int SettingsView = 2131558883;
			
			// aapt resource value: 0x7f0d01e4
			public const int SharedEvent = 2131558884;
			
			// aapt resource value: 0x7f0d01e5
			public const int SharedEventView = 2131558885;
			
			// aapt resource value: 0x7f0d01e6
			public const int SharedStory = 2131558886;
			
			// aapt resource value: 0x7f0d01e7
			public const int SharedStoryView = 2131558887;
			
			// aapt resource value: 0x7f0d01e8
			public const int SharedWith = 2131558888;
			
			// aapt resource value: 0x7f0d01e9
			public const int ShortName = 2131558889;
			
			// aapt resource value: 0x7f0d01ea
			public const int ShowAllItems = 2131558890;
			
			// aapt resource value: 0x7f0d01eb
			public const int ShowHalfChildren = 2131558891;
			
			// aapt resource value: 0x7f0d01ec
			public const int ShowNormalView = 2131558892;
			
			// aapt resource value: 0x7f0d01ed
			public const int ShowReferences = 2131558893;
			
			// aapt resource value: 0x7f0d01ee
			public const int ShowSatelliteView = 2131558894;
			
			// aapt resource value: 0x7f0d01ef
			public const int ShowShortLocations = 2131558895;
			
			// aapt resource value: 0x7f0d01f0
			public const int Siblings = 2131558896;
			
			// aapt resource value: 0x7f0d01f1
			public const int Sort = 2131558897;
			
			// aapt resource value: 0x7f0d01f2
			public const int SortBy = 2131558898;
			
			// aapt resource value: 0x7f0d01f3
			public const int SortChildren = 2131558899;
			
			// aapt resource value: 0x7f0d01f4
			public const int SortOrder = 2131558900;
			
			// aapt resource value: 0x7f0d01f5
			public const int SortString = 2131558901;
			
			// aapt resource value: 0x7f0d01f6
			public const int Source = 2131558902;
			
			// aapt resource value: 0x7f0d01f7
			public const int SourceEvent = 2131558903;
			
			// aapt resource value: 0x7f0d01f8
			public const int SourceEventType = 2131558904;
			
			// aapt resource value: 0x7f0d01f9
			public const int SourceFor = 2131558905;
			
			// aapt resource value: 0x7f0d01fa
			public const int SourceName = 2131558906;
			
			// aapt resource value: 0x7f0d01fb
			public const int SourceNameNotBlank = 2131558907;
			
			// aapt resource value: 0x7f0d01fc
			public const int SourceNotes = 2131558908;
			
			// aapt resource value: 0x7f0d01fd
			public const int SourceText = 2131558909;
			
			// aapt resource value: 0x7f0d01fe
			public const int SourceType = 2131558910;
			
			// aapt resource value: 0x7f0d01ff
			public const int Sources = 2131558911;
			
			// aapt resource value: 0x7f0d0200
			public const int SourcesFor = 2131558912;
			
			// aapt resource value: 0x7f0d0201
			public const int Spouse = 2131558913;
			
			// aapt resource value: 0x7f0d0202
			public const int Spouses = 2131558914;
			
			// aapt resource value: 0x7f0d0203
			public const int StartsWith = 2131558915;
			
			// aapt resource value: 0x7f0d0204
			public const int StateProv = 2131558916;
			
			// aapt resource value: 0x7f0d0205
			public const int Status = 2131558917;
			
			// aapt resource value: 0x7f0d02ec
			public const int status_bar_notification_info_overflow = 2131559148;
			
			// aapt resource value: 0x7f0d0206
			public const int Story = 2131558918;
			
			// aapt resource value: 0x7f0d0207
			public const int StoryListView = 2131558919;
			
			// aapt resource value: 0x7f0d0208
			public const int StorySharers = 2131558920;
			
			// aapt resource value: 0x7f0d0209
			public const int StoryView = 2131558921;
			
			// aapt resource value: 0x7f0d020a
			public const int Suffix = 2131558922;
			
			// aapt resource value: 0x7f0d020b
			public const int SuretyLevel = 2131558923;
			
			// aapt resource value: 0x7f0d020c
			public const int Surname = 2131558924;
			
			// aapt resource value: 0x7f0d020d
			public const int SurnameGivenName = 2131558925;
			
			// aapt resource value: 0x7f0d020e
			public const int SurnameList = 2131558926;
			
			// aapt resource value: 0x7f0d020f
			public const int SurnameListView = 2131558927;
			
			// aapt resource value: 0x7f0d0210
			public const int Surnames = 2131558928;
			
			// aapt resource value: 0x7f0d0211
			public const int SurnamesInUppercase = 2131558929;
			
			// aapt resource value: 0x7f0d0212
			public const int SurnamesWithinSlashes = 2131558930;
			
			// aapt resource value: 0x7f0d0213
			public const int Sync = 2131558931;
			
			// aapt resource value: 0x7f0d0214
			public const int SyncRequiresWiFi = 2131558932;
			
			// aapt resource value: 0x7f0d0215
			public const int SyncUsingWifi = 2131558933;
			
			// aapt resource value: 0x7f0d0216
			public const int SyncView = 2131558934;
			
			// aapt resource value: 0x7f0d0217
			public const int Tag = 2131558935;
			
			// aapt resource value: 0x7f0d0218
			public const int Tagged = 2131558936;
			
			// aapt resource value: 0x7f0d0219
			public const int Tags = 2131558937;
			
			// aapt resource value: 0x7f0d021a
			public const int TakePhoto = 2131558938;
			
			// aapt resource value: 0x7f0d021b
			public const int Task = 2131558939;
			
			// aapt resource value: 0x7f0d021c
			public const int TaskName = 2131558940;
			
			// aapt resource value: 0x7f0d021d
			public const int TaskType = 2131558941;
			
			// aapt resource value: 0x7f0d021e
			public const int Tel = 2131558942;
			
			// aapt resource value: 0x7f0d021f
			public const int Text = 2131558943;
			
			// aapt resource value: 0x7f0d0220
			public const int ThirdCondition = 2131558944;
			
			// aapt resource value: 0x7f0d0221
			public const int ThirdSortField = 2131558945;
			
			// aapt resource value: 0x7f0d0222
			public const int Timeline = 2131558946;
			
			// aapt resource value: 0x7f0d0223
			public const int TimelineView = 2131558947;
			
			// aapt resource value: 0x7f0d0224
			public const int Title = 2131558948;
			
			// aapt resource value: 0x7f0d0225
			public const int To = 2131558949;
			
			// aapt resource value: 0x7f0d0226
			public const int ToDo = 2131558950;
			
			// aapt resource value: 0x7f0d0227
			public const int ToDoCategories = 2131558951;
			
			// aapt resource value: 0x7f0d0228
			public const int ToDoCategory = 2131558952;
			
			// aapt resource value: 0x7f0d0229
			public const int ToDoCorrespondence = 2131558953;
			
			// aapt resource value: 0x7f0d022a
			public const int ToDoHigh = 2131558954;
			
			// aapt resource value: 0x7f0d022b
			public const int ToDoList = 2131558955;
			
			// aapt resource value: 0x7f0d022c
			public const int ToDoListFor = 2131558956;
			
			// aapt resource value: 0x7f0d022d
			public const int ToDoListView = 2131558957;
			
			// aapt resource value: 0x7f0d022e
			public const int ToDoLocalities = 2131558958;
			
			// aapt resource value: 0x7f0d022f
			public const int ToDoLocality = 2131558959;
			
			// aapt resource value: 0x7f0d0230
			public const int ToDoLow = 2131558960;
			
			// aapt resource value: 0x7f0d0231
			public const int ToDoMedium = 2131558961;
			
			// aapt resource value: 0x7f0d0232
			public const int ToDoOptions = 2131558962;
			
			// aapt resource value: 0x7f0d0233
			public const int ToDoOther = 2131558963;
			
			// aapt resource value: 0x7f0d0234
			public const int ToDoPriorities = 2131558964;
			
			// aapt resource value: 0x7f0d0235
			public const int ToDoPriority = 2131558965;
			
			// aapt resource value: 0x7f0d0236
			public const int ToDoResearch = 2131558966;
			
			// aapt resource value: 0x7f0d0237
			public const int ToDoSortOrder = 2131558967;
			
			// aapt resource value: 0x7f0d0238
			public const int ToDoStatus = 2131558968;
			
			// aapt resource value: 0x7f0d02ef
			public const int ToDoStatuses = 2131559151;
			
			// aapt resource value: 0x7f0d0239
			public const int ToDoTagged = 2131558969;
			
			// aapt resource value: 0x7f0d023a
			public const int ToDoType = 2131558970;
			
			// aapt resource value: 0x7f0d023b
			public const int ToDoTypes = 2131558971;
			
			// aapt resource value: 0x7f0d023c
			public const int ToDoView = 2131558972;
			
			// aapt resource value: 0x7f0d023d
			public const int Type = 2131558973;
			
			// aapt resource value: 0x7f0d023e
			public const int Types = 2131558974;
			
			// aapt resource value: 0x7f0d023f
			public const int Unchecked = 2131558975;
			
			// aapt resource value: 0x7f0d0240
			public const int Unknown = 2131558976;
			
			// aapt resource value: 0x7f0d0241
			public const int UnknownColor = 2131558977;
			
			// aapt resource value: 0x7f0d0242
			public const int Unlink = 2131558978;
			
			// aapt resource value: 0x7f0d0243
			public const int UnlinkFromHusband = 2131558979;
			
			// aapt resource value: 0x7f0d0244
			public const int UnlinkFromMasterAddressList = 2131558980;
			
			// aapt resource value: 0x7f0d0245
			public const int UnlinkFromMasterLocationList = 2131558981;
			
			// aapt resource value: 0x7f0d0246
			public const int UnlinkFromParents = 2131558982;
			
			// aapt resource value: 0x7f0d0247
			public const int UnlinkFromWife = 2131558983;
			
			// aapt resource value: 0x7f0d0248
			public const int UnlinkPersonFromParents = 2131558984;
			
			// aapt resource value: 0x7f0d0249
			public const int UnlinkThisAddress = 2131558985;
			
			// aapt resource value: 0x7f0d024a
			public const int UnlinkThisLocation = 2131558986;
			
			// aapt resource value: 0x7f0d024b
			public const int UnrecognisedDate = 2131558987;
			
			// aapt resource value: 0x7f0d024c
			public const int Untagged = 2131558988;
			
			// aapt resource value: 0x7f0d024d
			public const int UseCurrentLocation = 2131558989;
			
			// aapt resource value: 0x7f0d024e
			public const int UseExternalStorage = 2131558990;
			
			// aapt resource value: 0x7f0d024f
			public const int UserID = 2131558991;
			
			// aapt resource value: 0x7f0d0250
			public const int UsingLocation = 2131558992;
			
			// aapt resource value: 0x7f0d0251
			public const int Value = 2131558993;
			
			// aapt resource value: 0x7f0d0252
			public const int Version = 2131558994;
			
			// aapt resource value: 0x7f0d0253
			public const int Video = 2131558995;
			
			// aapt resource value: 0x7f0d0254
			public const int View = 2131558996;
			
			// aapt resource value: 0x7f0d0255
			public const int ViewEditMasterLists = 2131558997;
			
			// aapt resource value: 0x7f0d0256
			public const int ViewNotAvailable = 2131558998;
			
			// aapt resource value: 0x7f0d0257
			public const int Warning = 2131558999;
			
			// aapt resource value: 0x7f0d0258
			public const int Web = 2131559000;
			
			// aapt resource value: 0x7f0d0259
			public const int WiFiMustBeEnabled = 2131559001;
			
			// aapt resource value: 0x7f0d025a
			public const int WiFiNotEnabled = 2131559002;
			
			// aapt resource value: 0x7f0d025b
			public const int WritingToPC = 2131559003;
			
			// aapt resource value: 0x7f0d025c
			public const int WrittenToPC = 2131559004;
			
			// aapt resource value: 0x7f0d025d
			public const int XAddParent = 2131559005;
			
			// aapt resource value: 0x7f0d025e
			public const int XAddSpouse = 2131559006;
			
			// aapt resource value: 0x7f0d025f
			public const int XBirthOfChild = 2131559007;
			
			// aapt resource value: 0x7f0d0260
			public const int XChild = 2131559008;
			
			// aapt resource value: 0x7f0d0261
			public const int XChildInLaw = 2131559009;
			
			// aapt resource value: 0x7f0d0262
			public const int XCousin1 = 2131559010;
			
			// aapt resource value: 0x7f0d0263
			public const int XCousinN = 2131559011;
			
			// aapt resource value: 0x7f0d0264
			public const int XCousinRN = 2131559012;
			
			// aapt resource value: 0x7f0d0265
			public const int XCousinRP = 2131559013;
			
			// aapt resource value: 0x7f0d0266
			public const int XDeathOfChild = 2131559014;
			
			// aapt resource value: 0x7f0d0267
			public const int XDeathOfParent = 2131559015;
			
			// aapt resource value: 0x7f0d0268
			public const int XGrandNibling = 2131559016;
			
			// aapt resource value: 0x7f0d0269
			public const int XGrandPibling = 2131559017;
			
			// aapt resource value: 0x7f0d026a
			public const int XGrandchild = 2131559018;
			
			// aapt resource value: 0x7f0d026b
			public const int XGrandparent = 2131559019;
			
			// aapt resource value: 0x7f0d026c
			public const int XGreatGrandNibling = 2131559020;
			
			// aapt resource value: 0x7f0d026d
			public const int XGreatGrandNibling2 = 2131559021;
			
			// aapt resource value: 0x7f0d026e
			public const int XGreatGrandNiblingN = 2131559022;
			
			// aapt resource value: 0x7f0d026f
			public const int XGreatGrandPibling = 2131559023;
			
			// aapt resource value: 0x7f0d0270
			public const int XGreatGrandPibling2 = 2131559024;
			
			// aapt resource value: 0x7f0d0271
			public const int XGreatGrandPiblingN = 2131559025;
			
			// aapt resource value: 0x7f0d0272
			public const int XGreatGrandchild = 2131559026;
			
			// aapt resource value: 0x7f0d0273
			public const int XGreatGrandchild2 = 2131559027;
			
			// aapt resource value: 0x7f0d0274
			public const int XGreatGrandchildN = 2131559028;
			
			// aapt resource value: 0x7f0d0275
			public const int XGreatGrandparent = 2131559029;
			
			// aapt resource value: 0x7f0d0276
			public const int XGreatGrandparent2 = 2131559030;
			
			// aapt resource value: 0x7f0d0277
			public const int XGreatGrandparentN = 2131559031;
			
			// aapt resource value: 0x7f0d0278
			public const int XHalfCousin1 = 2131559032;
			
			// aapt resource value: 0x7f0d0279
			public const int XHalfPibling = 2131559033;
			
			// aapt resource value: 0x7f0d027a
			public const int XHalfPiblingSpouse = 2131559034;
			
			// aapt resource value: 0x7f0d027b
			public const int XHalfSibling = 2131559035;
			
			// aapt resource value: 0x7f0d027c
			public const int XNibling = 2131559036;
			
			// aapt resource value: 0x7f0d027d
			public const int XParent = 2131559037;
			
			// aapt resource value: 0x7f0d027e
			public const int XParentInLaw = 2131559038;
			
			// aapt resource value: 0x7f0d027f
			public const int XPibling = 2131559039;
			
			// aapt resource value: 0x7f0d0280
			public const int XPiblingSpouse = 2131559040;
			
			// aapt resource value: 0x7f0d0281
			public const int XSibling = 2131559041;
			
			// aapt resource value: 0x7f0d0282
			public const int XSiblingInLaw = 2131559042;
			
			// aapt resource value: 0x7f0d0283
			public const int XSpouse = 2131559043;
			
			// aapt resource value: 0x7f0d0284
			public const int XSpouseOf = 2131559044;
			
			// aapt resource value: 0x7f0d0285
			public const int XStepChild = 2131559045;
			
			// aapt resource value: 0x7f0d0286
			public const int XStepParent = 2131559046;
			
			// aapt resource value: 0x7f0d0287
			public const int XStepSibling = 2131559047;
			
			// aapt resource value: 0x7f0d0288
			public const int Yes = 2131559048;
		}
	}
}
#pragma warning restore 1591
