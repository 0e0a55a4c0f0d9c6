/*
 * Runs the main MDI window of a camera measuring program. It finds a video input device through
 * DirectShowLib, opens a live camera window, grabs frames into bitmaps, and opens picture, video,
 * calibration, contrast and library windows. Startup runs on timers: Form1_Load reads Settings.ini
 * and builds the toolbars, startupTimer polls DetectDeviceFrameRate until a matching device
 * appears, then it shows the tool panels and the camera window, whose deviceTimer keeps calling
 * CreateCaptureDevice until frames arrive. Toolbar and menu clicks go to capture, freeze, record,
 * save and export methods; the exports read the measurement text and rendered image held by
 * DrawingSettings and DocumentCache. One unmanaged buffer, frameBuffer, is shared by every frame
 * grab and freed before each new copy, and the colors, pen widths and dash styles picked in the
 * bottom panel are written straight into the static DrawingSettings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using Obvaza.Properties;
using System.Reflection;
using DirectShowLib;
using Word=Microsoft.Office.Interop.Word;
using Outlook=Microsoft.Office.Interop.Outlook;

namespace Obvaza
{
    /// <summary>
    /// Most state is kept in instance fields. Several flags and windows are static so that other
    /// windows can reach them without a reference to this form.
    /// </summary>
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem AboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ArrangeIconsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem Big5ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CalibrateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CascadeToolStripMenuItem;
        private System.Windows.Forms.PictureBox colorBack;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.PictureBox colorFront;
        private System.Windows.Forms.ToolStripMenuItem ColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ENToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem GBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem EUC_KRToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.Button MeasureResult;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem OpenPicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OperateToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem OutputExcelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OutputWordToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox penw1;
        private System.Windows.Forms.PictureBox penw2;
        private System.Windows.Forms.PictureBox penw3;
        private System.Windows.Forms.PictureBox penw4;
        private System.Windows.Forms.Button PictureLib;
        private System.Windows.Forms.PictureBox ps01;
        private System.Windows.Forms.PictureBox ps02;
        private System.Windows.Forms.PictureBox ps03;
        private System.Windows.Forms.PictureBox ps04;
        private System.Windows.Forms.ToolStripMenuItem RulerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveOtherToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TileHorizontalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem TileVerticalToolStripMenuItem;
        private System.Windows.Forms.Timer deviceTimer;
        private System.Windows.Forms.Timer idleTimer;
        private System.Windows.Forms.Timer calibrationFeedTimer;
        private System.Windows.Forms.Timer calibrationWatchTimer;
        private System.Windows.Forms.Timer startupTimer;
        private System.Windows.Forms.Timer contrastFeedTimer;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button VideoLib;
        private System.Windows.Forms.ToolStripMenuItem WinowToolStripMenuItem;

        /// <summary>
        /// The live camera child window. It is null until CreateCameraWindow runs, and null again
        /// after StopAllDevices or ReleaseDevices dispose it. CreateCaptureDevice and
        /// CreateVideoRecorder both render into its panel1, so it must exist before either of them
        /// is called.
        /// </summary>
        public Camera CameraWindow;
        /// <summary>
        /// Set by OpenAutoCalibration and also published to DrawingSettings. While it is non-null,
        /// ShowAutoCalibration only raises this window instead of opening a second one.
        /// </summary>
        public Camera_AutoCalibrate AutoCalibrateWindow;
        /// <summary>
        /// A static flag other windows can raise. calibrationFeedTimer stops on its next tick once
        /// the flag is true, and OpenAutoCalibration clears it before starting the timer again.
        /// </summary>
        public static bool CalibrationStopped = false;
        /// <summary>
        /// The last frame grabbed by CaptureFrameToBitmap. It keeps the previous frame, or null,
        /// when no new frame was available, and FeedAutoCalibration hands out clones of it.
        /// </summary>
        private Bitmap capturedFrame;
        /// <summary>
        /// Guards CreateCaptureDevice against re-entry while a device is being built.
        /// </summary>
        private bool isCreatingDevice;
        /// <summary>
        /// When true, contrastFeedTimer_Tick replaces ImageContrast.sourceCapture with a fresh
        /// bitmap every 300 ms. It is public and static so other windows can switch the feed on and
        /// off.
        /// </summary>
        public static bool ContrastFeedEnabled = false;
        /// <summary>
        /// Each entry is a string[] of {tool name, localized text}. BuildToolBars refills the list,
        /// and AddToolButtons turns each entry into a toolStrip1 button in list order.
        /// </summary>
        private ArrayList mainToolItems = new ArrayList();
        /// <summary>
        /// The same {name, text} pairs for the measuring tools; they become the toolStrip2 buttons.
        /// </summary>
        private ArrayList measureToolItems = new ArrayList();
        /// <summary>
        /// When true, the tools listed in disabledTools are greyed and get no mouse handlers, and
        /// Form1_Shown disables the Save As and export menu items. Its initial value is false.
        /// </summary>
        private bool limitedEdition = false;
        /// <summary>
        /// The live capture device, or null while none is built. Several methods dispose it and set
        /// it to null. After that, deviceTimer or ToggleVideoRecording builds it again.
        /// </summary>
        private CaptureDevice captureDevice;
        /// <summary>
        /// Built by CreateVideoRecorder only while recording is requested. ToggleVideoRecording and
        /// StopAllDevices dispose it and set it back to null.
        /// </summary>
        private VideoRecorder videoRecorder;
        /// <summary>
        /// A status child window shown from Form1_Shown until startupTimer finds a device. Its
        /// textBox1 receives the prompt to connect a device.
        /// </summary>
        private FormAlert alertForm;
        /// <summary>
        /// Created once in Form1_Load and reused by every OpenCaptureDialog call, so its state
        /// carries over from one opening to the next.
        /// </summary>
        private PubCapture captureSettingsDialog;
        /// <summary>
        /// DetectDeviceFrameRate sets this to 20, 30 or 40 for a matched device and to 60
        /// otherwise. The starting value 999 is above the threshold of 55 in startupTimer_Tick, so
        /// startup waits for at least one scan. CreateCameraWindow shows its window only when the
        /// value is below 54.
        /// </summary>
        private double deviceFrameRate = 999.0;
        /// <summary>
        /// The single contrast window shared through this static field. ShowContrastWindow creates
        /// it on first use.
        /// </summary>
        public static ImageContrast ContrastWindow = null;
        /// <summary>
        /// Uses section "program". Key "language" holds sc, en, tc or EUC_KR, and key "size_type"
        /// holds 1 to 5; other values are ignored on load.
        /// </summary>
        private IniFile settingsIni = new IniFile("Settings.ini");
        /// <summary>
        /// 1 targets the front swatch and 2 the back swatch. Whichever swatch was pressed last sets
        /// it, and panel3_MouseDown reads it to decide which color a palette click changes.
        /// </summary>
        private int activeColorSlot = 1;
        /// <summary>
        /// Shared counter: both startupTimer_Tick and deviceTimer_Tick increment it. Only
        /// startupTimer_Tick compares it, against 2 and 3.
        /// </summary>
        private int tickCount = 0;
        private int idleTicks = 0;
        /// <summary>
        /// Unmanaged frame memory returned by captureDevice.CopyFrame and released with
        /// Marshal.FreeCoTaskMem. Only the latest block is kept, because every grab frees the
        /// previous one first, so no pointer into it may be held across grabs.
        /// </summary>
        private IntPtr frameBuffer = IntPtr.Zero;
        /// <summary>
        /// Maps tool name to ToolStripButton for both strips. A rebuild overwrites entries with new
        /// buttons, and the non-generic SortedList indexer returns null for a name it does not
        /// hold.
        /// </summary>
        private SortedList toolButtons = new SortedList();
        /// <summary>
        /// Maps tool name to its 32×32 normal icon, filled by LoadToolIcons and read when buttons
        /// are built or updated.
        /// </summary>
        private SortedList toolImages = new SortedList();
        /// <summary>
        /// Maps tool name to its hot-sheet icon, filled under the same names as toolImages and read
        /// by SetToolHotImage.
        /// </summary>
        private SortedList toolHotImages = new SortedList();
        /// <summary>
        /// Pipe-separated tool names fenced by "-" at both ends. Because of the fence, every name,
        /// the first and last included, can be found as "|name|" at an index above zero.
        /// </summary>
        private string disabledTools = "";
        /// <summary>
        /// A relative default. PrepareFolders replaces this and videoFolder with paths under
        /// Application.StartupPath.
        /// </summary>
        private string pictureFolder = "CapPicture";
        private string videoFolder = "CapVideo";
        /// <summary>
        /// Built once, at construction, from the PubCapture size at that moment; later size changes
        /// do not update it.
        /// </summary>
        private string videoSizeText = "视频输入大小：" + PubCapture.ResultWidth + "×" + PubCapture.ResultHeight;
        /// <summary>
        /// Static, and hides the inherited Control.ProductName. DetectDeviceFrameRate reads it
        /// while matching device paths.
        /// </summary>
        public new static string ProductName;
        /// <summary>
        /// Written as the page header text by ExportWordDocument.
        /// </summary>
        public static string AppTitle = "CALDEDOR";

        /// <summary>
        /// Only builds the controls. Settings, language, toolbars and folders are not ready until
        /// Form1_Load runs.
        /// </summary>
        public Form1()
        {
            this.InitializeComponent();
            Form1.ProductName = "Digital Microscope";
            if (Form1.ProductName == "SydeLia Microscope")
            {
                this.Icon = Resources.icon_e;
                this.Text = Form1.ProductName;
                Form1.AppTitle = Form1.ProductName;
            }
        }

        /// <summary>
        /// Builds the fixed layout and wires every control event to a handler in this class. It
        /// creates the menu strip, two empty tool strips that BuildToolBars fills later, the hidden
        /// side panel1, and the bottom panel3 with the two color swatches and the pen width and
        /// style boxes. It also creates the timers, with intervals of 500 ms for deviceTimer, 200
        /// ms for calibrationFeedTimer, 500 ms for calibrationWatchTimer, 800 ms for startupTimer
        /// and 300 ms for contrastFeedTimer; idleTimer keeps the default. No timer is started here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.panel1 = new System.Windows.Forms.Panel();
            this.VideoLib = new System.Windows.Forms.Button();
            this.PictureLib = new System.Windows.Forms.Button();
            this.MeasureResult = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenPicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveOtherToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputWordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OperateToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.CalibrateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RulerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Big5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ENToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EUC_KRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WinowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CascadeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ArrangeIconsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.TileVerticalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TileHorizontalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceTimer = new System.Windows.Forms.Timer(this.components);
            this.idleTimer = new System.Windows.Forms.Timer(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.ps04 = new System.Windows.Forms.PictureBox();
            this.ps03 = new System.Windows.Forms.PictureBox();
            this.ps02 = new System.Windows.Forms.PictureBox();
            this.ps01 = new System.Windows.Forms.PictureBox();
            this.penw4 = new System.Windows.Forms.PictureBox();
            this.penw3 = new System.Windows.Forms.PictureBox();
            this.penw2 = new System.Windows.Forms.PictureBox();
            this.penw1 = new System.Windows.Forms.PictureBox();
            this.colorFront = new System.Windows.Forms.PictureBox();
            this.colorBack = new System.Windows.Forms.PictureBox();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.calibrationFeedTimer = new System.Windows.Forms.Timer(this.components);
            this.calibrationWatchTimer = new System.Windows.Forms.Timer(this.components);
            this.startupTimer = new System.Windows.Forms.Timer(this.components);
            this.contrastFeedTimer = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ps04)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps03)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps02)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps01)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorFront)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorBack)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.VideoLib);
            this.panel1.Controls.Add(this.PictureLib);
            this.panel1.Controls.Add(this.MeasureResult);
            this.panel1.Location = new System.Drawing.Point(1254, 2);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(54, 956);
            this.panel1.TabIndex = 12;
            this.panel1.Visible = false;
            // 
            // VideoLib
            // 
            this.VideoLib.Location = new System.Drawing.Point(4, 285);
            this.VideoLib.Margin = new System.Windows.Forms.Padding(4);
            this.VideoLib.Name = "VideoLib";
            this.VideoLib.Size = new System.Drawing.Size(44, 116);
            this.VideoLib.TabIndex = 4;
            this.VideoLib.Text = "视频库";
            this.VideoLib.UseVisualStyleBackColor = true;
            this.VideoLib.Click += new System.EventHandler(this.VideoLib_Click);
            // 
            // PictureLib
            // 
            this.PictureLib.Location = new System.Drawing.Point(6, 160);
            this.PictureLib.Margin = new System.Windows.Forms.Padding(4);
            this.PictureLib.Name = "PictureLib";
            this.PictureLib.Size = new System.Drawing.Size(44, 116);
            this.PictureLib.TabIndex = 2;
            this.PictureLib.Text = "图像库";
            this.PictureLib.UseVisualStyleBackColor = true;
            this.PictureLib.Click += new System.EventHandler(this.PictureLib_Click);
            // 
            // MeasureResult
            // 
            this.MeasureResult.Location = new System.Drawing.Point(4, 410);
            this.MeasureResult.Margin = new System.Windows.Forms.Padding(4);
            this.MeasureResult.Name = "MeasureResult";
            this.MeasureResult.Size = new System.Drawing.Size(44, 116);
            this.MeasureResult.TabIndex = 3;
            this.MeasureResult.Text = "测量结果";
            this.MeasureResult.UseVisualStyleBackColor = true;
            this.MeasureResult.Click += new System.EventHandler(this.MeasureResult_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.toolStrip2);
            this.panel2.Controls.Add(this.toolStrip1);
            this.panel2.Controls.Add(this.menuStrip1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1308, 158);
            this.panel2.TabIndex = 13;
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip2.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip2.Location = new System.Drawing.Point(0, 59);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Padding = new System.Windows.Forms.Padding(2);
            this.toolStrip2.Size = new System.Drawing.Size(1308, 25);
            this.toolStrip2.TabIndex = 10;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Location = new System.Drawing.Point(0, 34);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(2);
            this.toolStrip1.Size = new System.Drawing.Size(1308, 25);
            this.toolStrip1.TabIndex = 9;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip1_ItemClicked);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileToolStripMenuItem,
            this.OperateToolStripMenuItem1,
            this.setToolStripMenuItem,
            this.WinowToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(9, 3, 0, 3);
            this.menuStrip1.Size = new System.Drawing.Size(1308, 34);
            this.menuStrip1.TabIndex = 8;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenPicToolStripMenuItem,
            this.SaveToolStripMenuItem,
            this.SaveOtherToolStripMenuItem,
            this.OutputWordToolStripMenuItem,
            this.OutputExcelToolStripMenuItem,
            this.ExitToolStripMenuItem});
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            this.FileToolStripMenuItem.Size = new System.Drawing.Size(58, 28);
            this.FileToolStripMenuItem.Text = "文件";
            // 
            // OpenPicToolStripMenuItem
            // 
            this.OpenPicToolStripMenuItem.Name = "OpenPicToolStripMenuItem";
            this.OpenPicToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.OpenPicToolStripMenuItem.Text = "打开图片";
            this.OpenPicToolStripMenuItem.Click += new System.EventHandler(this.OpenPicToolStripMenuItem_Click);
            // 
            // SaveToolStripMenuItem
            // 
            this.SaveToolStripMenuItem.Name = "SaveToolStripMenuItem";
            this.SaveToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.SaveToolStripMenuItem.Text = "保存";
            // 
            // SaveOtherToolStripMenuItem
            // 
            this.SaveOtherToolStripMenuItem.Name = "SaveOtherToolStripMenuItem";
            this.SaveOtherToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.SaveOtherToolStripMenuItem.Text = "另存为";
            this.SaveOtherToolStripMenuItem.Click += new System.EventHandler(this.SaveOtherToolStripMenuItem_Click);
            // 
            // OutputWordToolStripMenuItem
            // 
            this.OutputWordToolStripMenuItem.Name = "OutputWordToolStripMenuItem";
            this.OutputWordToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.OutputWordToolStripMenuItem.Text = "导出Word";
            this.OutputWordToolStripMenuItem.Click += new System.EventHandler(this.OutputWordToolStripMenuItem_Click);
            // 
            // OutputExcelToolStripMenuItem
            // 
            this.OutputExcelToolStripMenuItem.Name = "OutputExcelToolStripMenuItem";
            this.OutputExcelToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.OutputExcelToolStripMenuItem.Text = "导出Excel";
            this.OutputExcelToolStripMenuItem.Click += new System.EventHandler(this.OutputExcelToolStripMenuItem_Click);
            // 
            // ExitToolStripMenuItem
            // 
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            this.ExitToolStripMenuItem.Size = new System.Drawing.Size(164, 28);
            this.ExitToolStripMenuItem.Text = "退出";
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // OperateToolStripMenuItem1
            // 
            this.OperateToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CalibrateToolStripMenuItem,
            this.RulerToolStripMenuItem,
            this.ColorToolStripMenuItem});
            this.OperateToolStripMenuItem1.Name = "OperateToolStripMenuItem1";
            this.OperateToolStripMenuItem1.Size = new System.Drawing.Size(58, 28);
            this.OperateToolStripMenuItem1.Text = "操作";
            // 
            // CalibrateToolStripMenuItem
            // 
            this.CalibrateToolStripMenuItem.Name = "CalibrateToolStripMenuItem";
            this.CalibrateToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.CalibrateToolStripMenuItem.Text = "标定";
            this.CalibrateToolStripMenuItem.Click += new System.EventHandler(this.CalibrateToolStripMenuItem_Click);
            // 
            // RulerToolStripMenuItem
            // 
            this.RulerToolStripMenuItem.Name = "RulerToolStripMenuItem";
            this.RulerToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.RulerToolStripMenuItem.Text = "标尺";
            this.RulerToolStripMenuItem.Click += new System.EventHandler(this.RulerToolStripMenuItem_Click);
            // 
            // ColorToolStripMenuItem
            // 
            this.ColorToolStripMenuItem.Name = "ColorToolStripMenuItem";
            this.ColorToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.ColorToolStripMenuItem.Text = "颜色设置";
            this.ColorToolStripMenuItem.Click += new System.EventHandler(this.ColorToolStripMenuItem_Click);
            // 
            // setToolStripMenuItem
            // 
            this.setToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.languageToolStripMenuItem});
            this.setToolStripMenuItem.Name = "setToolStripMenuItem";
            this.setToolStripMenuItem.Size = new System.Drawing.Size(58, 28);
            this.setToolStripMenuItem.Text = "设置";
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EUC_KRToolStripMenuItem,
            this.ENToolStripMenuItem,
            this.GBToolStripMenuItem,
            this.Big5ToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Size = new System.Drawing.Size(165, 28);
            this.languageToolStripMenuItem.Text = "Language";
            // 
            // GBToolStripMenuItem
            // 
            this.GBToolStripMenuItem.Name = "GBToolStripMenuItem";
            this.GBToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.GBToolStripMenuItem.Text = "简体中文";
            this.GBToolStripMenuItem.Click += new System.EventHandler(this.GBToolStripMenuItem_Click);
            // 
            // Big5ToolStripMenuItem
            // 
            this.Big5ToolStripMenuItem.Name = "Big5ToolStripMenuItem";
            this.Big5ToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.Big5ToolStripMenuItem.Text = "繁體中文";
            this.Big5ToolStripMenuItem.Click += new System.EventHandler(this.Big5ToolStripMenuItem_Click);
            // 
            // ENToolStripMenuItem
            // 
            this.ENToolStripMenuItem.Name = "ENToolStripMenuItem";
            this.ENToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.ENToolStripMenuItem.Text = "English";
            this.ENToolStripMenuItem.Click += new System.EventHandler(this.ENToolStripMenuItem_Click);
            // 
            // EUC_KRToolStripMenuItem
            // 
            this.EUC_KRToolStripMenuItem.Name = "EUC_KRToolStripMenuItem";
            this.EUC_KRToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.EUC_KRToolStripMenuItem.Text = "한국어";
            this.EUC_KRToolStripMenuItem.Click += new System.EventHandler(this.EUC_KRToolStripMenuItem_Click);
            // 
            // WinowToolStripMenuItem
            // 
            this.WinowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CascadeToolStripMenuItem,
            this.ArrangeIconsToolStripMenuItem1,
            this.TileVerticalToolStripMenuItem,
            this.TileHorizontalToolStripMenuItem});
            this.WinowToolStripMenuItem.Name = "WinowToolStripMenuItem";
            this.WinowToolStripMenuItem.Size = new System.Drawing.Size(58, 28);
            this.WinowToolStripMenuItem.Text = "窗口";
            // 
            // CascadeToolStripMenuItem
            // 
            this.CascadeToolStripMenuItem.Name = "CascadeToolStripMenuItem";
            this.CascadeToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.CascadeToolStripMenuItem.Text = "层叠";
            this.CascadeToolStripMenuItem.Click += new System.EventHandler(this.CascadeToolStripMenuItem_Click);
            // 
            // ArrangeIconsToolStripMenuItem1
            // 
            this.ArrangeIconsToolStripMenuItem1.Name = "ArrangeIconsToolStripMenuItem1";
            this.ArrangeIconsToolStripMenuItem1.Size = new System.Drawing.Size(152, 28);
            this.ArrangeIconsToolStripMenuItem1.Text = "排列";
            this.ArrangeIconsToolStripMenuItem1.Click += new System.EventHandler(this.ArrangeIconsToolStripMenuItem1_Click);
            // 
            // TileVerticalToolStripMenuItem
            // 
            this.TileVerticalToolStripMenuItem.Name = "TileVerticalToolStripMenuItem";
            this.TileVerticalToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.TileVerticalToolStripMenuItem.Text = "垂直平铺";
            this.TileVerticalToolStripMenuItem.Click += new System.EventHandler(this.TileVerticalToolStripMenuItem_Click);
            // 
            // TileHorizontalToolStripMenuItem
            // 
            this.TileHorizontalToolStripMenuItem.Name = "TileHorizontalToolStripMenuItem";
            this.TileHorizontalToolStripMenuItem.Size = new System.Drawing.Size(152, 28);
            this.TileHorizontalToolStripMenuItem.Text = "水平平铺";
            this.TileHorizontalToolStripMenuItem.Click += new System.EventHandler(this.TileHorizontalToolStripMenuItem_Click);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AboutToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.Size = new System.Drawing.Size(58, 28);
            this.HelpToolStripMenuItem.Text = "帮助";
            // 
            // AboutToolStripMenuItem
            // 
            this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
            this.AboutToolStripMenuItem.Size = new System.Drawing.Size(330, 28);
            this.AboutToolStripMenuItem.Text = "关于SydeLia MicroScope";
            this.AboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // deviceTimer
            // 
            this.deviceTimer.Interval = 500;
            this.deviceTimer.Tick += new System.EventHandler(this.deviceTimer_Tick);
            // 
            // idleTimer
            // 
            this.idleTimer.Tick += new System.EventHandler(this.idleTimer_Tick);
            // 
            // panel3
            // 
            this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
            this.panel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel3.Controls.Add(this.ps04);
            this.panel3.Controls.Add(this.ps03);
            this.panel3.Controls.Add(this.ps02);
            this.panel3.Controls.Add(this.ps01);
            this.panel3.Controls.Add(this.penw4);
            this.panel3.Controls.Add(this.penw3);
            this.panel3.Controls.Add(this.penw2);
            this.panel3.Controls.Add(this.penw1);
            this.panel3.Controls.Add(this.colorFront);
            this.panel3.Controls.Add(this.colorBack);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 807);
            this.panel3.Margin = new System.Windows.Forms.Padding(4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1308, 78);
            this.panel3.TabIndex = 14;
            this.panel3.Click += new System.EventHandler(this.panel3_Click);
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            this.panel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel3_MouseDown);
            // 
            // ps04
            // 
            this.ps04.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ps04.BackgroundImage")));
            this.ps04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps04.Location = new System.Drawing.Point(723, 52);
            this.ps04.Margin = new System.Windows.Forms.Padding(4);
            this.ps04.Name = "ps04";
            this.ps04.Size = new System.Drawing.Size(62, 17);
            this.ps04.TabIndex = 7;
            this.ps04.TabStop = false;
            this.ps04.Click += new System.EventHandler(this.ps04_Click);
            // 
            // ps03
            // 
            this.ps03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps03.Location = new System.Drawing.Point(723, 52);
            this.ps03.Margin = new System.Windows.Forms.Padding(4);
            this.ps03.Name = "ps03";
            this.ps03.Size = new System.Drawing.Size(62, 17);
            this.ps03.TabIndex = 7;
            this.ps03.TabStop = false;
            this.ps03.Click += new System.EventHandler(this.ps03_Click);
            // 
            // ps02
            // 
            this.ps02.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ps02.BackgroundImage")));
            this.ps02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps02.Location = new System.Drawing.Point(723, 30);
            this.ps02.Margin = new System.Windows.Forms.Padding(4);
            this.ps02.Name = "ps02";
            this.ps02.Size = new System.Drawing.Size(62, 17);
            this.ps02.TabIndex = 6;
            this.ps02.TabStop = false;
            this.ps02.Click += new System.EventHandler(this.ps02_Click);
            // 
            // ps01
            // 
            this.ps01.BackColor = System.Drawing.Color.Brown;
            this.ps01.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ps01.BackgroundImage")));
            this.ps01.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ps01.Location = new System.Drawing.Point(723, 8);
            this.ps01.Margin = new System.Windows.Forms.Padding(4);
            this.ps01.Name = "ps01";
            this.ps01.Size = new System.Drawing.Size(61, 16);
            this.ps01.TabIndex = 5;
            this.ps01.TabStop = false;
            this.ps01.Click += new System.EventHandler(this.ps01_Click);
            // 
            // penw4
            // 
            this.penw4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("penw4.BackgroundImage")));
            this.penw4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw4.Location = new System.Drawing.Point(639, 52);
            this.penw4.Margin = new System.Windows.Forms.Padding(4);
            this.penw4.Name = "penw4";
            this.penw4.Size = new System.Drawing.Size(62, 17);
            this.penw4.TabIndex = 5;
            this.penw4.TabStop = false;
            this.penw4.Click += new System.EventHandler(this.penw4_Click);
            // 
            // penw3
            // 
            this.penw3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw3.Location = new System.Drawing.Point(639, 52);
            this.penw3.Margin = new System.Windows.Forms.Padding(4);
            this.penw3.Name = "penw3";
            this.penw3.Size = new System.Drawing.Size(62, 17);
            this.penw3.TabIndex = 4;
            this.penw3.TabStop = false;
            this.penw3.Click += new System.EventHandler(this.penw3_Click);
            // 
            // penw2
            // 
            this.penw2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("penw2.BackgroundImage")));
            this.penw2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.penw2.Location = new System.Drawing.Point(639, 30);
            this.penw2.Margin = new System.Windows.Forms.Padding(4);
            this.penw2.Name = "penw2";
            this.penw2.Size = new System.Drawing.Size(61, 16);
            this.penw2.TabIndex = 3;
            this.penw2.TabStop = false;
            this.penw2.Click += new System.EventHandler(this.penw2_Click);
            // 
            // penw1
            // 
            this.penw1.BackColor = System.Drawing.Color.Brown;
            this.penw1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("penw1.BackgroundImage")));
            this.penw1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw1.Location = new System.Drawing.Point(639, 8);
            this.penw1.Margin = new System.Windows.Forms.Padding(4);
            this.penw1.Name = "penw1";
            this.penw1.Size = new System.Drawing.Size(62, 17);
            this.penw1.TabIndex = 2;
            this.penw1.TabStop = false;
            this.penw1.Click += new System.EventHandler(this.penw1_Click);
            // 
            // colorFront
            // 
            this.colorFront.BackColor = System.Drawing.Color.Red;
            this.colorFront.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.colorFront.Location = new System.Drawing.Point(12, 14);
            this.colorFront.Margin = new System.Windows.Forms.Padding(4);
            this.colorFront.Name = "colorFront";
            this.colorFront.Size = new System.Drawing.Size(32, 32);
            this.colorFront.TabIndex = 1;
            this.colorFront.TabStop = false;
            this.colorFront.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorFront_MouseDown);
            // 
            // colorBack
            // 
            this.colorBack.BackColor = System.Drawing.Color.Red;
            this.colorBack.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("colorBack.BackgroundImage")));
            this.colorBack.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.colorBack.Location = new System.Drawing.Point(30, 32);
            this.colorBack.Margin = new System.Windows.Forms.Padding(4);
            this.colorBack.Name = "colorBack";
            this.colorBack.Size = new System.Drawing.Size(32, 32);
            this.colorBack.TabIndex = 0;
            this.colorBack.TabStop = false;
            this.colorBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorBack_MouseDown);
            // 
            // calibrationFeedTimer
            // 
            this.calibrationFeedTimer.Interval = 200;
            this.calibrationFeedTimer.Tick += new System.EventHandler(this.calibrationFeedTimer_Tick);
            // 
            // calibrationWatchTimer
            // 
            this.calibrationWatchTimer.Interval = 500;
            this.calibrationWatchTimer.Tick += new System.EventHandler(this.calibrationWatchTimer_Tick);
            // 
            // startupTimer
            // 
            this.startupTimer.Interval = 800;
            this.startupTimer.Tick += new System.EventHandler(this.startupTimer_Tick);
            // 
            // contrastFeedTimer
            // 
            this.contrastFeedTimer.Interval = 300;
            this.contrastFeedTimer.Tick += new System.EventHandler(this.contrastFeedTimer_Tick);
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1368, 990);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CALDEDOR";
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.Deactivate += new System.EventHandler(this.Form1_Deactivate);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.LocationChanged += new System.EventHandler(this.Form1_LocationChanged);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ps04)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps03)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps02)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ps01)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.penw1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorFront)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorBack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Shows the About dialog modally, so the call blocks until the dialog closes.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new SydeLia.About().ShowDialog();
        }

        /// <summary>
        /// The window menu items hand the matching MdiLayout value to LayoutMdi, which arranges
        /// this form's MDI children.
        /// </summary>
        private void ArrangeIconsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(System.Windows.Forms.MdiLayout.ArrangeIcons);
        }

        /// <summary>
        /// Each language item skips all work when its language is already active. Otherwise it
        /// relabels every window through ApplyLanguage and saves the code to Settings.ini, where
        /// Form1_Load reads it back. The English, Korean and simplified Chinese items follow the
        /// same pattern.
        /// </summary>
        private void Big5ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Localizer.Language != "tc")
            {
                Localizer.Language = "tc";
                this.ApplyLanguage();
                // Saved only after ApplyLanguage returns, so an exception while relabeling leaves
                // the stored language unchanged.
                this.settingsIni.WriteValue("program", "language", "tc");
            }
        }

        /// <summary>
        /// Opens calibration by selecting a tab in the library window, not by opening a dialog.
        /// </summary>
        private void CalibrateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ShowCalibrationTab();
        }

        private void CascadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(System.Windows.Forms.MdiLayout.Cascade);
        }

        /// <summary>
        /// Any mouse button makes the back swatch the palette target and raises it above the
        /// overlapping front swatch. Only the left button opens the color dialog, and Cancel leaves
        /// every color unchanged.
        /// </summary>
        private void colorBack_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorBack.BringToFront();
            this.activeColorSlot = 2;
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK))
            {
                this.colorBack.BackColor = this.colorDialog.Color;
                // Both the stored color and the existing pen are updated, so the pen matches the
                // swatch without being rebuilt.
                DrawingSettings.BackColor = this.colorBack.BackColor;
                DrawingSettings.BackPen.Color = this.colorBack.BackColor;
            }
        }

        /// <summary>
        /// Front-swatch version of colorBack_MouseDown: any button selects slot 1, and the left
        /// button opens the color dialog.
        /// </summary>
        private void colorFront_MouseDown(object sender, MouseEventArgs e)
        {
            this.colorFront.BringToFront();
            this.activeColorSlot = 1;
            if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (this.colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK))
            {
                this.colorFront.BackColor = this.colorDialog.Color;
                DrawingSettings.FrontColor = this.colorFront.BackColor;
                // The brush is replaced with a new SolidBrush, while the existing pen is recolored
                // in place.
                DrawingSettings.FrontBrush = new SolidBrush(DrawingSettings.FrontColor);
                DrawingSettings.FrontPen.Color = this.colorFront.BackColor;
            }
        }

        /// <summary>
        /// Has the same effect as the Color tool button: the panel and the button highlight flip
        /// together.
        /// </summary>
        private void ColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ToggleColorPanel();
        }

        private void ENToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Localizer.Language != "en")
            {
                Localizer.Language = "en";
                this.ApplyLanguage();
                this.settingsIni.WriteValue("program", "language", "en");
            }
        }

        private void EUC_KRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Localizer.Language != "EUC_KR")
            {
                Localizer.Language = "EUC_KR";
                this.ApplyLanguage();
                this.settingsIni.WriteValue("program", "language", "EUC_KR");
            }
        }

        /// <summary>
        /// Closes this form; as the MDI parent, its child windows close with it.
        /// </summary>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Marks this form as active under its Name in FormLayoutRegistry. Form1_Deactivate writes
        /// 0 under the same key.
        /// </summary>
        private void Form1_Activated(object sender, EventArgs e)
        {
            FormLayoutRegistry.ActiveByForm[this.Name] = 1;
            FormLayoutRegistry.SuppressActivationOrder = true;
            FormLayoutRegistry.SuppressActivationOrder = false;
        }

        private void Form1_Deactivate(object sender, EventArgs e)
        {
            FormLayoutRegistry.ActiveByForm[this.Name] = 0;
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Order matters. Language and size are read from Settings.ini before the toolbars are
        /// built, so the buttons get the right texts. DrawingSettings.MainForm must point here
        /// before any drawing code runs.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The device poll starts first. Its first tick cannot run until this handler returns,
            // because a Windows Forms timer fires on this same UI thread.
            this.startupTimer.Start();
            // Set at run time, before any child window gets this form as MdiParent. Assigning
            // MdiParent to a form that is not an MDI container throws.
            base.IsMdiContainer = true;
            this.AllowDrop = true;
            Localizer.RegisterToolTexts();
            // Only the four known codes are accepted. Any other stored value keeps Localizer's
            // current language.
            string value = this.settingsIni.ReadValue("program", "language", Localizer.Language);
            if ((value == "sc") || (value == "en") || (value == "tc") || (value == "EUC_KR"))
            {
                Localizer.Language = value;
            }
            // size_type defaults to 2. A value outside 1–5 keeps PubCapture.SelectedSize as it was
            // and skips resizing. For example, 3 moves the window 50 px up and left and sizes it
            // 980×720; 1 or 2 give 880×620; 4 or 5 only set the Normal window state.
            value = this.settingsIni.ReadValue("program", "size_type", "2");
            if ((((value == "1") || (value == "2")) || ((value == "3") || (value == "4"))) || (value == "5"))
            {
                PubCapture.SelectedSize = int.Parse(value);
                PubCapture.ApplyResolution();
                if (PubCapture.SelectedSize > 3)
                {
                    base.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }
                else if (PubCapture.SelectedSize == 3)
                {
                    base.Left -= 50;
                    base.Top -= 50;
                    base.Width = 980;
                    base.Height = 720;
                }
                else
                {
                    base.Width = 880;
                    base.Height = 620;
                }
            }
            DrawingSettings.MainForm = this;
            // The tool panels stay hidden until startupTimer finds a device and calls
            // ShowToolPanels.
            this.HideToolPanels();
            // Icons must be cut before BuildToolBars, because AddToolButtons assigns an image only
            // when toolImages already holds the name.
            this.LoadToolIcons();
            this.BuildToolBars();
            this.captureSettingsDialog = new PubCapture();
            this.captureSettingsDialog.Owner = this;
            // Besides creating the capture folders, this copies the two swatch colors into
            // DrawingSettings, so drawing starts with the colors the swatches show.
            this.PrepareFolders();
        }

        /// <summary>
        /// Moving or resizing the main form re-docks the library window along its right edge.
        /// </summary>
        private void Form1_LocationChanged(object sender, EventArgs e)
        {
            this.DockLibrariesWindow();
        }

        private void Form1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Runs after Load, once the form is visible.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            // Shown as an MDI child while the device is still being searched for;
            // startupTimer_Tick hides and disposes it later.
            this.alertForm = new FormAlert();
            this.alertForm.MdiParent = this;
            this.alertForm.Show();
            // Menu texts are applied here, after Load has read the saved language.
            this.ApplyLanguageTexts();
            // Stores the bounds under this form's Name, "Form1", which is the key
            // PositionLibraries reads back.
            FormLayoutRegistry.LocationByForm[this.Name] = new Point(base.Left, base.Top);
            FormLayoutRegistry.SizeByForm[this.Name] = new Point(base.Width, base.Height);
            // Creates and registers the library window without showing it; ShowToolPanels shows it
            // later.
            this.InitLibraries();
            this.RefreshLibraries();
            // Turns the Color button green before ShowToolPanels makes panel3 visible, so the
            // highlight and the panel agree once the panels appear.
            this.ToggleToolHighlight("Color");
            if (this.limitedEdition)
            {
                SaveOtherToolStripMenuItem.Enabled = false;
                OutputWordToolStripMenuItem.Enabled = false;
                OutputExcelToolStripMenuItem.Enabled = false;
            }
        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            this.DockLibrariesWindow();
        }

        private void GBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Localizer.Language != "sc")
            {
                Localizer.Language = "sc";
                this.ApplyLanguage();
                this.settingsIni.WriteValue("program", "language", "sc");
            }
        }

        private void MeasureResult_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Walks ZOrderByForm from its highest stored value downward, one distinct value per pass,
        /// and hands each form name holding that value to ActivateFormByName, so the lowest value
        /// comes last. Example: A=3, C=2, B=1 activates A, then C, then B. Values of 99999 or more
        /// are never picked.
        /// </summary>
        private void RestoreFormOrder()
        {
            int upperBound = 99999;
            for (int i = 0; i < FormLayoutRegistry.ZOrderByForm.Count; i++)
            {
                int highest = 0;
                for (int j = 0; j < FormLayoutRegistry.ZOrderByForm.Count; j++)
                {
                    int order = (int)FormLayoutRegistry.ZOrderByForm.GetByIndex(j);
                    // Because highest starts at 0 and the test is >=, a pass that finds no value
                    // below upperBound keeps 0 and then activates the forms stored with 0.
                    if ((order >= highest) && (order < upperBound))
                    {
                        highest = order;
                    }
                }
                upperBound = highest;
                for (int k = 0; k < FormLayoutRegistry.ZOrderByForm.Count; k++)
                {
                    if (upperBound == ((int)FormLayoutRegistry.ZOrderByForm.GetByIndex(k)))
                    {
                        this.ActivateFormByName((string)FormLayoutRegistry.ZOrderByForm.GetKey(k));
                    }
                }
            }
        }

        private void ActivateFormByName(string formName)
        {
            if (OpenFormsChecker.LibrariesInstance != null)
            {
                bool isLibraries = formName == OpenFormsChecker.LibrariesInstance.Name;
            }
        }

        /// <summary>
        /// Makes sure the camera window exists first, since the calibration frames come from the
        /// capture device that the camera window's deviceTimer builds. An open calibration window
        /// is only raised.
        /// </summary>
        public void ShowAutoCalibration()
        {
            if (this.CameraWindow == null)
            {
                this.ShowCameraPanel();
            }
            if (this.AutoCalibrateWindow != null)
            {
                this.AutoCalibrateWindow.BringToFront();
            }
            else
            {
                this.OpenAutoCalibration();
            }
        }

        /// <summary>
        /// Clears the stop flag before starting the 200 ms feed timer; otherwise the first tick
        /// would stop the timer at once. One frame is fed immediately instead of waiting for that
        /// first tick.
        /// </summary>
        private void OpenAutoCalibration()
        {
            CalibrationStopped = false;
            this.AutoCalibrateWindow = new Camera_AutoCalibrate();
            this.AutoCalibrateWindow.panel1.Top = 0;
            this.AutoCalibrateWindow.panel1.Left = 0;
            // The preview panel takes the PubCapture result size, the same size CreateCameraWindow
            // gives the live panel.
            this.AutoCalibrateWindow.panel1.Width = PubCapture.ResultWidth;
            this.AutoCalibrateWindow.panel1.Height = PubCapture.ResultHeight;
            this.AutoCalibrateWindow.MdiParent = this;
            this.AutoCalibrateWindow.Show();
            this.AutoCalibrateWindow.WindowState = System.Windows.Forms.FormWindowState.Normal;
            // Published so that other classes can reach the calibration window through
            // DrawingSettings.
            DrawingSettings.AutoCalibrateWindow = this.AutoCalibrateWindow;
            this.calibrationFeedTimer.Start();
            this.FeedAutoCalibration();
        }

        /// <summary>
        /// Sends a clone, so the calibration window owns its bitmap while capturedFrame is replaced
        /// on later grabs. Before the first frame arrives, nothing is sent.
        /// </summary>
        private void FeedAutoCalibration()
        {
            this.CaptureFrameToBitmap();
            if (this.capturedFrame != null)
            {
                this.AutoCalibrateWindow.ShowFrame((Bitmap)this.capturedFrame.Clone());
            }
        }

        /// <summary>
        /// Fetches the newest frame into frameBuffer and copies it into capturedFrame. It does nothing
        /// while there is no capture device or HasFrames is false, and capturedFrame then keeps its
        /// previous value.
        /// </summary>
        public void CaptureFrameToBitmap()
        {
            if ((this.captureDevice != null) && this.captureDevice.HasFrames)
            {
                // Only one unmanaged frame buffer is kept. The previous one is released before
                // CopyFrame hands back a new block, and the field is zeroed so a failure in
                // CopyFrame does not leave a freed pointer behind.
                if (this.frameBuffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(this.frameBuffer);
                    this.frameBuffer = IntPtr.Zero;
                }
                this.frameBuffer = this.captureDevice.CopyFrame();
                this.capturedFrame = this.FrameBitmap();
                // Rotate180FlipX has the same result as a vertical flip: it reverses the row order
                // copied from the buffer. Every grab path in this class applies the same flip.
                this.capturedFrame.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
        }

        /// <summary>
        /// Copies the frame in frameBuffer, Stride bytes a row, into a bitmap of its own. GDI+ on
        /// Mono cannot read 24-bit pixels in place, so they are copied rather than wrapped.
        /// </summary>
        private Bitmap FrameBitmap()
        {
            // The size comes from the device, not from PubCapture, so the bitmap always matches
            // the layout of the buffer.
            Bitmap image = new Bitmap(this.captureDevice.FrameWidth, this.captureDevice.FrameHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // Holds one row of packed pixels, three bytes each, so a 320-wide frame needs 960
            // bytes.
            byte[] row = new byte[image.Width * 3];
            for (int y = 0; y < image.Height; y++)
            {
                // Source rows advance by the device's Stride and destination rows by the bitmap's
                // own Stride, which GDI+ pads to a multiple of four. Only row.Length bytes are
                // moved each time, so the padding is never treated as pixels. Example: width 322
                // gives 966 bytes per row and a bitmap stride of 968.
                Marshal.Copy(IntPtr.Add(this.frameBuffer, y * this.captureDevice.Stride), row, 0, row.Length);
                Marshal.Copy(row, 0, IntPtr.Add(data.Scan0, y * data.Stride), row.Length);
            }
            image.UnlockBits(data);
            return image;
        }

        /// <summary>
        /// SelectLocalized receives the English, simplified Chinese, traditional Chinese and Korean
        /// text in that order throughout this class. Swapping two arguments mislabels a language.
        /// </summary>
        private void ApplyLanguageTexts()
        {
            this.FileToolStripMenuItem.Text = Localizer.SelectLocalized("Files", "文件", "文件", "파일");
            this.OpenPicToolStripMenuItem.Text = Localizer.SelectLocalized("Open Image", "打开图片", "打開圖片", "그림 열기");
            this.SaveToolStripMenuItem.Text = Localizer.SelectLocalized("Save", "保存", "保存", "저장");
            this.SaveOtherToolStripMenuItem.Text = Localizer.SelectLocalized("Save As", "另存为", "另存為", "다른 이름으로 저장");
            this.OutputWordToolStripMenuItem.Text = Localizer.SelectLocalized("Export Word", "导出Word", "匯出Word", "Word 내보내기");
            this.OutputExcelToolStripMenuItem.Text = Localizer.SelectLocalized("Export Excel", "导出Excel", "匯出Excel", "Excel 내보내기");
            this.ExitToolStripMenuItem.Text = Localizer.SelectLocalized("Exit", "退出", "退出", "종료");
            this.OperateToolStripMenuItem1.Text = Localizer.SelectLocalized("Operation", "操作", "操作", "조작");
            this.CalibrateToolStripMenuItem.Text = Localizer.SelectLocalized("Calibration", "标定", "標定", "켈리브레이션");
            this.RulerToolStripMenuItem.Text = Localizer.SelectLocalized("Ruler", "标尺", "標尺", "측정자");
            this.ColorToolStripMenuItem.Text = Localizer.SelectLocalized("Color Settings", "颜色设置", "顏色設定", "색상 설정");
            this.WinowToolStripMenuItem.Text = Localizer.SelectLocalized("Windows", "窗口", "窗口", "창");
            this.CascadeToolStripMenuItem.Text = Localizer.SelectLocalized("Cascade", "层叠", "層疊", "계단식 배열");
            this.ArrangeIconsToolStripMenuItem1.Text = Localizer.SelectLocalized("Arrange Icons", "排列", "排列", "정렬");
            this.TileVerticalToolStripMenuItem.Text = Localizer.SelectLocalized("Tile Vertical", "垂直平铺", "垂直平鋪", "세로 바둑판식 배열");
            this.TileHorizontalToolStripMenuItem.Text = Localizer.SelectLocalized("Tile Horizontal", "水平平铺", "水平平鋪", "수평 바둑판식 배열");
            this.setToolStripMenuItem.Text = Localizer.SelectLocalized("Settings", "设置", "設置", "설정");
            this.HelpToolStripMenuItem.Text = Localizer.SelectLocalized("Help", "帮助", "幫助", "도움말");
            this.AboutToolStripMenuItem.Text = Localizer.SelectLocalized("About", "关于", "關於", "정보");
            this.VideoLib.Text = Localizer.SelectLocalized("Video", "视频库", "視頻庫", "비디오 라이브러리");
            this.PictureLib.Text = Localizer.SelectLocalized("Image", "图像库", "圖像庫", "그림 갤러리");
            this.MeasureResult.Text = Localizer.SelectLocalized("Results", "测量结果", "測量結果", "측정 결과");
            this.toolTip.SetToolTip(this.colorFront, Localizer.SelectLocalized("Click to change front color", "点击更改主颜色", "點擊更改主顏色", "메인 색상변경"));
            this.toolTip.SetToolTip(this.colorBack, Localizer.SelectLocalized("Click to change back color", "点击更改副颜色", "點擊更改副顏色", "색상변경"));
            this.toolTip.SetToolTip(this.penw1, Localizer.SelectLocalized("Line weight", "线条粗细", "線條粗細", "선굵기"));
            this.toolTip.SetToolTip(this.penw2, Localizer.SelectLocalized("Line weight", "线条粗细", "線條粗細", "선굵기"));
            this.toolTip.SetToolTip(this.penw3, Localizer.SelectLocalized("Line weight", "线条粗细", "線條粗細", "선굵기"));
            this.toolTip.SetToolTip(this.ps01, Localizer.SelectLocalized("Line style", "线条样式", "線條樣式", "선 스타일"));
            this.toolTip.SetToolTip(this.ps02, Localizer.SelectLocalized("Line style", "线条样式", "線條樣式", "선 스타일"));
            this.toolTip.SetToolTip(this.ps03, Localizer.SelectLocalized("Line style", "线条样式", "線條樣式", "선 스타일"));
        }

        /// <summary>
        /// Creates the picture and video folders under the program directory if they do not exist
        /// yet. CaptureStillPicture checks its folder again before every save.
        /// </summary>
        private void PrepareFolders()
        {
            this.pictureFolder = Application.StartupPath + @"\CapPicture";
            this.videoFolder = Application.StartupPath + @"\CapVideo";
            if (!Directory.Exists(this.pictureFolder))
            {
                Directory.CreateDirectory(this.pictureFolder);
            }
            if (!Directory.Exists(this.videoFolder))
            {
                Directory.CreateDirectory(this.videoFolder);
            }
            DrawingSettings.FrontColor = this.colorFront.BackColor;
            DrawingSettings.BackColor = this.colorBack.BackColor;
        }

        /// <summary>
        /// Hides the menu and toolbar panel and the bottom palette panel; the side panel1 is
        /// already hidden by its initial settings.
        /// </summary>
        private void HideToolPanels()
        {
            this.panel2.Visible = false;
            this.panel3.Visible = false;
        }

        /// <summary>
        /// Needs OpenFormsChecker.LibrariesInstance to be set, which InitLibraries does from
        /// Form1_Shown. The library window is shown only here, then docked, and the contrast feed
        /// timer starts polling.
        /// </summary>
        private void ShowToolPanels()
        {
            this.panel2.Visible = true;
            this.panel3.Visible = true;
            OpenFormsChecker.LibrariesInstance.Show();
            this.DockLibrariesWindow();
            this.contrastFeedTimer.Start();
        }

        /// <summary>
        /// Drops the capture device and the camera window. ShowCameraPanel then builds a fresh
        /// window, whose deviceTimer recreates the device on its ticks.
        /// </summary>
        public void ReleaseDevices()
        {
            if (this.captureDevice != null)
            {
                this.captureDevice.Dispose();
                this.captureDevice = null;
            }
            if (this.CameraWindow != null)
            {
                this.CameraWindow.Dispose();
                this.CameraWindow = null;
            }
            this.ShowCameraPanel();
        }

        /// <summary>
        /// panel1 gets the PubCapture result size and becomes the video target for
        /// CreateCaptureDevice. The window is shown only when deviceFrameRate is below 54, which
        /// DetectDeviceFrameRate sets only for a matched device (20, 30 or 40). Starting
        /// deviceTimer begins the 500 ms retry loop that builds the capture device.
        /// </summary>
        private void CreateCameraWindow()
        {
            this.CameraWindow = new Camera();
            this.CameraWindow.panel1.Top = 0;
            this.CameraWindow.panel1.Left = 0;
            this.CameraWindow.panel1.Width = PubCapture.ResultWidth;
            this.CameraWindow.panel1.Height = PubCapture.ResultHeight;
            this.CameraWindow.MdiParent = this;
            if (this.deviceFrameRate < 54.0)
            {
                this.CameraWindow.Show();
            }
            this.CameraWindow.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.CameraWindow.Top = 0;
            this.CameraWindow.Left = 0;
            this.deviceTimer.Start();
        }

        /// <summary>
        /// Opens or re-activates the library window through ShowLibrariesWindow.
        /// </summary>
        private void InitLibraries()
        {
            this.ShowLibrariesWindow();
        }

        /// <summary>
        /// Other windows can call this to drop the device; a running deviceTimer builds it again on
        /// its next tick.
        /// </summary>
        public void DisposeCaptureDevice()
        {
            if (this.captureDevice != null)
            {
                this.captureDevice.Dispose();
                this.captureDevice = null;
            }
        }

        /// <summary>
        /// Builds the capture device for the selected size. The flag blocks re-entry while the
        /// device timer is already inside a creation. Any exception is swallowed, so the timer
        /// simply tries again on its next tick; a device already built is kept until its first
        /// frame arrives.
        /// </summary>
        private void CreateCaptureDevice()
        {
            if (!this.isCreatingDevice && (this.captureDevice == null))
            {
                this.isCreatingDevice = true;
                try
                {
                    // Sizes by SelectedSize: 1→320×240, 2→480×360, 3→640×480, 4→1280×960,
                    // 5→1600×1200, 6→3264×2448, all at 24 bits. Any other value builds nothing,
                    // and the OwnerHandle line then throws into the catch below.
                    switch (PubCapture.SelectedSize)
                    {
                        case 1:
                            this.captureDevice = new CaptureDevice(320, 240, 24, this.CameraWindow.panel1);
                            break;

                        case 2:
                            this.captureDevice = new CaptureDevice(480, 360, 24, this.CameraWindow.panel1);
                            break;

                        case 3:
                            this.captureDevice = new CaptureDevice(640, 480, 24, this.CameraWindow.panel1);
                            break;

                        case 4:
                            this.captureDevice = new CaptureDevice(1280, 960, 24, this.CameraWindow.panel1);
                            break;

                        case 5:
                            this.captureDevice = new CaptureDevice(1600, 1200, 24, this.CameraWindow.panel1);
                            break;

                        case 6:
                            this.captureDevice = new CaptureDevice(3264, 2448, 24, this.CameraWindow.panel1);
                            break;
                    }
                    if (!this.CameraWindow.Disposing)
                    {
                        this.captureDevice.OwnerHandle = this.CameraWindow.Handle;
                    }
                }
                catch (Exception)
                {
                }
                // Reset after the try, so a failed attempt does not block later ticks.
                this.isCreatingDevice = false;
            }
        }

        /// <summary>
        /// Each string[] gives the button Name, which is also the key into toolImages and
        /// toolButtons, and the Text that the button shows as its tooltip. Buttons are 36×36 and
        /// show only their image. In a limited edition the disabled tools are still added, but
        /// greyed and without mouse handlers, so neither ToolButton_MouseDown nor
        /// ToolButton_MouseUp sees them.
        /// </summary>
        private void AddToolButtons(ref ArrayList items, ref System.Windows.Forms.ToolStrip toolStrip)
        {
            foreach (string[] strArray in items)
            {
                ToolStripButton button = new ToolStripButton();
                button.DisplayStyle = ToolStripItemDisplayStyle.Image;
                button.Name = strArray[0];
                button.Margin = new System.Windows.Forms.Padding(1, 0, 2, 0);
                button.Size = new System.Drawing.Size(36, 36);
                button.Text = strArray[1];
                if (this.toolImages.Contains(strArray[0]))
                {
                    button.Image = (Image)this.toolImages[strArray[0]];
                    // IndexOf > 0 works for every name because of the "-" fence at index 0 of
                    // disabledTools.
                    if (this.limitedEdition && (this.disabledTools.IndexOf("|" + strArray[0] + "|") > 0))
                    {
                        button.Enabled = false;
                    }
                }
                if (!(this.limitedEdition && (this.disabledTools.IndexOf("|" + strArray[0] + "|") > 0)))
                {
                    button.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ToolButton_MouseUp);
                    button.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ToolButton_MouseDown);
                }
                // Buttons are appended one at a time, so the order of the item list is the
                // left-to-right order on the strip.
                toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { button });
                // Keyed by name; a later BuildToolBars overwrites the entry with the new button.
                this.toolButtons[strArray[0]] = button;
            }
        }

        /// <summary>
        /// Cuts the index-th 32×32 tile from a horizontal strip; index 3 copies source pixels x
        /// 96–127, y 0–31. The tile is returned as a separate thumbnail and the working bitmap is
        /// disposed. The sheet is only read, even though it is passed by ref.
        /// </summary>
        private Image CropToolIcon(ref Bitmap sheet, int index)
        {
            Bitmap image = sheet;
            Bitmap slice = new Bitmap(32, 32);
            using (Graphics graphics = Graphics.FromImage(slice))
            {
                graphics.DrawImage(image, new Rectangle(0, 0, 32, 32), (index * 32), 0, 32, 32, GraphicsUnit.Pixel);
            }
            Image icon = slice.GetThumbnailImage(32, 32, null, IntPtr.Zero);
            slice.Dispose();
            return icon;
        }

        /// <summary>
        /// The position of each name in its list is its column in the sheets, so the lists must
        /// follow the sheet layout. For example, Color is position 21 in the main list and is cut
        /// from x 672. The normal sheets fill toolImages and the hot sheets fill toolHotImages
        /// under the same names: 27 main names and 17 measuring names.
        /// </summary>
        private void LoadToolIcons()
        {
            string mainToolNames = "OpenVideo|FileVideo|FilePic|CapPic|File|Bmp|Jpg|OutWord|OutExcel|Play|Pause|Stop|FullScreen|CapVideo|StopCapVideo|Undo|Redo|Big|Small|Ruler|Calibrate|Color|Contrast|PicFilter|VideoFilter|Setting|Outlook";
            string measureToolNames = "Magnifier|Line|Rectangle|Ellipse|Arc|BreakLine|Polygon|Distance|PointLine|Cricle|Angle|PointAngle|Parallel|Text|CricleLabel|SquareLabel|RhombusLabel";
            string[] mainNames = mainToolNames.Split(new char[] { '|' });
            string[] measureNames = measureToolNames.Split(new char[] { '|' });
            Bitmap normalSheet = Resources.tool1;
            Bitmap hotSheet = Resources.tool3;
            int index = 0;
            foreach (string name in mainNames)
            {
                this.toolImages[name] = this.CropToolIcon(ref normalSheet, index);
                this.toolHotImages[name] = this.CropToolIcon(ref hotSheet, index);
                index++;
            }
            normalSheet = Resources.mea1;
            hotSheet = Resources.mea3;
            index = 0;
            foreach (string name in measureNames)
            {
                this.toolImages[name] = this.CropToolIcon(ref normalSheet, index);
                this.toolHotImages[name] = this.CropToolIcon(ref hotSheet, index);
                index++;
            }
        }

        /// <summary>
        /// Refills both item lists in the current language and rebuilds both strips from scratch.
        /// Every call makes new, unhighlighted buttons, so highlights on the old buttons are lost
        /// and ApplyLanguage sets them again. toolStrip1 gets 12 buttons and toolStrip2 gets 16,
        /// the last of which is Color.
        /// </summary>
        private void BuildToolBars()
        {
            this.mainToolItems.Clear();
            // Reset on every rebuild. It lists the tools that a limited edition disables in
            // AddToolButtons.
            this.disabledTools = "-|OutWord|OutExcel|Outlook|Jpg|FullScreen|CricleLabel|SquareLabel|RhombusLabel|Magnifier|Line|BreakLine|Rectangle|Polygon|Cricle|Ellipse|-";
            this.mainToolItems.Add(new string[] { "OpenVideo", Localizer.SelectLocalized("Open Video", "打开设备", "開啟設備", "미리보기") });
            this.mainToolItems.Add(new string[] { "CapPic", Localizer.SelectLocalized("Capture Picture", "采图", "采圖", "사진찍기") });
            this.mainToolItems.Add(new string[] { "FilePic", Localizer.SelectLocalized("Open Image", "打开图片", "打開圖片", "사진 열기") });
            this.mainToolItems.Add(new string[] { "OutWord", Localizer.SelectLocalized("Export Word", "导出Word", "匯出Word", "Word 내보내기") });
            this.mainToolItems.Add(new string[] { "OutExcel", Localizer.SelectLocalized("Export Excel", "导出Excel", "匯出Excel", "Excel 내보내기") });
            this.mainToolItems.Add(new string[] { "Outlook", Localizer.SelectLocalized("Export Outlook", "导出Outlook", "匯出Outlook", "Outlook 내보내기") });
            this.mainToolItems.Add(new string[] { "Jpg", Localizer.SelectLocalized("Picture Save As...", "图片另存为...", "圖片另存為...", "다른 사진 저장...") });
            this.mainToolItems.Add(new string[] { "Play", Localizer.SelectLocalized("Play", "播放", "播放", "동영상 재생") });
            this.mainToolItems.Add(new string[] { "Stop", Localizer.SelectLocalized("Stop", "停止", "停止", "정지") });
            this.mainToolItems.Add(new string[] { "Setting", Localizer.SelectLocalized("Setting", "设置", "設置", "설정") });
            this.mainToolItems.Add(new string[] { "Ruler", Localizer.SelectLocalized("Ruler", "标尺", "標尺", "측정자") });
            this.mainToolItems.Add(new string[] { "Calibrate", Localizer.SelectLocalized("Calibration", "标定", "標定", "켈리브레이션") });
            this.measureToolItems.Clear();
            this.measureToolItems.Add(new string[] { "Line", Localizer.SelectLocalized("Straight Line", "直线", "直線", "직선") });
            this.measureToolItems.Add(new string[] { "Magnifier", Localizer.SelectLocalized("Magnifier", "放大镜", "放大鏡", "확대경") });
            this.measureToolItems.Add(new string[] { "Cricle", Localizer.SelectLocalized("Cyclometry", "圆", "圓", "원") });
            this.measureToolItems.Add(new string[] { "Rectangle", Localizer.SelectLocalized("Rectangle", "矩形", "矩形", "사각형") });
            this.measureToolItems.Add(new string[] { "Polygon", Localizer.SelectLocalized("Polygon", "多边形", "多邊形", "다각형") });
            this.measureToolItems.Add(new string[] { "BreakLine", Localizer.SelectLocalized("Polyline", "折线", "折線", "연결된 선") });
            this.measureToolItems.Add(new string[] { "Ellipse", Localizer.SelectLocalized("Ellipse", "椭圆", "橢圓", "타원") });
            this.measureToolItems.Add(new string[] { "Arc", Localizer.SelectLocalized("Arcuate Detection", "圆弧", "圓弧", "원호") });
            this.measureToolItems.Add(new string[] { "Distance", Localizer.SelectLocalized("Distance Measurement", "点距", "點距", "직선") });
            this.measureToolItems.Add(new string[] { "PointLine", Localizer.SelectLocalized("Dot-Line Distance", "点线距离", "點線距離", "점과 직선간 거리") });
            this.measureToolItems.Add(new string[] { "Parallel", Localizer.SelectLocalized("Parallel", "平行线距离", "平行線距離", "평행선 거리") });
            this.measureToolItems.Add(new string[] { "Angle", Localizer.SelectLocalized("Angle Measurement", "角度", "角度", "각도") });
            this.measureToolItems.Add(new string[] { "CricleLabel", Localizer.SelectLocalized("Cricle Label", "圆形标注", "圓形標注", "원형 라벨") });
            this.measureToolItems.Add(new string[] { "SquareLabel", Localizer.SelectLocalized("Square Label", "方形标注", "方形標注", "사각형 라벨") });
            this.measureToolItems.Add(new string[] { "RhombusLabel", Localizer.SelectLocalized("Diamond Label", "菱形标注", "菱形標注", "마름모형 라벨") });
            this.measureToolItems.Add(new string[] { "Color", Localizer.SelectLocalized("Color Setting", "颜色设定", "顏色設定", "색상 설정") });
            this.toolStrip1.Items.Clear();
            this.toolStrip2.Items.Clear();
            this.AddToolButtons(ref this.mainToolItems, ref this.toolStrip1);
            this.AddToolButtons(ref this.measureToolItems, ref this.toolStrip2);
        }

        /// <summary>
        /// Raises both tool strips above the other controls of panel2, toolStrip2 last so that it
        /// ends up on top.
        /// </summary>
        private void ArrangeToolStrips(int x, int y)
        {
            this.toolStrip1.BringToFront();
            this.toolStrip2.BringToFront();
            this.toolStrip1.GetItemAt(new Point(0, 0));
        }

        /// <summary>
        /// Takes the image key before the text, while UpdateToolButton takes the text before the
        /// image key; the fourth argument is ignored.
        /// </summary>
        public void UpdateToolButtonFull(string buttonName, string imageKey, string text, string unused)
        {
            this.UpdateToolButton(buttonName, text, imageKey);
        }

        /// <summary>
        /// Does nothing for an unknown button. An unknown image key keeps the current image, and a
        /// null or empty text keeps the current text. Example: ("Play", "비디오 정지", "Pause") sets the
        /// Pause icon and the text that TogglePlayback tests on the next click.
        /// </summary>
        public void UpdateToolButton(string buttonName, string text, string imageKey)
        {
            if (this.toolButtons.Contains(buttonName))
            {
                if (this.toolImages.Contains(imageKey))
                {
                    ((ToolStripButton)this.toolButtons[buttonName]).Image = (Image)this.toolImages[imageKey];
                }
                if (this.toolImages.Contains(imageKey))
                {
                    ((ToolStripButton)this.toolButtons[buttonName]).Image = (Image)this.toolImages[imageKey];
                }
                if ((text != null) && (text != ""))
                {
                    ((ToolStripButton)this.toolButtons[buttonName]).Text = text;
                }
            }
        }

        /// <summary>
        /// Swaps in the hot-sheet icon for a button whose name is also a hot image key; if either
        /// lookup misses, nothing changes.
        /// </summary>
        private void SetToolHotImage(string buttonName)
        {
            if (this.toolButtons.Contains(buttonName) && this.toolHotImages.Contains(buttonName))
            {
                ((ToolStripButton)this.toolButtons[buttonName]).Image = (Image)this.toolHotImages[buttonName];
            }
        }

        /// <summary>
        /// Matches any open form whose full type name contains ".Libraries" after the first
        /// character, and activates it instead of creating another. A new window is registered in
        /// OpenFormsChecker and docked but not shown; ShowToolPanels shows it.
        /// </summary>
        public void ShowLibrariesWindow()
        {
            bool found = false;
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().ToString().IndexOf(".Libraries") > 0)
                {
                    form.Activate();
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                OpenFormsChecker.LibrariesInstance = new Libraries();
                OpenFormsChecker.LibrariesInstance.MdiParent = this;
                this.DockLibrariesWindow();
            }
        }

        /// <summary>
        /// Handles only the measuring tools. Wrapping the list in "@|...|@" lets the first and last
        /// names match as "|name|" at an index above zero; Magnifier, for example, is found at
        /// index 1. Main tools are ignored here and handled on MouseUp.
        /// </summary>
        private void ToolButton_MouseDown(object sender, MouseEventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            string measureToolNames = "Magnifier|Line|Rectangle|Ellipse|Arc|BreakLine|Polygon|Distance|PointLine|Cricle|Angle|PointAngle|Parallel|Text|CricleLabel|SquareLabel|RhombusLabel";
            if (("@|" + measureToolNames + "|@").IndexOf("|" + button.Name + "|") > 0)
            {
                // Clears every measuring name, including names with no button, where the lookup
                // gives null. After this loop only the clicked button stays maroon.
                foreach (string name in measureToolNames.Split(new char[] { '|' }))
                {
                    ToolStripButton toolButton = (ToolStripButton)this.toolButtons[name];
                    if (toolButton != null)
                    {
                        toolButton.BackColor = Color.Transparent;
                    }
                }
                button.BackColor = Color.Maroon;
                // Keeps the previous tool name in PreviousTool before CurrentTool takes the new
                // one, so the order of these two assignments matters.
                DrawingSettings.PreviousTool = DrawingSettings.CurrentTool;
                DrawingSettings.CurrentTool = button.Name;
            }
        }

        /// <summary>
        /// Flips between green and transparent. The button must exist: a missing name gives null,
        /// and reading BackColor on it throws.
        /// </summary>
        private void ToggleToolHighlight(string buttonName)
        {
            ToolStripButton button = (ToolStripButton)this.toolButtons[buttonName];
            if (button.BackColor == Color.Green)
            {
                button.BackColor = Color.Transparent;
            }
            else
            {
                button.BackColor = Color.Green;
            }
        }

        /// <summary>
        /// Dispatches the main tools by button Name. Names not listed in the switch, including
        /// every measuring tool, do nothing on MouseUp.
        /// </summary>
        private void ToolButton_MouseUp(object sender, MouseEventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            switch (button.Name)
            {
                case "OpenVideo":
                    this.OpenCaptureDialog();
                    return;

                case "FilePic":
                    this.OpenImageFile();
                    return;

                case "FileVideo":
                    this.OpenVideoFile();
                    return;

                case "CapPic":
                    this.CaptureStillPicture();
                    return;

                case "FullScreen":
                    this.ToggleFullScreenView();
                    return;

                case "Play":
                    this.TogglePlayback();
                    return;

                case "Stop":
                    this.StopAllDevices();
                    return;

                case "CapVideo":
                    this.ToggleVideoRecording();
                    return;

                case "Setting":
                    // Errors from the device's property page are swallowed, and with no device the
                    // click does nothing.
                    try
                    {
                        if (this.captureDevice != null)
                        {
                            this.captureDevice.ShowPropertyPage();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return;

                case "Calibrate":
                    this.ShowCalibrationTab();
                    return;

                case "OutExcel":
                    this.ExportExcel();
                    return;

                case "OutWord":
                    this.ExportWord();
                    return;

                case "Outlook":
                    this.ExportOutlook();
                    return;

                case "Color":
                    this.ToggleColorPanel();
                    return;

                case "Ruler":
                    this.ToggleRuler();
                    return;

                case "Jpg":
                    this.SaveImageAs();
                    return;

                case "Contrast":
                    this.ShowContrastWindow();
                    return;
            }
        }

        /// <summary>
        /// Keeps a single static ImageContrast window, which is not an MDI child. The first call
        /// creates and shows it and later calls only raise it; any exception while raising it is
        /// shown in a message box and the reference is kept.
        /// </summary>
        private void ShowContrastWindow()
        {
            if (ContrastWindow == null)
            {
                ContrastWindow = new ImageContrast();
                ContrastWindow.Show();
            }
            else
            {
                try
                {
                    ContrastWindow.BringToFront();
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        private void ToolItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Switches the library window to its third tab (index 2).
        /// OpenFormsChecker.LibrariesInstance must already be set.
        /// </summary>
        private void ShowCalibrationTab()
        {
            OpenFormsChecker.LibrariesInstance.tabControl1.SelectedIndex = 2;
        }

        /// <summary>
        /// Opens the calibration choice dialog modally.
        /// </summary>
        private void ShowCalibrateSelect()
        {
            new CalibrateSelect().ShowDialog();
        }

        /// <summary>
        /// The panel visibility and the Color highlight flip together. They stay in step only if
        /// they start in step, which Form1_Shown and ApplyLanguage arrange.
        /// </summary>
        private void ToggleColorPanel()
        {
            this.panel3.Visible = !this.panel3.Visible;
            this.ToggleToolHighlight("Color");
        }

        /// <summary>
        /// Flips the shared ruler flag and repaints every open picture's panel2 and the camera's
        /// panel2, so the ruler appears or disappears at once.
        /// </summary>
        private void ToggleRuler()
        {
            AnnotationCanvas.ShowRuler = !AnnotationCanvas.ShowRuler;
            for (int i = 0; i < DocumentCache.PicturesByPath.Count; i++)
            {
                ((Picture)DocumentCache.PicturesByPath.GetByIndex(i)).panel2.Refresh();
            }
            if (this.CameraWindow != null)
            {
                this.CameraWindow.panel2.Refresh();
            }
            this.ToggleToolHighlight("Ruler");
        }

        /// <summary>
        /// Opens the simple calibration dialog modally.
        /// </summary>
        public void ShowSimpleCalibration()
        {
            new CalibrateSimple().ShowDialog();
        }

        /// <summary>
        /// If refreshing throws, the library window is disposed and the shared reference cleared,
        /// so code that tests it for null treats the window as closed.
        /// </summary>
        private void RefreshLibraries()
        {
            if (OpenFormsChecker.IsLibrariesOpen())
            {
                try
                {
                    OpenFormsChecker.LibrariesInstance.RefreshWindow();
                }
                catch (Exception)
                {
                    OpenFormsChecker.LibrariesInstance.Dispose();
                    OpenFormsChecker.LibrariesInstance = null;
                }
            }
        }

        /// <summary>
        /// The filter entries are label|pattern pairs joined by "|", the first covering all the
        /// listed video types. Each chosen file opens a new Video child window, so the same file
        /// can be open twice.
        /// </summary>
        private void OpenVideoFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "所有视频文件(wmv, asf, avi, mpg etc.)|*.wmv;*.asf;*.avi;*.mpg;*.mpeg;*.qt;*.mov;*.rm;*.rmvb;*.m1v;";
            dialog.Filter = dialog.Filter + "|WMV视频文件(*.wmv;)|*.wmv";
            dialog.Filter = dialog.Filter + "|ASF视频文件(*.asf)|*.asf";
            dialog.Filter = dialog.Filter + "|AVI视频文件(*.avi)|*.avi";
            dialog.Filter = dialog.Filter + "|QT视频文件(*.qt;*.mov)|*.qt;*.mov";
            dialog.Filter = dialog.Filter + "|MPEG视频文件(*.mpg;*.mpeg)|*.mpg;*.mpeg";
            dialog.Filter = dialog.Filter + "|所有文件(*.*)|*.*";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = dialog.FileName;
                new Video { FileName = fileName, MdiParent = this }.Show();
            }
        }

        /// <summary>
        /// Builds the recorder only when none exists. It disposes and clears the live capture
        /// device first; ToggleVideoRecording builds that device again when recording stops. Sizes
        /// follow SelectedSize 1–5 as in CreateCaptureDevice, with output to videoFolder. Any other
        /// size leaves videoRecorder null. The wait cursor covers the build.
        /// </summary>
        private void CreateVideoRecorder()
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (this.videoRecorder == null)
            {
                if (this.captureDevice != null)
                {
                    this.captureDevice.Dispose();
                    this.captureDevice = null;
                }
                switch (PubCapture.SelectedSize)
                {
                    case 1:
                        this.videoRecorder = new VideoRecorder(0, 320, 240, 24, this.videoFolder, this.CameraWindow.panel1);
                        break;

                    case 2:
                        this.videoRecorder = new VideoRecorder(0, 480, 360, 24, this.videoFolder, this.CameraWindow.panel1);
                        break;

                    case 3:
                        this.videoRecorder = new VideoRecorder(0, 640, 480, 24, this.videoFolder, this.CameraWindow.panel1);
                        break;

                    case 4:
                        this.videoRecorder = new VideoRecorder(0, 1280, 960, 24, this.videoFolder, this.CameraWindow.panel1);
                        break;

                    case 5:
                        this.videoRecorder = new VideoRecorder(0, 1600, 1200, 24, this.videoFolder, this.CameraWindow.panel1);
                        break;
                }
            }
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Writes the measurement text in ReportText as plain text in the system ANSI code page. The
        /// .xls and .doc extensions change only the file name, not the format.
        /// </summary>
        private void ExportExcel()
        {
            if (this.CanExport())
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Excel files(*.xls)|*.xls|All files(*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Overwrites any existing file (append is false). Trim drops leading and
                    // trailing whitespace from the report.
                    StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.Default);
                    writer.Write(DrawingSettings.ReportText.Trim());
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Export is allowed for any non-camera document, when there is no Play button, or when the
        /// Play button shows "동영상 재생" (the literal TogglePlayback writes in every language, so the
        /// frame is frozen) while a camera window exists. Otherwise it asks the user to measure first.
        /// </summary>
        private bool CanExport()
        {
            if ((DocumentCache.CurrentName != "Camera") || !this.toolButtons.Contains("Play") || ((((ToolStripButton)this.toolButtons["Play"]).Text == "동영상 재생") && (this.CameraWindow != null)))
            {
                return true;
            }
            MessageBox.Show(Localizer.SelectLocalized("Please measure first", "请先进行测量", "請先進行測量", "먼저 측정을 하세요 "));
            return false;
        }

        /// <summary>
        /// Uses the same gate as the file exports; SendOutlookMail builds the mail.
        /// </summary>
        private void ExportOutlook()
        {
            if (this.CanExport())
            {
                this.SendOutlookMail();
            }
        }

        /// <summary>
        /// Saves the rendered image as a JPEG in temp\&lt;timestamp&gt; under the program folder,
        /// then opens an Outlook mail with that image attached and the report shown as HTML tables.
        /// </summary>
        private void SendOutlookMail()
        {
            // This format gives 18 digits, down to ten-thousandths of a second, so each call gets
            // its own folder.
            string timestamp = string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now);
            string path = Application.StartupPath + @"\temp";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            path = path + @"\" + timestamp;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string pictureName = Localizer.SelectLocalized("Measurements Picture", "测量结果图片", "測量結果圖片", "측정 결과") + ".jpg";
            string picturePath = path + @"\" + pictureName;
            this.SaveRenderedImage(picturePath);
            try
            {
                Outlook.Application application = new Outlook.ApplicationClass();
                Outlook.MailItem item = (Outlook.MailItem)application.CreateItem(Outlook.OlItemType.olMailItem);
                item.To = "";
                item.CC = "";
                string subject = "";
                // A picture document puts its file name in the subject; the live camera gets a
                // fixed real-time title.
                if (DocumentCache.CurrentName != "Camera")
                {
                    subject = Localizer.SelectLocalized("Project: ", "测量项目：", "測量項目：", "측정 항목：") + Path.GetFileName(DocumentCache.CurrentName);
                }
                else
                {
                    subject = Localizer.SelectLocalized("Project: real time measure", "测量项目：实时测量", "測量項目：實時測量", "측정 항목: 실시간 측정");
                }
                item.Subject = subject;
                // Attached by value at position 1 under the localized picture name, so the mail
                // carries a copy of the temp file rather than a link to it.
                item.Attachments.Add(picturePath, Outlook.OlAttachmentType.olByValue, 1, pictureName);
                string html = "<html>";
                html = html + "<head><title>" + subject + "</title></head><body bgcolor=\"#FFFFFF\"><div style=\"font-weight:bold;\">";
                html = html + Localizer.SelectLocalized("Time: ", "测量时间：", "測量時間：", "시간 측정：") + string.Format("{0:yyyy-MM-dd  HH:mm}", DateTime.Now);
                html = html + "</div>\r\n<div style=\"font-weight:bold;\">" + Localizer.SelectLocalized("Data: ", "测量结果数据：", "測量結果數據：", "측정 결과 데이터：");
                html = html + "</div>\r\n<div>";
                html = html + "<table border=\"1\">";
                // Example: "L\tW\n3\t4\n\n" splits into "L\tW", "3\t4", "", "". The first blank
                // entry emits one table with a bold row L,W and a row 3,4; each blank entry also
                // closes the current table and opens a new one, so two empty tables follow.
                char[] separator = new char[] { '\n' };
                ArrayList list = new ArrayList();
                int columnCount = 0;
                int rowCount = 0;
                // ReportText is read as tab-separated rows with blank lines between tables. The
                // first row of each block is bold. A block is emitted only when a blank line
                // follows it, and every blank line also opens a new, possibly empty, table.
                foreach (string line in DrawingSettings.ReportText.Replace("\r", "").Split(separator))
                {
                    if (line.Trim() == "")
                    {
                        if ((rowCount > 0) && (columnCount > 0))
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                string[] row = (string[])list[i];
                                if (i != 0)
                                {
                                    html = html + "<tr>";
                                    for (int j = 0; j < row.Length; j++)
                                    {
                                        html = html + "<td>" + row[j] + "</td>";
                                    }
                                    html = html + "</tr>\r\n";
                                }
                                else
                                {
                                    html = html + "<tr>";
                                    for (int m = 0; m < row.Length; m++)
                                    {
                                        html = html + "<td style=\"font-weight:bold;\">" + row[m] + "</td>";
                                    }
                                    html = html + "</tr>\r\n";
                                }
                            }
                        }
                        list = new ArrayList();
                        columnCount = 0;
                        rowCount = 0;
                        html = html + "</table>\r\n<table border=\"1\">";
                    }
                    else
                    {
                        string[] cells = line.Split(new char[] { '\t' });
                        // The column count comes from the last row of the block; the HTML rows
                        // simply carry as many cells as each line had.
                        columnCount = cells.Length;
                        rowCount++;
                        list.Add(cells);
                    }
                }
                html = html + "</table>\r\n</div>\r\n</body></html>";
                item.BodyFormat = Outlook.OlBodyFormat.olFormatHTML;
                item.HTMLBody = html;
                // Display(true) shows the mail modally, so this call returns only after the user
                // closes the mail window. Nothing is sent by this code.
                item.Display(true);
                item = null;
                application = null;
            }
            catch (Exception exception)
            {
                // On failure only the message is shown; the temp JPEG and its folder stay in
                // place.
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Writes the same plain text as ExportExcel under a .doc name. The Word automation path is
        /// ExportWordDocument.
        /// </summary>
        private void ExportWord()
        {
            if (this.CanExport())
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Word files(*.doc)|*.doc|All files(*.*)|*.*";
                dialog.FilterIndex = 1;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.Default);
                    writer.Write(DrawingSettings.ReportText.Trim());
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Builds a Word document at documentPath containing a header, a project line, a time line,
        /// one table per blank-line-separated block of ReportText, and the rendered image. It returns
        /// a status string. The temporary JPEG next to the document is deleted whether or not Word
        /// succeeded.
        /// </summary>
        public string ExportWordDocument(string documentPath)
        {
            // The temporary JPEG is named by timestamp beside the target document, so it differs
            // from the saved .doc in both name and extension.
            string picturePath = Path.GetDirectoryName(documentPath) + @"\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".jpg";
            this.SaveRenderedImage(picturePath);
            string status = "a";
            try
            {
                // Missing.Value fills every optional COM argument. The object locals exist because
                // the interop methods take their options by ref.
                object value = Missing.Value;
                string filePath = documentPath;
                object fileName = documentPath;
                Word.Application app = new Word.ApplicationClass();
                Word.Document doc = app.Documents.Add(ref value, ref value, ref value, ref value);
                // The page header is written by switching the view to the primary header,
                // inserting the title, centering it, and then returning to the main document.
                app.ActiveWindow.View.Type = Word.WdViewType.wdOutlineView;
                app.ActiveWindow.View.SeekView = Word.WdSeekView.wdSeekPrimaryHeader;
                app.ActiveWindow.ActivePane.Selection.InsertAfter(AppTitle + " Output Word");
                app.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                app.ActiveWindow.View.SeekView = Word.WdSeekView.wdSeekMainDocument;
                app.Selection.ParagraphFormat.LineSpacing = 15f;
                app.Selection.Font.Size = 16f;
                app.Application.Selection.Font.Bold = 1;
                app.Application.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphCenter;
                if (DocumentCache.CurrentName == "Camera")
                {
                    app.Application.Selection.TypeText(Localizer.SelectLocalized("Project: real time measure", "测量项目：实时测量", "測量項目：實時測量", "측정 항목: 실시간 측정"));
                }
                else
                {
                    app.Application.Selection.TypeText(Localizer.SelectLocalized("Project: ", "测量项目：", "測量項目：", "측정 항목：") + Path.GetFileName(DocumentCache.CurrentName));
                }
                app.Selection.TypeParagraph();
                app.Selection.Font.Size = 14f;
                app.Application.Selection.Font.Bold = 1;
                app.Application.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                app.Application.Selection.TypeText(Localizer.SelectLocalized("Time: ", "测量时间：", "測量時間：", "시간 측정：") + string.Format("{0:yyyy-MM-dd  HH:mm}", DateTime.Now));
                app.Selection.TypeParagraph();
                app.Selection.Font.Size = 14f;
                app.Application.Selection.Font.Bold = 1;
                app.Application.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                app.Application.Selection.TypeText(Localizer.SelectLocalized("Data: ", "测量结果数据：", "測量結果數據：", "측정 결과 데이터："));
                // count and unit are reused for every MoveDown below. Each call moves the
                // selection 14 lines down, or to the end of the document if fewer lines remain.
                object count = 14;
                object unit = Word.WdUnits.wdLine;
                app.Selection.MoveDown(ref unit, ref count, ref value);
                app.Selection.Font.Size = 12f;
                char[] separator = new char[] { '\n' };
                ArrayList list = new ArrayList();
                int columnCount = 0;
                int rowCount = 0;
                // Uses the same block rules as SendOutlookMail: lines gather until a blank line,
                // and only then does a block become a table.
                foreach (string line in DrawingSettings.ReportText.Replace("\r", "").Split(separator))
                {
                    if (!(line.Trim() == ""))
                    {
                        string[] cells = line.Split(new char[] { '\t' });
                        columnCount = cells.Length;
                        rowCount++;
                        list.Add(cells);
                    }
                    else
                    {
                        if ((rowCount > 0) && (columnCount > 0))
                        {
                            // The table gets rowCount rows and as many columns as the last row of
                            // the block has cells. Row 1 is bold and the other rows plain, filled
                            // through 1-based Cell indices.
                            Word.Table table = doc.Tables.Add(app.Selection.Range, rowCount, columnCount, ref value, ref value);
                            table.Borders.OutsideLineStyle = Word.WdLineStyle.wdLineStyleSingle;
                            table.Borders.InsideLineStyle = Word.WdLineStyle.wdLineStyleSingle;
                            for (int i = 0; i < list.Count; i++)
                            {
                                string[] row = (string[])list[i];
                                if (i == 0)
                                {
                                    for (int j = 0; j < row.Length; j++)
                                    {
                                        table.Cell(i + 1, j + 1).Range.Font.Bold = 1;
                                        table.Cell(i + 1, j + 1).Range.Text = row[j];
                                    }
                                }
                                else
                                {
                                    for (int k = 0; k < row.Length; k++)
                                    {
                                        table.Cell(i + 1, k + 1).Range.Font.Bold = 0;
                                        table.Cell(i + 1, k + 1).Range.Text = row[k];
                                    }
                                }
                            }
                        }
                        app.Selection.MoveDown(ref unit, ref count, ref value);
                        app.Selection.TypeParagraph();
                        list = new ArrayList();
                        columnCount = 0;
                        rowCount = 0;
                    }
                }
                app.Selection.MoveDown(ref unit, ref count, ref value);
                app.Selection.Font.Size = 14f;
                app.Application.Selection.Font.Bold = 1;
                app.Application.Selection.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                app.Application.Selection.TypeText(Localizer.SelectLocalized("Picture: ", "结果图：", "結果圖：", "결과 그래픽："));
                app.Selection.TypeParagraph();
                // The picture is embedded, not linked, and only if the JPEG was written;
                // SaveRenderedImage writes nothing for a null rendered image.
                if (File.Exists(picturePath))
                {
                    object linkToFile = false;
                    object saveWithDocument = true;
                    object anchor = Missing.Value;
                    app.Application.Selection.InlineShapes.AddPicture(picturePath, ref linkToFile, ref saveWithDocument, ref anchor);
                }
                doc.SaveAs(ref fileName, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value);
                status = filePath + "文档生成成功，以保存到下";
            }
            catch (Exception exception)
            {
                status = "文件导出异常！";
                MessageBox.Show(Localizer.SelectLocalized("Output Word Failed: ", "导出Word出错了：", "導出Word出錯了：", " Word 내보내기 오류：") + exception.Message);
            }
            // File.Delete does not throw when the file was never written.
            File.Delete(picturePath);
            return status;
        }

        /// <summary>
        /// The button text is the state: "录像" means idle and any other text means recording.
        /// Starting swaps in the stop icon, marks the camera window, builds the recorder if needed
        /// and starts it. Stopping disposes the recorder and builds again the live capture device
        /// that CreateVideoRecorder disposed. Without a CapVideo button the call does nothing.
        /// </summary>
        private void ToggleVideoRecording()
        {
            if (this.toolButtons.Contains("CapVideo"))
            {
                if (((ToolStripButton)this.toolButtons["CapVideo"]).Text == "录像")
                {
                    this.UpdateToolButton("CapVideo", "停止录像", "StopCapVideo");
                    this.CameraWindow.MarkRecordingOn();
                    if (this.videoRecorder == null)
                    {
                        this.CreateVideoRecorder();
                    }
                    this.videoRecorder.Start();
                }
                else
                {
                    this.UpdateToolButton("CapVideo", "录像", "CapVideo");
                    this.CameraWindow.MarkRecordingOff();
                    if (this.videoRecorder != null)
                    {
                        this.videoRecorder.Dispose();
                        this.videoRecorder = null;
                    }
                    if (this.captureDevice == null)
                    {
                        this.CreateCaptureDevice();
                    }
                }
            }
        }

        /// <summary>
        /// The Play button's text holds the state and is the same Korean literal in every language.
        /// "동영상 재생" means frozen, so a click switches to the Pause icon and live view; any other
        /// text freezes the current frame.
        /// </summary>
        public void TogglePlayback()
        {
            if (this.toolButtons.Contains("Play"))
            {
                if (((ToolStripButton)this.toolButtons["Play"]).Text == "동영상 재생")
                {
                    this.UpdateToolButton("Play", "비디오 정지", "Pause");
                    this.ShowCameraPanel();
                }
                else
                {
                    this.UpdateToolButton("Play", "동영상 재생", "Play");
                    this.ShowFrozenFrame();
                }
            }
        }

        /// <summary>
        /// SuppressLayoutSave is raised for the duration and cleared at the end, whether the
        /// lookups succeed or not.
        /// </summary>
        private void PositionLibraries()
        {
            FormLayoutRegistry.SuppressLayoutSave = true;
            if (OpenFormsChecker.IsLibrariesOpen())
            {
                try
                {
                    // Reads the main form's stored bounds and the library window's stored offset.
                    // Any exception here disposes the library window and clears the shared
                    // reference.
                    Point point = (Point)FormLayoutRegistry.LocationByForm["Form1"];
                    Point point2 = (Point)FormLayoutRegistry.SizeByForm["Form1"];
                    Point point3 = (Point)FormLayoutRegistry.OffsetByForm[OpenFormsChecker.LibrariesInstance.Name];
                    int x = point2.X;
                    int offsetX = point3.X;
                    int width = OpenFormsChecker.LibrariesInstance.Width;
                    int y = point3.Y;
                }
                catch (Exception)
                {
                    OpenFormsChecker.LibrariesInstance.Dispose();
                    OpenFormsChecker.LibrariesInstance = null;
                }
            }
            FormLayoutRegistry.SuppressLayoutSave = false;
        }

        /// <summary>
        /// Chooses by the type name of the active form. A Video window toggles its own full screen.
        /// A camera window toggles the capture device's full screen, and the device's VideoWindow,
        /// when present, is handed to the camera window. Other forms, or a missing device, do
        /// nothing.
        /// </summary>
        public void ToggleFullScreenView()
        {
            if (ActiveFormHolder.ActiveForm != null)
            {
                if (ActiveFormHolder.ActiveForm.GetType().ToString().IndexOf(".Video") > 0)
                {
                    ((Video)ActiveFormHolder.ActiveForm).ToggleFullScreen();
                }
                else if ((ActiveFormHolder.ActiveForm.GetType().ToString().IndexOf(".Camera") > 0) && (this.captureDevice != null))
                {
                    this.captureDevice.ToggleFullScreen();
                    if (this.captureDevice.VideoWindow != null)
                    {
                        ((Camera)ActiveFormHolder.ActiveForm).VideoWindow = this.captureDevice.VideoWindow;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns, or null when there is no device or no frame
        /// yet. It frees and replaces frameBuffer like the other grabs, but leaves capturedFrame
        /// untouched.
        /// </summary>
        public Bitmap CaptureCurrentBitmap()
        {
            if (this.captureDevice == null)
            {
                return null;
            }
            if (!this.captureDevice.HasFrames)
            {
                return null;
            }
            if (this.frameBuffer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(this.frameBuffer);
                this.frameBuffer = IntPtr.Zero;
            }
            // Same buffer rule as CaptureFrameToBitmap: the next call from any capture method
            // frees frameBuffer.
            this.frameBuffer = this.captureDevice.CopyFrame();
            Bitmap image = this.FrameBitmap();
            image.RotateFlip(RotateFlipType.Rotate180FlipX);
            return image;
        }

        /// <summary>
        /// Grabs one frame, scales it to PubCapture.ResultWidth×ResultHeight, saves it as a JPEG
        /// under pictureFolder, then reloads the library's picture list. Until the device has
        /// frames nothing happens.
        /// </summary>
        public void CaptureStillPicture()
        {
            if ((this.captureDevice != null) && this.captureDevice.HasFrames)
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (this.frameBuffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(this.frameBuffer);
                    this.frameBuffer = IntPtr.Zero;
                }
                this.frameBuffer = this.captureDevice.CopyFrame();
                string path;
                Bitmap image = this.FrameBitmap();
                image.RotateFlip(RotateFlipType.Rotate180FlipX);
                Image thumbnailImage = image.GetThumbnailImage(PubCapture.ResultWidth, PubCapture.ResultHeight, null, IntPtr.Zero);
                if (!Directory.Exists(this.pictureFolder))
                {
                    Directory.CreateDirectory(this.pictureFolder);
                }
                string day = string.Format("{0:MMdd}", DateTime.Now);
                int counter = 1;
                // Names are <MMdd>-NN.jpg, taking the first free number from 01; if -01 and -02
                // exist, the picture becomes -03. FormatNum pads to two digits only, so numbers
                // from 100 up are longer. Once the numbers up to 1000000 are taken, a full
                // timestamp name is used instead.
                for (path = this.pictureFolder + @"\" + day + "-" + this.FormatNum(1) + ".jpg"; File.Exists(path); path = this.pictureFolder + @"\" + day + "-" + this.FormatNum(counter) + ".jpg")
                {
                    if (counter > 999999)
                    {
                        path = this.pictureFolder + @"\" + string.Format("{0:yyyyMMddHHmmssffff}", DateTime.Now) + ".jpg";
                        break;
                    }
                    counter++;
                }
                this.SaveJpeg(thumbnailImage, path);
                if (OpenFormsChecker.LibrariesInstance != null)
                {
                    OpenFormsChecker.LibrariesInstance.LoadPictureList();
                }
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Picks the encoder whose MIME type is image/jpeg, falling back to the first installed
        /// encoder if none matches, and saves at quality 93.
        /// </summary>
        private void SaveJpeg(Image image, string fileName)
        {
            ImageCodecInfo encoder = ImageCodecInfo.GetImageEncoders()[0];
            ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < imageEncoders.Length; i++)
            {
                if (imageEncoders[i].MimeType == "image/jpeg")
                {
                    encoder = imageEncoders[i];
                }
            }
            System.Drawing.Imaging.Encoder quality = System.Drawing.Imaging.Encoder.Quality;
            // The parameterless EncoderParameters holds exactly one slot, filled at index 0. 93L
            // selects the long overload, the value type that the Quality parameter takes.
            EncoderParameters encoderParams = new EncoderParameters();
            EncoderParameter parameter = new EncoderParameter(quality, 93L);
            encoderParams.Param[0] = parameter;
            // The file is opened here rather than by GDI+, so that the backslash-joined paths of
            // the picture and temp folders also resolve under Mono (with MONO_IOMAP).
            using (FileStream stream = File.Create(fileName))
            {
                image.Save(stream, encoder, encoderParams);
            }
        }

        /// <summary>
        /// Pads to at least two digits: 7 gives "07" and 123 stays "123".
        /// </summary>
        private string FormatNum(int num)
        {
            string text = num.ToString();
            return text.PadLeft(2, '0');
        }

        /// <summary>
        /// Resets the Play button to its frozen-state text, then disposes the device, the recorder
        /// and the camera window in that order, clearing each field. An exception from any Dispose
        /// is swallowed and skips the remaining steps, so those fields keep their values.
        /// </summary>
        public void StopAllDevices()
        {
            this.UpdateToolButton("Play", "동영상 재생", "Play");
            try
            {
                if (this.captureDevice != null)
                {
                    this.captureDevice.Dispose();
                }
                this.captureDevice = null;
                if (this.videoRecorder != null)
                {
                    this.videoRecorder.Dispose();
                }
                this.videoRecorder = null;
                if (this.CameraWindow != null)
                {
                    this.CameraWindow.Dispose();
                }
                this.CameraWindow = null;
            }
            catch (Exception exception)
            {
                exception.GetBaseException();
            }
        }

        /// <summary>
        /// Creates the camera window when it does not exist, which also starts deviceTimer. It then
        /// shows the live panel1 and hides panel2 and pictureBox1.
        /// </summary>
        public void ShowCameraPanel()
        {
            if (this.CameraWindow == null)
            {
                this.CreateCameraWindow();
            }
            this.CameraWindow.panel1.Visible = true;
            this.CameraWindow.panel2.Visible = false;
            this.CameraWindow.pictureBox1.Visible = false;
        }

        /// <summary>
        /// Grabs the current frame, flips it, scales it to the result size with new Bitmap(image,
        /// w, h), hides the live panel and hands the still image to the camera window. With no
        /// device or no frames nothing changes here, even though TogglePlayback has already
        /// switched the button text.
        /// </summary>
        public void ShowFrozenFrame()
        {
            if ((this.captureDevice != null) && this.captureDevice.HasFrames)
            {
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                if (this.frameBuffer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(this.frameBuffer);
                    this.frameBuffer = IntPtr.Zero;
                }
                this.frameBuffer = this.captureDevice.CopyFrame();
                Bitmap image = this.FrameBitmap();
                image.RotateFlip(RotateFlipType.Rotate180FlipX);
                image = new Bitmap(image, PubCapture.ResultWidth, PubCapture.ResultHeight);
                this.CameraWindow.panel1.Visible = false;
                this.CameraWindow.ShowFrozenFrame(image);
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// The dialog is modal. After it closes, SelectCurrentSize runs on the same dialog
        /// instance.
        /// </summary>
        public void OpenCaptureDialog()
        {
            this.captureSettingsDialog.ShowDialog();
            this.captureSettingsDialog.SelectCurrentSize();
        }

        /// <summary>
        /// Each file opens at most once. The full path is the key in PicturesByPath, and opening an
        /// already open path only activates its window.
        /// </summary>
        public void OpenImageFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Localizer.SelectLocalized("All Image Files", "所有图像文件", "所有圖像文件", "모든 그림 파일") + "(jpeg, gif, bmp, etc.)|*.jpg;*.jpeg;*.gif;*.bmp;*.tif; *.tiff; *.png|JPEG" + Localizer.SelectLocalized(" Image File", "图像文件") + "(*.jpg;*.jpeg)|*.jpg;*.jpeg |GIF" + Localizer.SelectLocalized(" Image File", "图像文件") + "(*.gif)|*.gif |BMP" + Localizer.SelectLocalized(" Image File", "图像文件") + "(*.bmp)|*.bmp|TIFF" + Localizer.SelectLocalized(" Image File", "图像文件") + "(*.tif;*.tiff)|*.tif;*.tiff|PNG" + Localizer.SelectLocalized(" Image File", "图像文件") + "(*.png)| *.png |" + Localizer.SelectLocalized("All Files", "所有文件") + "(*.*)|*.*";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path;
                Picture picture;
                path = dialog.FileName;
                if (!DocumentCache.PicturesByPath.ContainsKey(path))
                {
                    picture = new Picture(path);
                    picture.FileName = path;
                    picture.MdiParent = this;
                    DocumentCache.PicturesByPath[path] = picture;
                    picture.Show();
                }
                else
                {
                    ((Picture)DocumentCache.PicturesByPath.GetByIndex(DocumentCache.PicturesByPath.IndexOfKey(path))).Activate();
                }
            }
        }

        private void OpenVideoFile_Click(object sender, EventArgs e)
        {
            this.OpenVideoFile();
        }

        /// <summary>
        /// Pins the library window to the top, near the right edge: left = form width − library
        /// width − 21, and height = form height − 200. Example: a 980×720 form with a 200-wide
        /// library window gives left 759 and height 520.
        /// </summary>
        private void DockLibrariesWindow()
        {
            if (OpenFormsChecker.IsLibrariesOpen())
            {
                int left = (base.Width - OpenFormsChecker.LibrariesInstance.Width) - 21;
                OpenFormsChecker.LibrariesInstance.SetDesktopLocation(left, 0);
                OpenFormsChecker.LibrariesInstance.Height = base.Height - 200;
            }
        }

        private void ToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        /// <summary>
        /// Relabels the menus, rebuilds the toolbars, then passes the language change on to the
        /// camera, calibration and library windows. Open pictures are repainted only when the
        /// library window exists.
        /// </summary>
        private void ApplyLanguage()
        {
            this.ApplyLanguageTexts();
            this.BuildToolBars();
            // The rebuilt Color and Ruler buttons take the highlight of what is on.
            if (this.panel3.Visible)
            {
                this.ToggleToolHighlight("Color");
            }
            if (AnnotationCanvas.ShowRuler)
            {
                this.ToggleToolHighlight("Ruler");
            }
            if (this.CameraWindow != null)
            {
                this.CameraWindow.ApplyLanguage();
            }
            if (this.AutoCalibrateWindow != null)
            {
                this.AutoCalibrateWindow.ApplyLanguage();
            }
            if (OpenFormsChecker.LibrariesInstance != null)
            {
                OpenFormsChecker.LibrariesInstance.ApplyLanguage();
                for (int i = 0; i < DocumentCache.PicturesByPath.Count; i++)
                {
                    AnnotationCanvas.ForceRefresh = true;
                    ((Picture)DocumentCache.PicturesByPath.GetByIndex(i)).panel2.Refresh();
                }
            }
        }

        /// <summary>
        /// Suggests "draw_" plus the current document's base name. The extension typed or chosen
        /// decides the format in SaveRenderedImage; the filter index does not.
        /// </summary>
        private void SaveImageAs()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Jpeg files(*.jpg;*.jpeg)|*.jpg|Gif files(*.gif)|*.gif|Bmp files(*.bmp)|*.bmp|Png files(*.png)|*.png|Tiff files(*.tif;*.tiff)|*.tif";
            dialog.FilterIndex = 1;
            dialog.FileName = "draw_" + Path.GetFileNameWithoutExtension(DocumentCache.CurrentName);
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.SaveRenderedImage(dialog.FileName);
            }
        }

        private void SaveRenderedImage(string fileName)
        {
            // The lookup is keyed by the current document name, so a name missing from
            // CanvasesByName throws here.
            Image image = ((AnnotationCanvas)DocumentCache.CanvasesByName[DocumentCache.CurrentName]).RenderedImage;
            if (image != null)
            {
                // The format follows the lower-cased extension, and an unknown extension writes no
                // file. JPEG goes through SaveJpeg for its quality setting; the other formats go
                // through Image.Save.
                switch (Path.GetExtension(fileName.ToLower()))
                {
                    case ".jpg":
                    case ".jpeg":
                        this.SaveJpeg(image, fileName);
                        break;

                    case ".gif":
                        image.Save(fileName, ImageFormat.Gif);
                        break;

                    case ".bmp":
                        image.Save(fileName, ImageFormat.Bmp);
                        break;

                    case ".png":
                        image.Save(fileName, ImageFormat.Png);
                        break;

                    case ".tif":
                    case ".tiff":
                        image.Save(fileName, ImageFormat.Tiff);
                        break;

                    case ".icon":
                        image.Save(fileName, ImageFormat.Icon);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same lookup as SaveRenderedImage, keyed by DocumentCache.CurrentName.
        /// </summary>
        private Image GetRenderedImage()
        {
            return ((AnnotationCanvas)DocumentCache.CanvasesByName[DocumentCache.CurrentName]).RenderedImage;
        }

        /// <summary>
        /// Uses the same keys Form1_Shown writes, so PositionLibraries reads the latest bounds.
        /// </summary>
        private void SaveFormBounds()
        {
            FormLayoutRegistry.LocationByForm[this.Name] = new Point(base.Left, base.Top);
            FormLayoutRegistry.SizeByForm[this.Name] = new Point(base.Width, base.Height);
        }

        /// <summary>
        /// Flattens all four width boxes, so that the click handler can raise only the chosen one.
        /// </summary>
        private void ResetPenWidthBorders()
        {
            this.penw1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.penw4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Flattens all four style boxes before one is raised.
        /// </summary>
        private void ResetPenStyleBorders()
        {
            this.ps01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ps04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        private void OpenPicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenImageFile();
        }

        private void OutputExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ExportExcel();
        }

        private void OutputWordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ExportWord();
        }

        private void panel3_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Maps a click in panel3's palette to one of 14 columns and 2 rows of 23-pixel cells
        /// placed every 26 pixels; clicks in the 3-pixel gaps or outside the grid do nothing.
        /// Example: X 80, Y 30 gives column (80−51)/26 = 1 and row (30−1)/26 = 1, while X 75 falls
        /// in a gap because (75−51)%26 = 24.
        /// </summary>
        private void panel3_MouseDown(object sender, MouseEventArgs e)
        {
            int column = -1;
            int row = -1;
            if (((e.X > 51) && (e.X < 415)) && (((e.X - 51) % 26) < 23))
            {
                column = (e.X - 51) / 26;
            }
            if (((e.Y > 1) && (e.Y < 53)) && (((e.Y - 1) % 26) < 23))
            {
                row = (e.Y - 1) / 26;
            }
            // Row 0 takes the color in each case's else branch and row 1 the other color. The
            // result goes to whichever swatch activeColorSlot names.
            if ((column >= 0) && (row >= 0))
            {
                Color black = Color.Black;
                switch (column)
                {
                    case 0:
                        if (row != 0)
                        {
                            black = Color.White;
                        }
                        else
                        {
                            black = Color.Black;
                        }
                        break;

                    case 1:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xc0, 0xc0, 0xc0);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0x80, 0x80);
                        }
                        break;

                    case 2:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0, 0);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0, 0);
                        }
                        break;

                    case 3:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0xff, 0);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0x80, 0);
                        }
                        break;

                    case 4:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0, 0xff, 0);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0x80, 0);
                        }
                        break;

                    case 5:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0, 0xff, 0xff);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0x80, 0x80);
                        }
                        break;

                    case 6:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0, 0, 0xff);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0, 0x80);
                        }
                        break;

                    case 7:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0, 0xff);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0, 0x80);
                        }
                        break;

                    case 8:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0xff, 0x80);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0x80, 0x40);
                        }
                        break;

                    case 9:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0, 0xff, 0x80);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0x40, 0x40);
                        }
                        break;

                    case 10:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0x80, 0xff, 0xff);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0x80, 0xff);
                        }
                        break;

                    case 11:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0x80, 0x80, 0xff);
                        }
                        else
                        {
                            black = Color.FromArgb(0, 0x40, 0x80);
                        }
                        break;

                    case 12:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0, 0x80);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0, 0xff);
                        }
                        break;

                    case 13:
                        if (row != 0)
                        {
                            black = Color.FromArgb(0xff, 0x80, 0x40);
                        }
                        else
                        {
                            black = Color.FromArgb(0x80, 0x40, 0);
                        }
                        break;
                }
                // The front slot updates the swatch, the stored color, a new brush and the pen;
                // the back slot has no brush to replace.
                if (this.activeColorSlot == 1)
                {
                    this.colorFront.BackColor = black;
                    DrawingSettings.FrontColor = black;
                    // The brush is replaced as in colorFront_MouseDown.
                    DrawingSettings.FrontBrush = new SolidBrush(black);
                    DrawingSettings.FrontPen.Color = black;
                }
                else
                {
                    this.colorBack.BackColor = black;
                    DrawingSettings.BackColor = black;
                    DrawingSettings.BackPen.Color = black;
                }
            }
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The pen width kept in PenWidth and the pen's own width are set together so later drawing
        /// and the current pen match. The same applies to each width and style button.
        /// </summary>
        private void penw1_Click(object sender, EventArgs e)
        {
            this.ResetPenWidthBorders();
            this.penw1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenWidth = 1;
            DrawingSettings.FrontPen.Width = 1f;
        }

        private void penw2_Click(object sender, EventArgs e)
        {
            this.ResetPenWidthBorders();
            this.penw2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenWidth = 2;
            DrawingSettings.FrontPen.Width = 2f;
        }

        private void penw3_Click(object sender, EventArgs e)
        {
            this.ResetPenWidthBorders();
            this.penw3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenWidth = 3;
            DrawingSettings.FrontPen.Width = 3f;
        }

        private void penw4_Click(object sender, EventArgs e)
        {
            this.ResetPenWidthBorders();
            this.penw4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenWidth = 4;
            DrawingSettings.FrontPen.Width = 4f;
        }

        /// <summary>
        /// Creates and positions a library window only when none is registered. It is neither shown
        /// nor given an MDI parent here.
        /// </summary>
        private void PictureLib_Click(object sender, EventArgs e)
        {
            if (OpenFormsChecker.LibrariesInstance == null)
            {
                OpenFormsChecker.LibrariesInstance = new Libraries();
                this.PositionLibraries();
            }
        }

        private void ps01_Click(object sender, EventArgs e)
        {
            this.ResetPenStyleBorders();
            this.ps01.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenDashStyle = DashStyle.Solid;
            DrawingSettings.FrontPen.DashStyle = DashStyle.Solid;
        }

        private void ps02_Click(object sender, EventArgs e)
        {
            this.ResetPenStyleBorders();
            this.ps02.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenDashStyle = DashStyle.DashDotDot;
            DrawingSettings.FrontPen.DashStyle = DashStyle.DashDotDot;
        }

        private void ps03_Click(object sender, EventArgs e)
        {
            this.ResetPenStyleBorders();
            this.ps03.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenDashStyle = DashStyle.Dot;
            DrawingSettings.FrontPen.DashStyle = DashStyle.Dot;
        }

        private void ps04_Click(object sender, EventArgs e)
        {
            this.ResetPenStyleBorders();
            this.ps04.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            DrawingSettings.PenDashStyle = DashStyle.Dot;
            DrawingSettings.FrontPen.DashStyle = DashStyle.Dot;
        }

        private void RulerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ToggleRuler();
        }

        private void SaveOtherToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveImageAs();
        }

        /// <summary>
        /// Runs the same scan but throws away the frame rate it detects.
        /// </summary>
        public static void DetectDeviceCount(ref int deviceCount)
        {
            double frameRate = 0.0;
            Form1.DetectDeviceFrameRate(ref deviceCount, ref frameRate);
        }

        /// <summary>
        /// Scans the DirectShow video input devices and tests each device path against three
        /// VID/PID pairs. The first match sets frameRate to 30, 40 or 20 and returns at once.
        /// deviceCount counts the devices passed before a match, or all of them when none matches,
        /// and in that case frameRate becomes 60.
        /// </summary>
        public static void DetectDeviceFrameRate(ref int deviceCount, ref double frameRate)
        {
            DsDevice[] devicesOfCat = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            deviceCount = 0;
            foreach (DsDevice device in devicesOfCat)
            {
                // Upper-casing makes the VID_ and PID_ substring tests independent of case.
                string path = device.DevicePath.ToUpper();
                if (((Form1.ProductName == "SydeLia Microscope") || (Form1.ProductName != "PID_0304")) && (path.IndexOf("VID_A16F") >= 0) && (path.IndexOf("PID_0304") >= 0))
                {
                    frameRate = 30.0;
                    return;
                }
                if (((Form1.ProductName == "SydeLia Microscope") || (Form1.ProductName != "PID_2CE9")) && (path.IndexOf("VID_5E2C") >= 0) && (path.IndexOf("PID_2CE9") >= 0))
                {
                    frameRate = 40.0;
                    return;
                }
                if (((Form1.ProductName == "SydeLia Microscope") || (Form1.ProductName != "PID_5004")) && (path.IndexOf("VID_A16F") >= 0) && (path.IndexOf("PID_5004") >= 0))
                {
                    frameRate = 20.0;
                    return;
                }
                deviceCount++;
            }
            frameRate = 60.0;
        }

        private void TileHorizontalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(System.Windows.Forms.MdiLayout.TileHorizontal);
        }

        private void TileVerticalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.LayoutMdi(System.Windows.Forms.MdiLayout.TileVertical);
        }

        /// <summary>
        /// Stops as soon as the device reports HasFrames true; until then every tick tries to create
        /// it again.
        /// </summary>
        private void deviceTimer_Tick(object sender, EventArgs e)
        {
            // Increments the counter it shares with startupTimer_Tick.
            this.tickCount++;
            this.CreateCaptureDevice();
            if ((this.captureDevice != null) && this.captureDevice.HasFrames)
            {
                this.deviceTimer.Stop();
                // Sets the Pause icon with a text other than the frozen-state literal, so the next
                // TogglePlayback click freezes the frame.
                this.UpdateToolButton("Play", "일시정지", "Pause");
                this.ShowCameraPanel();
            }
        }

        private void idleTimer_Tick(object sender, EventArgs e)
        {
            this.idleTicks++;
        }

        /// <summary>
        /// Every 200 ms, sends a fresh frame to the calibration window until CalibrationStopped is
        /// set; OpenAutoCalibration starts it again.
        /// </summary>
        private void calibrationFeedTimer_Tick(object sender, EventArgs e)
        {
            if (CalibrationStopped)
            {
                this.calibrationFeedTimer.Stop();
            }
            else
            {
                this.FeedAutoCalibration();
            }
        }

        /// <summary>
        /// Stops itself once the calibration window's handle exists, that is, once Created is true.
        /// AutoCalibrateWindow must be set whenever this timer ticks.
        /// </summary>
        private void calibrationWatchTimer_Tick(object sender, EventArgs e)
        {
            if (this.AutoCalibrateWindow.Created)
            {
                this.calibrationWatchTimer.Stop();
            }
        }

        /// <summary>
        /// Every 800 ms: while deviceFrameRate is above 55 (the initial 999, or 60 when no device
        /// matched), it rescans the devices, and from the fourth tick on it shows the connect
        /// prompt. Once a matched rate is stored and more than two ticks have passed, it stops,
        /// removes the alert window, shows the tool panels and creates the camera window. Example:
        /// a device present from the start is found on tick 1, and the camera opens on tick 3,
        /// about 2.4 s after Load.
        /// </summary>
        private void startupTimer_Tick(object sender, EventArgs e)
        {
            this.tickCount++;
            if (this.deviceFrameRate <= 55.0)
            {
                if (this.tickCount > 2)
                {
                    this.startupTimer.Stop();
                    this.alertForm.Hide();
                    this.alertForm.Dispose();
                    this.ShowToolPanels();
                    this.CreateCameraWindow();
                }
            }
            else
            {
                if (this.tickCount > 3)
                {
                    this.alertForm.textBox1.Text = Localizer.SelectLocalized("Please connect device", "请连接好设备", "請連接好設備", "현미경을 연결합니다");
                }
                int deviceCount = 0;
                // Passes the field by ref, so the detected rate is stored straight into
                // deviceFrameRate for the next tick and for CreateCameraWindow.
                Form1.DetectDeviceFrameRate(ref deviceCount, ref this.deviceFrameRate);
            }
        }

        /// <summary>
        /// While the feed is enabled, each tick replaces ImageContrast.sourceCapture with a new
        /// bitmap, or with null when no frame is available.
        /// </summary>
        private void contrastFeedTimer_Tick(object sender, EventArgs e)
        {
            if (ContrastFeedEnabled)
            {
                ImageContrast.sourceCapture = this.CaptureCurrentBitmap();
            }
        }

        private void VideoLib_Click(object sender, EventArgs e)
        {
        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }
    }
}
