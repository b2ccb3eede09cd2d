/*
 * A Windows Forms dialog for browsing the device file system from the directory in path and
 * picking a .txt file. When the form loads, Localization reads the Locale registry value, finds
 * the matching XML translation file and sets the captions. ReadFileList then fills the list with
 * folders followed by text files. Activating a folder or ".." changes path and refills the list.
 * Activating a file appends its name to path and closes with OK; the menu item closes with Cancel.
 * Localization also leaves locale and localepath set and may write "en-us" back to the registry.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml;

namespace WeltaRel
{
	public class fPathFileSpeedCam : System.Windows.Forms.Form
	{
		private const string HKCU_Root = "HKEY_CURRENT_USER";
		private const string subkeyHTC = @"Software\HTC\Manila";
		/// <summary>
		/// Registry.GetValue and SetValue take a full key name that starts with a root hive name,
		/// so the root is prefixed to the subkey.
		/// </summary>
		private const string keyLocalDC = "HKEY_CURRENT_USER" + @"\" + subkeyHTC;
		private System.Windows.Forms.MainMenu mainMenu2;
		private System.Windows.Forms.MenuItem mExit;
		private System.Windows.Forms.ListView LV_Files;
		private System.Windows.Forms.ColumnHeader chPathFileSpeedCam;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel2;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fPathFileSpeedCam));
			this.mainMenu2 = new System.Windows.Forms.MainMenu();
			this.mExit = new System.Windows.Forms.MenuItem();
			this.LV_Files = new System.Windows.Forms.ListView();
			this.chPathFileSpeedCam = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// mainMenu2
			this.mainMenu2.MenuItems.Add(this.mExit);
			// mExit
			this.mExit.Text = "Выход";
			this.mExit.Click += new System.EventHandler(this.mExit_Click);
			// LV_Files
			this.LV_Files.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.LV_Files.Columns.Add(this.chPathFileSpeedCam);
			this.LV_Files.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LV_Files.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.LV_Files.ForeColor = System.Drawing.Color.Black;
			this.LV_Files.FullRowSelect = true;
			this.LV_Files.LargeImageList = this.imageList1;
			this.LV_Files.Location = new System.Drawing.Point(0, 0);
			this.LV_Files.Name = "LV_Files";
			this.LV_Files.Size = new System.Drawing.Size(240, 268);
			this.LV_Files.SmallImageList = this.imageList1;
			this.LV_Files.TabIndex = 12;
			this.LV_Files.View = System.Windows.Forms.View.Details;
			this.LV_Files.ItemActivate += new System.EventHandler(this.LV_Files_ItemActivate);
			// chPathFileSpeedCam
			this.chPathFileSpeedCam.Text = "Выбор файла";
			this.chPathFileSpeedCam.Width = 213;
			// imageList1
			this.imageList1.ImageSize = new System.Drawing.Size(64, 64);
			imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			// panel2
			this.panel2.BackColor = System.Drawing.Color.Gainsboro;
			this.panel2.Controls.Add(this.LV_Files);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(240, 268);
			// fPathFileSpeedCam
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panel2);
			this.Menu = this.mainMenu2;
			this.MinimizeBox = false;
			this.Name = "fPathFileSpeedCam";
			this.Text = "Выбор";
			this.Load += new System.EventHandler(this.fPathFileSpeedCam_Load);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Folder paths keep a trailing separator so names can be appended directly. The root "\\"
		/// has length 1, which ReadFileList uses to leave out "..". After OK this holds the chosen
		/// file's full path.
		/// </summary>
		public string path = "\\";
		public string localepath = "";
		public string locale = ""; 

		public fPathFileSpeedCam()
		{
			InitializeComponent();
		}


		private void fPathFileSpeedCam_Load(object sender, System.EventArgs e)
		{
			Localization();
			ReadFileList();
		}

		/// <summary>
		/// Works in two passes: first it picks a translation file, then it applies captions from
		/// it. An absent language list, an empty locale, no matching id or any exception all use
		/// the default file and store "en-us".
		/// </summary>
		private void Localization()
		{
			string id0 = "";
			int read = 0;
			XmlTextReader reader;
			
			try	{
				// If the key is absent, GetValue returns null and ToString throws, so the catch
				// fallback runs.
				locale=Registry.GetValue(keyLocalDC, "Locale", "").ToString();
				localepath="";
				string pathLangList = "\\windows\\311650cc_manila";
				if(File.Exists(pathLangList))	{
					if(locale.Length>0)	{
						reader=new XmlTextReader(pathLangList);
						reader.XmlResolver = null;
						while (reader.Read())	{
							if (reader.NodeType == XmlNodeType.Element)		{
								if (reader.Name.Equals("trans-unit"))	{
									string localetmp=reader.GetAttribute("id").ToString();
									// Both the registry value and the "id" attribute are
									// lowercased, so capitals in either still match.
									if (locale.ToLower().Equals(localetmp.ToLower()))	{
										localepath="\\windows\\"+reader.GetAttribute("source").ToString();
										break;
									}
								}
							}
						}
						reader.Close();
					} else {
						localepath="\\windows\\6a9ac8a3_manila";
						Registry.SetValue(keyLocalDC, "Locale", "en-us");
					}
				} else {
					localepath="\\windows\\6a9ac8a3_manila";
					Registry.SetValue(keyLocalDC, "Locale", "en-us");
				}
				if(localepath.Length==0)
				{
					localepath="\\windows\\6a9ac8a3_manila";
					Registry.SetValue(keyLocalDC, "Locale", "en-us");
				}
			}
			catch
			{
				localepath="\\windows\\6a9ac8a3_manila";
				Registry.SetValue(keyLocalDC, "Locale", "en-us");
			}
			reader=new XmlTextReader(localepath);
			reader.XmlResolver = null;
			while (reader.Read())
			{

				// id0 keeps the latest trans-unit id, and a source element arms read so the next
				// text node becomes that unit's caption. For example, id "mExit" followed by
				// source text "Exit" sets the menu item's Text to "Exit". Units with other ids are
				// read but ignored.
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name.Equals("trans-unit"))
					{
						id0=reader.GetAttribute("id").ToString();
					}
					if (reader.Name.Equals("source"))
					{
						read=1;
					}
				}
				if ((reader.NodeType == XmlNodeType.Text) & (read==1))
				{
					if(id0.Equals("fPathFileSpeedCam"))	{this.Text=reader.Value;}
					else if(id0.Equals("chPathFileSpeedCam"))	{chPathFileSpeedCam.Text=reader.Value;}
					else if(id0.Equals("mExit"))			{mExit.Text=reader.Value;}
					read=0;
				}
			}	
			reader.Close();
		}


		private void ReadFileList()
		{
			Cursor.Current = Cursors.WaitCursor;
			LV_Files.BeginUpdate();
			LV_Files.Items.Clear();
			// Indices 0 and 1 hold the folder and text icons used by ImageIndex, so removal starts
			// at 2.
			for (int cnt = 2; cnt < imageList1.Images.Count; cnt++)
			{
				imageList1.Images.RemoveAt(cnt);
			}
			if (path.Length > 1)
			{
				ListViewItem item = new ListViewItem("..");
				item.ImageIndex = 0;
				LV_Files.Items.Add(item);
			}
			string[] dirs = Directory.GetDirectories(path);
			ArrayList arrPaths = new ArrayList(dirs.Length);
			for (int cnt = 0; cnt < dirs.Length; cnt++)
			{
				arrPaths.Add(dirs[cnt]);
			}
			// ArrayList.Sort orders by full path string; all entries share the same directory, so
			// the order follows the names.
			arrPaths.Sort();
			foreach (string s in arrPaths)
			{
				ListViewItem item = new ListViewItem(Path.GetFileName(s));
				item.ImageIndex = 0;
				LV_Files.Items.Add(item);
			}
			// Add the files in that directory to the ListView.
			string[] files = Directory.GetFiles(path);
			arrPaths = new ArrayList(files.Length);
			for (int cnt = 0; cnt < files.Length; cnt++)
			{
				arrPaths.Add(files[cnt]);
			}
			arrPaths.Sort();
			foreach (string s in arrPaths)
			{
				// The match is case-sensitive, so "A.TXT" is skipped; names shorter than four
				// characters give "" and are skipped.
				string fileextension = s.Length >= 4 ? s.Substring(s.Length - 4, 4) : "";
				if (fileextension == ".txt" )
				{
					ListViewItem item = new ListViewItem(Path.GetFileName(s));
					item.ImageIndex = 1;
					LV_Files.Items.Add(item);
				}
			}
			LV_Files.EndUpdate();
			if (LV_Files.Items.Count > 0)
			{
				// Selecting and focusing the first row lets the keyboard activate it at once.
				LV_Files.Items[0].Selected = true;
				LV_Files.Items[0].Focused = true;
			}
			Cursor.Current = Cursors.Default;
		}

		private void LV_Files_ItemActivate(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			ListViewItem item = LV_Files.Items[LV_Files.SelectedIndices[0]];
			// ImageIndex 0 marks folders and "..", and 1 marks files.
			bool isfolder = item.ImageIndex == 0;
			if (item.Text == "..")
			{
				// Path always ends with a separator here; trimming that last char before
				// LastIndexOfAny finds the parent's separator. Example: "\a\b\" becomes "\a\".
				path = path.Substring(0, path.Substring(0, path.Length - 1).LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar }) + 1);
				ReadFileList();
			}
			else if (isfolder)
			{
				// Keeps the trailing separator: "\a\" plus "b" gives "\a\b\".
				path += item.Text + Path.DirectorySeparatorChar;
				ReadFileList();
			}
			else
			{
				path += item.Text;
				// Setting DialogResult closes the modal form; the caller reads path.
				DialogResult = DialogResult.OK;
			}
			Cursor.Current = Cursors.Default;
		}

		private void mExit_Click(object sender, System.EventArgs e)
		{
			// Path may still hold whichever folder was last browsed.
			DialogResult = DialogResult.Cancel;
		}
	}
}
