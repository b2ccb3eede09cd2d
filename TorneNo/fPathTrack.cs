/*
 * A Windows CE folder picker that reads a stored track folder from the registry, lets the user
 * browse directories in a list, and saves the chosen folder back. On load it sets captions from a
 * localized XML file, settles on a start folder, then fills the list from the shared path field.
 * Activating an entry changes path and refills the list. Save writes path to the registry and
 * closes with OK; the other menu item closes with Cancel.
 */
using System;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;
using Microsoft;
using Microsoft.Win32;
using System.Collections;
using System.IO;
using System.Xml;

namespace TorneNo
{
	public class fPathTrack : System.Windows.Forms.Form
	{
		private const string HKCU_Root = "HKEY_CURRENT_USER";
		private const string subkeyHTC = @"Software\HTC\Manila";
		private const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";

		public string locale = "";
		public string path;
		public string bs;
		public string PathTrack;
		public string FormatTrack;
		public string localepath;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView LV_Folders;
		private System.Windows.Forms.ColumnHeader chPathTrack;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox PB_IconProg;
		private System.Windows.Forms.MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem mSave;
		private System.Windows.Forms.MenuItem ExitSaveArchiveMenu;

		public fPathTrack()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void fPathTrack_Load(object sender, System.EventArgs e)
		{
			Localization();
			// Missing registry values fall back to "0" for the format and an empty track path.
			FormatTrack = Registry.GetValue(keyLocalDC, "BL_GPS_FormatTrack", "0").ToString();
			PathTrack = Registry.GetValue(keyLocalDC, "BL_GPS_PathTrack", "").ToString();
			// A default folder is built only when no path is stored and the format is "0".
			if (PathTrack.Trim().Equals("")) {
				if (FormatTrack.Equals("0")) {
					string labwpt = "\\yandexmaps\\waypoints\\";
					string cardFolder = Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\StorageManager\Profiles\SDMemory", "Folder", "").ToString();
					// With card folder "Storage Card" this tries "\Storage
					// Card\yandexmaps\waypoints\". If that is absent, labwpt stays
					// "\yandexmaps\waypoints\", whether or not that folder exists.
					string ss = "\\" + cardFolder + labwpt; 
					if (Directory.Exists(ss))
						{ labwpt = ss; }
					else
						{
							ss = labwpt; 
							if (Directory.Exists(ss))
								{ ss = labwpt; labwpt = ss;}
							else {if (Directory.Exists("\\" + cardFolder + ss))
								{ labwpt = "\\" + cardFolder + ss;}	}
						}
					PathTrack = labwpt;
					}
			}
			path = PathTrack;
			this.LV_Folders.Columns[0].Width = this.LV_Folders.Width - 10; 
			this.LV_Folders.Height = this.Height - 30;
			// An empty or one-character path becomes the root separator, which also suppresses the
			// ".." entry in ReadFolderList.
			if (PathTrack.Length > 1) {
				bs = PathTrack;
			} else
			{
				bs = Path.DirectorySeparatorChar.ToString();
			}
			path = bs;
			ReadFolderList();
		}

