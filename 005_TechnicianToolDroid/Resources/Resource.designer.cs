namespace TechnicianTool.Droid
{
	// Generated from Resources by aapt; see Resources/README.
	public partial class Resource
	{
		public partial class Animation
		{
			public const int anim_fade_out = 0x7f040000;
			public const int SlideDown = 0x7f040001;
			public const int SlideUp = 0x7f040002;
		}

		public partial class Attribute
		{
			public const int MvxBind = 0x7f010000;
			public const int MvxItemTemplate = 0x7f010001;
		}

		public partial class Color
		{
			public const int TalsaTixWhite = 0x7f060000;
			public const int accent = 0x7f060001;
			public const int blue = 0x7f060002;
			public const int cyan = 0x7f060003;
			public const int green = 0x7f060004;
			public const int lightBlue = 0x7f060005;
			public const int lightblue = 0x7f060006;
			public const int lightgray = 0x7f060007;
			public const int lightpurple = 0x7f060008;
			public const int materialBlue = 0x7f060009;
			public const int materialOrange = 0x7f06000a;
			public const int materialPurple = 0x7f06000b;
			public const int materialRed = 0x7f06000c;
			public const int orange = 0x7f06000d;
			public const int primary = 0x7f06000e;
			public const int primaryPinkDark = 0x7f06000f;
			public const int refresh_color_1 = 0x7f060010;
			public const int refresh_color_2 = 0x7f060011;
			public const int refresh_color_3 = 0x7f060012;
			public const int refresh_color_4 = 0x7f060013;
			public const int secondaryPinkDark = 0x7f060014;
			public const int secondaryPinkLight = 0x7f060015;
			public const int xam_dark_blue = 0x7f060016;
			public const int xam_gray = 0x7f060017;
			public const int xam_purple = 0x7f060018;
			public const int xam_yellow = 0x7f060019;
		}

		public partial class Drawable
		{
			public const int add_menu_icon = 0x7f030000;
			public const int all_jobs = 0x7f030001;
			public const int asset_large = 0x7f030002;
			public const int AssetIcon = 0x7f030003;
			public const int back_button_layer = 0x7f030004;
			public const int beige_green = 0x7f030005;
			public const int btn_checked = 0x7f030006;
			public const int btn_unchecked = 0x7f030007;
			public const int categories = 0x7f030008;
			public const int diagnostic_menu_icon = 0x7f030009;
			public const int drawer_shadow = 0x7f03000a;
			public const int graycanvas = 0x7f03000b;
			public const int Hamburger = 0x7f03000c;
			public const int ic_add = 0x7f03000d;
			public const int ic_arrow_back_24dp = 0x7f03000e;
			public const int ic_arrow_back_white_24dp = 0x7f03000f;
			public const int ic_back = 0x7f030010;
			public const int ic_check_small = 0x7f030011;
			public const int ic_cross_small = 0x7f030012;
			public const int input_small_arrow = 0x7f030013;
			public const int InstallationDiagnostics = 0x7f030014;
			public const int InstallIcon = 0x7f030015;
			public const int MenuButtonDesign = 0x7f030016;
			public const int MenuButtonDesign_green = 0x7f030017;
			public const int MyJobsIcon = 0x7f030018;
			public const int notevisual = 0x7f030019;
			public const int qrcode_on = 0x7f03001a;
			public const int rpm_wireharness = 0x7f03001b;
			public const int settings_menu_icon = 0x7f03001c;
			public const int SettingsIcon = 0x7f03001d;
			public const int sign_out_menu_icon = 0x7f03001e;
			public const int speed = 0x7f03001f;
			public const int SpeedCalibrationDistance = 0x7f030020;
			public const int talsatix_btn_check_off_holo_light = 0x7f030021;
			public const int talsatix_btn_check_on_holo_light = 0x7f030022;
			public const int textLayoutBorder = 0x7f030023;
			public const int textLayoutBorderGreen = 0x7f030024;
			public const int trip_menu_icon = 0x7f030025;
		}

		public partial class Id
		{
			public const int AssetDetailsHeader = 0x7f080180;
			public const int AssetListEditText = 0x7f0801c2;
			public const int BackButton = 0x7f080218;
			public const int ButtonLayout = 0x7f0801c7;
			public const int CalibrationFragment = 0x7f080006;
			public const int CalibrationSelections = 0x7f080192;
			public const int DoneButton = 0x7f080258;
			public const int EditItemFieldAmount = 0x7f080221;
			public const int FrameLayout1 = 0x7f0801c3;
			public const int ImageView = 0x7f0801be;
			public const int ImportPictureButton = 0x7f08021c;
			public const int InputLabel = 0x7f080254;
			public const int InputValueTextField = 0x7f080255;
			public const int InstructionsLabel = 0x7f080253;
			public const int InventoryRequirementDetail = 0x7f0801d7;
			public const int InventoryRequirementsTitle = 0x7f0801b1;
			public const int MainLayout = 0x7f0801c1;
			public const int MainView = 0x7f080238;
			public const int MixloginVersion = 0x7f0801e7;
			public const int NavFragmentContainer = 0x7f080003;
			public const int NoBtn = 0x7f08021f;
			public const int ProgressBar = 0x7f080257;
			public const int SalesForceLayout = 0x7f0801dc;
			public const int TakeAPictureButton = 0x7f08021b;
			public const int TalsatixLayout = 0x7f0801e5;
			public const int TitleTextView = 0x7f080259;
			public const int ValidationLabel = 0x7f080256;
			public const int YesBtn = 0x7f080220;
			public const int acceptButton = 0x7f08021e;
			public const int action_bar = 0x7f0801a9;
			public const int action_bar_refresh = 0x7f0801ab;
			public const int activityIndicator = 0x7f08021a;
			public const int addnewitem = 0x7f0801d0;
			public const int appBarTop = 0x7f0801d9;
			public const int approveScrollView = 0x7f0801bc;
			public const int asset_description = 0x7f080175;
			public const int asset_description_label = 0x7f080174;
			public const int asset_details_content = 0x7f080173;
			public const int asset_details_content_header = 0x7f0801af;
			public const int asset_details_header = 0x7f0801bd;
			public const int asset_details_heading = 0x7f080181;
			public const int asset_id = 0x7f080179;
			public const int asset_id_label = 0x7f080178;
			public const int asset_id_sales_force = 0x7f080184;
			public const int asset_info_container = 0x7f080182;
			public const int asset_part = 0x7f0801cf;
			public const int assetsSpinner = 0x7f080249;
			public const int assetsSwipeRefresher = 0x7f080197;
			public const int backButton = 0x7f080246;
			public const int back_button = 0x7f08024a;
			public const int barcodes = 0x7f0801d2;
			public const int bottomButtonLayout = 0x7f080245;
			public const int btnCompileandUpload = 0x7f08025a;
			public const int btn_add = 0x7f080172;
			public const int btn_add_inv = 0x7f0801d6;
			public const int btn_cancel = 0x7f080171;
			public const int btn_next = 0x7f0801b3;
			public const int busy_navigation_lock = 0x7f0801d3;
			public const int buttonSave = 0x7f080232;
			public const int button_1 = 0x7f080206;
			public const int button_2 = 0x7f080208;
			public const int button_3 = 0x7f08020a;
			public const int button_4 = 0x7f08020c;
			public const int button_5 = 0x7f08020e;
			public const int button_6 = 0x7f080210;
			public const int button_7 = 0x7f080212;
			public const int button_8 = 0x7f080214;
			public const int button_9 = 0x7f080216;
			public const int button_changeAsset = 0x7f080204;
			public const int calibrateButton = 0x7f080195;
			public const int calibrationPromptText = 0x7f080191;
			public const int cancelBackButton = 0x7f080193;
			public const int cancelButton = 0x7f08021d;
			public const int check_engine = 0x7f0801a5;
			public const int check_odo = 0x7f0801a1;
			public const int clickMe = 0x7f0801c6;
			public const int component_image = 0x7f080194;
			public const int connectingToTextView = 0x7f08018e;
			public const int consoleOutput = 0x7f080243;
			public const int consoleOutputScrollView = 0x7f080242;
			public const int constraintLayout_background = 0x7f080222;
			public const int content_frame = 0x7f08016d;
			public const int deviceIMEITextView = 0x7f080190;
			public const int deviceNameTextView = 0x7f08018f;
			public const int displayUnits = 0x7f08023e;
			public const int doneButton = 0x7f080247;
			public const int drawer_layout = 0x7f0801f9;
			public const int edit_device_serial_busy = 0x7f0801b8;
			public const int edit_device_serial_list_view = 0x7f0801b7;
			public const int edit_engine = 0x7f0801a7;
			public const int edit_odo = 0x7f0801a3;
			public const int edtApnControl = 0x7f08022f;
			public const int edtPassword = 0x7f080231;
			public const int edtUsername = 0x7f080230;
			public const int engineKeyboardView = 0x7f0801a8;
			public const int engineText = 0x7f0801a6;
			public const int existingImageView = 0x7f0801bf;
			public const int flm_loading = 0x7f080252;
			public const int forgotPasswordBtn = 0x7f0801e6;
			public const int forgotSFPasswordBtn = 0x7f0801e4;
			public const int fragment_container = 0x7f080000;
			public const int frame_container = 0x7f080004;
			public const int image_menu = 0x7f0801b5;
			public const int imageview_avataricon = 0x7f080201;
			public const int imei = 0x7f08017b;
			public const int imei_input_bottom_border = 0x7f08024e;
			public const int imei_label = 0x7f08017a;
			public const int imgButtonBack = 0x7f08019a;
			public const int inputBottomBorder = 0x7f08023f;
			public const int inputValue = 0x7f08023d;
			public const int installItems_listView = 0x7f080188;
			public const int install_item_calibrate = 0x7f0801cb;
			public const int install_item_connection = 0x7f0801c9;
			public const int install_item_line = 0x7f0801c8;
			public const int install_item_voltage = 0x7f0801ca;
			public const int instructions = 0x7f08023a;
			public const int instructionsHeader = 0x7f080239;
			public const int inventoryText = 0x7f0801c0;
			public const int inventory_add_item_list_view = 0x7f0801cd;
			public const int inventory_add_item_quantity = 0x7f0801cc;
			public const int item_number_sales_force = 0x7f080186;
			public const int item_value_spinner = 0x7f08016e;
			public const int layoutWrapper = 0x7f0801b4;
			public const int lbl_salesforce = 0x7f080183;
			public const int left_drawer = 0x7f0801fd;
			public const int left_drawer_layout = 0x7f0801fc;
			public const int linearlayout_parent_id = 0x7f0801ce;
			public const int listView = 0x7f08018d;
			public const int listview = 0x7f080198;
			public const int loginSFButton = 0x7f0801e3;
			public const int loginVersion = 0x7f0801d8;
			public const int lst_config = 0x7f08019d;
			public const int lst_engine_hours = 0x7f0801a0;
			public const int lst_firmware = 0x7f08019c;
			public const int lst_odometer = 0x7f08019f;
			public const int lst_settings = 0x7f08019e;
			public const int lvCommsLogs = 0x7f08019b;
			public const int mainContentFrame = 0x7f080005;
			public const int mainView = 0x7f080226;
			public const int mapfragment_container = 0x7f0801ac;
			public const int menuItem_calibration_back_button = 0x7f0801f7;
			public const int menuItem_calibration_bottom_navigationBar = 0x7f0801f6;
			public const int menuItem_calibration_calibrate_button = 0x7f0801f1;
			public const int menuItem_calibration_console_output_scrollView = 0x7f0801f3;
			public const int menuItem_calibration_console_output_textView = 0x7f0801f4;
			public const int menuItem_calibration_display_units_textView = 0x7f0801ee;
			public const int menuItem_calibration_done_button = 0x7f0801f8;
			public const int menuItem_calibration_input_validation_message_textView = 0x7f0801f0;
			public const int menuItem_calibration_input_value_editText = 0x7f0801ed;
			public const int menuItem_calibration_input_view = 0x7f0801ef;
			public const int menuItem_calibration_instructions_header_textView = 0x7f0801e9;
			public const int menuItem_calibration_instructions_textView = 0x7f0801ea;
			public const int menuItem_calibration_mainView = 0x7f0801e8;
			public const int menuItem_calibration_progressBar = 0x7f0801f5;
			public const int menuItem_calibration_required_textView = 0x7f0801ec;
			public const int menuItem_calibration_toggle_console_output_button = 0x7f0801f2;
			public const int menuItem_calibration_wire_imageView = 0x7f0801eb;
			public const int myBar = 0x7f0801b2;
			public const int nav_back_button = 0x7f080248;
			public const int navigation_container = 0x7f080002;
			public const int navigation_frame = 0x7f080001;
			public const int notes_checkmark = 0x7f080223;
			public const int notes_input = 0x7f080224;
			public const int odoKeyboardView = 0x7f0801a4;
			public const int odoText = 0x7f0801a2;
			public const int open_qr = 0x7f08024c;
			public const int organisation_name = 0x7f08017d;
			public const int organisation_name_label = 0x7f08017c;
			public const int organisation_title = 0x7f08022b;
			public const int pInvListView = 0x7f0801d5;
			public const int passwordSFEdit = 0x7f0801e1;
			public const int passwordSFLabel = 0x7f0801e0;
			public const int passwordSFUnderline = 0x7f0801e2;
			public const int plistView = 0x7f0801b0;
			public const int prgHorizontal = 0x7f08018b;
			public const int progress = 0x7f0801b9;
			public const int progress1 = 0x7f0801ff;
			public const int progressBar = 0x7f08018a;
			public const int progressBar1 = 0x7f080250;
			public const int progressBarCircular = 0x7f080199;
			public const int progressBar_assetLoad = 0x7f080205;
			public const int progress_bar = 0x7f0801ad;
			public const int progressbar = 0x7f0801d4;
			public const int quantity_value_edit = 0x7f08016f;
			public const int quantity_value_underline = 0x7f080170;
			public const int refresher = 0x7f0801fe;
			public const int registration = 0x7f080177;
			public const int registration_label = 0x7f080176;
			public const int required = 0x7f08023c;
			public const int requisition = 0x7f08025c;
			public const int sales_force_asset_id = 0x7f080185;
			public const int sales_force_item_number = 0x7f080187;
			public const int save_imei_btn = 0x7f08024d;
			public const int savechangesview = 0x7f0801d1;
			public const int scanbarcode = 0x7f0801ba;
			public const int search_bar = 0x7f080196;
			public const int search_button = 0x7f080229;
			public const int search_description = 0x7f080227;
			public const int search_editText = 0x7f080228;
			public const int search_edittext = 0x7f08022d;
			public const int search_submit_button = 0x7f08022e;
			public const int search_tb = 0x7f080200;
			public const int selectOrganisationButton = 0x7f08022a;
			public const int select_state = 0x7f08024b;
			public const int selectedOrganisation = 0x7f08022c;
			public const int servers_list_swipe = 0x7f0801db;
			public const int signature = 0x7f0801c5;
			public const int signatureLayout = 0x7f0801c4;
			public const int site_name = 0x7f08017f;
			public const int site_name_label = 0x7f08017e;
			public const int spinWheelProgressBar = 0x7f080244;
			public const int spinner_consumption = 0x7f080234;
			public const int spinner_date_format = 0x7f080236;
			public const int spinner_date_separator = 0x7f080235;
			public const int spinner_measure = 0x7f080233;
			public const int spinner_time_format = 0x7f080237;
			public const int swipe_refresh_layout = 0x7f0801ae;
			public const int swiperefresh = 0x7f08018c;
			public const int text_menu = 0x7f0801b6;
			public const int textview_1 = 0x7f080207;
			public const int textview_2 = 0x7f080209;
			public const int textview_3 = 0x7f08020b;
			public const int textview_4 = 0x7f08020d;
			public const int textview_5 = 0x7f08020f;
			public const int textview_6 = 0x7f080211;
			public const int textview_7 = 0x7f080213;
			public const int textview_8 = 0x7f080215;
			public const int textview_9 = 0x7f080217;
			public const int textview_assetDescription = 0x7f080203;
			public const int textview_assetTitle = 0x7f080202;
			public const int title_label = 0x7f0801da;
			public const int title_tv = 0x7f0801aa;
			public const int toggleConsoleOutputButton = 0x7f080241;
			public const int toolbar = 0x7f0801fa;
			public const int toolbar_back_button = 0x7f080251;
			public const int toolbar_title = 0x7f0801fb;
			public const int uploadButton = 0x7f080219;
			public const int uploadbarcode = 0x7f0801bb;
			public const int userSFUnderline = 0x7f0801df;
			public const int usernameSFEdit = 0x7f0801de;
			public const int usernameSFLabel = 0x7f0801dd;
			public const int validationMessageTextView = 0x7f080240;
			public const int validation_row = 0x7f08024f;
			public const int viewlist_items = 0x7f080189;
			public const int wireImage = 0x7f08023b;
			public const int workItemProgress = 0x7f08025d;
			public const int workOrderCheckMark = 0x7f080225;
			public const int workOrderItemList = 0x7f08025b;
		}

		public partial class Layout
		{
			public const int AddInventoryView = 0x7f020000;
			public const int asset_details = 0x7f020001;
			public const int asset_install_summary = 0x7f020002;
			public const int bluetooth_device_list_layout = 0x7f020003;
			public const int BluetoothConnectionView = 0x7f020004;
			public const int calibration_selection = 0x7f020005;
			public const int calibration_speed_view = 0x7f020006;
			public const int ChangeAssetSitesView = 0x7f020007;
			public const int CommsLogsView = 0x7f020008;
			public const int customer_search = 0x7f020009;
			public const int device_info_list_view = 0x7f02000a;
			public const int DeviceConfigurationView = 0x7f02000b;
			public const int diagnostic_config_details = 0x7f02000c;
			public const int diagnostics_maps_view = 0x7f02000d;
			public const int DiagnosticsView = 0x7f02000e;
			public const int drawer_menu_item = 0x7f02000f;
			public const int edit_device_serial = 0x7f020010;
			public const int FragmentEditAsset = 0x7f020011;
			public const int FragmentInspection = 0x7f020012;
			public const int FragmentSpecialView = 0x7f020013;
			public const int FragmentWorkOrder = 0x7f020014;
			public const int inspection_incompleteworkorder = 0x7f020015;
			public const int inspection_notes_imageview = 0x7f020016;
			public const int inspection_signatureview = 0x7f020017;
			public const int install_item_row = 0x7f020018;
			public const int inventory_add_item = 0x7f020019;
			public const int inventory_requirements_view = 0x7f02001a;
			public const int InventoryRequirementsTemplate = 0x7f02001b;
			public const int item_spinner = 0x7f0200e4;
			public const int LoginSelectionView = 0x7f02001c;
			public const int LoginServersView = 0x7f02001d;
			public const int LoginView = 0x7f02001e;
			public const int MenuItem_CalibrationRPMView = 0x7f02001f;
			public const int mixspinner = 0x7f020020;
			public const int NavigationView = 0x7f020021;
			public const int organisation_selection = 0x7f020022;
			public const int organisationslist_view = 0x7f020023;
			public const int Page_AssetMenu = 0x7f020024;
			public const int page_firmwareupload = 0x7f020025;
			public const int page_tripinfo = 0x7f020026;
			public const int popup_changephoto = 0x7f020027;
			public const int popup_compileanduploadfirmware = 0x7f020028;
			public const int popup_uploadfirmware = 0x7f020029;
			public const int row_asset = 0x7f02002a;
			public const int row_calibration_selection = 0x7f02002b;
			public const int row_comms_log = 0x7f02002c;
			public const int row_editable = 0x7f02002d;
			public const int row_event = 0x7f02002e;
			public const int row_inventory_item = 0x7f02002f;
			public const int row_note = 0x7f020030;
			public const int row_order = 0x7f020031;
			public const int row_selection = 0x7f020032;
			public const int row_selection_option = 0x7f020033;
			public const int row_serial = 0x7f020034;
			public const int row_server = 0x7f020035;
			public const int row_trip = 0x7f020036;
			public const int search_assets = 0x7f020037;
			public const int search_view = 0x7f020038;
			public const int services_view = 0x7f020039;
			public const int setApnView = 0x7f02003a;
			public const int settings_view = 0x7f02003b;
			public const int sites_view = 0x7f02003c;
			public const int SpeedCalibrationDistanceView = 0x7f02003d;
			public const int trips_view = 0x7f02003e;
			public const int view_assign_imei = 0x7f02003f;
			public const int view_bluetoothdevices_item = 0x7f020040;
			public const int view_events = 0x7f020041;
			public const int view_manual_calibration = 0x7f020042;
			public const int view_terms = 0x7f020043;
			public const int view_uploadfirmware = 0x7f020044;
			public const int WorkOrderDetailView = 0x7f020045;
		}

		public partial class String
		{
			public const int ble_not_supported = 0x7f070000;
			public const int close = 0x7f070002;
			public const int file_authority = 0x7f070003;
			public const int menu_add = 0x7f070004;
			public const int menu_diagnostics = 0x7f070005;
			public const int menu_settings = 0x7f070006;
			public const int menu_sign_out = 0x7f070008;
			public const int menu_trips = 0x7f070007;
			public const int open = 0x7f070001;
		}

		public partial class Style
		{
			public const int CustomDialogStyle = 0x7f090001;
			public const int _TalsaTixNoBar = 0x7f090000;
		}

		public partial class Xml
		{
			public const int decimal9CharKeyboardComma = 0x7f050000;
			public const int decimal9CharKeyboardDot = 0x7f050001;
			public const int decimal9CharKeyboardNoPeriodOrComma = 0x7f050002;
			public const int file_paths = 0x7f050003;
		}

		public partial class Styleable
		{
			public static int[] MvxBinding = new int[] { 0x7f010000 };
			public const int MvxBinding_MvxBind = 0;
			public static int[] MvxListView = new int[] { 0x7f010001 };
			public const int MvxListView_MvxItemTemplate = 0;
		}
	}
}
