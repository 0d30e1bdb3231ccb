#pragma warning disable 1591

namespace BrabeNo.Droid {
	
	
	/// <summary>Wrapper for the Xamarin.Android resource manager</summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public class Id {
			
			public const int ALT = 2131558496;
			
			public const int CTRL = 2131558497;
			
			public const int FUNCTION = 2131558498;
			
			public const int META = 2131558499;
			
			public const int SHIFT = 2131558500;
			
			public const int SYM = 2131558501;
			
			public const int Toolbar = 2131558601;
			
			public const int accessIcon = 2131558747;
			
			public const int accessRootLayout = 2131558599;
			
			public const int accessview = 2131558616;
			
			public const int action0 = 2131558829;
			
			public const int actionContainer = 2131558691;
			
			public const int action_bar = 2131558578;
			
			public const int action_bar_activity_content = 2131558401;
			
			public const int action_bar_container = 2131558577;
			
			public const int action_bar_root = 2131558573;
			
			public const int action_bar_spinner = 2131558402;
			
			public const int action_bar_subtitle = 2131558543;
			
			public const int action_bar_title = 2131558542;
			
			public const int action_container = 2131558826;
			
			public const int action_context_bar = 2131558579;
			
			public const int action_divider = 2131558833;
			
			public const int action_image = 2131558827;
			
			public const int action_menu_divider = 2131558403;
			
			public const int action_menu_presenter = 2131558404;
			
			public const int action_mode_bar = 2131558575;
			
			public const int action_mode_bar_stub = 2131558574;
			
			public const int action_mode_close_button = 2131558544;
			
			public const int action_text = 2131558828;
			
			public const int actions = 2131558842;
			
			public const int activity_chooser_view_content = 2131558545;
			
			public const int add = 2131558486;
			
			public const int adjust_height = 2131558441;
			
			public const int adjust_width = 2131558442;
			
			public const int alertTitle = 2131558564;
			
			public const int alignBounds = 2131558467;
			
			public const int alignMargins = 2131558468;
			
			public const int all = 2131558525;
			
			public const int always = 2131558502;
			
			public const int async = 2131558538;
			
			public const int auto = 2131558446;
			
			public const int automatic = 2131558449;
			
			public const int barrier = 2131558534;
			
			public const int beginning = 2131558494;
			
			public const int billRootLayout = 2131558629;
			
			public const int bkImg = 2131558950;
			
			public const int blocking = 2131558539;
			
			public const int bluetoothicon = 2131558630;
			
			public const int bottom = 2131558459;
			
			public const int bottomPanel = 2131558618;
			
			public const int box_count = 2131558457;
			
			public const int browser_actions_header_text = 2131558632;
			
			public const int browser_actions_menu_item_icon = 2131558634;
			
			public const int browser_actions_menu_item_text = 2131558635;
			
			public const int browser_actions_menu_items = 2131558633;
			
			public const int browser_actions_menu_view = 2131558631;
			
			public const int btnAccess = 2131558713;
			
			public const int btnAdd = 2131559032;
			
			public const int btnApply = 2131558949;
			
			public const int btnBook = 2131558847;
			
			public const int btnCheaper = 2131558758;
			
			public const int btnClose = 2131558724;
			
			public const int btnConfirm = 2131558700;
			
			public const int btnDelete = 2131558699;
			
			public const int btnDirection = 2131558846;
			
			public const int btnDistance = 2131558759;
			
			public const int btnDone = 2131558641;
			
			public const int btnFilter = 2131558716;
			
			public const int btnFindPark = 2131558712;
			
			public const int btnGotit = 2131558755;
			
			public const int btnHours = 2131558852;
			
			public const int btnLocateMe = 2131558717;
			
			public const int btnLogin = 2131558750;
			
			public const int btnLogout = 2131558820;
			
			public const int btnMgrPayment = 2131558984;
			
			public const int btnMgrVehicle = 2131558976;
			
			public const int btnMoreLanes = 2131558731;
			
			public const int btnNearby = 2131559009;
			
			public const int btnNext = 2131558898;
			
			public const int btnPay = 2131558869;
			
			public const int btnPaymentDrop = 2131558983;
			
			public const int btnPencil = 2131559031;
			
			public const int btnRate = 2131558851;
			
