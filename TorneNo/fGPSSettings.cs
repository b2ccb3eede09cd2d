/*
 * Shows and stores the settings for track recording, SMS sending, speed limits, skin and language,
 * keeping them as text values under the registry key keyLocalDC. On load, Localization picks a
 * language file through an index file and the stored Locale value and relabels the controls,
 * GetRegData copies the registry values into public string fields, and UpdateGPS fills the first
 * tab. Switching tabs refreshes that tab from the fields. Apply writes back only the current tab's
 * controls, then rereads the registry and refreshes the tab. The Update methods read the fields
 * GetRegData fills, so it must run before any of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace TorneNo
{
	public class fGPSSettings : System.Windows.Forms.Form
	{
        /// <summary>
        /// Path of the language file whose texts Localization last applied; each call rebuilds it
        /// from the index file or the fallback file.
        /// </summary>
        public string localepath = "";
        /// <summary>
        /// Locale value from the registry; Localization keeps its case, while UpdateLang overwrites
        /// it with a lowercased copy.
        /// </summary>
        public string locale = "";
		private const string HKCU_Root = "HKEY_CURRENT_USER";
        private const string subkeyHTC = @"Software\HTC\Manila";
        // хак для получения локали в HTC TP2/3
        private const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";
        // конец хака

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mSave;
		private System.Windows.Forms.MenuItem mExit;
		private System.Windows.Forms.PictureBox pbMain;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TabControl tcSettings;
		private System.Windows.Forms.TabPage tpGPS;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lbDiscretnostEfemerid;
		private System.Windows.Forms.TabPage tpSMS;
		private System.Windows.Forms.Label lbRezgimTreca;
		private System.Windows.Forms.TextBox tbDistGPS;
		private System.Windows.Forms.Label lbDiscretnostTreka;
		private System.Windows.Forms.TextBox tbTimeGPS;

		/// <summary>
		/// Registry values cached as text by GetRegData; they stay null until it runs, so an Update
		/// method called earlier would throw on them.
		/// </summary>
		public string TimeOut;
		public string ControlDistancia;

		private System.Windows.Forms.RadioButton rbGPSLogHand;
		private System.Windows.Forms.RadioButton rbGPSLogAuto;

		/// <summary>
		/// "0" selects the manual recording button; any other text selects the automatic one.
		/// </summary>
		public string AutoRecordTrack;

        private Panel panel3;
        private Panel panel4;
        private Label lbPoluchatelSMS;
        private Panel panel5;
        private Label lbSMSNumber;
        private Label lbSMSName;
        private Button btnSelect;
        private TextBox tbRecipients;
        private Label lbOtpravitelSMS;
        private RadioButton rbSMSHand;
        private RadioButton rbSMSAuto;
        private Label lbRezgimSMS;
        private TextBox tbTimeOutSMS;
        private Label lbDiscretnostSMS;
        /// <summary>
        /// SMS values loaded by GetRegData; AutoSMS follows the same rule as AutoRecordTrack, where
        /// "0" means manual.
        /// </summary>
        public string PhoneSMS;
        public string NameSMS;
        public string TimeOutSMS;
        public string AutoSMS;
        public string RecipientSMS;
        private InputPanel ipKey;
        private TabPage tpControlSpeed;
        private Panel panel6;
        private TextBox tbMaxSpeed;
        private Label lbMaxSpeed;
        public string timeZone;
        public string SummerTime;
        public string maxSpeed;
        private TabPage tpSkin;
        private RadioButton rbSkinWhite;
        private RadioButton rbSkinBlack;
        private Label lbSkin;
        /// <summary>
        /// Only the exact text "black" checks the black button; any other stored value is shown as
        /// white.
        /// </summary>
        public string Skin;
        private TabPage tpLang;
        private Label lbLangTitle;
        private Panel panel8;
        private ListBox lbFilesLocales;
        private Panel panel7;
        private Label lbLocaleManila;
        private Label lbLocaleFile;

        /// <summary>
        /// When empty and FormatTrack is "0", GetRegData puts a default folder here without writing
        /// it to the registry.
        /// </summary>
        public string PathTrack;
        public string FormatTrack;

        private Label lbPathTrack;
        private Label lbFormatTrack;
        private Panel panel9;
        private PictureBox pbSearch;
        private TextBox tbPathTrack;
        private CheckBox rbGPS_GoogleMaps;
        private CheckBox rbGPS_YandexMaps;

        /// <summary>
        /// Unlike the other cached values this starts as an empty string; GetRegData replaces it,
        /// using "500" when no value is stored.
        /// </summary>
        public string DistanceSpeedCam = "";
        private TextBox tbDalnostSpeedCam;
        private Label lbDalnostSppedCam;
		/// <summary>
		/// Owns ipKey, which is created with this container, so disposing the container also
		/// releases the input panel.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Only builds the controls; the stored values and the language texts are loaded in the
		/// Load handler.
		/// </summary>
		public fGPSSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The container is disposed first, which covers ipKey, and the base form then disposes its
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Controls docked to Top are laid out in reverse order of adding, so the first one added
		/// sits lowest: on the GPS tab the Google checkbox, added first, lands at y 201, and the
		/// ephemeris label, added last, lands at y 0. The tab pages are added in the order GPS,
		/// SMS, speed, skin, language, and that gives the indices 0 to 4 that the tab handlers and
		/// mSave_Click test. The first two text boxes on the GPS tab and their labels are hidden,
		/// but they are still filled and saved.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fGPSSettings));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mSave = new System.Windows.Forms.MenuItem();
			this.mExit = new System.Windows.Forms.MenuItem();
			this.pbMain = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tcSettings = new System.Windows.Forms.TabControl();
			this.tpGPS = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.rbGPS_GoogleMaps = new System.Windows.Forms.CheckBox();
			this.rbGPS_YandexMaps = new System.Windows.Forms.CheckBox();
			this.lbFormatTrack = new System.Windows.Forms.Label();
			this.panel9 = new System.Windows.Forms.Panel();
			this.pbSearch = new System.Windows.Forms.PictureBox();
			this.tbPathTrack = new System.Windows.Forms.TextBox();
			this.lbPathTrack = new System.Windows.Forms.Label();
			this.rbGPSLogHand = new System.Windows.Forms.RadioButton();
			this.rbGPSLogAuto = new System.Windows.Forms.RadioButton();
			this.lbRezgimTreca = new System.Windows.Forms.Label();
			this.tbDistGPS = new System.Windows.Forms.TextBox();
			this.lbDiscretnostTreka = new System.Windows.Forms.Label();
			this.tbTimeGPS = new System.Windows.Forms.TextBox();
			this.lbDiscretnostEfemerid = new System.Windows.Forms.Label();
			this.tpSMS = new System.Windows.Forms.TabPage();
			this.rbSMSHand = new System.Windows.Forms.RadioButton();
			this.rbSMSAuto = new System.Windows.Forms.RadioButton();
			this.lbRezgimSMS = new System.Windows.Forms.Label();
			this.tbTimeOutSMS = new System.Windows.Forms.TextBox();
			this.lbDiscretnostSMS = new System.Windows.Forms.Label();
			this.tbRecipients = new System.Windows.Forms.TextBox();
			this.lbOtpravitelSMS = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.lbSMSNumber = new System.Windows.Forms.Label();
			this.lbSMSName = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.btnSelect = new System.Windows.Forms.Button();
			this.lbPoluchatelSMS = new System.Windows.Forms.Label();
			this.tpControlSpeed = new System.Windows.Forms.TabPage();
			this.panel6 = new System.Windows.Forms.Panel();
			this.tbDalnostSpeedCam = new System.Windows.Forms.TextBox();
			this.lbDalnostSppedCam = new System.Windows.Forms.Label();
			this.tbMaxSpeed = new System.Windows.Forms.TextBox();
			this.lbMaxSpeed = new System.Windows.Forms.Label();
			this.tpSkin = new System.Windows.Forms.TabPage();
			this.rbSkinWhite = new System.Windows.Forms.RadioButton();
			this.rbSkinBlack = new System.Windows.Forms.RadioButton();
			this.lbSkin = new System.Windows.Forms.Label();
			this.tpLang = new System.Windows.Forms.TabPage();
			this.panel8 = new System.Windows.Forms.Panel();
			this.lbFilesLocales = new System.Windows.Forms.ListBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.lbLocaleFile = new System.Windows.Forms.Label();
			this.lbLocaleManila = new System.Windows.Forms.Label();
			this.lbLangTitle = new System.Windows.Forms.Label();
			this.ipKey = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panel1.SuspendLayout();
			this.tcSettings.SuspendLayout();
			this.tpGPS.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel9.SuspendLayout();
			this.tpSMS.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.tpControlSpeed.SuspendLayout();
			this.panel6.SuspendLayout();
			this.tpSkin.SuspendLayout();
			this.tpLang.SuspendLayout();
			this.panel8.SuspendLayout();
			this.panel7.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mSave);
			this.mainMenu1.MenuItems.Add(this.mExit);
			// 
			// mSave
			// 
			this.mSave.Text = "Применить";
			this.mSave.Click += new System.EventHandler(this.mSave_Click);
			// 
			// mExit
			// 
			this.mExit.Text = "Выход";
			this.mExit.Click += new System.EventHandler(this.mExit_Click);
			// 
			// pbMain
			// 
			this.pbMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.pbMain.Image = ((System.Drawing.Image)(resources.GetObject("pbMain.Image")));
			this.pbMain.Location = new System.Drawing.Point(0, 0);
			this.pbMain.Name = "pbMain";
			this.pbMain.Size = new System.Drawing.Size(240, 26);
			this.pbMain.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tcSettings);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 26);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 242);
			// 
			// tcSettings
			// 
			this.tcSettings.Controls.Add(this.tpGPS);
			this.tcSettings.Controls.Add(this.tpSMS);
			this.tcSettings.Controls.Add(this.tpControlSpeed);
			this.tcSettings.Controls.Add(this.tpSkin);
			this.tcSettings.Controls.Add(this.tpLang);
			this.tcSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcSettings.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.tcSettings.Location = new System.Drawing.Point(0, 0);
			this.tcSettings.Name = "tcSettings";
			this.tcSettings.SelectedIndex = 0;
			this.tcSettings.Size = new System.Drawing.Size(240, 242);
			this.tcSettings.TabIndex = 0;
			this.tcSettings.SelectedIndexChanged += new System.EventHandler(this.tcSettings_SelectedIndexChanged);
			// 
			// tpGPS
			// 
			this.tpGPS.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tpGPS.Controls.Add(this.panel2);
			this.tpGPS.Location = new System.Drawing.Point(0, 0);
			this.tpGPS.Name = "tpGPS";
			this.tpGPS.Size = new System.Drawing.Size(240, 215);
			this.tpGPS.Text = "Настройки GPS";
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel2.Controls.Add(this.rbGPS_GoogleMaps);
			this.panel2.Controls.Add(this.rbGPS_YandexMaps);
			this.panel2.Controls.Add(this.lbFormatTrack);
			this.panel2.Controls.Add(this.panel9);
			this.panel2.Controls.Add(this.lbPathTrack);
			this.panel2.Controls.Add(this.rbGPSLogHand);
			this.panel2.Controls.Add(this.rbGPSLogAuto);
			this.panel2.Controls.Add(this.lbRezgimTreca);
			this.panel2.Controls.Add(this.tbDistGPS);
			this.panel2.Controls.Add(this.lbDiscretnostTreka);
			this.panel2.Controls.Add(this.tbTimeGPS);
			this.panel2.Controls.Add(this.lbDiscretnostEfemerid);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(240, 215);
			// 
			// rbGPS_GoogleMaps
			// 
			this.rbGPS_GoogleMaps.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbGPS_GoogleMaps.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbGPS_GoogleMaps.Location = new System.Drawing.Point(0, 201);
			this.rbGPS_GoogleMaps.Name = "rbGPS_GoogleMaps";
			this.rbGPS_GoogleMaps.Size = new System.Drawing.Size(240, 17);
			this.rbGPS_GoogleMaps.TabIndex = 19;
			this.rbGPS_GoogleMaps.Text = "Google Maps && Google Earth";
			this.rbGPS_GoogleMaps.CheckedChanged += new System.EventHandler(this.rbGPS_GoogleMaps_CheckStateChanged);
			// 
			// rbGPS_YandexMaps
			// 
			this.rbGPS_YandexMaps.Checked = true;
			this.rbGPS_YandexMaps.CheckState = System.Windows.Forms.CheckState.Checked;
			this.rbGPS_YandexMaps.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbGPS_YandexMaps.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbGPS_YandexMaps.Location = new System.Drawing.Point(0, 184);
			this.rbGPS_YandexMaps.Name = "rbGPS_YandexMaps";
			this.rbGPS_YandexMaps.Size = new System.Drawing.Size(240, 17);
			this.rbGPS_YandexMaps.TabIndex = 18;
			this.rbGPS_YandexMaps.Text = "Yandex Maps";
			this.rbGPS_YandexMaps.CheckedChanged += new System.EventHandler(this.rbGPS_YandexMaps_CheckStateChanged);
			// 
			// lbFormatTrack
			// 
			this.lbFormatTrack.BackColor = System.Drawing.Color.Gray;
			this.lbFormatTrack.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbFormatTrack.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbFormatTrack.ForeColor = System.Drawing.Color.White;
			this.lbFormatTrack.Location = new System.Drawing.Point(0, 170);
			this.lbFormatTrack.Name = "lbFormatTrack";
			this.lbFormatTrack.Size = new System.Drawing.Size(240, 14);
			this.lbFormatTrack.Text = "Формат записи трека";
			this.lbFormatTrack.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panel9
			// 
			this.panel9.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel9.Controls.Add(this.pbSearch);
			this.panel9.Controls.Add(this.tbPathTrack);
			this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel9.Location = new System.Drawing.Point(0, 144);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(240, 26);
			// 
			// pbSearch
			// 
			this.pbSearch.Image = ((System.Drawing.Image)(resources.GetObject("pbSearch.Image")));
			this.pbSearch.Location = new System.Drawing.Point(218, 4);
			this.pbSearch.Name = "pbSearch";
			this.pbSearch.Size = new System.Drawing.Size(18, 18);
			this.pbSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbSearch.Click += new System.EventHandler(this.pbSearch_Click);
			// 
			// tbPathTrack
			// 
			this.tbPathTrack.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbPathTrack.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.tbPathTrack.Location = new System.Drawing.Point(3, 3);
			this.tbPathTrack.Name = "tbPathTrack";
			this.tbPathTrack.Size = new System.Drawing.Size(234, 21);
			this.tbPathTrack.TabIndex = 0;
			// 
			// lbPathTrack
			// 
			this.lbPathTrack.BackColor = System.Drawing.Color.Gray;
			this.lbPathTrack.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbPathTrack.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbPathTrack.ForeColor = System.Drawing.Color.White;
			this.lbPathTrack.Location = new System.Drawing.Point(0, 130);
			this.lbPathTrack.Name = "lbPathTrack";
			this.lbPathTrack.Size = new System.Drawing.Size(240, 14);
			this.lbPathTrack.Text = "Путь записи треков";
			this.lbPathTrack.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// rbGPSLogHand
			// 
			this.rbGPSLogHand.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbGPSLogHand.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbGPSLogHand.Location = new System.Drawing.Point(0, 110);
			this.rbGPSLogHand.Name = "rbGPSLogHand";
			this.rbGPSLogHand.Size = new System.Drawing.Size(240, 20);
			this.rbGPSLogHand.TabIndex = 8;
			this.rbGPSLogHand.TabStop = false;
			this.rbGPSLogHand.Text = "Ручной режим";
			// 
			// rbGPSLogAuto
			// 
			this.rbGPSLogAuto.Checked = true;
			this.rbGPSLogAuto.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbGPSLogAuto.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbGPSLogAuto.Location = new System.Drawing.Point(0, 90);
			this.rbGPSLogAuto.Name = "rbGPSLogAuto";
			this.rbGPSLogAuto.Size = new System.Drawing.Size(240, 20);
			this.rbGPSLogAuto.TabIndex = 7;
			this.rbGPSLogAuto.Text = "Автоматический режим";
			// 
			// lbRezgimTreca
			// 
			this.lbRezgimTreca.BackColor = System.Drawing.Color.Gray;
			this.lbRezgimTreca.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbRezgimTreca.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbRezgimTreca.ForeColor = System.Drawing.Color.White;
			this.lbRezgimTreca.Location = new System.Drawing.Point(0, 76);
			this.lbRezgimTreca.Name = "lbRezgimTreca";
			this.lbRezgimTreca.Size = new System.Drawing.Size(240, 14);
			this.lbRezgimTreca.Text = "Режим записи трека";
			this.lbRezgimTreca.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tbDistGPS
			// 
			this.tbDistGPS.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbDistGPS.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbDistGPS.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbDistGPS.Location = new System.Drawing.Point(0, 52);
			this.tbDistGPS.Name = "tbDistGPS";
			this.tbDistGPS.Size = new System.Drawing.Size(240, 24);
			this.tbDistGPS.TabIndex = 3;
			this.tbDistGPS.Text = "10";
			this.tbDistGPS.Visible = false;
			this.tbDistGPS.GotFocus += new System.EventHandler(this.tbDistGPS_GotFocus);
			this.tbDistGPS.LostFocus += new System.EventHandler(this.tbDistGPS_LostFocus);
			// 
			// lbDiscretnostTreka
			// 
			this.lbDiscretnostTreka.BackColor = System.Drawing.Color.Gray;
			this.lbDiscretnostTreka.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDiscretnostTreka.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbDiscretnostTreka.ForeColor = System.Drawing.Color.White;
			this.lbDiscretnostTreka.Location = new System.Drawing.Point(0, 38);
			this.lbDiscretnostTreka.Name = "lbDiscretnostTreka";
			this.lbDiscretnostTreka.Size = new System.Drawing.Size(240, 14);
			this.lbDiscretnostTreka.Text = "Дискретность записи трека (метры)";
			this.lbDiscretnostTreka.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbDiscretnostTreka.Visible = false;
			// 
			// tbTimeGPS
			// 
			this.tbTimeGPS.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbTimeGPS.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbTimeGPS.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbTimeGPS.Location = new System.Drawing.Point(0, 14);
			this.tbTimeGPS.Name = "tbTimeGPS";
			this.tbTimeGPS.Size = new System.Drawing.Size(240, 24);
			this.tbTimeGPS.TabIndex = 1;
			this.tbTimeGPS.Text = "5";
			this.tbTimeGPS.Visible = false;
			this.tbTimeGPS.GotFocus += new System.EventHandler(this.tbTimeGPS_GotFocus);
			this.tbTimeGPS.LostFocus += new System.EventHandler(this.tbTimeGPS_LostFocus);
			// 
			// lbDiscretnostEfemerid
			// 
			this.lbDiscretnostEfemerid.BackColor = System.Drawing.Color.Gray;
			this.lbDiscretnostEfemerid.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDiscretnostEfemerid.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbDiscretnostEfemerid.ForeColor = System.Drawing.Color.White;
			this.lbDiscretnostEfemerid.Location = new System.Drawing.Point(0, 0);
			this.lbDiscretnostEfemerid.Name = "lbDiscretnostEfemerid";
			this.lbDiscretnostEfemerid.Size = new System.Drawing.Size(240, 14);
			this.lbDiscretnostEfemerid.Text = "Дискретность считывания эфемерид";
			this.lbDiscretnostEfemerid.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbDiscretnostEfemerid.Visible = false;
			// 
			// tpSMS
			// 
			this.tpSMS.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tpSMS.Controls.Add(this.rbSMSHand);
			this.tpSMS.Controls.Add(this.rbSMSAuto);
			this.tpSMS.Controls.Add(this.lbRezgimSMS);
			this.tpSMS.Controls.Add(this.tbTimeOutSMS);
			this.tpSMS.Controls.Add(this.lbDiscretnostSMS);
			this.tpSMS.Controls.Add(this.tbRecipients);
			this.tpSMS.Controls.Add(this.lbOtpravitelSMS);
			this.tpSMS.Controls.Add(this.panel3);
			this.tpSMS.Controls.Add(this.lbPoluchatelSMS);
			this.tpSMS.Location = new System.Drawing.Point(0, 0);
			this.tpSMS.Name = "tpSMS";
			this.tpSMS.Size = new System.Drawing.Size(232, 213);
			this.tpSMS.Text = "Настройки СМС";
			// 
			// rbSMSHand
			// 
			this.rbSMSHand.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSMSHand.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbSMSHand.Location = new System.Drawing.Point(0, 166);
			this.rbSMSHand.Name = "rbSMSHand";
			this.rbSMSHand.Size = new System.Drawing.Size(232, 20);
			this.rbSMSHand.TabIndex = 27;
			this.rbSMSHand.TabStop = false;
			this.rbSMSHand.Text = "Ручной режим";
			// 
			// rbSMSAuto
			// 
			this.rbSMSAuto.Checked = true;
			this.rbSMSAuto.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSMSAuto.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbSMSAuto.Location = new System.Drawing.Point(0, 146);
			this.rbSMSAuto.Name = "rbSMSAuto";
			this.rbSMSAuto.Size = new System.Drawing.Size(232, 20);
			this.rbSMSAuto.TabIndex = 26;
			this.rbSMSAuto.Text = "Автоматический режим";
			// 
			// lbRezgimSMS
			// 
			this.lbRezgimSMS.BackColor = System.Drawing.Color.Gray;
			this.lbRezgimSMS.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbRezgimSMS.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbRezgimSMS.ForeColor = System.Drawing.Color.White;
			this.lbRezgimSMS.Location = new System.Drawing.Point(0, 132);
			this.lbRezgimSMS.Name = "lbRezgimSMS";
			this.lbRezgimSMS.Size = new System.Drawing.Size(232, 14);
			this.lbRezgimSMS.Text = "Режим отправки СМС";
			this.lbRezgimSMS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tbTimeOutSMS
			// 
			this.tbTimeOutSMS.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbTimeOutSMS.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbTimeOutSMS.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbTimeOutSMS.Location = new System.Drawing.Point(0, 108);
			this.tbTimeOutSMS.Name = "tbTimeOutSMS";
			this.tbTimeOutSMS.Size = new System.Drawing.Size(232, 24);
			this.tbTimeOutSMS.TabIndex = 25;
			this.tbTimeOutSMS.Text = "120";
			this.tbTimeOutSMS.GotFocus += new System.EventHandler(this.tbTimeOutSMS_GotFocus);
			this.tbTimeOutSMS.LostFocus += new System.EventHandler(this.tbTimeOutSMS_LostFocus);
			// 
			// lbDiscretnostSMS
			// 
			this.lbDiscretnostSMS.BackColor = System.Drawing.Color.Gray;
			this.lbDiscretnostSMS.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDiscretnostSMS.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbDiscretnostSMS.ForeColor = System.Drawing.Color.White;
			this.lbDiscretnostSMS.Location = new System.Drawing.Point(0, 94);
			this.lbDiscretnostSMS.Name = "lbDiscretnostSMS";
			this.lbDiscretnostSMS.Size = new System.Drawing.Size(232, 14);
			this.lbDiscretnostSMS.Text = "Дискретность отправки СМС";
			this.lbDiscretnostSMS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tbRecipients
			// 
			this.tbRecipients.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbRecipients.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbRecipients.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbRecipients.Location = new System.Drawing.Point(0, 70);
			this.tbRecipients.Name = "tbRecipients";
			this.tbRecipients.Size = new System.Drawing.Size(232, 24);
			this.tbRecipients.TabIndex = 21;
			this.tbRecipients.Text = "B&L Group";
			this.tbRecipients.GotFocus += new System.EventHandler(this.tbRecipients_GotFocus);
			this.tbRecipients.LostFocus += new System.EventHandler(this.tbRecipients_LostFocus);
			// 
			// lbOtpravitelSMS
			// 
			this.lbOtpravitelSMS.BackColor = System.Drawing.Color.Gray;
			this.lbOtpravitelSMS.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbOtpravitelSMS.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbOtpravitelSMS.ForeColor = System.Drawing.Color.White;
			this.lbOtpravitelSMS.Location = new System.Drawing.Point(0, 56);
			this.lbOtpravitelSMS.Name = "lbOtpravitelSMS";
			this.lbOtpravitelSMS.Size = new System.Drawing.Size(232, 14);
			this.lbOtpravitelSMS.Text = "Отправитель СМС";
			this.lbOtpravitelSMS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.panel5);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 14);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(232, 42);
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel5.Controls.Add(this.lbSMSNumber);
			this.panel5.Controls.Add(this.lbSMSName);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(191, 42);
			// 
			// lbSMSNumber
			// 
			this.lbSMSNumber.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbSMSNumber.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbSMSNumber.Location = new System.Drawing.Point(0, 20);
			this.lbSMSNumber.Name = "lbSMSNumber";
			this.lbSMSNumber.Size = new System.Drawing.Size(191, 20);
			this.lbSMSNumber.Text = "Номер";
			// 
			// lbSMSName
			// 
			this.lbSMSName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbSMSName.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbSMSName.Location = new System.Drawing.Point(0, 0);
			this.lbSMSName.Name = "lbSMSName";
			this.lbSMSName.Size = new System.Drawing.Size(191, 20);
			this.lbSMSName.Text = "ФИО";
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel4.Controls.Add(this.btnSelect);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel4.Location = new System.Drawing.Point(191, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(41, 42);
			// 
			// btnSelect
			// 
			this.btnSelect.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.btnSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.btnSelect.Location = new System.Drawing.Point(0, 0);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(41, 42);
			this.btnSelect.TabIndex = 0;
			this.btnSelect.Text = "...";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// lbPoluchatelSMS
			// 
			this.lbPoluchatelSMS.BackColor = System.Drawing.Color.Gray;
			this.lbPoluchatelSMS.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbPoluchatelSMS.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbPoluchatelSMS.ForeColor = System.Drawing.Color.White;
			this.lbPoluchatelSMS.Location = new System.Drawing.Point(0, 0);
			this.lbPoluchatelSMS.Name = "lbPoluchatelSMS";
			this.lbPoluchatelSMS.Size = new System.Drawing.Size(232, 14);
			this.lbPoluchatelSMS.Text = "Получатель СМС (моб. телефон)";
			this.lbPoluchatelSMS.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tpControlSpeed
			// 
			this.tpControlSpeed.Controls.Add(this.panel6);
			this.tpControlSpeed.Location = new System.Drawing.Point(0, 0);
			this.tpControlSpeed.Name = "tpControlSpeed";
			this.tpControlSpeed.Size = new System.Drawing.Size(232, 213);
			this.tpControlSpeed.Text = "Время и скорость";
			// 
			// panel6
			// 
			this.panel6.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel6.Controls.Add(this.tbDalnostSpeedCam);
			this.panel6.Controls.Add(this.lbDalnostSppedCam);
			this.panel6.Controls.Add(this.tbMaxSpeed);
			this.panel6.Controls.Add(this.lbMaxSpeed);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel6.Location = new System.Drawing.Point(0, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(232, 213);
			// 
			// tbDalnostSpeedCam
			// 
			this.tbDalnostSpeedCam.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbDalnostSpeedCam.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbDalnostSpeedCam.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbDalnostSpeedCam.Location = new System.Drawing.Point(0, 52);
			this.tbDalnostSpeedCam.Name = "tbDalnostSpeedCam";
			this.tbDalnostSpeedCam.Size = new System.Drawing.Size(232, 24);
			this.tbDalnostSpeedCam.TabIndex = 11;
			this.tbDalnostSpeedCam.Text = "500";
			this.tbDalnostSpeedCam.GotFocus += new System.EventHandler(this.tbDalnostSpeedCam_GotFocus);
			this.tbDalnostSpeedCam.LostFocus += new System.EventHandler(this.tbDalnostSpeedCam_LostFocus);
			// 
			// lbDalnostSppedCam
			// 
			this.lbDalnostSppedCam.BackColor = System.Drawing.Color.Gray;
			this.lbDalnostSppedCam.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDalnostSppedCam.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbDalnostSppedCam.ForeColor = System.Drawing.Color.White;
			this.lbDalnostSppedCam.Location = new System.Drawing.Point(0, 38);
			this.lbDalnostSppedCam.Name = "lbDalnostSppedCam";
			this.lbDalnostSppedCam.Size = new System.Drawing.Size(232, 14);
			this.lbDalnostSppedCam.Text = "Дальность обнаружения радаров";
			this.lbDalnostSppedCam.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tbMaxSpeed
			// 
			this.tbMaxSpeed.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tbMaxSpeed.Dock = System.Windows.Forms.DockStyle.Top;
			this.tbMaxSpeed.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.tbMaxSpeed.Location = new System.Drawing.Point(0, 14);
			this.tbMaxSpeed.Name = "tbMaxSpeed";
			this.tbMaxSpeed.Size = new System.Drawing.Size(232, 24);
			this.tbMaxSpeed.TabIndex = 8;
			this.tbMaxSpeed.Text = "60";
			this.tbMaxSpeed.GotFocus += new System.EventHandler(this.tbMaxSpeed_GotFocus);
			this.tbMaxSpeed.LostFocus += new System.EventHandler(this.tbMaxSpeed_LostFocus);
			// 
			// lbMaxSpeed
			// 
			this.lbMaxSpeed.BackColor = System.Drawing.Color.Gray;
			this.lbMaxSpeed.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbMaxSpeed.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbMaxSpeed.ForeColor = System.Drawing.Color.White;
			this.lbMaxSpeed.Location = new System.Drawing.Point(0, 0);
			this.lbMaxSpeed.Name = "lbMaxSpeed";
			this.lbMaxSpeed.Size = new System.Drawing.Size(232, 14);
			this.lbMaxSpeed.Text = "Максимальная допустимая скорость";
			this.lbMaxSpeed.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tpSkin
			// 
			this.tpSkin.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tpSkin.Controls.Add(this.rbSkinWhite);
			this.tpSkin.Controls.Add(this.rbSkinBlack);
			this.tpSkin.Controls.Add(this.lbSkin);
			this.tpSkin.Location = new System.Drawing.Point(0, 0);
			this.tpSkin.Name = "tpSkin";
			this.tpSkin.Size = new System.Drawing.Size(232, 213);
			this.tpSkin.Text = "Скины";
			// 
			// rbSkinWhite
			// 
			this.rbSkinWhite.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSkinWhite.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbSkinWhite.Location = new System.Drawing.Point(0, 34);
			this.rbSkinWhite.Name = "rbSkinWhite";
			this.rbSkinWhite.Size = new System.Drawing.Size(232, 20);
			this.rbSkinWhite.TabIndex = 30;
			this.rbSkinWhite.TabStop = false;
			this.rbSkinWhite.Text = "Белый";
			// 
			// rbSkinBlack
			// 
			this.rbSkinBlack.Checked = true;
			this.rbSkinBlack.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSkinBlack.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.rbSkinBlack.Location = new System.Drawing.Point(0, 14);
			this.rbSkinBlack.Name = "rbSkinBlack";
			this.rbSkinBlack.Size = new System.Drawing.Size(232, 20);
			this.rbSkinBlack.TabIndex = 29;
			this.rbSkinBlack.Text = "Черный";
			// 
			// lbSkin
			// 
			this.lbSkin.BackColor = System.Drawing.Color.Gray;
			this.lbSkin.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbSkin.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.lbSkin.ForeColor = System.Drawing.Color.White;
			this.lbSkin.Location = new System.Drawing.Point(0, 0);
			this.lbSkin.Name = "lbSkin";
			this.lbSkin.Size = new System.Drawing.Size(232, 14);
			this.lbSkin.Text = "Скин";
			this.lbSkin.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tpLang
			// 
			this.tpLang.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.tpLang.Controls.Add(this.panel8);
			this.tpLang.Controls.Add(this.panel7);
			this.tpLang.Controls.Add(this.lbLangTitle);
			this.tpLang.Location = new System.Drawing.Point(0, 0);
			this.tpLang.Name = "tpLang";
			this.tpLang.Size = new System.Drawing.Size(232, 213);
			this.tpLang.Text = "Язык";
			// 
			// panel8
			// 
			this.panel8.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel8.Controls.Add(this.lbFilesLocales);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel8.Location = new System.Drawing.Point(0, 20);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(232, 126);
			// 
			// lbFilesLocales
			// 
			this.lbFilesLocales.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.lbFilesLocales.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbFilesLocales.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lbFilesLocales.Location = new System.Drawing.Point(0, 0);
			this.lbFilesLocales.Name = "lbFilesLocales";
			this.lbFilesLocales.Size = new System.Drawing.Size(232, 114);
			this.lbFilesLocales.TabIndex = 0;
			this.lbFilesLocales.SelectedIndexChanged += new System.EventHandler(this.lbFilesLocales_SelectedIndexChanged);
			// 
			// panel7
			// 
			this.panel7.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.panel7.Controls.Add(this.lbLocaleFile);
			this.panel7.Controls.Add(this.lbLocaleManila);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel7.Location = new System.Drawing.Point(0, 146);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(232, 67);
			// 
			// lbLocaleFile
			// 
			this.lbLocaleFile.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbLocaleFile.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbLocaleFile.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
			this.lbLocaleFile.Location = new System.Drawing.Point(0, 20);
			this.lbLocaleFile.Name = "lbLocaleFile";
			this.lbLocaleFile.Size = new System.Drawing.Size(232, 20);
			this.lbLocaleFile.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lbLocaleManila
			// 
			this.lbLocaleManila.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbLocaleManila.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbLocaleManila.Location = new System.Drawing.Point(0, 0);
			this.lbLocaleManila.Name = "lbLocaleManila";
			this.lbLocaleManila.Size = new System.Drawing.Size(232, 20);
			this.lbLocaleManila.Text = "Файл локали трекера";
			this.lbLocaleManila.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lbLangTitle
			// 
			this.lbLangTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbLangTitle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lbLangTitle.Location = new System.Drawing.Point(0, 0);
			this.lbLangTitle.Name = "lbLangTitle";
			this.lbLangTitle.Size = new System.Drawing.Size(232, 20);
			this.lbLangTitle.Text = "Выберите язык";
			this.lbLangTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// fGPSSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pbMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "fGPSSettings";
			this.Text = "BL_GPS Настройки";
			this.Load += new System.EventHandler(this.fGPSSettings_Load);
			this.panel1.ResumeLayout(false);
			this.tcSettings.ResumeLayout(false);
			this.tpGPS.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.tpSMS.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.tpControlSpeed.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.tpSkin.ResumeLayout(false);
			this.tpLang.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void fGPSSettings_Load(object sender, System.EventArgs e)
		{
			// Enlarges the header picture beyond the designer's 240 by 26; with StretchImage the
			// image scales to the new size.
			pbMain.Width = 480;
			pbMain.Height = 60;

            // Runs before the registry values are loaded, so a text it puts into tbRecipients is
            // replaced by the stored value once the SMS tab is refreshed.
            Localization();

			// GetRegData has to precede UpdateGPS, which reads the fields it fills.
			GetRegData();
			UpdateGPS();

			tcSettings.SelectedIndex = 0;
		}

        /// <summary>
        /// Works in two passes. The first finds which language file to use: it looks up the stored
        /// Locale among the trans-unit ids of the index file and falls back to a fixed file,
        /// writing "en-us" as the locale, whenever that lookup gives nothing. The second pass reads
        /// the chosen file and puts its texts on the controls.
        /// </summary>
        private void Localization()
        {
            // Holds the id of the last trans-unit element seen, so that a later text node knows
            // which control it belongs to.
            string id = "";
            // Set to 1 by a source element and cleared by the next text node.
            int source = 0;
            
            // хак для получения локали в HTC TP2/3
            try
            {
                // When no Locale value is stored, the default "" has length zero and leads to the
                // fallback branch below.
                locale = Registry.GetValue(keyLocalDC, "Locale", "").ToString();

                localepath = "";
                // Index file whose trans-unit elements map a locale id to a language file through
                // their source attribute.
                string FileLocales = @"\windows\311650cc_manila";
                if (File.Exists(FileLocales))
                {
                    if (locale.Length > 0)
                    {
                        // Scans the whole index for the first trans-unit whose id matches the
                        // locale.
                        XmlTextReader xmlReader = new XmlTextReader(FileLocales);
                        while (xmlReader.Read())
                        {
                            // элемент id
                            if (xmlReader.NodeType == XmlNodeType.Element)
                            {
                                if (xmlReader.Name.Equals("trans-unit"))
                                {
                                    string id2 = xmlReader.GetAttribute("id").ToString();
                                    // Both sides are lowercased, as the language list shows the
                                    // ids, so an index id with capitals matches too.
                                    if (locale.ToLower().Equals(id2.ToLower()))
                                    {
                                        // The source attribute is a file name relative to
                                        // \windows\; for example, a source of abc gives
                                        // \windows\abc.
                                        localepath = @"\windows\" + xmlReader.GetAttribute("source").ToString();
                                        // Stops at the first match, so when ids repeat the first
                                        // one wins.
                                        break;
                                    }
                                }
                            }
                        }
                        // Closed only when the scan runs without throwing; the catch below does
                        // not close it.
                        xmlReader.Close();
                    }
                    else
                    {
                        // With no Locale stored, the fixed file is used and "en-us" is recorded,
                        // so later reads find a locale.
                        localepath = @"\windows\6a9ac8a3_manila";
                        Registry.SetValue(keyLocalDC, "Locale", "en-us");
                    }
                }
                else
                {
                    // Without the index file no lookup is possible, so the same fallback applies.
                    localepath = @"\windows\6a9ac8a3_manila";
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }

                // Covers a scan that ended with no matching id and left localepath empty.
                if (localepath.Length == 0)
                {
                    localepath = @"\windows\6a9ac8a3_manila";
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }
            }
            catch
            {
                // Any exception in the lookup, such as a missing id or source attribute, which
                // makes ToString throw, also ends in the fallback file and locale.
                localepath = @"\windows\6a9ac8a3_manila";
                Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }
            // конец хака

            XmlTextReader xmlReaderF = new XmlTextReader(localepath);
            // Texts are matched by position: a trans-unit element sets id, a later source element
            // raises the flag, and the next text node goes to the control named by id. For
            // example, <trans-unit id="mSave"><source>Save</source> makes the first menu item read
            // Save. Exceptions in this pass, such as an unreadable file, are not caught here and
            // reach the caller.
            while (xmlReaderF.Read())
            {
                // элемент id
                if (xmlReaderF.NodeType == XmlNodeType.Element)
                {
                    if (xmlReaderF.Name.Equals("trans-unit"))
                    {
                        id = xmlReaderF.GetAttribute("id").ToString();
                    }

                    if (xmlReaderF.Name.Equals("source"))
                    {
                        source = 1;
                    }
                }

                if (xmlReaderF.NodeType == XmlNodeType.Text)
                {
                    if (source == 1)
                    {
                        // An id with no branch below is read and ignored.
                        if (id.Equals("fGPSSettings"))
                        {
                            this.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbDiscretnostEfemerid"))
                        {
                            lbDiscretnostEfemerid.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("mExit"))
                        {
                            mExit.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbDiscretnostTreka"))
                        {
                            lbDiscretnostTreka.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbRezgimTreca"))
                        {
                            lbRezgimTreca.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbGPSLogAuto"))
                        {
                            rbGPSLogAuto.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbGPSLogHand"))
                        {
                            rbGPSLogHand.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("mSave"))
                        {
                            mSave.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbPoluchatelSMS"))
                        {
                            lbPoluchatelSMS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbSMSName"))
                        {
                            lbSMSName.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbSMSNumber"))
                        {
                            lbSMSNumber.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbOtpravitelSMS"))
                        {
                            lbOtpravitelSMS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tbRecipients"))
                        {
                            tbRecipients.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbDiscretnostSMS"))
                        {
                            lbDiscretnostSMS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbRezgimSMS"))
                        {
                            lbRezgimSMS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbSMSAuto"))
                        {
                            rbSMSAuto.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbSMSHand"))
                        {
                            rbSMSHand.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbMaxSpeed"))
                        {
                            lbMaxSpeed.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbSkin"))
                        {
                            lbSkin.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbSkinBlack"))
                        {
                            rbSkinBlack.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbSkinWhite"))
                        {
                            rbSkinWhite.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tpGPS"))
                        {
                            tpGPS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tpSMS"))
                        {
                            tpSMS.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tpControlSpeed"))
                        {
                            tpControlSpeed.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tpSkin"))
                        {
                            tpSkin.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("tpLang"))
                        {
                            tpLang.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbLangTitle"))
                        {
                            lbLangTitle.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbLocaleManila"))
                        {
                            lbLocaleManila.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbPathTrack"))
                        {
                            lbPathTrack.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbFormatTrack"))
                        {
                            lbFormatTrack.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbGPS_YandexMaps"))
                        {
                            rbGPS_YandexMaps.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("rbGPS_GoogleMaps"))
                        {
                            rbGPS_GoogleMaps.Text = xmlReaderF.Value;
                        }
                        else if (id.Equals("lbDalnostSppedCam"))
                        {
                            lbDalnostSppedCam.Text = xmlReaderF.Value;
                        }

                    }
                    // Any text node clears the flag, so only the first text after a source element
                    // is applied, and text in other elements, such as a sibling of source, is
                    // skipped.
                    source = 0;
                }
            }
            xmlReaderF.Close();
        }

		/// <summary>
		/// Each value is read as text, with its own default for when it is missing. Several
		/// defaults differ from the designer's initial texts; for example, the SMS interval
		/// defaults to "5" here, while the box starts at "120".
		/// </summary>
		private void GetRegData()
		{
            TimeOut = Registry.GetValue(keyLocalDC, "BL_GPS_TimeOut", "5").ToString();
            ControlDistancia = Registry.GetValue(keyLocalDC, "BL_GPS_ControlDistancia", "10").ToString();
            AutoRecordTrack = Registry.GetValue(keyLocalDC, "BL_GPS_AutoRecordTrack", "0").ToString();
            FormatTrack = Registry.GetValue(keyLocalDC, "BL_GPS_FormatTrack", "0").ToString();
            PathTrack = Registry.GetValue(keyLocalDC,"BL_GPS_PathTrack","").ToString();
            // A default folder is chosen only when no path is stored and the format is "0", the
            // first of the two formats.
            if (PathTrack.Trim().Equals("") && FormatTrack.Equals("0"))
            {
                string NameYandexMaps = @"\yandexmaps\waypoints\";
                // The SD card's folder name comes from the storage manager profile under
                // HKEY_LOCAL_MACHINE and defaults to empty.
                string folderSD = Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\StorageManager\Profiles\SDMemory","Folder","").ToString();
                // For example, a Folder value of Card gives \Card\yandexmaps\waypoints\.
                string PathSD = @"\" + folderSD + NameYandexMaps;
                if (Directory.Exists(PathSD))
                {
                    NameYandexMaps = PathSD;
                }
                else
                {
                    // When the card folder is missing, the path without a card prefix is tried; if
                    // no checked folder exists, that path is still kept as the default.
                    PathSD = NameYandexMaps;
                    if (Directory.Exists(PathSD))
                    {
                        PathSD = NameYandexMaps;
                        NameYandexMaps = PathSD;
                    }
                    else
                    {
                        if (Directory.Exists(@"\" + folderSD + PathSD))
                        {
                            NameYandexMaps = @"\" + folderSD + PathSD;
                        }
                    }
                }
                // The default lives only in the field until Apply is pressed on the GPS tab, which
                // writes the text box contents.
                PathTrack = NameYandexMaps;
            }
            PhoneSMS = Registry.GetValue(keyLocalDC, "BL_PROG_PARAM1000", "").ToString();
            NameSMS = Registry.GetValue(keyLocalDC, "BL_PROG_TXT1000", "").ToString();
            RecipientSMS = Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSRecipient", "0").ToString();
            TimeOutSMS = Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSTime", "5").ToString();
            AutoSMS = Registry.GetValue(keyLocalDC, "BL_GPS_SendSMSAuto", "0").ToString();
            timeZone = Registry.GetValue(keyLocalDC, "BL_GPS_TimeZone", "0").ToString();
            SummerTime = Registry.GetValue(keyLocalDC, "BL_GPS_SummerTime", "0").ToString();
            // The limit is read from its text copy, not from the DWORD copy that mSave_Click also
            // writes.
            maxSpeed = Registry.GetValue(keyLocalDC, "BL_GPS_MaxSpeed", "0").ToString();
            DistanceSpeedCam = Registry.GetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", "500").ToString();
			Skin = Registry.GetValue(keyLocalDC, "BL_GPS_NameSkin","black").ToString();
		}

		/// <summary>
		/// Copies the cached GPS values into the first tab, including the hidden interval and
		/// distance boxes.
		/// </summary>
		private void UpdateGPS()
		{
			tbTimeGPS.Text = TimeOut;
			tbDistGPS.Text = ControlDistancia;

			if(AutoRecordTrack.Equals("0"))
			{
				rbGPSLogHand.Checked = true;
			}
			else
			{
				rbGPSLogAuto.Checked = true;
            }

            tbPathTrack.Text = PathTrack;

            // Checking one format box fires its handler, which unchecks the other, so exactly one
            // ends up checked.
            if (FormatTrack.Equals("0"))
            {
                rbGPS_YandexMaps.Checked = true;
            }
            else
            {
                rbGPS_GoogleMaps.Checked = true;
            }
        }

        /// <summary>
        /// The name and number go into labels, not text boxes, so they change only through the
        /// registry, for example after btnSelect_Click.
        /// </summary>
        private void UpdateSMS()
        {
            lbSMSName.Text = NameSMS;
            lbSMSNumber.Text = PhoneSMS;
            tbRecipients.Text = RecipientSMS;
            tbTimeOutSMS.Text = TimeOutSMS;
            if (AutoSMS.Equals("0"))
            {
                rbSMSHand.Checked = true;
            }
            else
            {
                rbSMSAuto.Checked = true;
            }
        }

        private void UpdateTimeSpeed()
        {
            tbMaxSpeed.Text = maxSpeed;
            tbDalnostSpeedCam.Text = DistanceSpeedCam;
        }

        private void UpdateSkin()
        {
            if (Skin.Equals("black"))
            {
                rbSkinBlack.Checked = true;
            }
            else
            {
                rbSkinWhite.Checked = true;
            }
        }

        /// <summary>
        /// Rebuilds the language list from the index file each time the tab is shown, then selects
        /// the stored locale and shows its file path.
        /// </summary>
        private void UpdateLang()
        {
            lbFilesLocales.Items.Clear();
            // хак для получения локали в HTC TP2/3
            string FileLocales = @"\windows\311650cc_manila";
            // Lowercased so that it can match the list items, which are lowercased too.
            locale = Registry.GetValue(keyLocalDC, "Locale", "").ToString().ToLower();
            if (File.Exists(FileLocales))
            {
                XmlTextReader xmlReader = new XmlTextReader(FileLocales);
                while (xmlReader.Read())
                {
                    // элемент id
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name.Equals("trans-unit"))
                        {
                            string id = xmlReader.GetAttribute("id").ToString();
                            // Ids are added lowercased and in file order; duplicate ids appear
                            // twice, and IndexOf then finds the first.
                            lbFilesLocales.Items.Add(id.ToLower());
                        }
                    }
                }
                xmlReader.Close();
            }
            // конец хака

            if (locale.Length > 0)
            {
                // IndexOf gives -1 for a locale that is not in the list, and that index clears the
                // selection; a changed selection fires SelectedIndexChanged, which calls
                // SelectLang with the selected item.
                lbFilesLocales.SelectedIndex = lbFilesLocales.Items.IndexOf(locale);
            }
            else
            {
                lbFilesLocales.SelectedIndex = lbFilesLocales.Items.IndexOf("en-us");
            }

            // Sets the file path label from the stored locale even when it is not in the list.
            SelectLang(locale);
        }

        /// <summary>
        /// Finds the language file for one locale id and shows its path in lbLocaleFile, which
        /// mSave_Click later uses as the file to create.
        /// </summary>
        private void SelectLang(string locale)
        {
            string FileLocales = @"\windows\311650cc_manila";
            if (File.Exists(FileLocales))
            {
                XmlTextReader xmlReader = new XmlTextReader(FileLocales);
                while (xmlReader.Read())
                {
                    // элемент id
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name.Equals("trans-unit"))
                        {
                            string id = xmlReader.GetAttribute("id").ToString().ToLower();
                            // Only the id is lowered here, so the argument must already be
                            // lowercase; both callers pass lowercased text.
                            if (locale.Equals(id))
                            {
                                // When no id matches, the label keeps its previous text.
                                lbLocaleFile.Text = @"\windows\" + xmlReader.GetAttribute("source").ToString();
                                break;
                            }
                        }
                    }
                }
                xmlReader.Close();
            }

            if (locale.Length > 0)
            {
                lbFilesLocales.SelectedIndex = lbFilesLocales.Items.IndexOf(locale);
            }
        }

		/// <summary>
		/// Each tab is refreshed from the cached fields when shown, so edits left unapplied on a
		/// tab are lost after switching away and back.
		/// </summary>
		private void tcSettings_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(tcSettings.SelectedIndex == 0)
			{
				UpdateGPS();
			}
            else if (tcSettings.SelectedIndex == 1)
            {
                UpdateSMS();
            }
            else if (tcSettings.SelectedIndex == 2)
            {
                UpdateTimeSpeed();
            }
            else if (tcSettings.SelectedIndex == 3)
            {
                UpdateSkin();
            }
            else if (tcSettings.SelectedIndex == 4)
            {
                UpdateLang();
            }
		}

		/// <summary>
		/// Saves only the tab in front; the other tabs' controls are not written.
		/// </summary>
		private void mSave_Click(object sender, System.EventArgs e)
		{
			// GPS
			if(tcSettings.SelectedIndex == 0)
			{
                Registry.SetValue(keyLocalDC, "BL_GPS_TimeOut", tbTimeGPS.Text);
                Registry.SetValue(keyLocalDC, "BL_GPS_ControlDistancia", tbDistGPS.Text);
				// These are two separate ifs; if neither button is checked, the stored mode is
				// left unchanged.
				if(rbGPSLogHand.Checked == true)
				{
                    Registry.SetValue(keyLocalDC, "BL_GPS_AutoRecordTrack", "0");
				}
				if(rbGPSLogAuto.Checked == true)
				{
                    Registry.SetValue(keyLocalDC, "BL_GPS_AutoRecordTrack", "1");
				}

                Registry.SetValue(keyLocalDC, "BL_GPS_PathTrack", tbPathTrack.Text);
                if (rbGPS_YandexMaps.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_FormatTrack", "0");
                }
                if (rbGPS_GoogleMaps.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_FormatTrack", "1");
                }

				// Rereading brings back the default folder when the path box was saved empty with
				// format "0".
				GetRegData();
				UpdateGPS();
			}
            // SMS
            else if (tcSettings.SelectedIndex == 1)
            {
                // The name and number are stored back from their labels, which hold the values
                // last read from the registry.
                Registry.SetValue(keyLocalDC, "BL_PROG_PARAM1000", lbSMSNumber.Text);
                Registry.SetValue(keyLocalDC, "BL_PROG_TXT1000", lbSMSName.Text);
                Registry.SetValue(keyLocalDC, "BL_GPS_SendSMSRecipient", tbRecipients.Text);
                Registry.SetValue(keyLocalDC, "BL_GPS_SendSMSTime", tbTimeOutSMS.Text);   
                if (rbSMSHand.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_SendSMSAuto", "0");
                }
                if (rbSMSAuto.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_SendSMSAuto", "1");
                }

                GetRegData();
                UpdateSMS();
            }
            // Time & Speed
            else if (tcSettings.SelectedIndex == 2)
            {
                try
                {
                    // The speed limit is stored twice: as a DWORD and as text. Convert.ToInt32
                    // throws on empty, non-numeric or too large text; then neither is stored, and
                    // the tab shows the stored limit again.
                    Registry.SetValue(keyLocalDC, "BL_GPS_MaxSpeedD", Convert.ToInt32(tbMaxSpeed.Text), Microsoft.Win32.RegistryValueKind.DWord);
                    Registry.SetValue(keyLocalDC, "BL_GPS_MaxSpeed", tbMaxSpeed.Text);
                }
                catch
                {
                }
                // Written even when the speed limit failed to convert, and without any numeric
                // check.
                Registry.SetValue(keyLocalDC, "BL_GPS_SpeedCam_Distance", tbDalnostSpeedCam.Text);
                GetRegData();
                UpdateTimeSpeed();
            }
            // Skin
            else if (tcSettings.SelectedIndex == 3)
            {
                if (rbSkinBlack.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_NameSkin", "black");
                }
                if (rbSkinWhite.Checked == true)
                {
                    Registry.SetValue(keyLocalDC, "BL_GPS_NameSkin", "white");
                }
                GetRegData();
                UpdateSkin();
            }
            // Lang
            else if (tcSettings.SelectedIndex == 4)
            {
                try
                {
                    // With no selection the index is -1, the Items indexer throws, and the catch
                    // stores "en-us" instead.
                    Registry.SetValue(keyLocalDC, "Locale", lbFilesLocales.Items[lbFilesLocales.SelectedIndex].ToString());
                    // If the file shown for the chosen locale does not exist, the fallback file is
                    // copied there, overwriting allowed, so the next Localization finds a file to
                    // read; a failed copy also lands in the catch.
                    if (!File.Exists(lbLocaleFile.Text))
                    {
                        File.Copy("\\windows\\6a9ac8a3_manila", lbLocaleFile.Text, true); 
                    }

                }
                catch
                {
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }
                // Reapplies the texts at once, then rebuilds the list so that it shows the newly
                // stored locale.
                Localization();
                UpdateLang();
            }
		}

        /// <summary>
        /// Enabling the InputPanel shows the soft keyboard, and disabling it hides it; the numeric
        /// and text boxes call these on focus changes.
        /// </summary>
        private void OpenKB()
        {
            ipKey.Enabled = true;
        }

        private void CloseKB()
        {
            ipKey.Enabled = false;
        }

        private void tbTimeGPS_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbTimeGPS_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

        private void tbDistGPS_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbDistGPS_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

        private void tbRecipients_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbRecipients_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

        private void tbTimeOutSMS_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbTimeOutSMS_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

		/// <summary>
		/// Closes without saving; only Apply writes to the registry.
		/// </summary>
		private void mExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // External program started by the wrapper below.
            string fileName = @"\Windows\DraleVex_GpsContact.exe";

            ProcessInfo prcinf = new ProcessInfo();
            // Blocks the form's thread until the started program exits.
            CreateProcess(fileName, "", prcinf);
            // Rereads the registry afterwards, so values now stored under the key appear on the
            // SMS tab.
            GetRegData();
            UpdateSMS();
        }

        /// <summary>
        /// Sequential layout gives the field order of the native PROCESS_INFORMATION structure:
        /// process handle, thread handle, process id, thread id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ProcessInfo
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int ProcessId;
            public int ThreadId;
            public ProcessInfo() { }
        }
        /// <summary>
        /// Starts an executable with default settings and waits for it to end.
        /// </summary>
        public static bool CreateProcess(string ExeName, string CmdLine,
            ProcessInfo pi)
        {
            const int INFINITE = -1;
            int result;
            // A null argument is replaced by a local object, so the caller cannot see the process
            // handles.
            if (pi == null) pi = new ProcessInfo();
            // A zeroed 128-byte buffer is passed as the startup information.
            byte[] si = new byte[128];
            result = CreateProcess(ExeName, CmdLine, IntPtr.Zero, IntPtr.Zero, 0,
                0,
                IntPtr.Zero, IntPtr.Zero, si, pi);
            // INFINITE, -1, makes the wait last until the process handle is signalled, that is,
            // until the process exits.
            WaitForSingleObject(pi.hProcess, INFINITE);
            return true;
        }

        /// <summary>
        /// Imports from CoreDll, the Windows CE system library; no inheritance, no creation flags,
        /// and a null environment and current directory are passed.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        extern private static int CreateProcess(
             string imageName,
             string cmdLine,
             IntPtr lpProcessAttributes,
             IntPtr lpThreadAttributes,
             int boolInheritHandles,
             int dwCreationFlags,
             IntPtr lpEnvironment,
             IntPtr lpszCurrentDir,
             byte[] si,
             ProcessInfo pi
             );
        [DllImport("CoreDll.dll")]
        extern private static int GetLastError();
        [DllImport("CoreDll.dll")]
        extern private static int WaitForSingleObject(IntPtr Handle, int Wait);

        private void tbMaxSpeed_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbMaxSpeed_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }

        /// <summary>
        /// If the list is cleared, nothing is selected; the empty id then matches no entry.
        /// </summary>
        private void lbFilesLocales_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Convert.ToString turns a null SelectedItem into an empty string rather than
            // throwing.
            SelectLang(Convert.ToString(lbFilesLocales.SelectedItem));
        }

        /// <summary>
        /// Together with the handler below, this keeps exactly one format box checked. If the user
        /// checks Google, this handler then sees Yandex unchecked and sets Google, which is already
        /// checked; if the user unchecks Yandex, Google is checked, and its handler unchecks
        /// Yandex, which is already clear.
        /// </summary>
        private void rbGPS_YandexMaps_CheckStateChanged(object sender, EventArgs e)
        {
            if (rbGPS_YandexMaps.Checked)
            {
                rbGPS_GoogleMaps.Checked = false;
            }
            else
            {
                rbGPS_GoogleMaps.Checked = true;
            }
        }

        /// <summary>
        /// Mirror of the handler above.
        /// </summary>
        private void rbGPS_GoogleMaps_CheckStateChanged(object sender, EventArgs e)
        {
            if (rbGPS_GoogleMaps.Checked)
            {
                rbGPS_YandexMaps.Checked = false;
            }
            else
            {
                rbGPS_YandexMaps.Checked = true;
            }
        }

        /// <summary>
        /// Opens the fPathTrack dialog; Cancel leaves the path box unchanged, any other result
        /// copies the dialog's path field into it, and the dialog is disposed either way.
        /// </summary>
        private void pbSearch_Click(object sender, EventArgs e)
        {
            fPathTrack ftrack = new fPathTrack();
            if (ftrack.ShowDialog() == DialogResult.Cancel)
            {
                ftrack.Dispose();
                return;
            }
            else
            {
                // The path is only put in the box; it reaches the registry when Apply is pressed
                // on the GPS tab.
                tbPathTrack.Text = ftrack.path;
                ftrack.Dispose();
                return;
            }

        }

        private void tbDalnostSpeedCam_GotFocus(object sender, EventArgs e)
        {
            OpenKB();
        }

        private void tbDalnostSpeedCam_LostFocus(object sender, EventArgs e)
        {
            CloseKB();
        }
	}
}
