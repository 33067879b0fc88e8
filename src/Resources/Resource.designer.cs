#pragma warning disable 1591
// Generated from the app's resources (as aapt makes R); one constant per name the code uses.

[assembly: Android.Runtime.ResourceDesignerAttribute("eGuardScanner.Resource", IsApplication = true)]

namespace eGuardScanner
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int Cnf_Header = 0x7f020000;
            public const int Correct_Mark = 0x7f020001;
            public const int Icon = 0x7f020002;
            public const int Send_A_dispatch_button = 0x7f020003;
            public const int button = 0x7f020004;
            public const int button_style_disabled = 0x7f020005;
            public const int dispatch = 0x7f020006;
            public const int error_tick = 0x7f020007;
            public const int fail_ = 0x7f020008;
            public const int fileEnabledButton = 0x7f020009;
            public const int ic_clear_black_24dp = 0x7f02000a;
            public const int ic_done_black_24dp = 0x7f02000b;
            public const int itemBorder = 0x7f02000c;
            public const int pass_ = 0x7f02000d;
            public const int radio_button_selected = 0x7f02000e;
            public const int save1 = 0x7f02000f;
            public const int unselect_radio_button_new = 0x7f020010;
        }

        public partial class Id
        {
            public const int DriverInfoPanelSP = 0x7f070000;
            public const int ListViewPanelSP = 0x7f070001;
            public const int TextDriverScan = 0x7f070002;
            public const int btnCancel = 0x7f070003;
            public const int btnClear = 0x7f070004;
            public const int btnDispatch = 0x7f070005;
            public const int btnEqup = 0x7f070006;
            public const int btnLogin = 0x7f070007;
            public const int btnSave = 0x7f070008;
            public const int btnScan = 0x7f070009;
            public const int btnSearch = 0x7f07000a;
            public const int btnSubmit = 0x7f07000b;
            public const int btnVerify = 0x7f07000c;
            public const int btn_back = 0x7f07000d;
            public const int chkHandtruck = 0x7f07000e;
            public const int chkOthers = 0x7f07000f;
            public const int chkPumpJack = 0x7f070010;
            public const int chkRollers = 0x7f070011;
            public const int chkUBoat = 0x7f070012;
            public const int ddlInOutMoving1 = 0x7f070013;
            public const int equipment_list = 0x7f070014;
            public const int imgBtnDelete = 0x7f070015;
            public const int imgClear = 0x7f070016;
            public const int imgIcon = 0x7f070017;
            public const int imgMinus = 0x7f070018;
            public const int imgPlus = 0x7f070019;
            public const int imgProgressCaseLabel = 0x7f07001a;
            public const int imgProgressInfo = 0x7f07001b;
            public const int imgProgressTrailer = 0x7f07001c;
            public const int imgProgressVSM = 0x7f07001d;
            public const int imgScan = 0x7f07001e;
            public const int imgValidate = 0x7f07001f;
            public const int img_passfail = 0x7f070020;
            public const int lblCaseLabel = 0x7f070021;
            public const int lblTrailer = 0x7f070022;
            public const int lblVSM = 0x7f070023;
            public const int lbl_EquipementName = 0x7f070024;
            public const int lbl_ScanCode = 0x7f070025;
            public const int lbl_keyText1 = 0x7f070026;
            public const int listview = 0x7f070027;
            public const int saveBtnPanelSP1 = 0x7f070028;
            public const int textValidMessage = 0x7f070029;
            public const int toolbar = 0x7f07002a;
            public const int toolbar_actionbar = 0x7f07002b;
            public const int txtCaseLabel = 0x7f07002c;
            public const int txtDriver = 0x7f07002d;
            public const int txtDriverName = 0x7f07002e;
            public const int txtFooter2 = 0x7f07002f;
            public const int txtLoginId = 0x7f070030;
            public const int txtLoginPassword = 0x7f070031;
            public const int txtMessage = 0x7f070032;
            public const int txtMessge = 0x7f070033;
            public const int txtRollersCount = 0x7f070034;
            public const int txtScanner = 0x7f070035;
            public const int txtSearch = 0x7f070036;
            public const int txtTermOfUse = 0x7f070037;
            public const int txtTrailer = 0x7f070038;
            public const int txtVSM = 0x7f070039;
            public const int txtVehicle = 0x7f07003a;
            public const int txtVersionNumber = 0x7f07003b;
        }

        public partial class Layout
        {
            public const int EquipmentInfo_Screen = 0x7f030000;
            public const int EquipmentListItem = 0x7f030001;
            public const int EquipmentListItemHeader = 0x7f030002;
            public const int EquipmentScan = 0x7f030003;
            public const int HomePage = 0x7f030004;
            public const int Main = 0x7f030005;
            public const int equipmentreturn = 0x7f030006;
            public const int loginLayout = 0x7f030007;
            public const int master = 0x7f030008;
        }

        public partial class Menu
        {
            public const int actionbutton = 0x7f0a0000;
            public const int toolbarmenu = 0x7f0a0001;
            public const int top_menu = 0x7f0a0002;
        }
    }
}