			public const int btnRefresh = 2131558718;
			
			public const int btnReg = 2131558622;
			
			public const int btnRegFb = 2131558739;
			
			public const int btnRemove = 2131558897;
			
			public const int btnReportIssue = 2131558867;
			
			public const int btnReset = 2131558912;
			
			public const int btnSignIn = 2131558624;
			
			public const int btnStart = 2131559001;
			
			public const int btnStateDrop = 2131558688;
			
			public const int btnStop = 2131559017;
			
			public const int btnVallaraPay = 2131558714;
			
			public const int btnUpdate = 2131558675;
			
			public const int btnVehicleDrop = 2131558975;
			
			public const int btnVehicleTypeDrop = 2131558694;
			
			public const int btnViewRates = 2131558937;
			
			public const int button = 2131558458;
			
			public const int buttonPanel = 2131558551;
			
			public const int cancel_action = 2131558830;
			
			public const int cancel_button = 2131558648;
			
			public const int center = 2131558462;
			
			public const int center_horizontal = 2131558469;
			
			public const int center_vertical = 2131558470;
			
			public const int chains = 2131558535;
			
			public const int checkbox = 2131558571;
			
			public const int chronometer = 2131558838;
			
			public const int ckOpenAir = 2131558640;
			
			public const int clip_horizontal = 2131558471;
			
			public const int clip_vertical = 2131558472;
			
			public const int collapseActionView = 2131558503;
			
			public const int com_facebook_body_frame = 2131558652;
			
			public const int com_facebook_button_xout = 2131558654;
			
			public const int com_facebook_device_auth_instructions = 2131558647;
			
			public const int com_facebook_fragment_container = 2131558644;
			
			public const int com_facebook_login_fragment_progress_bar = 2131558649;
			
			public const int com_facebook_smart_instructions_0 = 2131558650;
			
			public const int com_facebook_smart_instructions_or = 2131558651;
			
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131558656;
			
			public const int com_facebook_tooltip_bubble_view_text_body = 2131558655;
			
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131558653;
			
			public const int confirmation_code = 2131558645;
			
			public const int container = 2131558661;
			
			public const int content = 2131558567;
			
			public const int contentPanel = 2131558554;
			
			public const int controlArea = 2131558607;
			
			public const int controlGrid = 2131558609;
			
			public const int controlMsg = 2131558608;
			
			public const int coordinator = 2131558662;
			
			public const int custom = 2131558561;
			
			public const int customPanel = 2131558560;
			
			public const int dark = 2131558447;
			
			public const int datePicker = 2131558947;
			
			public const int decor_content_parent = 2131558576;
			
			public const int default_activity_button = 2131558548;
			
			public const int descContainer = 2131558677;
			
			public const int design_bottom_sheet = 2131558664;
			
			public const int design_menu_item_action_area = 2131558669;
			
			public const int design_menu_item_action_area_stub = 2131558668;
			
			public const int design_menu_item_text = 2131558667;
			
			public const int design_navigation_view = 2131558666;
			
			public const int detailContainer = 2131559002;
			
			public const int dimensions = 2131558536;
			
			public const int direct = 2131558537;
			
			public const int disableHome = 2131558480;
			
			public const int display_always = 2131558450;
			
			public const int distanceLayout = 2131558853;
			
			public const int drawer_layout = 2131558704;
			
			public const int durationContainer = 2131559000;
			
			public const int editContainerView = 2131559007;
			
			public const int editDesc = 2131558679;
			
			public const int editPlate = 2131558683;
			
			public const int editSearch = 2131558920;
			
			public const int editZoneName = 2131559010;
			
			public const int edit_query = 2131558580;
			
			public const int editorLayout = 2131558674;
			
			public const int end = 2131558473;
			
			public const int end_padder = 2131558844;
			
			public const int enterAlways = 2131558507;
			
			public const int enterAlwaysCollapsed = 2131558508;
			
			public const int entryArea = 2131558602;
			
			public const int exitUntilCollapsed = 2131558509;
			
			public const int expand_activities_button = 2131558546;
			
			public const int expanded_menu = 2131558570;
			
			public const int featurLayout = 2131558861;
			
			public const int featureRootLayout = 2131558859;
			
			public const int featureSection = 2131558965;
			
			public const int fill = 2131558474;
			
