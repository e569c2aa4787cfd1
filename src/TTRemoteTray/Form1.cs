/*
 * Turns remote-control key codes into desktop actions and provides the settings window and tray
 * icon for that. Settings are read from an ini file in the startup folder into one struct, copied
 * into the controls, kept up to date by the change handlers, and written back on Save. Once
 * activated, the form opens the hardware through rh and gets every code in IRCallback2. There the
 * code either feeds a learning prompt, toggles shift or mouse mode, moves or clicks the pointer,
 * starts the target program, replays a configured keystroke, or is forwarded as a window message
 * to the target program's window. A timer enumerates top-level windows again and again to keep
 * that window handle current. Errors are appended to a log file and shown as numbered message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

namespace TTRemoteTray
{
    /// <summary>
    /// Holds all runtime state in instance fields plus the static ipDD and rh. The controls act as
    /// the editor for ttEinstellungen: nearly every change handler copies its control's value
    /// straight into that struct, and Save writes the struct rather than reading the controls.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Flag values passed to mouse_event. The code sends MOVE without ABSOLUTE, so dx and dy
        /// are relative offsets from the current pointer position. Clicks are sent as a DOWN flag
        /// followed by the matching UP flag.
        /// </summary>
        public enum MouseEventFlags
        {
            MOVE = 0x0001,
            LEFTDOWN = 0x0002,
            LEFTUP = 0x0004,
            RIGHTDOWN = 0x0008,
            RIGHTUP = 0x0010,
            MIDDLEDOWN = 0x0020,
            MIDDLEUP = 0x0040,
            ABSOLUTE = 0x8000
        }

        /// <summary>
        /// Command numbers built as consecutive offsets from one base value, +1 through +7 in the
        /// listed order. Changing the base shifts every value after it.
        /// </summary>
        private const int DDMODAPI_OSD_CREATE_SURFACE = 0x00100032;
        private const int DDMODAPI_OSD_SHOW_SURFACE = (DDMODAPI_OSD_CREATE_SURFACE + 1);
        private const int DDMODAPI_OSD_HIDE_SURFACE = (DDMODAPI_OSD_CREATE_SURFACE + 2);
        private const int DDMODAPI_OSD_GET_SURFACE_BITMAP = (DDMODAPI_OSD_CREATE_SURFACE + 3);
        private const int DDMODAPI_OSD_REPAINT_SURFACE = (DDMODAPI_OSD_CREATE_SURFACE + 4);
        private const int DDMODAPI_OSD_SET_TRANSPARENCY = (DDMODAPI_OSD_CREATE_SURFACE + 5);
        private const int DDMODAPI_OSD_DESTROY_SURFACE = (DDMODAPI_OSD_CREATE_SURFACE + 6);
        private const int DDMODAPI_OSD_GET_WINDOW_HANDLE = (DDMODAPI_OSD_CREATE_SURFACE + 7);
        /// <summary>
        /// Flags for keybd_event: 0 presses a key and KEYEVENTF_KEYUP releases it. IRCallback2
        /// pairs every press it sends with a release.
        /// </summary>
        public const int KEYEVENTF_KEYDOWN = 0x00000000;
        public const int KEYEVENTF_EXTENDEDKEY = 0x00000001;
        public const int KEYEVENTF_KEYUP = 0x00000002;
        private ResourceManager.Resourcer rc = new ResourceManager.Resourcer(ResourceManager.LoadMethod.FromCurrentCode);
        /// <summary>
        /// Base message number. IRCallback2 forwards codes that no other branch consumed as message
        /// WM_MODULE_MSG + 2, with the code in lParam.
        /// </summary>
        private const int WM_MODULE_MSG = 0x0541;
        /// <summary>
        /// Tray icons for the active and inactive state, loaded once in Form1_Load and chosen in
        /// btnTray_Click.
        /// </summary>
        private Icon icAktiv;
        private Icon icInaktiv;
        /// <summary>
        /// Set at the end of a successful Form1_Load. Until then cmbKarte_SelectedIndexChanged
        /// ignores selections, so binding and restoring the combo cannot overwrite the card name
        /// loaded from the file.
        /// </summary>
        private bool bInitialisiert;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cmbKarte;
        private System.Windows.Forms.Button btnSpeichern;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkAktiv;
        private System.Windows.Forms.Button btnBeenden;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkVerzAktiv;
        private System.Windows.Forms.NumericUpDown nudVerz;
        private System.Windows.Forms.Timer tmEnumWindows;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox chkShiftAktiv;
        private System.Windows.Forms.TextBox txtShiftCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkShiftBeep;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDDStart;
        private System.Windows.Forms.Button btnDDPfad;
        private System.Windows.Forms.TextBox txtDDPfad;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.OpenFileDialog ofdDDPfad;
        private System.Windows.Forms.CheckBox chkDDStartenAktiv;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnBefehleEinrichten;
        private System.Windows.Forms.CheckBox chkTastaturBefehleAktiv;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtTestcode;
        private System.Windows.Forms.Button btnTesten;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.NumericUpDown nudScanTime;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.Button btnTray;
        private System.Windows.Forms.ContextMenuStrip TrayContext;
        private System.Windows.Forms.ToolStripMenuItem statusToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem wiederherstellenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem beendenToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nudKartenIndex;
        private System.Windows.Forms.CheckBox chkStartTray;
        private System.Windows.Forms.PictureBox pbxTTR;
        private System.Windows.Forms.Label labelxx;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.CheckBox chkMaussteuerungAktiv;
        private System.Windows.Forms.TextBox txtTasteMausHoch;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtTasteMausLinks;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtTasteMausRunter;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtTasteMausRechts;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtTasteMausRechtsKlick;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox txtTasteMausLinksKlick;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtTasteMausAktiv;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox chkMaussteuerungSignal;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown nudMausSchrittweite;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem dDHwndToolStripMenuItem;

        /// <summary>
        /// Caption text; the constructor assigns it after InitializeComponent, replacing the
        /// designer's caption.
        /// </summary>
        string sProgrammname = "TTRemoteTray Version 0.9.1.3 (BETA)";

        /// <summary>
        /// Shift-mode state. While bShiftModus is true, every code except the shift key itself is
        /// raised by iShiftWert, so code 12 arrives as 112 and can be bound separately from plain
        /// 12.
        /// </summary>
        bool bShiftModus = false;
        int iShiftWert = 100;
        /// <summary>
        /// Mouse acceleration state used by IRCallback2: the last movement code, how many moves it
        /// made since the step last grew, the count that must be exceeded before the step grows,
        /// and the current step, which starts at 5.
        /// </summary>
        int iLetzteMausTaste = 0;
        int iLetzteMausTasteZaehler = 0;
        int iLetzteMausTasteSchwelle = 1;
        int iSchrittweite = 5;
        /// <summary>
        /// Code captured while bTasteMausLernen is set; txtMausTaste_Click and
        /// btnTasteMausHoch_Click copy it into the clicked box after the prompt closes.
        /// </summary>
        private int iLetzteTasteMaus;
        private bool bTasteMausLernen = false;
        /// <summary>
        /// Runtime on/off state of mouse mode, flipped by the configured toggle key. This is
        /// separate from ttEinstellungen.bMaussteuerungAktiv, which decides whether the toggle key
        /// has any effect at all.
        /// </summary>
        private bool bMaussteuerungAktiv = false;

        /// <summary>
        /// Capture and mode flags checked near the top of IRCallback2. While one of them is set,
        /// incoming codes go to the matching text box or dialog instead of being executed.
        /// </summary>
        private bool bShiftLernen = false;
        private bool bDDStartenLernen = false;
        private bool bTestmodus = false;
        private bool bTastaturbefehle = false;

        TimeSpan tsMausTaste = new TimeSpan(0, 0, 0, 0, 300);
        /// <summary>
        /// Time of the last mouse action. A repeat that arrives more than 200 ms after it puts the
        /// step back to 5.
        /// </summary>
        DateTime dtMausLetzer = new DateTime();

        /// <summary>
        /// All persisted settings. The struct is a value type, so methods that take it return a
        /// modified copy, and the caller must assign that copy back.
        /// </summary>
        private TTRemoteEinstellungen ttEinstellungen;

        /// <summary>
        /// Static, so the whole program shares one instance. InitHardware replaces it each time it
        /// runs, and most handlers check it for null before use.
        /// </summary>
        public static RemoteHandler rh;

        /// <summary>
        /// Modal prompt shown while waiting for a code to learn. IRCallback2 hides it once a code
        /// arrives, which ends the ShowDialog call that opened it.
        /// </summary>
        TTRemote_Tastendruck formTastendruck = new TTRemote_Tastendruck();
        TTTastaturbefehleEinrichten tastaturbefehle;

        /// <summary>
        /// Settings record mirrored by the controls and by the keys of the TTRemoteTray ini
        /// section. Key fields hold raw remote codes, with 0 meaning unassigned; dVerz and
        /// iTimerInterval are in milliseconds. The three command arrays are parallel: slot n-1
        /// takes its code from ini key Tn, and its key and modifier from key n.
        /// </summary>
        private struct TTRemoteEinstellungen
        {
            public bool bAktiv;
            public string sKarte;
            public int iShiftTaste;
            public bool bShiftAktiv;
            public bool bShiftBeep;
            public decimal dVerz;
            public bool bVerzAktiv;
            public bool bValid;
            public string sDDPfad;
            public bool bDDStartenAktiv;
            public int iDDStarten;
            public int iDDBeenden;
            public bool bTastaturbefehleAktiv;
            public Keys[] sTastaturBefehle;
            public Keys[] sTastaturBefehleMod;
            public int[] iTastaturBefehleTasten;
            public int iTimerInterval;
            public int iKartenIndex;
            public bool bStartTray;
            public bool bMaussteuerungAktiv;
            public bool bMaussteuerungSignal;
            public int iTasteMausHoch;
            public int iTasteMausRunter;
            public int iTasteMausRechts;
            public int iTasteMausLinks;
            public int iTasteMausLinksKlick;
            public int iTasteMausRechtsKlick;
            public int iTasteMausAktiv;
            public int iMausSchrittweite;
        }

        /// <summary>
        /// Surface description passed by reference through the matching SendMessage overload. The
        /// fields are laid out in declaration order as consecutive 32-bit values.
        /// </summary>
        private struct TOSDSurface
        {
            public uint dwSize;
            public uint dwLeft;
            public uint dwTop;
            public uint dwWidth;
            public uint dwHeight;
            public uint Transparency;
        }
        
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public int wparam;
            public int lparam;
        }


        /// <summary>
        /// Handle reported by the hardware after InitHardware; IntPtr.Zero means no device is open.
        /// Assigning through IPHWHANDLE also refreshes the status line.
        /// </summary>
        private IntPtr ipHWHandle = IntPtr.Zero;
        public IntPtr IPHWHANDLE
        {
            get { return ipHWHandle; }
            set { ipHWHandle = value; AktualisiereStatus(); }
        }

        /// <summary>
        /// Window handle of the target program. It is static because EWCallBack, a static method,
        /// writes it directly. That bypasses the property, so callers afterwards assign IPDD = ipDD
        /// to refresh the status line.
        /// </summary>
        private static IntPtr ipDD = IntPtr.Zero;
        public IntPtr IPDD
        {
            get { return ipDD; }
            set { ipDD = value; AktualisiereStatus(); }
        }

        /// <summary>
        /// These overloads of one user32 entry point differ only in how lParam is marshalled: as an
        /// int, as a pointer, as a pointer by reference, or as the surface struct by reference.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref IntPtr lParam);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, ref TOSDSurface lParam);
        [DllImport("user32.dll")]
        static extern int TranslateMessage(ref MSG lpMsg);

        /// <summary>
        /// Synthesizes key presses by virtual-key code. IRCallback2 uses it to replay a configured
        /// command into whichever window has the focus.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void keybd_event(int k, int scan, int dwFlags, int dwExtraInfo);
        [DllImport("user32.dll")]
        static extern int MapVirtualKey(int wCode, int wMapType);

        /// <summary>
        /// Calls the callback once per top-level window until it returns 0 or every window has been
        /// visited. EWCallBack returns 0 at the first match, which ends the walk.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int EnumWindows(EWCallBackDef callPtr, Int32 lPar);

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// Used together before a command is replayed, so the keystrokes land in the target window
        /// rather than in the window that had the focus.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.DLL", SetLastError = true)]
        public static extern IntPtr SetActiveWindow(IntPtr handleWindow);

        /// <summary>
        /// Frequency in hertz and duration in milliseconds. The shift and mouse toggles use a lower
        /// tone for off and a higher tone for on.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool Beep(int frequency, int duration);

        /// <summary>
        /// Called with MOVE for relative pointer moves of iSchrittweite units, and with DOWN/UP
        /// pairs for clicks.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void mouse_event(UInt32 dwFlags, int dx, int dy, UInt32 dwData, int dwExtraInfo);


        /// <summary>
        /// Function exported by a native helper library. The library is only loaded on the first
        /// call, so a missing file shows up at that point, not at startup. Height comes before
        /// width in the parameter list.
        /// </summary>
        [DllImport("DDOSDHelper.dll")]
        extern static System.IntPtr ErstelleOSD(System.IntPtr DDHWND, UInt32 dwHeight,
            UInt32 dwWidth, UInt32 dwLeft, UInt32 dwTop, Byte Transparency);

        /// <summary>
        /// Single delegate instance passed to EnumWindows on every scan. It is kept in a static
        /// field so it stays referenced while native code is calling it.
        /// </summary>
        static EWCallBackDef ew = new EWCallBackDef(Form1.EWCallBack);

        /// <summary>
        /// Both files are in the application's startup folder; Log2File appends to the log.
        /// </summary>
        string IniDatei = Application.StartupPath + "\\TTRemoteTray.ini";
        string LogDatei = Application.StartupPath + "\\TTRemoteTray.log";

        /// <summary>
        /// Builds the controls, sets the caption and binds the card list. Settings are not read
        /// until Form1_Load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.Text = sProgrammname;
            LadeKarten(cmbKarte);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out every control and wires each event to its handler. The ranges set
        /// here limit what Form1_Load may assign: nudVerz 100 to 1000 in steps of 100, nudScanTime
        /// 5 to 480 seconds, nudMausSchrittweite 10 to 300 in steps of 5, nudKartenIndex 0 to 5. A
        /// value outside a range throws. The mouse key boxes carry Tag values 1 to 7 (up, down,
        /// left, right, right click, left click, on/off), and tmEnumWindows starts enabled at 60000
        /// ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.nudKartenIndex = new System.Windows.Forms.NumericUpDown();
            this.cmbKarte = new System.Windows.Forms.ComboBox();
            this.btnSpeichern = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkAktiv = new System.Windows.Forms.CheckBox();
            this.btnBeenden = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.nudVerz = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.chkVerzAktiv = new System.Windows.Forms.CheckBox();
            this.tmEnumWindows = new System.Windows.Forms.Timer(this.components);
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.chkShiftBeep = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtShiftCode = new System.Windows.Forms.TextBox();
            this.chkShiftAktiv = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.chkDDStartenAktiv = new System.Windows.Forms.CheckBox();
            this.btnDDPfad = new System.Windows.Forms.Button();
            this.txtDDPfad = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDDStart = new System.Windows.Forms.TextBox();
            this.ofdDDPfad = new System.Windows.Forms.OpenFileDialog();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnBefehleEinrichten = new System.Windows.Forms.Button();
            this.chkTastaturBefehleAktiv = new System.Windows.Forms.CheckBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.btnTesten = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTestcode = new System.Windows.Forms.TextBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.chkStartTray = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.nudScanTime = new System.Windows.Forms.NumericUpDown();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.TrayContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.wiederherstellenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnTray = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pbxTTR = new System.Windows.Forms.PictureBox();
            this.labelxx = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label17 = new System.Windows.Forms.Label();
            this.nudMausSchrittweite = new System.Windows.Forms.NumericUpDown();
            this.chkMaussteuerungSignal = new System.Windows.Forms.CheckBox();
            this.txtTasteMausAktiv = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtTasteMausLinksKlick = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtTasteMausRechtsKlick = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txtTasteMausRechts = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtTasteMausLinks = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtTasteMausRunter = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtTasteMausHoch = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.chkMaussteuerungAktiv = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.dDHwndToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudKartenIndex)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudVerz)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudScanTime)).BeginInit();
            this.TrayContext.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTTR)).BeginInit();
            this.groupBox9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMausSchrittweite)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.nudKartenIndex);
            this.groupBox1.Controls.Add(this.cmbKarte);
            this.groupBox1.Location = new System.Drawing.Point(97, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(356, 54);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Typ der TechnoTrend Hardware";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(265, 23);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Index:";
            // 
            // nudKartenIndex
            // 
            this.nudKartenIndex.Location = new System.Drawing.Point(301, 19);
            this.nudKartenIndex.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.nudKartenIndex.Name = "nudKartenIndex";
            this.nudKartenIndex.Size = new System.Drawing.Size(43, 20);
            this.nudKartenIndex.TabIndex = 5;
            this.nudKartenIndex.ValueChanged += new System.EventHandler(this.nudKartenIndex_ValueChanged);
            // 
            // cmbKarte
            // 
            this.cmbKarte.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbKarte.FormattingEnabled = true;
            this.cmbKarte.Location = new System.Drawing.Point(10, 19);
            this.cmbKarte.Name = "cmbKarte";
            this.cmbKarte.Size = new System.Drawing.Size(249, 21);
            this.cmbKarte.TabIndex = 0;
            this.cmbKarte.SelectedIndexChanged += new System.EventHandler(this.cmbKarte_SelectedIndexChanged);
            // 
            // btnSpeichern
            // 
            this.btnSpeichern.Location = new System.Drawing.Point(297, 588);
            this.btnSpeichern.Name = "btnSpeichern";
            this.btnSpeichern.Size = new System.Drawing.Size(75, 23);
            this.btnSpeichern.TabIndex = 2;
            this.btnSpeichern.Text = "Speichern";
            this.btnSpeichern.UseVisualStyleBackColor = true;
            this.btnSpeichern.Click += new System.EventHandler(this.button2_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkAktiv);
            this.groupBox2.Location = new System.Drawing.Point(22, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(69, 54);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Schalter";
            // 
            // chkAktiv
            // 
            this.chkAktiv.AutoSize = true;
            this.chkAktiv.Location = new System.Drawing.Point(10, 23);
            this.chkAktiv.Name = "chkAktiv";
            this.chkAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkAktiv.TabIndex = 0;
            this.chkAktiv.Text = "Aktiv";
            this.chkAktiv.UseVisualStyleBackColor = true;
            this.chkAktiv.CheckedChanged += new System.EventHandler(this.chkAktiv_CheckedChanged);
            // 
            // btnBeenden
            // 
            this.btnBeenden.Location = new System.Drawing.Point(378, 588);
            this.btnBeenden.Name = "btnBeenden";
            this.btnBeenden.Size = new System.Drawing.Size(75, 23);
            this.btnBeenden.TabIndex = 6;
            this.btnBeenden.Text = "Beenden";
            this.btnBeenden.UseVisualStyleBackColor = true;
            this.btnBeenden.Click += new System.EventHandler(this.btnBeenden_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.nudVerz);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.chkVerzAktiv);
            this.groupBox3.Location = new System.Drawing.Point(22, 72);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(148, 63);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Verzögerung";
            // 
            // nudVerz
            // 
            this.nudVerz.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudVerz.Location = new System.Drawing.Point(69, 36);
            this.nudVerz.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudVerz.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudVerz.Name = "nudVerz";
            this.nudVerz.Size = new System.Drawing.Size(71, 20);
            this.nudVerz.TabIndex = 4;
            this.nudVerz.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudVerz.ValueChanged += new System.EventHandler(this.nudVerz_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(66, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Millisekunden:";
            // 
            // chkVerzAktiv
            // 
            this.chkVerzAktiv.AutoSize = true;
            this.chkVerzAktiv.Location = new System.Drawing.Point(10, 19);
            this.chkVerzAktiv.Name = "chkVerzAktiv";
            this.chkVerzAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkVerzAktiv.TabIndex = 1;
            this.chkVerzAktiv.Text = "Aktiv";
            this.chkVerzAktiv.UseVisualStyleBackColor = true;
            this.chkVerzAktiv.CheckedChanged += new System.EventHandler(this.chkVerzAktiv_CheckedChanged);
            // 
            // tmEnumWindows
            // 
            this.tmEnumWindows.Enabled = true;
            this.tmEnumWindows.Interval = 60000;
            this.tmEnumWindows.Tick += new System.EventHandler(this.tmEnumWindows_Tick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.chkShiftBeep);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.txtShiftCode);
            this.groupBox4.Controls.Add(this.chkShiftAktiv);
            this.groupBox4.Location = new System.Drawing.Point(176, 72);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(277, 63);
            this.groupBox4.TabIndex = 9;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Shift";
            // 
            // chkShiftBeep
            // 
            this.chkShiftBeep.AutoSize = true;
            this.chkShiftBeep.Location = new System.Drawing.Point(10, 39);
            this.chkShiftBeep.Name = "chkShiftBeep";
            this.chkShiftBeep.Size = new System.Drawing.Size(70, 17);
            this.chkShiftBeep.TabIndex = 6;
            this.chkShiftBeep.Text = "Signalton";
            this.chkShiftBeep.UseVisualStyleBackColor = true;
            this.chkShiftBeep.CheckedChanged += new System.EventHandler(this.chkShiftBeep_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(184, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Shift-Taste:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // txtShiftCode
            // 
            this.txtShiftCode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtShiftCode.Location = new System.Drawing.Point(184, 35);
            this.txtShiftCode.Name = "txtShiftCode";
            this.txtShiftCode.ReadOnly = true;
            this.txtShiftCode.Size = new System.Drawing.Size(81, 20);
            this.txtShiftCode.TabIndex = 3;
            this.txtShiftCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtShiftCode.Click += new System.EventHandler(this.btnShiftLernen_Click);
            this.txtShiftCode.TextChanged += new System.EventHandler(this.txtShiftCode_TextChanged);
            // 
            // chkShiftAktiv
            // 
            this.chkShiftAktiv.AutoSize = true;
            this.chkShiftAktiv.Location = new System.Drawing.Point(10, 19);
            this.chkShiftAktiv.Name = "chkShiftAktiv";
            this.chkShiftAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkShiftAktiv.TabIndex = 2;
            this.chkShiftAktiv.Text = "Aktiv";
            this.chkShiftAktiv.UseVisualStyleBackColor = true;
            this.chkShiftAktiv.CheckedChanged += new System.EventHandler(this.chkShiftAktiv_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.chkDDStartenAktiv);
            this.groupBox5.Controls.Add(this.btnDDPfad);
            this.groupBox5.Controls.Add(this.txtDDPfad);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.txtDDStart);
            this.groupBox5.Location = new System.Drawing.Point(22, 141);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(431, 83);
            this.groupBox5.TabIndex = 10;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "DVB Dream starten und beenden";
            // 
            // chkDDStartenAktiv
            // 
            this.chkDDStartenAktiv.AutoSize = true;
            this.chkDDStartenAktiv.Location = new System.Drawing.Point(10, 19);
            this.chkDDStartenAktiv.Name = "chkDDStartenAktiv";
            this.chkDDStartenAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkDDStartenAktiv.TabIndex = 5;
            this.chkDDStartenAktiv.Text = "Aktiv";
            this.chkDDStartenAktiv.UseVisualStyleBackColor = true;
            this.chkDDStartenAktiv.CheckedChanged += new System.EventHandler(this.chkDDStartenAktiv_CheckedChanged);
            // 
            // btnDDPfad
            // 
            this.btnDDPfad.Location = new System.Drawing.Point(289, 57);
            this.btnDDPfad.Name = "btnDDPfad";
            this.btnDDPfad.Size = new System.Drawing.Size(27, 20);
            this.btnDDPfad.TabIndex = 8;
            this.btnDDPfad.Text = "...";
            this.btnDDPfad.UseVisualStyleBackColor = true;
            this.btnDDPfad.Click += new System.EventHandler(this.btnDDPfad_Click);
            // 
            // txtDDPfad
            // 
            this.txtDDPfad.Location = new System.Drawing.Point(10, 57);
            this.txtDDPfad.Name = "txtDDPfad";
            this.txtDDPfad.ReadOnly = true;
            this.txtDDPfad.Size = new System.Drawing.Size(273, 20);
            this.txtDDPfad.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Pfad:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(341, 41);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 14);
            this.label3.TabIndex = 5;
            this.label3.Text = "Taste:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // txtDDStart
            // 
            this.txtDDStart.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtDDStart.Location = new System.Drawing.Point(338, 57);
            this.txtDDStart.Name = "txtDDStart";
            this.txtDDStart.ReadOnly = true;
            this.txtDDStart.Size = new System.Drawing.Size(81, 20);
            this.txtDDStart.TabIndex = 3;
            this.txtDDStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtDDStart.Click += new System.EventHandler(this.button1_Click_2);
            this.txtDDStart.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // ofdDDPfad
            // 
            this.ofdDDPfad.FileName = "openFileDialog1";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnBefehleEinrichten);
            this.groupBox6.Controls.Add(this.chkTastaturBefehleAktiv);
            this.groupBox6.Location = new System.Drawing.Point(22, 230);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(220, 97);
            this.groupBox6.TabIndex = 11;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Tastaturbefehle";
            // 
            // btnBefehleEinrichten
            // 
            this.btnBefehleEinrichten.Location = new System.Drawing.Point(13, 68);
            this.btnBefehleEinrichten.Name = "btnBefehleEinrichten";
            this.btnBefehleEinrichten.Size = new System.Drawing.Size(190, 23);
            this.btnBefehleEinrichten.TabIndex = 10;
            this.btnBefehleEinrichten.Text = "Befehle einrichten ...";
            this.btnBefehleEinrichten.UseVisualStyleBackColor = true;
            this.btnBefehleEinrichten.Click += new System.EventHandler(this.btnBefehleEinrichten_Click);
            // 
            // chkTastaturBefehleAktiv
            // 
            this.chkTastaturBefehleAktiv.AutoSize = true;
            this.chkTastaturBefehleAktiv.Location = new System.Drawing.Point(11, 19);
            this.chkTastaturBefehleAktiv.Name = "chkTastaturBefehleAktiv";
            this.chkTastaturBefehleAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkTastaturBefehleAktiv.TabIndex = 9;
            this.chkTastaturBefehleAktiv.Text = "Aktiv";
            this.chkTastaturBefehleAktiv.UseVisualStyleBackColor = true;
            this.chkTastaturBefehleAktiv.CheckedChanged += new System.EventHandler(this.chkTastaturBefehleAktiv_CheckedChanged);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.btnTesten);
            this.groupBox7.Controls.Add(this.label5);
            this.groupBox7.Controls.Add(this.txtTestcode);
            this.groupBox7.Location = new System.Drawing.Point(248, 230);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(205, 97);
            this.groupBox7.TabIndex = 12;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Testen";
            // 
            // btnTesten
            // 
            this.btnTesten.Location = new System.Drawing.Point(16, 68);
            this.btnTesten.Name = "btnTesten";
            this.btnTesten.Size = new System.Drawing.Size(177, 23);
            this.btnTesten.TabIndex = 11;
            this.btnTesten.Text = "Testen";
            this.btnTesten.UseVisualStyleBackColor = true;
            this.btnTesten.Click += new System.EventHandler(this.btnTesten_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(17, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(176, 20);
            this.label5.TabIndex = 10;
            this.label5.Text = "Zuletzt empfangener Tastencode:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTestcode
            // 
            this.txtTestcode.Location = new System.Drawing.Point(60, 39);
            this.txtTestcode.Name = "txtTestcode";
            this.txtTestcode.ReadOnly = true;
            this.txtTestcode.Size = new System.Drawing.Size(91, 20);
            this.txtTestcode.TabIndex = 9;
            this.txtTestcode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.chkStartTray);
            this.groupBox8.Controls.Add(this.label6);
            this.groupBox8.Controls.Add(this.nudScanTime);
            this.groupBox8.Location = new System.Drawing.Point(22, 511);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(259, 61);
            this.groupBox8.TabIndex = 13;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Sonstiges";
            // 
            // chkStartTray
            // 
            this.chkStartTray.AutoSize = true;
            this.chkStartTray.Location = new System.Drawing.Point(123, 17);
            this.chkStartTray.Name = "chkStartTray";
            this.chkStartTray.Size = new System.Drawing.Size(131, 17);
            this.chkStartTray.TabIndex = 10;
            this.chkStartTray.Text = "Im Tray-Modus starten";
            this.chkStartTray.UseVisualStyleBackColor = true;
            this.chkStartTray.CheckedChanged += new System.EventHandler(this.chkStartTray_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(102, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Suchintervall (Sek.):";
            // 
            // nudScanTime
            // 
            this.nudScanTime.Location = new System.Drawing.Point(11, 32);
            this.nudScanTime.Maximum = new decimal(new int[] { 480, 0, 0, 0 });
            this.nudScanTime.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.nudScanTime.Name = "nudScanTime";
            this.nudScanTime.Size = new System.Drawing.Size(99, 20);
            this.nudScanTime.TabIndex = 5;
            this.nudScanTime.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.nudScanTime.ValueChanged += new System.EventHandler(this.nudScanTime_ValueChanged);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.TrayContext;
            this.notifyIcon1.Text = "TTRemoteTray";
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // TrayContext
            // 
            this.TrayContext.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dDHwndToolStripMenuItem,
            this.statusToolStripMenuItem,
            this.toolStripSeparator1,
            this.wiederherstellenToolStripMenuItem,
            this.beendenToolStripMenuItem});
            this.TrayContext.Name = "TrayContext";
            this.TrayContext.Size = new System.Drawing.Size(173, 120);
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.Image = TTRemoteTray.Properties.Resources.TrayContext_akt;
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            this.statusToolStripMenuItem.ShowShortcutKeys = false;
            this.statusToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.statusToolStripMenuItem.Text = "Status";
            this.statusToolStripMenuItem.Click += new System.EventHandler(this.statusToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // wiederherstellenToolStripMenuItem
            // 
            this.wiederherstellenToolStripMenuItem.Name = "wiederherstellenToolStripMenuItem";
            this.wiederherstellenToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.wiederherstellenToolStripMenuItem.Text = "Wiederherstellen";
            this.wiederherstellenToolStripMenuItem.Click += new System.EventHandler(this.wiederherstellenToolStripMenuItem_Click);
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // btnTray
            // 
            this.btnTray.Location = new System.Drawing.Point(198, 588);
            this.btnTray.Name = "btnTray";
            this.btnTray.Size = new System.Drawing.Size(75, 23);
            this.btnTray.TabIndex = 14;
            this.btnTray.Text = "Tray";
            this.btnTray.UseVisualStyleBackColor = true;
            this.btnTray.Click += new System.EventHandler(this.btnTray_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 616);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(474, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // pbxTTR
            // 
            this.pbxTTR.Image = TTRemoteTray.Properties.Resources.TT_std;
            this.pbxTTR.InitialImage = TTRemoteTray.Properties.Resources.TT_std;
            this.pbxTTR.Location = new System.Drawing.Point(306, 517);
            this.pbxTTR.Name = "pbxTTR";
            this.pbxTTR.Size = new System.Drawing.Size(32, 32);
            this.pbxTTR.TabIndex = 16;
            this.pbxTTR.TabStop = false;
            // 
            // labelxx
            // 
            this.labelxx.AutoSize = true;
            this.labelxx.Location = new System.Drawing.Point(347, 517);
            this.labelxx.Name = "labelxx";
            this.labelxx.Size = new System.Drawing.Size(79, 13);
            this.labelxx.TabIndex = 17;
            this.labelxx.Text = "TTRemoteTray";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(375, 531);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(18, 13);
            this.label8.TabIndex = 18;
            this.label8.Text = "by";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(359, 546);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(54, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Tom Beispiel 2008";
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.label17);
            this.groupBox9.Controls.Add(this.nudMausSchrittweite);
            this.groupBox9.Controls.Add(this.chkMaussteuerungSignal);
            this.groupBox9.Controls.Add(this.txtTasteMausAktiv);
            this.groupBox9.Controls.Add(this.label16);
            this.groupBox9.Controls.Add(this.txtTasteMausLinksKlick);
            this.groupBox9.Controls.Add(this.label15);
            this.groupBox9.Controls.Add(this.txtTasteMausRechtsKlick);
            this.groupBox9.Controls.Add(this.label14);
            this.groupBox9.Controls.Add(this.txtTasteMausRechts);
            this.groupBox9.Controls.Add(this.label13);
            this.groupBox9.Controls.Add(this.txtTasteMausLinks);
            this.groupBox9.Controls.Add(this.label12);
            this.groupBox9.Controls.Add(this.txtTasteMausRunter);
            this.groupBox9.Controls.Add(this.label11);
            this.groupBox9.Controls.Add(this.txtTasteMausHoch);
            this.groupBox9.Controls.Add(this.checkBox1);
            this.groupBox9.Controls.Add(this.label10);
            this.groupBox9.Controls.Add(this.chkMaussteuerungAktiv);
            this.groupBox9.Location = new System.Drawing.Point(22, 337);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(431, 168);
            this.groupBox9.TabIndex = 20;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Maussteuerung";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(281, 20);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(91, 13);
            this.label17.TabIndex = 35;
            this.label17.Text = "Max. Schrittweite:";
            // 
            // nudMausSchrittweite
            // 
            this.nudMausSchrittweite.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.nudMausSchrittweite.Location = new System.Drawing.Point(376, 16);
            this.nudMausSchrittweite.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.nudMausSchrittweite.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudMausSchrittweite.Name = "nudMausSchrittweite";
            this.nudMausSchrittweite.Size = new System.Drawing.Size(43, 20);
            this.nudMausSchrittweite.TabIndex = 34;
            this.nudMausSchrittweite.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudMausSchrittweite.ValueChanged += new System.EventHandler(this.nudMausSchrittweite_ValueChanged);
            // 
            // chkMaussteuerungSignal
            // 
            this.chkMaussteuerungSignal.AutoSize = true;
            this.chkMaussteuerungSignal.Location = new System.Drawing.Point(75, 19);
            this.chkMaussteuerungSignal.Name = "chkMaussteuerungSignal";
            this.chkMaussteuerungSignal.Size = new System.Drawing.Size(70, 17);
            this.chkMaussteuerungSignal.TabIndex = 33;
            this.chkMaussteuerungSignal.Text = "Signalton";
            this.chkMaussteuerungSignal.UseVisualStyleBackColor = true;
            this.chkMaussteuerungSignal.CheckedChanged += new System.EventHandler(this.chkMaussteuerungSignal_CheckedChanged);
            // 
            // txtTasteMausAktiv
            // 
            this.txtTasteMausAktiv.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausAktiv.Location = new System.Drawing.Point(10, 93);
            this.txtTasteMausAktiv.Name = "txtTasteMausAktiv";
            this.txtTasteMausAktiv.ReadOnly = true;
            this.txtTasteMausAktiv.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausAktiv.TabIndex = 30;
            this.txtTasteMausAktiv.Tag = "7";
            this.txtTasteMausAktiv.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausAktiv.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausAktiv.TextChanged += new System.EventHandler(this.txtTasteMausAktiv_TextChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(8, 73);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(52, 18);
            this.label16.TabIndex = 32;
            this.label16.Text = "An / Aus:";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label16.Click += new System.EventHandler(this.label16_Click);
            // 
            // txtTasteMausLinksKlick
            // 
            this.txtTasteMausLinksKlick.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausLinksKlick.Location = new System.Drawing.Point(75, 93);
            this.txtTasteMausLinksKlick.Name = "txtTasteMausLinksKlick";
            this.txtTasteMausLinksKlick.ReadOnly = true;
            this.txtTasteMausLinksKlick.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausLinksKlick.TabIndex = 27;
            this.txtTasteMausLinksKlick.Tag = "6";
            this.txtTasteMausLinksKlick.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausLinksKlick.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausLinksKlick.TextChanged += new System.EventHandler(this.txtTasteMausLinksKlick_TextChanged);
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(75, 74);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(44, 17);
            this.label15.TabIndex = 29;
            this.label15.Text = "L-Klick:";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTasteMausRechtsKlick
            // 
            this.txtTasteMausRechtsKlick.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausRechtsKlick.Location = new System.Drawing.Point(310, 93);
            this.txtTasteMausRechtsKlick.Name = "txtTasteMausRechtsKlick";
            this.txtTasteMausRechtsKlick.ReadOnly = true;
            this.txtTasteMausRechtsKlick.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausRechtsKlick.TabIndex = 24;
            this.txtTasteMausRechtsKlick.Tag = "5";
            this.txtTasteMausRechtsKlick.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausRechtsKlick.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausRechtsKlick.TextChanged += new System.EventHandler(this.txtTasteMausRechtsKlick_TextChanged);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(310, 74);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(44, 17);
            this.label14.TabIndex = 26;
            this.label14.Text = "R-Klick:";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTasteMausRechts
            // 
            this.txtTasteMausRechts.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausRechts.Location = new System.Drawing.Point(239, 93);
            this.txtTasteMausRechts.Name = "txtTasteMausRechts";
            this.txtTasteMausRechts.ReadOnly = true;
            this.txtTasteMausRechts.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausRechts.TabIndex = 21;
            this.txtTasteMausRechts.Tag = "4";
            this.txtTasteMausRechts.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausRechts.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausRechts.TextChanged += new System.EventHandler(this.txtTasteMausRechts_TextChanged);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(239, 74);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(44, 17);
            this.label13.TabIndex = 23;
            this.label13.Text = "Rechts:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTasteMausLinks
            // 
            this.txtTasteMausLinks.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausLinks.Location = new System.Drawing.Point(146, 93);
            this.txtTasteMausLinks.Name = "txtTasteMausLinks";
            this.txtTasteMausLinks.ReadOnly = true;
            this.txtTasteMausLinks.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausLinks.TabIndex = 18;
            this.txtTasteMausLinks.Tag = "3";
            this.txtTasteMausLinks.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausLinks.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausLinks.TextChanged += new System.EventHandler(this.txtTasteMausLinks_TextChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(146, 74);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(44, 17);
            this.label12.TabIndex = 20;
            this.label12.Text = "Links:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtTasteMausRunter
            // 
            this.txtTasteMausRunter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausRunter.Location = new System.Drawing.Point(192, 139);
            this.txtTasteMausRunter.Name = "txtTasteMausRunter";
            this.txtTasteMausRunter.ReadOnly = true;
            this.txtTasteMausRunter.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausRunter.TabIndex = 15;
            this.txtTasteMausRunter.Tag = "2";
            this.txtTasteMausRunter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausRunter.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausRunter.TextChanged += new System.EventHandler(this.txtTasteMausRunter_TextChanged);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(192, 120);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(44, 17);
            this.label11.TabIndex = 17;
            this.label11.Text = "Runter:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label11.Click += new System.EventHandler(this.label11_Click);
            // 
            // txtTasteMausHoch
            // 
            this.txtTasteMausHoch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.txtTasteMausHoch.Location = new System.Drawing.Point(192, 49);
            this.txtTasteMausHoch.Name = "txtTasteMausHoch";
            this.txtTasteMausHoch.ReadOnly = true;
            this.txtTasteMausHoch.Size = new System.Drawing.Size(44, 20);
            this.txtTasteMausHoch.TabIndex = 11;
            this.txtTasteMausHoch.Tag = "1";
            this.txtTasteMausHoch.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTasteMausHoch.Click += new System.EventHandler(this.txtMausTaste_Click);
            this.txtTasteMausHoch.TextChanged += new System.EventHandler(this.txtTasteMausHoch_TextChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(-218, -2);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(50, 17);
            this.checkBox1.TabIndex = 14;
            this.checkBox1.Text = "Aktiv";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(192, 30);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(44, 17);
            this.label10.TabIndex = 13;
            this.label10.Text = "Hoch:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkMaussteuerungAktiv
            // 
            this.chkMaussteuerungAktiv.AutoSize = true;
            this.chkMaussteuerungAktiv.Location = new System.Drawing.Point(11, 19);
            this.chkMaussteuerungAktiv.Name = "chkMaussteuerungAktiv";
            this.chkMaussteuerungAktiv.Size = new System.Drawing.Size(50, 17);
            this.chkMaussteuerungAktiv.TabIndex = 10;
            this.chkMaussteuerungAktiv.Text = "Aktiv";
            this.chkMaussteuerungAktiv.UseVisualStyleBackColor = true;
            this.chkMaussteuerungAktiv.CheckedChanged += new System.EventHandler(this.chkMaussteuerungAktiv_CheckedChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(22, 588);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 21;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // dDHwndToolStripMenuItem
            // 
            this.dDHwndToolStripMenuItem.Name = "dDHwndToolStripMenuItem";
            this.dDHwndToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.dDHwndToolStripMenuItem.Text = "DDHwnd:";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(474, 638);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox9);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox8);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.labelxx);
            this.Controls.Add(this.pbxTTR);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnTray);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnBeenden);
            this.Controls.Add(this.btnSpeichern);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "TTRemoteTray";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudKartenIndex)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudVerz)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudScanTime)).EndInit();
            this.TrayContext.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTTR)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMausSchrittweite)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Loads the icons, reads the settings and command slots, and copies them into the
        /// controls. Assigning a control raises its change handler, so each assignment also writes
        /// the value back into ttEinstellungen. chkAktiv is checked first, so the hardware is
        /// opened before the delay controls are set, and their rh-guarded handlers then find rh in
        /// place.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // Any failure here is logged with code 5, reported, and the form is asked to
                // close.
                icAktiv = rc.LoadIcon("tt_16_akt.ico");
                icInaktiv = rc.LoadIcon("tt_16_ina.ico");
            }
            catch (Exception ex)
            {
                Log2File(LogDatei, "Fehlercode 5 -- " + ex.Message);
                ZeigeFehlermeldung(5);
                this.Close();
            }
           
            // Command slots are loaded in a second pass over the same file and merged into the
            // returned copy.
            ttEinstellungen = EinstellungenLaden(IniDatei);
            ttEinstellungen = LadeTastaturbefehle(IniDatei, ttEinstellungen);
            try
            {
                if (ttEinstellungen.bValid)
                {
                    // Setting Checked to true runs chkAktiv_CheckedChanged, which opens the
                    // hardware. If no device answers, that handler clears the box again.
                    chkAktiv.Checked = ttEinstellungen.bAktiv;
                    // The text must match a DEVICE_CAT name exactly for InitHardware's Enum.Parse.
                    // cmbKarte_SelectedIndexChanged does not copy it back here, because
                    // bInitialisiert is still false.
                    cmbKarte.Text = ttEinstellungen.sKarte;
                    chkVerzAktiv.Checked = ttEinstellungen.bVerzAktiv;
                    // Stored values must fit each control's range: delay 100 to 1000, card index 0
                    // to 5, mouse step 10 to 300. A value outside its range throws into the catch
                    // below, which reports code 4 and closes the form.
                    nudVerz.Value = ttEinstellungen.dVerz;
                    chkShiftAktiv.Checked = ttEinstellungen.bShiftAktiv;
                    txtShiftCode.Text = ttEinstellungen.iShiftTaste.ToString();
                    chkShiftBeep.Checked = ttEinstellungen.bShiftBeep;
                    txtDDPfad.Text = ttEinstellungen.sDDPfad;
                    chkTastaturBefehleAktiv.Checked = ttEinstellungen.bTastaturbefehleAktiv;
                    txtDDStart.Text = ttEinstellungen.iDDStarten.ToString();
                    chkDDStartenAktiv.Checked = ttEinstellungen.bDDStartenAktiv;
                    nudKartenIndex.Value = ttEinstellungen.iKartenIndex;
                    chkStartTray.Checked = ttEinstellungen.bStartTray;
                    chkMaussteuerungAktiv.Checked = ttEinstellungen.bMaussteuerungAktiv;
                    chkMaussteuerungSignal.Checked = ttEinstellungen.bMaussteuerungSignal;
                    txtTasteMausAktiv.Text = ttEinstellungen.iTasteMausAktiv.ToString();
                    txtTasteMausHoch.Text = ttEinstellungen.iTasteMausHoch.ToString();
                    txtTasteMausLinks.Text = ttEinstellungen.iTasteMausLinks.ToString();
                    txtTasteMausRechts.Text = ttEinstellungen.iTasteMausRechts.ToString();
                    txtTasteMausRunter.Text = ttEinstellungen.iTasteMausRunter.ToString();
                    txtTasteMausRechtsKlick.Text = ttEinstellungen.iTasteMausRechtsKlick.ToString();
                    txtTasteMausLinksKlick.Text = ttEinstellungen.iTasteMausLinksKlick.ToString();
                    nudMausSchrittweite.Value = ttEinstellungen.iMausSchrittweite;
                    // The interval is stored in milliseconds but shown in seconds. 60000 becomes
                    // 60; anything below 5000, including a missing 0, becomes the minimum of 5;
                    // values over 480000 exceed the control's maximum.
                    if (ttEinstellungen.iTimerInterval < 5000)
                    {
                        nudScanTime.Value = 5;
                    }
                    else
                    {
                        nudScanTime.Value = ttEinstellungen.iTimerInterval / 1000;
                    }
                    // When the stored state is inactive, the checkbox stays at its default of
                    // false and no change event fires. The dependent controls therefore have to be
                    // locked here.
                    if (ttEinstellungen.bAktiv==false)
                    {
                        SperreSteuerelementeWennNichtAktiv(true);
                    }


                    // From here on, card selections in the combo are copied into the settings.
                    bInitialisiert = true;

                    // BeginInvoke posts the tray switch so that it runs after the Shown handler
                    // has returned and the window is fully displayed.
                    if (ttEinstellungen.bStartTray)
                    {
                        // Under Mono, minimising during Load hangs; the window goes to the tray
                        // once it has been shown.
                        this.Shown += delegate { this.BeginInvoke(new EventHandler(btnTray_Click), null, null); };
                    }

                }
                else
                {
                    // EinstellungenLaden returns bValid false only after showing its own error, so
                    // a broken file produces two messages: code 3, then code 4.
                    this.ZeigeFehlermeldung(4);
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                Log2File(LogDatei, "Fehlercode 4 -- " + ex.Message);
                this.ZeigeFehlermeldung(4);
                this.Close();
            }
            
        }

        /// <summary>
        /// Karten im Auswahl-Feld listen
        /// </summary>
        void LadeKarten(ComboBox cmb)
        {
            // Each enum value becomes one combo item whose text is the member name. That is the
            // form LiesKarte and InitHardware parse back.
            cmb.DataSource = Enum.GetValues(typeof(RemoteHandler.DEVICE_CAT));
            
        }

        /// <summary>
        /// Karten aus der Auswahlbox lesen
        /// </summary>
        RemoteHandler.DEVICE_CAT LiesKarte(ComboBox cmb)
        {
            // Parses the selected item's text without regard to case. It throws if nothing is
            // selected, because SelectedItem is then null.
            return (RemoteHandler.DEVICE_CAT)Enum.Parse(typeof(RemoteHandler.DEVICE_CAT), cmb.SelectedItem.ToString(), true);
        }

        void ErstelleOSD()
        {
            // Passes the current target window with height 50, width 50, left 10, top 10 and
            // transparency 1, in the order the import declares them.
            ErstelleOSD(IPDD, 50, 50, 10, 10, 1);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Writes the in-memory settings, which the change handlers keep in step with the
            // controls. The command slots are not written here.
            EinstellungenSpeichern(IniDatei, ttEinstellungen);
        }

        /// <summary>
        /// Versucht das Handle des DVB Dream Fensters zu finden.
        /// </summary>
        /// <returns>Das Handle des Hauptfensters von DVB Dream.</returns>
        private IntPtr HoleDDHandle()
        {
            // Returns the main window handle of the first process with that name, or IntPtr.Zero
            // when none is running. MainWindowHandle is itself zero for a process without a main
            // window.
            System.Diagnostics.Process[] alleProzesse = System.Diagnostics.Process.GetProcessesByName("dvbdream");

            foreach (System.Diagnostics.Process prozess in alleProzesse)
            {
                return prozess.MainWindowHandle;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Callback Funktion für EnumWindows. Ermittelt den Handle von DVB Dream und speichert ihn in
        /// ipDD
        /// </summary>
        /// <param name="hwnd">Handle des Fensters für das die Callback Funktion aufgerufen wird</param>
        /// <param name="lParam">Lparameter des Aufrufs</param>
        /// <returns>0 wenn ipDD initialisiert wurde, 1 wenn nicht</returns>
        public static Int32 EWCallBack(IntPtr hwnd, Int32 lParam)
        {
            // Matches on both the owning process name and a window title prefix, because one
            // process can own several top-level windows. Each window that does not match resets
            // ipDD to zero. When EnumWindows returns, ipDD therefore holds either the first match
            // or IntPtr.Zero.
            UInt32 pid;
            GetWindowThreadProcessId(hwnd, out pid);
            StringBuilder sb = new StringBuilder(256);
            GetWindowText(hwnd, sb, sb.Capacity);
            System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById((int)pid);

            // & evaluates both sides. The title test only checks the start of the text, so
            // whatever follows the prefix does not matter.
            if ((p.ProcessName == "dvbdream") & sb.ToString().StartsWith("DVB Dream v"))
            {
                ipDD = hwnd;
                return 0;
            }
            ipDD = IntPtr.Zero;
            return 1;   // weiteres suchen
        }

        /// <summary>
        /// Speichert alle Einstellungen in einer Ini-Datei
        /// </summary>
        private bool EinstellungenSpeichern(string sDateiname, TTRemoteEinstellungen Einstellungen)
        {
            // An empty name throws before the try, so the exception reaches the caller instead of
            // the log.
            if (sDateiname == string.Empty)
            {
                throw (new ArgumentException("Parameter sDateiname darf nicht leer sein."));
            }
            try
            {
                Ini IniFile = new Ini(sDateiname);

                // Booleans are written as True/False and the decimal in the current culture. These
                // are the forms that Boolean.TryParse and decimal.TryParse in EinstellungenLaden
                // read back on the same machine.
                IniFile.IniWriteValue("TTRemoteTray", "Aktiv", Einstellungen.bAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "Karte", Einstellungen.sKarte);
                IniFile.IniWriteValue("TTRemoteTray", "VerzAktiv", Einstellungen.bVerzAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "ShiftAktiv", Einstellungen.bShiftAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "ShiftTaste", Einstellungen.iShiftTaste.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "Verz", Einstellungen.dVerz.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "ShiftBeep", Einstellungen.bShiftBeep.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "DDPfad", Einstellungen.sDDPfad);
                IniFile.IniWriteValue("TTRemoteTray", "DDStarten", Einstellungen.iDDStarten.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "DDBeenden", Einstellungen.iDDBeenden.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "DD", Einstellungen.bDDStartenAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "Tastaturbefehle", Einstellungen.bTastaturbefehleAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "TimerInterval", Einstellungen.iTimerInterval.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "KartenIndex", Einstellungen.iKartenIndex.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "StartTray", Einstellungen.bStartTray.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausAktiv", Einstellungen.bMaussteuerungAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausSignal", Einstellungen.bMaussteuerungSignal.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausHoch", Einstellungen.iTasteMausHoch.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausRunter", Einstellungen.iTasteMausRunter.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausLinks", Einstellungen.iTasteMausLinks.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausRechts", Einstellungen.iTasteMausRechts.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausRechtsKlick", Einstellungen.iTasteMausRechtsKlick.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausLinksKlick", Einstellungen.iTasteMausLinksKlick.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "TasteMausAktiv", Einstellungen.iTasteMausAktiv.ToString());
                IniFile.IniWriteValue("TTRemoteTray", "MausSchritt", Einstellungen.iMausSchrittweite.ToString());

            }
            catch (Exception ex)
            {
                // A write failure is logged with the exception type, reported as code 2, and
                // returned as false.
                Log2File(LogDatei, "Fehlercode 2 -- " + ex.GetType().ToString() + " -- " + ex.Message);
                ZeigeFehlermeldung(2);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Lädt alle bis auf die Tastaturbefehle aus einer Ini-Datei
        /// </summary>
        private TTRemoteEinstellungen EinstellungenLaden(string sDateiname)
        {
            // Reads every key of the section with TryParse, so a missing or malformed value
            // becomes false or 0 instead of failing. Only an exception thrown elsewhere, such as
            // by the Ini class, reaches the catch. bValid is set to true only after all keys have
            // been read.
            TTRemoteEinstellungen Einstellungen;
            if (sDateiname == string.Empty)
            {
                throw (new ArgumentException("Parameter sDateiname darf nicht leer sein."));
            }
            try
            {
                string s;
                bool b;
                decimal d;
                int i;

                Einstellungen = new TTRemoteEinstellungen();
                // Placeholder arrays; LadeTastaturbefehle replaces them with 20-slot arrays.
                Einstellungen.iTastaturBefehleTasten = new int[10];
                Einstellungen.sTastaturBefehle = new Keys[10];
                Einstellungen.sTastaturBefehleMod = new Keys[10];

                Ini IniFile = new Ini(sDateiname);

                s = IniFile.IniReadValue("TTRemoteTray", "Aktiv");
                Boolean.TryParse(s, out b);
                Einstellungen.bAktiv = b;

                Einstellungen.sKarte = IniFile.IniReadValue("TTRemoteTray", "Karte");

                s = IniFile.IniReadValue("TTRemoteTray", "VerzAktiv");
                Boolean.TryParse(s, out b);
                Einstellungen.bVerzAktiv = b;

                s = IniFile.IniReadValue("TTRemoteTray", "ShiftAktiv");
                Boolean.TryParse(s, out b);
                Einstellungen.bShiftAktiv = b;

                s = IniFile.IniReadValue("TTRemoteTray", "Verz");
                // A failed parse leaves d at 0, so a malformed value and an explicit 0 are handled
                // alike by the check below.
                b = decimal.TryParse(s, out d);
                // A missing delay becomes 0.2 s, in the control's milliseconds (100..1000).
                if (d == 0)
                {

                    d = 200M;
                }
                Einstellungen.dVerz = d;

                s = IniFile.IniReadValue("TTRemoteTray", "ShiftTaste");
                b = Int32.TryParse(s, out i);
                Einstellungen.iShiftTaste = i;

                s = IniFile.IniReadValue("TTRemoteTray", "ShiftBeep");
                Boolean.TryParse(s, out b);
                Einstellungen.bShiftBeep = b;

                s = IniFile.IniReadValue("TTRemoteTray", "DDPfad");
                Einstellungen.sDDPfad = s;

                s = IniFile.IniReadValue("TTRemoteTray", "DDStarten");
                b = Int32.TryParse(s, out i);
                Einstellungen.iDDStarten = i;

                s = IniFile.IniReadValue("TTRemoteTray", "DDBeenden");
                b = Int32.TryParse(s, out i);
                Einstellungen.iDDBeenden = i;

                s = IniFile.IniReadValue("TTRemoteTray", "DD");
                Boolean.TryParse(s, out b);
                Einstellungen.bDDStartenAktiv = b;

                s = IniFile.IniReadValue("TTRemoteTray", "Tastaturbefehle");
                Boolean.TryParse(s, out b);
                Einstellungen.bTastaturbefehleAktiv = b;

                s = IniFile.IniReadValue("TTRemoteTray", "TimerInterval");
                Int32.TryParse(s, out i);
                Einstellungen.iTimerInterval = i;

                s = IniFile.IniReadValue("TTRemoteTray", "KartenIndex");
                Int32.TryParse(s, out i);
                Einstellungen.iKartenIndex = i;


                s = IniFile.IniReadValue("TTRemoteTray", "StartTray");
                Boolean.TryParse(s, out b);
                Einstellungen.bStartTray = b;

                s = IniFile.IniReadValue("TTRemoteTray", "MausAktiv");
                Boolean.TryParse(s, out b);
                Einstellungen.bMaussteuerungAktiv = b;

                s = IniFile.IniReadValue("TTRemoteTray", "MausSignal");
                Boolean.TryParse(s, out b);
                Einstellungen.bMaussteuerungSignal = b;

                s = IniFile.IniReadValue("TTRemoteTray", "MausHoch");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausHoch = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausRunter");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausRunter = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausLinks");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausLinks = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausRechts");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausRechts = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausLinksKlick");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausLinksKlick = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausRechtsKlick");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausRechtsKlick = i;

                s = IniFile.IniReadValue("TTRemoteTray", "TasteMausAktiv");
                Int32.TryParse(s, out i);
                Einstellungen.iTasteMausAktiv = i;

                s = IniFile.IniReadValue("TTRemoteTray", "MausSchritt");
                Int32.TryParse(s, out i);
                // Below the control's minimum of 10, which includes a missing key, the step falls
                // back to 100, the designer's default.
                if (i < 10)
                {
                    i = 100;
                }
                Einstellungen.iMausSchrittweite = i;

                Einstellungen.bValid = true;

                return (Einstellungen);
            }
            catch (Exception ex)
            {
                Log2File(LogDatei, "Fehlercode 3 -- " + ex.GetType().ToString() + " -- " + ex.Message);
                ZeigeFehlermeldung(3);
                // Only bValid matters in this fallback; Form1_Load checks it and closes the form.
                return (new TTRemoteEinstellungen() { bValid = false });
            }

        }

        /// <summary>
        /// Takes the settings by value, fills fresh 20-slot arrays on that copy and returns it, so
        /// the caller's arrays stay untouched until the result is assigned. Keys T1 to T20 hold the
        /// remote code in the first ';'-separated field. Keys 1 to 20 hold a key name and a
        /// modifier name separated by ';'.
        /// </summary>
        private TTRemoteEinstellungen LadeTastaturbefehle(string sDateiname, TTRemoteEinstellungen Org)
        {
            string s;
            TTRemoteEinstellungen Einstellungen=Org;
            Einstellungen.iTastaturBefehleTasten = new int[20];
            Einstellungen.sTastaturBefehle = new Keys[20];
            Einstellungen.sTastaturBefehleMod = new Keys[20];

            Ini IniFile = new Ini(sDateiname);

            for (int i = 1; i <= 20; i++)
            {
                s = IniFile.IniReadValue("TTRemoteTray", "T" + i.ToString());
                // A missing or non-numeric field leaves 0 in the slot, which BefehlVerwendet
                // treats as empty.
                Int32.TryParse(s.Split(';')[0], out Einstellungen.iTastaturBefehleTasten[i - 1]);
            }

            for (int i = 1; i <= 20; i++)
            {
                s = IniFile.IniReadValue("TTRemoteTray", i.ToString());
                try
                {
                    // Enum.Parse accepts a comma-separated list of names for a flags value, so a
                    // modifier can combine several keys. If the value has no ';', indexing [1]
                    // throws and only the key is kept. An unknown or empty key name throws at once
                    // and leaves both entries as Keys.None.
                    Einstellungen.sTastaturBefehle[i - 1] = (Keys)Enum.Parse(typeof(Keys), s.Split(';')[0]);
                    Einstellungen.sTastaturBefehleMod[i - 1] = (Keys)Enum.Parse(typeof(Keys), s.Split(';')[1]);
                }
                catch { }
            }

            return (Einstellungen);
        }
        
        /// <summary>
        /// Maps codes 1 to 5 to fixed texts and any other code to the general text; the code number
        /// is appended to every message.
        /// </summary>
        private void ZeigeFehlermeldung(int code)
        {
            string s = "Allgemeiner Fehler bei der Ausführung.";

            switch (code)
            {

                case 1 :
                    s = "Fehler bei der Initialisierung der Hardware.";
                    break;
                case 2 :
                    s = "Fehler beim Speichern der Konfigurationsdatei.";
                    break;
                case 3 :
                    s = "Fehler beim Laden der Konfigurationsdatei.";
                    break;
                case 4 :
                    s = "Die Konfigurationsdatei ist inkonsistent. Die Anwendung wird beendet!";
                    break;
                case 5:
                    s = "Fehler beim Laden der Icons. Die Anwendung wird beendet!";
                    break;

            }

            MessageBox.Show(s + "\nCode: " + code.ToString(), "TTRemoteTray - Fehler", MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Checks bInitialisiert first, so nothing is copied during start-up, and the item count
        /// second, before SelectedItem is read.
        /// </summary>
        private void cmbKarte_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bInitialisiert == true)
            {
                if (cmbKarte.Items.Count > 0)
                {
                    ttEinstellungen.sKarte = cmbKarte.SelectedItem.ToString();
                }
            }
        }

        /// <summary>
        /// Calls rh.SchliesseHardware when rh exists, then closes the form.
        /// </summary>
        private void btnBeenden_Click(object sender, EventArgs e)
        {
            if (rh != null) { rh.SchliesseHardware(); }
            this.Close();
        }

        /// <summary>
        /// Turning on creates rh through InitHardware and treats a zero device handle as failure.
        /// Clearing the box in that case re-enters this handler in the off branch before the
        /// explicit cleanup lines below run. While active, the card type and index are locked,
        /// because only InitHardware reads them.
        /// </summary>
        private void chkAktiv_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAktiv.Checked == true)
            {
                InitHardware();

                if (ipHWHandle == IntPtr.Zero)
                {
                    chkAktiv.Checked = false;
                    ttEinstellungen.bAktiv = false;
                    SperreSteuerelementeWennNichtAktiv(true);
                    tmEnumWindows.Enabled = false;
                    return;
                }
                // Scans at once instead of waiting up to one timer interval for the target window
                // to be found.
                EnumWindows(ew, 0);
                IPDD = ipDD;
                cmbKarte.Enabled = false;
                nudKartenIndex.Enabled = false;
                ttEinstellungen.bAktiv = true;
                SperreSteuerelementeWennNichtAktiv(false);
                tmEnumWindows.Enabled = true;
                if (rh != null)
                {
                    rh.Verzoegerung = (int)ttEinstellungen.dVerz;
                }
            }
            else
            {
                ttEinstellungen.bAktiv = false;
                // rh.SchliesseHardware is only called while a device handle is recorded. The
                // handle is then cleared through the property, so the status line shows zero.
                if (IPHWHANDLE != IntPtr.Zero) { rh.SchliesseHardware(); }
                IPHWHANDLE = IntPtr.Zero;
                cmbKarte.Enabled = true;
                nudKartenIndex.Enabled = true;
                SperreSteuerelementeWennNichtAktiv(true);
                tmEnumWindows.Enabled = false;
            }
        }

        /// <summary>
        /// Receives each remote code, possibly off the UI thread, which is why control updates go
        /// through UpdateText and HideWindowTastendruck. The checks run in a fixed order and most
        /// of them return early: shift learning, shift toggle, shift offset, capture for the
        /// command dialog, test display, start-key learning, mouse-key learning, mouse toggle,
        /// mouse actions, program start, keyboard commands, and finally forwarding. Moving a branch
        /// changes which feature wins when one code is bound to several.
        /// </summary>
        private void IRCallback2(int Tastencode)
        {
            // Shift learning runs before the toggle and before the offset, so the learned code is
            // the raw one.
            if (bShiftLernen)
            {
                UpdateText(Tastencode.ToString(), txtShiftCode);
                if (formTastendruck.Visible) { HideWindowTastendruck(); }
                bShiftLernen = false;
                return;
            }

            // The shift key itself is consumed here and never forwarded. With the beep enabled,
            // 200 Hz marks leaving shift mode and 800 Hz marks entering it.
            if ((Tastencode == ttEinstellungen.iShiftTaste) & (ttEinstellungen.bShiftAktiv))
            {
                if (bShiftModus)
                {
                    if (ttEinstellungen.bShiftBeep) { Beep(200, 100); }
                    bShiftModus = false;
                }
                else
                {
                    if (ttEinstellungen.bShiftBeep) { Beep(800, 100); }
                    bShiftModus = true;
                }
                return;
            }

            // Every later branch, including learning and test display, sees the shifted code: 7
            // arrives as 107 while shift mode is on.
            if (bShiftModus) { Tastencode += iShiftWert; }

            if (bTastaturbefehle)
            {
                // While the command dialog is open, codes are handed to it through its static
                // field instead of being executed.
                TTTastaturbefehleEinrichten.iLetzteTaste = Tastencode;
                return;
            }

            if (bTestmodus)
            {
                UpdateText(Tastencode.ToString(), txtTestcode);
                return;
            }

            if (bDDStartenLernen)
            {
                UpdateText(Tastencode.ToString(), txtDDStart);
                if (formTastendruck.Visible) { HideWindowTastendruck(); }
                bDDStartenLernen = false;
                return;
            }

            // The flag stays set after a capture and is cleared by the click handler once
            // ShowDialog returns. A code arriving in between replaces the captured one.
            if (bTasteMausLernen)
            {
                iLetzteTasteMaus = Tastencode;
                if (formTastendruck.Visible) { HideWindowTastendruck(); }
                return;
            }

            // The toggle key is checked before the movement keys, so a code bound to both only
            // toggles. Switching mode on also restores the delay settings on rh, because repeated
            // moves may have turned VerzoegerungAktiv off.
            if ((ttEinstellungen.iTasteMausAktiv == Tastencode) & (ttEinstellungen.bMaussteuerungAktiv))
            {
                if (bMaussteuerungAktiv)
                {
                    if (ttEinstellungen.bMaussteuerungSignal) { Beep(900, 200); }
                    bMaussteuerungAktiv = false;
                }
                else
                {
                    if (ttEinstellungen.bMaussteuerungSignal) { Beep(1800, 200); }
                    bMaussteuerungAktiv = true;
                    if (rh != null)
                    {
                        rh.VerzoegerungAktiv = ttEinstellungen.bVerzAktiv;
                        rh.Verzoegerung = (int)ttEinstellungen.dVerz;
                    }
                }
                return;
            }

            // Movement needs three things: mouse mode switched on at runtime, mouse control
            // enabled in the settings, and a code that is one of the six mouse keys.
            if ((bMaussteuerungAktiv) & (ttEinstellungen.bMaussteuerungAktiv) & (IstMaussteuerungstaste(Tastencode)))
            {
                // Each move of the same key raises the count. Once the count exceeds the threshold
                // of 1, the step grows by 5 and the count restarts. Starting from a count of 0, Up
                // pressed repeatedly within 200 ms moves 5, 5, 10, 10, 15, 15 and so on, up to
                // iMausSchrittweite. A gap of more than 200 ms since the last action puts the step
                // back to 5.
                if (iLetzteMausTaste == Tastencode)
                {
                    // While the same key repeats, VerzoegerungAktiv is switched off on rh; a
                    // different key restores it and the delay from the settings.
                    if (rh != null) { rh.VerzoegerungAktiv = false; }
                    if (iLetzteMausTasteZaehler > iLetzteMausTasteSchwelle)
                    {
                        iSchrittweite += 5;
                        iLetzteMausTasteZaehler = 0;
                        if (iSchrittweite > ttEinstellungen.iMausSchrittweite)
                        {
                            iSchrittweite = ttEinstellungen.iMausSchrittweite;
                        }
                    }
                    if (dtMausLetzer.AddMilliseconds(200) < DateTime.Now)
                    {
                        iSchrittweite = 5;
                    }
                }
                else
                {
                    if (rh != null) { rh.VerzoegerungAktiv = ttEinstellungen.bVerzAktiv; rh.Verzoegerung = (int)ttEinstellungen.dVerz; }
                    iSchrittweite = 5;
                }
                    
                
                // These are separate ifs, not else-ifs, so a code assigned to several directions
                // fires each of them. Negative y moves up and negative x moves left.
                if (Tastencode == ttEinstellungen.iTasteMausHoch)
                {
                    iLetzteMausTaste = Tastencode;
                    iLetzteMausTasteZaehler++;
                    mouse_event((uint)MouseEventFlags.MOVE, 0, -iSchrittweite, 0, 0);
                }
                if (Tastencode == ttEinstellungen.iTasteMausRunter)
                {
                    iLetzteMausTaste = Tastencode;
                    iLetzteMausTasteZaehler++;
                    mouse_event((uint)MouseEventFlags.MOVE, 0, iSchrittweite, 0, 0);
                }
                if (Tastencode == ttEinstellungen.iTasteMausRechts)
                {
                    iLetzteMausTaste = Tastencode;
                    iLetzteMausTasteZaehler++;
                    mouse_event((uint)MouseEventFlags.MOVE, iSchrittweite, 0, 0, 0);
                }
                if (Tastencode == ttEinstellungen.iTasteMausLinks)
                {
                    iLetzteMausTaste = Tastencode;
                    iLetzteMausTasteZaehler++;
                    mouse_event((uint)MouseEventFlags.MOVE, -iSchrittweite, 0, 0, 0);
                }
                if (Tastencode == ttEinstellungen.iTasteMausLinksKlick)
                {
                    // Clicks clear the last movement key, so the next move starts again at a step
                    // of 5.
                    iLetzteMausTaste = 0;
                    mouse_event((uint)MouseEventFlags.LEFTDOWN, 0, 0, 0, 0);
                    mouse_event((uint)MouseEventFlags.LEFTUP, 0, 0, 0, 0);
                }
                if (Tastencode == ttEinstellungen.iTasteMausRechtsKlick)
                {
                    iLetzteMausTaste = 0;
                    mouse_event((uint)MouseEventFlags.RIGHTDOWN, 0, 0, 0, 0);
                    mouse_event((uint)MouseEventFlags.RIGHTUP, 0, 0, 0, 0);
                }
                dtMausLetzer = DateTime.Now;
                return;
            }

            
            // When no process of that name is running, starts the program from the stored path;
            // otherwise sends message 0x0010 to the target window. This branch does not return, so
            // the same code goes on to the command lookup and the final forwarding.
            if ((Tastencode == ttEinstellungen.iDDStarten) & (ttEinstellungen.bDDStartenAktiv))
            {
                System.Diagnostics.Process[] tasks = System.Diagnostics.Process.GetProcessesByName("dvbdream");
                if (tasks.GetLength(0) == 0)
                {
                    try
                    {
                        System.Diagnostics.Process prozess = new System.Diagnostics.Process();
                        prozess.StartInfo = new System.Diagnostics.ProcessStartInfo(ttEinstellungen.sDDPfad);
                        prozess.Start();
                    }
                    catch (Exception ex)
                    {
                        // A start failure, such as an empty path, is only logged and not shown to
                        // the user.
                        Log2File(LogDatei, "Fehlercode bei DDStarten (Process.Start()) -- " + ex.GetType().ToString() + " -- " + ex.Message);
                    }
                }
                else
                {
                    SendMessage(IPDD, 0x0010, 0, 0);
                }
            }

            if (ttEinstellungen.bTastaturbefehleAktiv)
            {
                // The slot index selects the key and the modifier from the parallel arrays.
                int iBefehlsNummer = BefehlVerwendet(Tastencode);
                if (iBefehlsNummer != -1)
                {
                    // Focus moves to the target window only when it is not already in front,
                    // because keybd_event input goes to whichever window has the focus.
                    IntPtr lActiveWindow = GetForegroundWindow();
                    if (lActiveWindow != IPDD)
                    {
                        SetForegroundWindow(IPDD);
                        SetActiveWindow(IPDD);
                        SetFocus(IPDD);
                    }
                    System.Windows.Forms.Keys keyMod = ttEinstellungen.sTastaturBefehleMod[iBefehlsNummer];
                    System.Windows.Forms.Keys key = ttEinstellungen.sTastaturBefehle[iBefehlsNummer];
                    // Modifiers are pressed in the order Alt, Shift, Control; then the key is
                    // pressed and released; then the modifiers are released. Keys.Alt, Keys.Shift
                    // and Keys.Control are modifier bits within a Keys value, while Menu, ShiftKey
                    // and ControlKey are the virtual keys that are actually pressed.
                    if (keyMod != 0)
                    {
                        if ((keyMod & System.Windows.Forms.Keys.Alt) > 0)
                        {
                            keybd_event((int)System.Windows.Forms.Keys.Menu, 0, KEYEVENTF_KEYDOWN, 0);
                        }
                        if ((keyMod & System.Windows.Forms.Keys.Shift) > 0)
                        {
                            keybd_event((int)System.Windows.Forms.Keys.ShiftKey, 0, KEYEVENTF_KEYDOWN, 0);
                        }
                        if ((keyMod & System.Windows.Forms.Keys.Control) > 0)
                        {
                            keybd_event((int)System.Windows.Forms.Keys.ControlKey, 0, KEYEVENTF_KEYDOWN, 0);
                        }
                    }
                    // A slot that holds only a modifier sends just the modifier's press and
                    // release.
                    if (key != 0)
                    {
                        keybd_event((int)key, 0, KEYEVENTF_KEYDOWN, 0);
                        keybd_event((int)key, 0, KEYEVENTF_KEYUP, 0);
                    }
                    if ((keyMod & System.Windows.Forms.Keys.Alt) > 0)
                    {
                        keybd_event((int)System.Windows.Forms.Keys.Menu, 0, KEYEVENTF_KEYUP, 0);
                    }
                    if ((keyMod & System.Windows.Forms.Keys.Shift) > 0)
                    {
                        keybd_event((int)System.Windows.Forms.Keys.ShiftKey, 0, KEYEVENTF_KEYUP, 0);
                    }
                    if ((keyMod & System.Windows.Forms.Keys.Control) > 0)
                    {
                        keybd_event((int)System.Windows.Forms.Keys.ControlKey, 0, KEYEVENTF_KEYUP, 0);
                    }
                    return;
                }
            }

            
            // Codes that no branch consumed are forwarded. Nothing is sent while the target window
            // is unknown.
            if (ipDD != IntPtr.Zero)
            {
                SendMessage(ipDD, WM_MODULE_MSG + 2, 0, Tastencode);
            }
        }

        /// <summary>
        /// Shows both handles as numbers; called from the IPHWHANDLE and IPDD setters.
        /// </summary>
        private void AktualisiereStatus()
        {
            lblStatus.Text = "HWHandle: " + ipHWHandle.ToString() + "     " + "DDHwnd: " + ipDD.ToString();
        }

        /// <summary>
        /// Returns the zero-based index of the first slot whose code matches, or -1 if none does.
        /// For example, with T3=45 in the ini file, slot 2 holds 45 and code 45 returns 2.
        /// </summary>
        private int BefehlVerwendet(int Tastencode)
        {
            int iNummer = 0;
            foreach (int iTaste in ttEinstellungen.iTastaturBefehleTasten)
            {
                // Code 0 marks an empty slot.
                if ((iTaste == Tastencode) & (iTaste != 0))
                {
                    return (iNummer);
                }
                iNummer++;
            }

            return (-1);
        }

        private void cmbVerzSek_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The change is stored and passed on only while rh exists. The control has no decimal
        /// places, so the cast to int loses nothing.
        /// </summary>
        private void nudVerz_ValueChanged(object sender, EventArgs e)
        {
            if (rh != null)
            {
                ttEinstellungen.dVerz = nudVerz.Value;
                rh.Verzoegerung = (int)ttEinstellungen.dVerz;
            }
        }

        /// <summary>
        /// Runs every nudScanTime seconds while the device is active, because the target window may
        /// appear, close or be replaced after activation.
        /// </summary>
        private void tmEnumWindows_Tick(object sender, EventArgs e)
        {
            EnumWindows(ew, 0);
            IPDD = ipDD;
        }

        /// <summary>
        /// Like the delay value, this is recorded only while rh exists.
        /// </summary>
        private void chkVerzAktiv_CheckedChanged(object sender, EventArgs e)
        {
            
            if (rh != null)
            {
                ttEinstellungen.bVerzAktiv = chkVerzAktiv.Checked;
                rh.VerzoegerungAktiv = ttEinstellungen.bVerzAktiv;
            }
        }

        private void chkShiftAktiv_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bShiftAktiv = chkShiftAktiv.Checked;
        }

        /// <summary>
        /// Opens the prompt modally. The call blocks until IRCallback2 hides the prompt; the
        /// learned code then reaches the settings through txtShiftCode_TextChanged.
        /// </summary>
        private void btnShiftLernen_Click(object sender, EventArgs e)
        {
            bShiftLernen = true;
            formTastendruck.ShowDialog();
        }

        private void SchliesseFormTastendruck()
        {
            formTastendruck.Hide();
        }

        /// <summary>
        /// When called from another thread, marshals to the UI thread with BeginInvoke, so the
        /// caller does not wait for the UI. On the UI thread it sets the text directly, which
        /// raises that box's TextChanged handler.
        /// </summary>
        public void UpdateText(string t, TextBox txt)
        {
            if (this.InvokeRequired == true)
            {
                object[] obj = new object[2] { t, txt };
                UpdateTextDelegate d = new UpdateTextDelegate(UpdateText);
                this.BeginInvoke(d, obj);

            }
            else
            {
                txt.Text = t;
            }
        }

        /// <summary>
        /// Same marshalling pattern as UpdateText; hiding the prompt ends its pending ShowDialog
        /// call.
        /// </summary>
        public void HideWindowTastendruck()
        {
            if (this.InvokeRequired)
            {
                HideWindowDelegate hidew = new HideWindowDelegate(HideWindowTastendruck);
                this.BeginInvoke(hidew);
            }
            else
            {
                formTastendruck.Hide();
            }
        }

        /// <summary>
        /// Non-numeric text stores 0.
        /// </summary>
        private void txtShiftCode_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtShiftCode.Text, out ttEinstellungen.iShiftTaste);
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void chkShiftBeep_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bShiftBeep = chkShiftBeep.Checked;
        }


        private void label3_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Parses the start key and writes the normalised number back, so non-numeric text becomes
        /// 0. Writing back identical text does not raise the event again.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtDDStart.Text, out ttEinstellungen.iDDStarten);
            txtDDStart.Text = ttEinstellungen.iDDStarten.ToString();
        }

        private void button1_Click_2(object sender, EventArgs e)
        {
            bDDStartenLernen = true;
            formTastendruck.ShowDialog();
        }

        private void button2_Click_1(object sender, EventArgs e)
        {
            formTastendruck.ShowDialog();
        }

        /// <summary>
        /// Cancel keeps the old path; any other result stores the chosen file in both the box and
        /// the settings.
        /// </summary>
        private void btnDDPfad_Click(object sender, EventArgs e)
        {
            ofdDDPfad.Title = "DVB DREAM suchen ...";
            ofdDDPfad.FileName = "";
            ofdDDPfad.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            ofdDDPfad.Multiselect = false;
            ofdDDPfad.Filter = "DVB Dream Programm (dvbdream.exe) | dvbdream.exe";
            DialogResult dr = ofdDDPfad.ShowDialog();

            if (dr != DialogResult.Cancel)
            {
                txtDDPfad.Text = ofdDDPfad.FileName;
                ttEinstellungen.sDDPfad = txtDDPfad.Text;
            }
        }

        private void txtDDBeenden_TextChanged(object sender, EventArgs e)
        {

        }

        private void chkDDStartenAktiv_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bDDStartenAktiv = chkDDStartenAktiv.Checked;
        }

        private void chkTastaturBefehleAktiv_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bTastaturbefehleAktiv = chkTastaturBefehleAktiv.Checked;
        }

        /// <summary>
        /// While the modal command dialog is open, bTastaturbefehle routes incoming codes to it;
        /// the flag is cleared once ShowDialog returns. The shift key's code is passed to the
        /// dialog as a one-element array.
        /// </summary>
        private void btnBefehleEinrichten_Click(object sender, EventArgs e)
        {
            tastaturbefehle = new TTTastaturbefehleEinrichten(new int[1] { ttEinstellungen.iShiftTaste });
            tastaturbefehle.Closed += new EventHandler(befehle_Closed);
            bTastaturbefehle = true;
            tastaturbefehle.ShowDialog();
            bTastaturbefehle = false;
        }

        /// <summary>
        /// After the command dialog closes, sets up the hardware again through InitHardware and
        /// re-reads the command slots from the ini file into the settings. It then detaches itself
        /// from the dialog's Closed event.
        /// </summary>
        private void befehle_Closed(object sender, EventArgs e)
        {
            TTTastaturbefehleEinrichten befehle = (TTTastaturbefehleEinrichten)sender;

            this.InitHardware();
            
            ttEinstellungen=LadeTastaturbefehle(IniDatei, ttEinstellungen);

            befehle.Closed -= new EventHandler(befehle_Closed);
        }

        /// <summary>
        /// Parses the card name with case sensitivity, creates a new rh for that card and index,
        /// copies the delay settings, subscribes IRCallback2 and records the device handle. A name
        /// that is not a DEVICE_CAT member, or any failure while opening, is logged and shown as
        /// code 1. In that case IPHWHANDLE is left unchanged, and chkAktiv_CheckedChanged checks it
        /// for zero.
        /// </summary>
        public void InitHardware()
        {
            try
            {
                RemoteHandler.DEVICE_CAT cat=(RemoteHandler.DEVICE_CAT)Enum.Parse(typeof(RemoteHandler.DEVICE_CAT), ttEinstellungen.sKarte);
                rh = new RemoteHandler(cat, ttEinstellungen.iKartenIndex);
                rh.VerzoegerungAktiv = ttEinstellungen.bVerzAktiv;
                rh.Verzoegerung = (int)ttEinstellungen.dVerz;
                rh.TastencodeEmpfangen += new TastencodeEmpfangenDelegate(IRCallback2);
                IPHWHANDLE = rh.iptHardwareHandle;
            }
            catch (Exception ex)
            {
                Log2File(LogDatei, "Fehlercode 1 -- " + ex.GetType().ToString() + " -- " + ex.Message);
                ZeigeFehlermeldung(1);
            }

        }

        /// <summary>
        /// True disables every option group except the card type and the active switch, which must
        /// stay usable so the device can be turned on.
        /// </summary>
        private void SperreSteuerelementeWennNichtAktiv(bool gesperrt)
        {
            chkVerzAktiv.Enabled = !gesperrt;
            nudVerz.Enabled = !gesperrt;
            chkShiftAktiv.Enabled = !gesperrt;
            chkShiftBeep.Enabled = !gesperrt;
            txtShiftCode.Enabled = !gesperrt;
            chkDDStartenAktiv.Enabled = !gesperrt;
            btnDDPfad.Enabled = !gesperrt;
            txtDDStart.Enabled = !gesperrt;
            chkTastaturBefehleAktiv.Enabled = !gesperrt;
            btnBefehleEinrichten.Enabled = !gesperrt;
            btnTesten.Enabled = !gesperrt;
            nudScanTime.Enabled = !gesperrt;
            groupBox8.Enabled = !gesperrt;
            groupBox7.Enabled = !gesperrt;
            groupBox6.Enabled = !gesperrt;
            groupBox5.Enabled = !gesperrt;
            groupBox4.Enabled = !gesperrt;
            groupBox3.Enabled = !gesperrt;
            groupBox9.Enabled = !gesperrt;
        }

        /// <summary>
        /// The button toggles test mode and its caption. While test mode is on, codes are shown in
        /// txtTestcode and not executed.
        /// </summary>
        private void btnTesten_Click(object sender, EventArgs e)
        {
            if (bTestmodus)
            {
                bTestmodus = false;
                btnTesten.Text = "Testen";
            }
            else
            {
                bTestmodus = true;
                btnTesten.Text = "Test beenden";
            }
        }

        /// <summary>
        /// Converts seconds to milliseconds: 60 becomes 60000, which is used both for the timer and
        /// for the saved setting.
        /// </summary>
        private void nudScanTime_ValueChanged(object sender, EventArgs e)
        {
            int i = ((int)nudScanTime.Value) * 1000;
            ttEinstellungen.iTimerInterval = i;
            tmEnumWindows.Interval = i;
        }

        /// <summary>
        /// Restores the window and hides the tray icon. The menu items also call it with a null
        /// event argument, which the method does not read.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
            notifyIcon1.Visible = false;
        }

        /// <summary>
        /// The icon and status text show bAktiv as it was when the window went to the tray; they
        /// are not updated while it stays there.
        /// </summary>
        private void btnTray_Click(object sender, EventArgs e)
        {
            notifyIcon1.Visible = true;
            this.WindowState = FormWindowState.Minimized;

            if (ttEinstellungen.bAktiv)
            {
                notifyIcon1.Icon = icAktiv;
                statusToolStripMenuItem.Image = TTRemoteTray.Properties.Resources.TrayContext_akt;
                statusToolStripMenuItem.Text = "Status: aktiv";
                
            }
            else
            {
                statusToolStripMenuItem.Image = TTRemoteTray.Properties.Resources.TrayContext_ina;
                notifyIcon1.Icon = icInaktiv;
                statusToolStripMenuItem.Text = "Status: inaktiv";
            }

            this.ShowInTaskbar = false;
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the menu's handle text on each click, so the context menu shows the current
        /// target window.
        /// </summary>
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            dDHwndToolStripMenuItem.Text = "DDHwnd: " + IPDD.ToString();
        }

        private void wiederherstellenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyIcon1_MouseDoubleClick(wiederherstellenToolStripMenuItem, null);
        }

        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Restores the window first, which hides the tray icon before the form closes.
            notifyIcon1_MouseDoubleClick(wiederherstellenToolStripMenuItem, null);
            this.Close();
        }

        private void statusToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void statusStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the file in append mode, writes one line with the local time and the message, and
        /// closes it again on every call. A failure to open the file throws to the caller.
        /// </summary>
        private void Log2File(string Dateiname, string Message)
        {
            StreamWriter log = new StreamWriter(Dateiname,true);
            log.WriteLine(DateTime.Now.ToString() + " -- " + Message);
            log.Close();
        }

        private void nudKartenIndex_ValueChanged(object sender, EventArgs e)
        {
            ttEinstellungen.iKartenIndex = Convert.ToInt32(nudKartenIndex.Value);
        }

        private void button1_Click_3(object sender, EventArgs e)
        {

        }

        private void chkStartTray_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bStartTray = chkStartTray.Checked;
        }

        /// <summary>
        /// Learns a key for the mouse box whose Tag matches the clicked button's Tag. It blocks in
        /// the prompt, then searches groupBox9 for a TextBox with the same number and writes
        /// iLetzteTasteMaus there. Any exception, including a sender that is not a Button, is
        /// swallowed.
        /// </summary>
        private void btnTasteMausHoch_Click(object sender, EventArgs e)
        {
            bTasteMausLernen = true;
            try
            {
                Button b = (Button)sender;
                Int32 i, t;
                Int32.TryParse(b.Tag.ToString(), out t);
                formTastendruck.ShowDialog();

                foreach (Control c in groupBox9.Controls)
                {
                    if (c.GetType() == typeof(TextBox))
                    {
                        TextBox txt = (TextBox)c;
                        Int32.TryParse(txt.Tag.ToString(), out i);
                        if (i == t)
                        {
                            txt.Text = iLetzteTasteMaus.ToString();
                            bTasteMausLernen = false;
                            return;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The clicked box receives the learned code directly. If the prompt is closed without a
        /// code, the box gets whatever iLetzteTasteMaus last held, which is 0 at first.
        /// </summary>
        private void txtMausTaste_Click(object sender, EventArgs e)
        {
            bTasteMausLernen = true;
            try
            {
                TextBox txt = (TextBox)sender;
                formTastendruck.ShowDialog();
                txt.Text = iLetzteTasteMaus.ToString();
                bTasteMausLernen = false;
            }
            catch { }
        }

        /// <summary>
        /// Each mouse box parses its text into the matching setting. Values written by the learning
        /// handlers reach the settings through these TextChanged handlers.
        /// </summary>
        private void txtTasteMausHoch_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausHoch.Text, out ttEinstellungen.iTasteMausHoch);
        }

        private void txtTasteMausRunter_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausRunter.Text, out ttEinstellungen.iTasteMausRunter);
        }

        private void txtTasteMausLinks_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausLinks.Text, out ttEinstellungen.iTasteMausLinks);
        }

        private void txtTasteMausRechts_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausRechts.Text, out ttEinstellungen.iTasteMausRechts);
        }

        private void txtTasteMausRechtsKlick_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausRechtsKlick.Text, out ttEinstellungen.iTasteMausRechtsKlick);
        }

        private void txtTasteMausLinksKlick_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausLinksKlick.Text, out ttEinstellungen.iTasteMausLinksKlick);
        }

        private void txtTasteMausAktiv_TextChanged(object sender, EventArgs e)
        {
            Int32.TryParse(txtTasteMausAktiv.Text, out ttEinstellungen.iTasteMausAktiv);
        }

        private void chkMaussteuerungAktiv_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bMaussteuerungAktiv = chkMaussteuerungAktiv.Checked;
        }

        private void chkMaussteuerungSignal_CheckedChanged(object sender, EventArgs e)
        {
            ttEinstellungen.bMaussteuerungSignal = chkMaussteuerungSignal.Checked;
        }

        /// <summary>
        /// The control's range keeps this value between 10 and 300; it is the upper limit for the
        /// accelerated step.
        /// </summary>
        private void nudMausSchrittweite_ValueChanged(object sender, EventArgs e)
        {
            ttEinstellungen.iMausSchrittweite = (int)nudMausSchrittweite.Value;
        }

        /// <summary>
        /// Puts the mouse step back to its starting value of 5.
        /// </summary>
        private void tmResetMausSchrittweite_Tick(object sender, EventArgs e)
        {
            iSchrittweite = 5;
        }

        private void label11_Click(object sender, EventArgs e)
        {

        }

        private void label16_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True when the code equals any of the six movement or click settings. The on/off key is
        /// not included, because IRCallback2 handles it earlier. An unassigned setting holds 0, so
        /// a code of 0 would match it.
        /// </summary>
        private bool IstMaussteuerungstaste(int Tastencode)
        {
            if (Tastencode == ttEinstellungen.iTasteMausHoch)
            {
                return true;
            }
            if (Tastencode == ttEinstellungen.iTasteMausRunter)
            {
                return true;
            }
            if (Tastencode == ttEinstellungen.iTasteMausLinks)
            {
                return true;
            }
            if (Tastencode == ttEinstellungen.iTasteMausRechts)
            {
                return true;
            }
            if (Tastencode == ttEinstellungen.iTasteMausLinksKlick)
            {
                return true;
            }
            if (Tastencode == ttEinstellungen.iTasteMausRechtsKlick)
            {
                return true;
            }
            return false;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            
        }


    }
}