		private void Localization()
		{
			string name = "";
			int ss = 0;
			try
			{
				// The locale is matched case-insensitively against each trans-unit id in the
				// language list, and the source attribute names the caption file under \windows. A
				// missing list, an empty locale, no match or any exception falls back to the
				// default file and resets Locale to "en-us".
				locale = Registry.GetValue(keyLocalDC, "Locale", "").ToString();
				localepath = ""; 
				string pathLangList = "\\windows\\311650cc_manila";
				if (File.Exists(pathLangList))
				{
					if (locale.Length > 0 )
					{ 
						XmlTextReader reader = new XmlTextReader(pathLangList);	
						reader.XmlResolver = null;
						while (reader.Read())	
						{	
							if (reader.NodeType == XmlNodeType.Element)	
							{	
								if (reader.Name.Equals("trans-unit"))
								{
									string ss1 = reader.GetAttribute("id").ToString();
									if (locale.ToLower().Equals(ss1.ToLower())) 
									{
										localepath = @"\windows\" + reader.GetAttribute("source").ToString();
										break;
									}
								}
							}
						}
						reader.Close();
					} 
					else {localepath = "\\windows\\6a9ac8a3_manila";Registry.SetValue(keyLocalDC, "Locale", "en-us");}
				} 
				else {localepath = "\\windows\\6a9ac8a3_manila";Registry.SetValue(keyLocalDC, "Locale", "en-us");}
				if (localepath.Length == 0) {localepath = "\\windows\\6a9ac8a3_manila";Registry.SetValue(keyLocalDC, "Locale", "en-us");}
			}
			catch {localepath = "\\windows\\6a9ac8a3_manila";Registry.SetValue(keyLocalDC, "Locale", "en-us");}
			// Прочитать xml-файл и изменить текст в окне
			XmlTextReader reader2 = new XmlTextReader(localepath);	
			reader2.XmlResolver = null;
			while (reader2.Read())	
			{	
				if (reader2.NodeType == XmlNodeType.Element)	
				{	
					if (reader2.Name.Equals("trans-unit")) {name = reader2.GetAttribute("id").ToString();}	
					if (reader2.Name.Equals("source")) {ss = 1;}
				}
				if (reader2.NodeType == XmlNodeType.Text)	
				{	
					if ( ss == 1) {	
						if (name.Equals("fPathTrack")) {this.Text = reader2.Value;}	
						else	
						{	
							if (name.Equals("chPathTrack")) {this.chPathTrack.Text = reader2.Value;}	
							else	
							{
								if (name.Equals("mSavePathTrack")) {this.mSave.Text = reader2.Value;}	
								else
								{ 
									if (name.Equals("mExitPathTrack")) {this.ExitSaveArchiveMenu.Text = reader2.Value;}	
								}
							}
						}			
						ss = 0;
					}
				}	
			}
			reader2.Close();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fPathTrack));
			this.LV_Folders = new System.Windows.Forms.ListView();
			this.chPathTrack = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.panel2 = new System.Windows.Forms.Panel();
			this.PB_IconProg = new System.Windows.Forms.PictureBox();
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.mSave = new System.Windows.Forms.MenuItem();
			this.ExitSaveArchiveMenu = new System.Windows.Forms.MenuItem();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// LV_Folders
			// 
			this.LV_Folders.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.LV_Folders.Columns.Add(this.chPathTrack);
			this.LV_Folders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LV_Folders.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.LV_Folders.ForeColor = System.Drawing.Color.Black;
			this.LV_Folders.FullRowSelect = true;
			this.LV_Folders.LargeImageList = this.imageList1;
			this.LV_Folders.Location = new System.Drawing.Point(0, 0);
			this.LV_Folders.Name = "LV_Folders";
			this.LV_Folders.Size = new System.Drawing.Size(240, 268);
			this.LV_Folders.SmallImageList = this.imageList1;
			this.LV_Folders.TabIndex = 12;
			this.LV_Folders.View = System.Windows.Forms.View.Details;
			this.LV_Folders.ItemActivate += new System.EventHandler(this.LV_Folders_ItemActivate);
			// 
			// chPathTrack
			// 
			this.chPathTrack.Text = "Выбор папки архивов";
			this.chPathTrack.Width = 213;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(64, 64);
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Gainsboro;
			this.panel2.Controls.Add(this.PB_IconProg);
			this.panel2.Controls.Add(this.LV_Folders);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(240, 268);
			// 
			// PB_IconProg
			// 
			this.PB_IconProg.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.PB_IconProg.Location = new System.Drawing.Point(173, 201);
			this.PB_IconProg.Name = "PB_IconProg";
			this.PB_IconProg.Size = new System.Drawing.Size(64, 64);
			this.PB_IconProg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PB_IconProg.Visible = false;
			// 
			// mainMenu2
			// 
			this.mainMenu2.MenuItems.Add(this.mSave);
			this.mainMenu2.MenuItems.Add(this.ExitSaveArchiveMenu);
			// 
			// mSave
			// 
			this.mSave.Text = "Сохранить";
			this.mSave.Click += new System.EventHandler(this.SaveArchiveMenu_Click);
			// 
			// ExitSaveArchiveMenu
			// 
			this.ExitSaveArchiveMenu.Text = "Отменить";
			this.ExitSaveArchiveMenu.Click += new System.EventHandler(this.ExitSaveArchiveMenu_Click);
			// 
			// fPathTrack
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panel2);
			this.Menu = this.mainMenu2;
			this.MinimizeBox = false;
			this.Name = "fPathTrack";
			this.Text = "fPathTrack";
			this.Load += new System.EventHandler(this.fPathTrack_Load);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds the list for path, adding ".." above non-root folders and then the sorted
		/// subfolder names. path is expected to end with a separator so that ItemActivate can
		/// append names.
		/// </summary>
		private void ReadFolderList()
		{
			this.LV_Folders.Items.Clear();
			Cursor.Current = Cursors.WaitCursor;
			LV_Folders.BeginUpdate();
			LV_Folders.Items.Clear();
			if (this.path.Length > 1)
			{ 
				ListViewItem lvi = new ListViewItem();
				lvi.Text = ".."; 
				lvi.ImageIndex = 0;
				LV_Folders.Items.Add(lvi);
			}
			string[] dir; 
			try{dir = Directory.GetDirectories(path);}
			catch{path = "\\"; dir = Directory.GetDirectories(path);}
			ArrayList arr = new ArrayList(dir.Length);
			for (int i=0;i<dir.Length;i++)
			{
				arr.Add(dir[i]);
			}
			arr.Sort();
			foreach (string d in arr)
			{
				ListViewItem lvi = new ListViewItem();
				lvi.Text = Path.GetFileName(d); 
				lvi.ImageIndex = 0;
				LV_Folders.Items.Add(lvi);
			}
			LV_Folders.EndUpdate();
			Cursor.Current = Cursors.Default;
		}

		private void LV_Folders_ItemActivate(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// Uses the first selected index, so it relies on an item being selected when
			// activation fires.
			ListViewItem lvi = this.LV_Folders.Items[this.LV_Folders.SelectedIndices[0]];
			bool folder = (lvi.ImageIndex == 0);
			if (lvi.Text == "..")
			{
				// Drops the trailing separator, then cuts after the previous one. For example,
				// "\Storage Card\maps\" becomes "\Storage Card\".
				path = path.Substring(0, ((path.Substring(0,path.Length-1)).LastIndexOfAny(new char[] {'\\', Path.DirectorySeparatorChar}))+1);
				ReadFolderList();
			}
			else
			{
				if (folder)
				{
				// Appending the separator keeps path ending in one for the next step down or up.
				path = path + lvi.Text + Path.DirectorySeparatorChar;
				ReadFolderList();
				}
			}
			Cursor.Current = Cursors.Default;
		}

		private void ExitSaveArchiveMenu_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void SaveArchiveMenu_Click(object sender, System.EventArgs e)
		{
			// Stores the folder currently shown, which is not necessarily an entry highlighted in
			// the list.
			Registry.SetValue(keyLocalDC, "BL_GPS_PathTrack", path);
			this.DialogResult = DialogResult.OK;
		}
	}
}