			public const int fill_horizontal = 2131558475;
			
			public const int fill_vertical = 2131558476;
			
			public const int filled = 2131558523;
			
			public const int filterAndLocate = 2131558715;
			
			public const int @fixed = 2131558521;
			
			public const int flashingView = 2131558762;
			
			public const int flashingview = 2131558729;
			
			public const int forever = 2131558540;
			
			public const int gateLayout = 2131558657;
			
			public const int ghost_view = 2131558410;
			
			public const int gone = 2131558526;
			
			public const int group_divider = 2131558566;
			
			public const int guidelineCenter = 2131558746;
			
			public const int headerView = 2131558925;
			
			public const int heightFilter = 2131558960;
			
			public const int home = 2131558405;
			
			public const int homeAsUp = 2131558481;
			
			public const int horizontal = 2131558465;
			
			public const int hourContainer = 2131558989;
			
			public const int hybrid = 2131558436;
			
			public const int icon = 2131558550;
			
			public const int icon_group = 2131558843;
			
			public const int icon_only = 2131558443;
			
			public const int ifRoom = 2131558504;
			
			public const int image = 2131558547;
			
			public const int imagelayout = 2131558728;
			
			public const int imgAccessIcon = 2131558966;
			
			public const int imgCar = 2131558603;
			
			public const int imgCardLogo = 2131559004;
			
			public const int imgDir = 2131558636;
			
			public const int imgIcon = 2131559030;
			
			public const int imgInfo = 2131558613;
			
			public const int imgLayout = 2131558856;
			
			public const int imgMenuIcon = 2131558824;
			
			public const int imgPark = 2131559008;
			
			public const int imgPayment = 2131558981;
			
			public const int imgRadar = 2131558611;
			
			public const int imgRightArrow = 2131559034;
			
			public const int imgRootLayout = 2131558855;
			
			public const int imgSummaryIcon = 2131558932;
			
			public const int imgView = 2131558725;
			
			public const int imgZone = 2131558995;
			
			public const int info = 2131558839;
			
			public const int infoArea = 2131558612;
			
			public const int inline = 2131558460;
			
			public const int inputLayout = 2131558741;
			
			public const int introImg = 2131558620;
			
			public const int invisible = 2131558527;
			
			public const int italic = 2131558541;
			
			public const int item_touch_helper_previous_elevation = 2131558400;
			
			public const int labeled = 2131558513;
			
			public const int lane = 2131558732;
			
			public const int laneRootView = 2131558730;
			
			public const int large = 2131558452;
			
			public const int largeLabel = 2131558660;
			
			public const int layoutDevOpts = 2131558628;
			
			public const int layoutFirstName = 2131559018;
			
			public const int layoutLastName = 2131559021;
			
			public const int layoutLogin = 2131558823;
			
			public const int layoutMobile = 2131559024;
			
			public const int layoutNotification = 2131558672;
			
			public const int layoutPwd = 2131559027;
			
			public const int layoutRestriction = 2131558874;
			
			public const int layoutUserName = 2131558821;
			
			public const int lblPayByAppMapKey = 2131558753;
			
			public const int lblStandardParkingMapKey = 2131558754;
			
			public const int left = 2131558463;
			
			public const int light = 2131558448;
			
			public const int line1 = 2131558428;
			
			public const int line3 = 2131558429;
			
			public const int listMode = 2131558478;
			
			public const int listPanel = 2131558756;
			
			public const int listTitle = 2131558921;
			
			public const int listVehicle = 2131558751;
			
			public const int listView = 2131558703;
			
			public const int list_item = 2131558549;
			
			public const int loadingImage = 2131558735;
			
			public const int loadingProgressBar = 2131558733;
			
			public const int loadingProgressWheel = 2131558736;
			
			public const int loginRootLayout = 2131558737;
			
			public const int lstHours = 2131558970;
			
			public const int lstRates = 2131559016;
			
			public const int mapFragment = 2131558705;
			
			public const int mapList = 2131559043;
			
			public const int mapView = 2131558845;
			
			public const int mapkeyLayout = 2131558752;
			
			public const int masked = 2131559037;
			
			public const int media_actions = 2131558832;
			
			public const int menuFav = 2131559042;
			
			public const int menuList = 2131558926;
			
			public const int menuTitle = 2131558825;
			
			public const int message = 2131558593;
			
			public const int messenger_send_button = 2131558761;
			
			public const int middle = 2131558495;
			
			public const int mini = 2131558518;
			
			public const int minuteContainer = 2131558991;
			
			public const int mr_art = 2131558791;
			
			public const int mr_cast_checkbox = 2131558776;
			
			public const int mr_cast_close_button = 2131558769;
			
			public const int mr_cast_group_icon = 2131558764;
			
			public const int mr_cast_group_name = 2131558765;
			
			public const int mr_cast_list = 2131558763;
			
			public const int mr_cast_meta = 2131558768;
			
			public const int mr_cast_meta_art = 2131558770;
			
			public const int mr_cast_meta_subtitle = 2131558772;
			
			public const int mr_cast_meta_title = 2131558771;
			
			public const int mr_cast_route_icon = 2131558774;
			
			public const int mr_cast_route_name = 2131558775;
			
			public const int mr_cast_stop_button = 2131558773;
			
			public const int mr_cast_volume_layout = 2131558777;
			
			public const int mr_cast_volume_slider = 2131558778;
			
			public const int mr_chooser_list = 2131558780;
			
			public const int mr_chooser_route_desc = 2131558783;
			
			public const int mr_chooser_route_icon = 2131558781;
			
			public const int mr_chooser_route_name = 2131558782;
			
			public const int mr_chooser_title = 2131558779;
			
			public const int mr_close = 2131558788;
			
			public const int mr_control_divider = 2131558794;
			
			public const int mr_control_playback_ctrl = 2131558805;
			
			public const int mr_control_subtitle = 2131558808;
			
			public const int mr_control_title = 2131558807;
			
			public const int mr_control_title_container = 2131558806;
			
			public const int mr_custom_control = 2131558789;
			
			public const int mr_default_control = 2131558790;
			
			public const int mr_dialog_area = 2131558785;
			
			public const int mr_dialog_header_name = 2131558800;
			
			public const int mr_expandable_area = 2131558784;
			
			public const int mr_group_expand_collapse = 2131558809;
			
			public const int mr_group_volume_route_name = 2131558766;
			
			public const int mr_group_volume_slider = 2131558767;
			
			public const int mr_media_main_control = 2131558792;
			
			public const int mr_name = 2131558787;
			
			public const int mr_picker_close_button = 2131558801;
			
			public const int mr_picker_list = 2131558802;
			
			public const int mr_picker_route_icon = 2131558803;
			
			public const int mr_picker_route_name = 2131558804;
			
			public const int mr_playback_control = 2131558793;
			
			public const int mr_title_bar = 2131558786;
			
			public const int mr_volume_control = 2131558795;
			
			public const int mr_volume_group_list = 2131558796;
			
			public const int mr_volume_item_icon = 2131558798;
			
			public const int mr_volume_slider = 2131558799;
			
			public const int mtrl_child_content_container = 2131558420;
			
			public const int mtrl_internal_children_alpha_tag = 2131558421;
			
			public const int multiply = 2131558487;
			
			public const int nav_menu_About = 2131559041;
			
			public const int nav_menu_Account = 2131559038;
			
			public const int nav_menu_Settings = 2131559039;
			
			public const int nav_menu_Support = 2131559040;
			
			public const int nav_view = 2131558720;
			
			public const int navigation_header_container = 2131558665;
			
			public const int never = 2131558505;
			
			public const int never_display = 2131558451;
			
			public const int none = 2131558437;
			
			public const int normal = 2131558438;
			
			public const int notification_background = 2131558841;
			
			public const int notification_main_column = 2131558835;
			
			public const int notification_main_column_container = 2131558834;
			
			public const int numEnd = 2131558643;
			
			public const int numStart = 2131558642;
			
			public const int offStreetFilter = 2131558953;
			
			public const int onStreetFilter = 2131558956;
			
			public const int open_graph = 2131558454;
			
			public const int options = 2131558882;
			
			public const int outline = 2131558524;
			
			public const int packed = 2131558532;
			
			public const int page = 2131558455;
			
			public const int parallax = 2131558516;
			
			public const int parent = 2131558528;
			
			public const int parentPanel = 2131558553;
			
			public const int parent_matrix = 2131558411;
			
			public const int paymentDropDownListContainer = 2131558980;
			
			public const int paymentLayout = 2131558877;
			
			public const int paymentSection = 2131558978;
			
			public const int paymentTitleLabel = 2131558979;
			
			public const int paymentTypeRootLayout = 2131558875;
			
			public const int percent = 2131558529;
			
			public const int phoneLayout = 2131558857;
			
			public const int pickerlayout = 2131558946;
			
			public const int pin = 2131558517;
			
			public const int place_autocomplete_clear_button = 2131558885;
			
			public const int place_autocomplete_powered_by_google = 2131558887;
			
			public const int place_autocomplete_prediction_primary_text = 2131558889;
			
			public const int place_autocomplete_prediction_secondary_text = 2131558890;
			
			public const int place_autocomplete_progress = 2131558888;
			
			public const int place_autocomplete_search_button = 2131558883;
			
			public const int place_autocomplete_search_input = 2131558884;
			
			public const int place_autocomplete_separator = 2131558886;
			
			public const int plateContainer = 2131558681;
			
			public const int proceedicon = 2131558617;
			
			public const int progress_bar = 2131558646;
			
			public const int progress_circular = 2131558406;
			
			public const int progress_horizontal = 2131558407;
			
			public const int radarArea = 2131558610;
			
			public const int radio = 2131558572;
			
			public const int rateContainer = 2131558998;
			
			public const int regLayout = 2131558904;
			
			public const int regRootLayout = 2131558902;
			
			public const int resetMenu = 2131559044;
			
			public const int resetView = 2131558911;
			
			public const int restrictionRootLayout = 2131558870;
			
			public const int restrictionviewlayout = 2131558914;
			
			public const int right = 2131558464;
			
			public const int right_icon = 2131558840;
			
			public const int right_side = 2131558836;
			
			public const int rootContainer = 2131558676;
			
			public const int rootLayout = 2131558614;
			
			public const int satellite = 2131558439;
			
			public const int save_image_matrix = 2131558412;
			
			public const int save_non_transition_alpha = 2131558413;
			
			public const int save_scale_type = 2131558414;
			
			public const int screen = 2131558488;
			
			public const int scroll = 2131558510;
			
			public const int scrollIndicatorDown = 2131558559;
			
			public const int scrollIndicatorUp = 2131558555;
			
			public const int scrollView = 2131558556;
			
			public const int scrollViewRestriction = 2131558873;
			
			public const int scrollable = 2131558522;
			
			public const int scrollview = 2131558903;
			
			public const int search_badge = 2131558582;
			
			public const int search_bar = 2131558581;
			
			public const int search_button = 2131558583;
			
			public const int search_close_btn = 2131558588;
			
			public const int search_edit_frame = 2131558584;
			
			public const int search_go_btn = 2131558590;
			
			public const int search_mag_icon = 2131558585;
			
			public const int search_plate = 2131558586;
			
			public const int search_src_text = 2131558587;
			
			public const int search_voice_btn = 2131558591;
			
			public const int searchingFlashView = 2131558919;
			
			public const int select_dialog_listview = 2131558592;
			
			public const int selected = 2131558514;
			
			public const int separator = 2131558977;
			
			public const int seperator1 = 2131558952;
			
			public const int seperator2 = 2131558959;
			
			public const int seperator3 = 2131558963;
			
			public const int shortcut = 2131558568;
			
			public const int showCustom = 2131558482;
			
			public const int showHome = 2131558483;
			
			public const int showTitle = 2131558484;
			
			public const int small = 2131558453;
			
			public const int smallLabel = 2131558659;
			
			public const int snackbar_action = 2131558422;
			
			public const int snackbar_text = 2131558423;
			
			public const int snap = 2131558511;
			
			public const int snapMargins = 2131558512;
			
			public const int spacer = 2131558552;
			
			public const int split_action_bar = 2131558408;
			
			public const int spnNotification = 2131558673;
			
			public const int spread = 2131558530;
			
			public const int spread_inside = 2131558533;
			
			public const int src_atop = 2131558489;
			
			public const int src_in = 2131558490;
			
			public const int src_over = 2131558491;
			
			public const int standard = 2131558444;
			
			public const int start = 2131558477;
			
			public const int stateContainer = 2131558685;
			
			public const int stateDropRootView = 2131558689;
			
			public const int stationList = 2131558760;
			
			public const int status_bar_latest_event_content = 2131558831;
			
			public const int stretch = 2131558520;
			
			public const int submenuarrow = 2131558569;
			
			public const int submit_area = 2131558589;
			
			public const int suggestionList = 2131558922;
			
			public const int swchUnit = 2131558627;
			
			public const int switchDefault = 2131558698;
			
			public const int switchMaxClearance = 2131558962;
			
			public const int switchOffStreet = 2131558955;
			
			public const int switchOnStreet = 2131558958;
			
			public const int switchVallaraPay = 2131558968;
			
			public const int swtDevOpts = 2131558671;
			
			public const int tabDots = 2131558723;
			
			public const int tabMode = 2131558479;
			
			public const int tag_transition_group = 2131558430;
			
			public const int tag_unhandled_key_event_manager = 2131558431;
			
			public const int tag_unhandled_key_listeners = 2131558432;
			
			public const int teCVV = 2131558909;
			
			public const int teCardNum = 2131558907;
			
			public const int teEmail = 2131558743;
			
			public const int teExpiry = 2131558908;
			
			public const int teFirstName = 2131558899;
			
			public const int teHolderName = 2131558906;
			
			public const int teLastName = 2131558900;
			
			public const int tePhone = 2131558901;
			
			public const int tePwd = 2131558744;
			
			public const int termsAndConditionLink = 2131558727;
			
			public const int terrain = 2131558440;
			
			public const int text = 2131558433;
			
			public const int text2 = 2131558434;
			
			public const int textSpacerNoButtons = 2131558558;
			
			public const int textSpacerNoTitle = 2131558557;
			
			public const int textStart = 2131558519;
			
			public const int textView = 2131558942;
			
			public const int textViewStatus = 2131558734;
			
			public const int text_input_password_toggle = 2131558670;
			
			public const int textinput_counter = 2131558424;
			
			public const int textinput_error = 2131558425;
			
			public const int textinput_helper_text = 2131558426;
			
			public const int time = 2131558837;
			
			public const int timeContainer = 2131558986;
			
			public const int timePicker = 2131558948;
			
			public const int timelayout = 2131558933;
			
			public const int title = 2131558435;
			
			public const int titleDividerNoCustom = 2131558565;
			
			public const int titleImg1 = 2131558929;
			
			public const int titleImg2 = 2131558930;
			
			public const int titleLayout = 2131558757;
			
			public const int title_template = 2131558563;
			
			public const int toolbar_layout = 2131558600;
			
			public const int top = 2131558461;
			
			public const int topPanel = 2131558562;
			
			public const int topPanelVerticalGuideline = 2131558707;
			
			public const int toplayout = 2131558931;
			
			public const int touch_outside = 2131558663;
			
			public const int transition_current_scene = 2131558415;
			
			public const int transition_layout_save = 2131558416;
			
			public const int transition_position = 2131558417;
			
			public const int transition_scene_layoutid_cache = 2131558418;
			
			public const int transition_transform = 2131558419;
			
			public const int tvAccessoryInfo = 2131558638;
			
			public const int tvAddress = 2131558868;
			
			public const int tvCaption = 2131558726;
			
			public const int tvCard = 2131558879;
			
			public const int tvCardNumber = 2131558895;
			
			public const int tvCharge = 2131558865;
			
			public const int tvClearance = 2131558639;
			
			public const int tvCoins = 2131558881;
			
			public const int tvCost = 2131558936;
			
			public const int tvCreditTerms = 2131558905;
			
			public const int tvDays = 2131558917;
			
			public const int tvDefaultTitle = 2131558697;
			
			public const int tvDesc = 2131558866;
			
			public const int tvDescTip = 2131558680;
			
			public const int tvDescTitle = 2131558678;
			
			public const int tvDetail1 = 2131558891;
			
			public const int tvDetail2 = 2131558892;
			
			public const int tvDisableAccess = 2131558864;
			
			public const int tvDisplayTitle = 2131558951;
			
			public const int tvDistance = 2131558854;
			
			public const int tvDuration = 2131558935;
			
			public const int tvErr = 2131558945;
			
			public const int tvErrMsg = 2131558701;
			
			public const int tvExpiryDate = 2131558896;
			
			public const int tvFavourite = 2131558819;
			
			public const int tvFavouriteTitle = 2131558818;
			
			public const int tvFeature = 2131558860;
			
			public const int tvFeaturesTitle = 2131558964;
			
			public const int tvFirstName = 2131559020;
			
			public const int tvFirstNameTitle = 2131559019;
			
			public const int tvHeightTitle = 2131558961;
			
			public const int tvHomeSpotName = 2131558816;
			
			public const int tvHomeSpotTitle = 2131558815;
			
			public const int tvHour = 2131558990;
			
			public const int tvInfo = 2131558749;
			
			public const int tvInfoTitle = 2131558748;
			
			public const int tvIntro = 2131558621;
			
			public const int tvLastName = 2131559023;
			
			public const int tvLastNameTitle = 2131559022;
			
			public const int tvLearnMore = 2131558623;
			
			public const int tvLoc = 2131558625;
			
			public const int tvLocDesc = 2131558626;
			
			public const int tvMapKey = 2131558927;
			
			public const int tvMeter = 2131558878;
			
			public const int tvMinute = 2131558992;
			
			public const int tvMobile = 2131559026;
			
			public const int tvMobileTitle = 2131559025;
			
			public const int tvName = 2131558822;
			
			public const int tvNoData = 2131558969;
			
			public const int tvNoFavourate = 2131558702;
			
			public const int tvNoRestriction = 2131558872;
			
			public const int tvOffStreetTitle = 2131558954;
			
			public const int tvOnStreetTitle = 2131558957;
			
			public const int tvOr = 2131558740;
			
			public const int tvPayment = 2131558876;
			
			public const int tvPaymentDesc = 2131558982;
			
			public const int tvPaymentInfo = 2131559005;
			
			public const int tvPaymentLabel = 2131559003;
			
			public const int tvPaymentTitle = 2131558871;
			
			public const int tvPhone = 2131558880;
			
			public const int tvPhoneNo = 2131558858;
			
			public const int tvPlacePrimary = 2131558923;
			
			public const int tvPlaceSecondary = 2131558924;
			
			public const int tvPlateTip = 2131558684;
			
			public const int tvPlateTitle = 2131558682;
			
			public const int tvPrice = 2131558848;
			
			public const int tvPwd = 2131559029;
			
			public const int tvPwdTitle = 2131559028;
			
			public const int tvRate = 2131558999;
			
			public const int tvRateFooterTitle = 2131558893;
			
			public const int tvRateHeaderTitle = 2131558894;
			
			public const int tvResend = 2131558910;
			
			public const int tvResetCompleted = 2131558913;
			
			public const int tvResetPwd = 2131558745;
			
			public const int tvSearch = 2131558708;
			
			public const int tvSearchingTip = 2131559015;
			
			public const int tvSetTime = 2131558709;
			
			public const int tvStaffed = 2131558862;
			
			public const int tvState = 2131558687;
			
			public const int tvStateTitle = 2131558686;
			
			public const int tvSubTitle = 2131558637;
			
			public const int tvSymble = 2131558915;
			
			public const int tvTC = 2131558742;
			
			public const int tvTime = 2131558934;
			
			public const int tvTimeIn = 2131558943;
			
			public const int tvTimeLabel = 2131558988;
			
			public const int tvTimeOut = 2131558944;
			
			public const int tvTimes = 2131558918;
			
			public const int tvTip = 2131559011;
			
			public const int tvTitle = 2131558615;
			
			public const int tvTitleView = 2131558738;
			
			public const int tvType = 2131558916;
			
			public const int tvTypeTitle = 2131558692;
			
			public const int tvVallaraPay = 2131558967;
			
			public const int tvVacancy = 2131558849;
			
			public const int tvValet = 2131558863;
			
			public const int tvVehicleDesc = 2131558974;
			
			public const int tvVehicleLabel = 2131558997;
			
			public const int tvVehicleType = 2131558693;
			
			public const int tvVersion = 2131558928;
			
			public const int tvZoneDesc = 2131558996;
			
			public const int tvZoneDetail = 2131559035;
			
			public const int tvZoneLabel = 2131558994;
			
			public const int tvZoneListTitle = 2131559013;
			
			public const int ubipayLayout = 2131558850;
			
			public const int uniform = 2131558492;
			
			public const int unknown = 2131558456;
			
			public const int unlabeled = 2131558515;
			
			public const int up = 2131558409;
			
			public const int useLogo = 2131558485;
			
			public const int vGuideline50 = 2131558987;
			
			public const int vRootGuideline50 = 2131558985;
			
			public const int vehicleContainer = 2131558696;
			
			public const int vehicleDropDownListContainer = 2131558973;
			
			public const int vehicleDropRootView = 2131558695;
			
			public const int vehicleSection = 2131558971;
			
			public const int vehicleTitleLabel = 2131558972;
			
			public const int vehicleTypeContainer = 2131558690;
			
			public const int vertical = 2131558466;
			
			public const int verticalGuideline = 2131558619;
			
			public const int viewAbout = 2131558594;
			
			public const int viewContact = 2131558597;
			
			public const int viewFAQ = 2131558941;
			
			public const int viewFavourites = 2131558817;
			
			public const int viewGateBar = 2131558606;
			
			public const int viewGateCenter = 2131558604;
			
			public const int viewGateTop = 2131558605;
			
			public const int viewHowTo = 2131558938;
			
			public const int viewLastQuery = 2131558939;
			
			public const int viewMonthlySpot = 2131558814;
			
			public const int viewPager = 2131558722;
			
			public const int viewPayment = 2131558811;
			
			public const int viewPrivacyPolicy = 2131558596;
			
			public const int viewReportIssue = 2131558940;
			
			public const int viewTC = 2131558595;
			
			public const int viewTransactions = 2131558813;
			
			public const int viewUserDetail = 2131558810;
			
			public const int viewVehicle = 2131558812;
			
			public const int viewWhatsNew = 2131558598;
			
			public const int view_offset_helper = 2131558427;
			
			public const int viewstubAccessRootLayout = 2131558710;
			
			public const int viewstubErrStriplLayout = 2131558706;
			
			public const int viewstubListPanelLayout = 2131558719;
			
			public const int viewstubNavRootLayout = 2131558721;
			
			public const int viewstubSessionRootLayout = 2131558711;
			
			public const int visible = 2131559036;
			
			public const int volume_item_container = 2131558797;
			
			public const int webView = 2131559033;
			
			public const int wide = 2131558445;
			
			public const int wifiicon = 2131558658;
			
			public const int withText = 2131558506;
			
			public const int wrap = 2131558531;
			
			public const int wrap_content = 2131558493;
			
			public const int zoneEditContainer = 2131559006;
			
			public const int zoneInfoContainer = 2131558993;
			
			public const int zoneList = 2131559014;
			
			public const int zoneListTitleContainer = 2131559012;
			
			static Id() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131427333;
			
			public const int abc_config_activityShortDur = 2131427334;
			
			public const int app_bar_elevation_anim_duration = 2131427338;
			
			public const int bottom_sheet_slide_duration = 2131427339;
			
			public const int cancel_button_image_alpha = 2131427335;
			
			public const int config_tooltipAnimTime = 2131427336;
			
			public const int design_snackbar_text_max_lines = 2131427337;
			
			public const int design_tab_indicator_anim_duration_ms = 2131427340;
			
			public const int google_play_services_version = 2131427328;
			
			public const int hide_password_duration = 2131427341;
			
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131427329;
			
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131427330;
			
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131427331;
			
			public const int mr_update_routes_delay_ms = 2131427332;
			
			public const int mtrl_btn_anim_delay_ms = 2131427342;
			
			public const int mtrl_btn_anim_duration_ms = 2131427343;
			
			public const int mtrl_chip_anim_duration = 2131427344;
			
			public const int mtrl_tab_indicator_anim_duration_ms = 2131427345;
			
			public const int show_password_duration = 2131427346;
			
			public const int status_bar_notification_info_maxnum = 2131427347;
			
			static Integer() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			public const int mr_fast_out_slow_in = 2131099648;
			
			public const int mr_linear_out_slow_in = 2131099649;
			
			public const int mtrl_fast_out_linear_in = 2131099650;
			
			public const int mtrl_fast_out_slow_in = 2131099651;
			
			public const int mtrl_linear = 2131099652;
			
			public const int mtrl_linear_out_slow_in = 2131099653;
			
			static Interpolator() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
	}
}
#pragma warning restore 1591
