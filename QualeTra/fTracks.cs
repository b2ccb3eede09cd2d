/*
 * Shows a list of GPX and KML track files and lets the user view a track's details, delete it, or
 * hand it to a map application. On load the form sets default paths, then Localization sets the
 * form and menu captions from an XML language file picked by the registry locale, and
 * ReadTrackList fills the list from the track folder. Each selection change looks for the map
 * executables and stores the selected file's full path and name in SPath and FileName. The menu
 * handlers act only on those fields, so they depend on a selection having been made first.
 */
namespace QualeTra
{
	using System;
	using System.Runtime.InteropServices;
	using System.Drawing;
	using System.Xml;
	using System.Windows.Forms;
	using System.IO;
	using System.Diagnostics;
	using System.Collections;
	using Microsoft.Win32;

	public class fTracks : System.Windows.Forms.Form
	{

		private const string HKCU_Root = @"HKEY_CURRENT_USER";
		private const string keyHTC = @"Software\HTC\Manila";
		/// <summary>
		/// The full key path includes the hive name because Registry.GetValue and SetValue take it
		/// in that form; the Locale and BL_GPS_PathTrack values are read from here.
		/// </summary>
		private const string keyLocalDC = @"HKEY_CURRENT_USER\Software\HTC\Manila";

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListView LV_Tracks;
		private System.Windows.Forms.ColumnHeader chTracks;
		/// <summary>
		/// Full path of the selected track, copied from the item's first subitem; it is empty when
		/// nothing is selected.
		/// </summary>
		public  string SPath = "";
		public string exePath = "";
		/// <summary>
		/// Map executable path chosen by LV_Tracks_SelectedIndexChanged, or empty when it was found
		/// in neither location.
		/// </summary>
		public string exebs = "";
		public string googleexebs = "";
		public string path = "";
		/// <summary>
		/// Text of the selected item, which is the file name without its extension; the delete
		/// prompt shows it.
		/// </summary>
		public string FileName = "";
		public string bs = "";
		private System.Windows.Forms.MenuItem mMenu;
		private System.Windows.Forms.MenuItem mExit;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem mOpenYandex;
		private System.Windows.Forms.MenuItem mDelete;

		public string localepath = "";
		public string locale = "";
		private System.Windows.Forms.MenuItem mTrackInfo;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mOpenGoogle;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Wraps the CE MessageBox in coredll, which mDelete_Click uses for its OK/Cancel
		/// confirmation.
		/// </summary>
		public class Win32
		{
			[DllImport("Coredll.dll", EntryPoint="MessageBox", CharSet=CharSet.Unicode)]
			public static extern int MessageBox(int hWnd,[MarshalAs(UnmanagedType.LPWStr)] string msg,[MarshalAs(UnmanagedType.LPWStr)] string caption, int type);
		}

		public fTracks()
		{
			InitializeComponent();
		}

		private void fTracks_Load(object sender, System.EventArgs e)
		{
			LV_Tracks.Columns[0].Width = 600;
			LV_Tracks.Height = this.Height - 30;


			// Both defaults are replaced later, path by ReadTrackList and exebs by the first
			// selection change.
			bs= @"\yandexmaps\waypoints\";		
            exebs = @"\Program Files\yandexmaps\yandexmaps.exe";
			path = bs;		

			Localization();
			ReadTrackList();
		}


		/// <summary>
		/// Works in two passes. The first reads the language list to map the registry locale to a
		/// file name under \windows. The fallback file is used, and "en-us" is written back, when
		/// the list is missing, the locale is empty or no entry matches.
		/// </summary>
		private void Localization()
		{
			string id = "";
			
			int len=0;

			// Convert.ToString turns a null result into an empty string, so locale is never null
			// here.
			locale = Convert.ToString(Microsoft.Win32.Registry.GetValue(keyLocalDC, "Locale", ""));
			localepath = "";	
			string pathLangList = @"\windows\311650cc_manila";
			if (File.Exists(pathLangList) == true)
			{
				if (locale.Length>0)
				{
					XmlTextReader reader1 = new XmlTextReader(pathLangList);
					while(reader1.Read())
					{ 
						if ((reader1.NodeType == XmlNodeType.Element) && (reader1.Name.Equals("trans-unit")))
						{
							string ss=reader1.GetAttribute("id").ToString();
							if (locale.ToLower().Equals(ss.ToLower()))
							{
								// The first trans-unit whose id matches the registry locale, both
								// lowercased, wins; its "source" attribute names the language file
								// under \windows.
								localepath="\\windows\\"+reader1.GetAttribute("source").ToString();
								break;
							}
						}
					}
					reader1.Close();
				}
				else
				{
					localepath=@"\windows\6a9ac8a3_manila";
					Microsoft.Win32.Registry.SetValue(keyLocalDC, "Locale", "en-us");
				}
			}
			else
			{
				localepath=@"\windows\6a9ac8a3_manila";
				Microsoft.Win32.Registry.SetValue(keyLocalDC, "Locale", "en-us");
			}
			// This also covers the case where the list file exists but none of its trans-unit ids
			// matches the locale.
			if (localepath.Length==0)
			{
				localepath=@"\windows\6a9ac8a3_manila";
				Microsoft.Win32.Registry.SetValue(keyLocalDC, "Locale", "en-us");
			}
			// Second pass: id holds the most recent trans-unit id, and len marks that a source
			// element has just opened. For example, <trans-unit id="mExit"><source>Exit</source>
			// sets mExit.Text to "Exit".
			XmlTextReader reader = new XmlTextReader(localepath);
			while(reader.Read())
			{
				if (reader.NodeType== XmlNodeType.Element)
				{
					if (reader.Name.Equals("trans-unit"))
					{
						id=reader.GetAttribute("id").ToString();
					}
					if (reader.Name.Equals("source"))
					{
						len=1;
					}
				}
				if (reader.NodeType == XmlNodeType.Text)
				{
					if (len==1)
					{
						if (id.Equals("fTracks"))
						{
							this.Text=reader.Value;
						}
						else if (id.Equals("chTracks"))
						{
							chTracks.Text=reader.Value;
						}
						else if (id.Equals("mExit"))
						{
							mExit.Text=reader.Value;
						}
						else if (id.Equals("mMenu"))
						{
							mMenu.Text=reader.Value;
						}
						else if (id.Equals("mDelete"))
						{	
							mDelete.Text=reader.Value;
						}
						else if (id.Equals("mTrackInfo"))
						{
							mTrackInfo.Text=reader.Value;
						}
						else if (id.Equals("mOpenYandex"))
						{
							mOpenYandex.Text=reader.Value;
						}
						else if (id.Equals("mOpenGoogle"))
						{
							mOpenGoogle.Text=reader.Value;
						}
					}
					// len is reset after every text node, so only the first text after a source
					// element is used and target text is skipped.
					len=0;
				}
			}
			reader.Close();
		}


		/// <summary>
		/// Lists the folder named by BL_GPS_PathTrack, or \ManilaTracks when that value is blank,
		/// creating that folder if needed. Items are sorted by full path using ArrayList.Sort's
		/// default comparer.
		/// </summary>
		private void ReadTrackList()
		{
			LV_Tracks.Items.Clear();

			string d="";
			string path1=Microsoft.Win32.Registry.GetValue(keyLocalDC, "BL_GPS_PathTrack", "").ToString();
			if (path1.Trim().Equals(""))
			{
				d = @"\ManilaTracks";
				if(!System.IO.Directory.Exists(d))
				{
					System.IO.Directory.CreateDirectory(d);
				}
			}
			else	d=path1;
			path=d;
			if(path.Length > 0)
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				LV_Tracks.BeginUpdate();
				LV_Tracks.Items.Clear();
				// GetFiles returns full paths, and these become the items' hidden subitem.
				String [] flist = System.IO.Directory.GetFiles(path);
				System.Collections.ArrayList fsort = new System.Collections.ArrayList(flist.Length);
				for(int i=0; i<flist.Length; i++)
				{
					fsort.Add(flist[i]);
				}
				fsort.Sort();
				foreach(string fname in fsort)
				{ 
					// The last four characters are compared in lower case, so ".GPX" and ".KML"
					// files are listed too.
					string s=fname.Substring(fname.Length-4,4).ToLower();
					string s1=System.IO.Path.GetFileName(fname);
					// mypoints.kml is excluded by an exact, case-sensitive name match. For
					// example, "Trip.GPX" gives s = ".gpx" and is listed as "Trip" with image 0.
					if (((s.Equals(".gpx"))||(s.Equals(".kml")))&&(!s1.Equals("mypoints.kml")))
					{
						string name = System.IO.Path.GetFileName(fname);
						name = name.Substring(0, name.Length - 4);
						ListViewItem item = new ListViewItem(name);	
						ListViewItem.ListViewSubItem subItem1 = new ListViewItem.ListViewSubItem();
						ListViewItem.ListViewSubItem subItem2 = new ListViewItem.ListViewSubItem();
						// These image indexes follow the order of imageList1: 0 is for GPX and 1
						// is for KML.
						int h=0;
						if (s.Equals(".gpx"))
						{
							h=0;
						}
						if (s.Equals(".kml"))
						{
							h=1;
						}
						subItem2.Text="";
						// SubItems[0] is the item text, so this becomes SubItems[1], which the
						// selection handler reads into SPath.
						subItem1.Text=fname;
						item.ImageIndex=h;
						item.SubItems.Add(subItem1);
						item.SubItems.Add(subItem2);
						LV_Tracks.Items.Add(item);
					}
				}
				LV_Tracks.EndUpdate();
				System.Windows.Forms.Cursor.Current = Cursors.Default;			
			}

		}

		private void mExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Acts only on GPX files and starts the executable with no arguments. The form then closes
		/// whether or not the executable was found.
		/// </summary>
		private void mOpenYandex_Click(object sender, System.EventArgs e)
		{
			// SPath is empty until an item is selected; its extension is then empty too, and nothing
			// is opened.
			string ext =Path.GetExtension(SPath).ToLower();
			if (ext.Equals(".gpx"))
			{
				if(System.IO.File.Exists(exebs)==true)
				{
					ProcessStartInfo psi = new ProcessStartInfo();
					psi.FileName = exebs;
					psi.UseShellExecute = true;
					Process p = Process.Start(psi);
				}
				this.Close();
			}
		}

		private void mDelete_Click(object sender, System.EventArgs e)
		{
			if(System.IO.File.Exists(SPath)==true)
			{
				// Type 1 is OK/Cancel, and a return of 1 is OK; the list is then reread so the
				// deleted file disappears.
				int result=fTracks.Win32.MessageBox(0,"Вы действительно хотите удалить маршрут "+FileName+"?","Подтверждение",1);
				if (result==1)
				{
					System.IO.File.Delete(SPath);
					ReadTrackList();
				}
			}
		}

		/// <summary>
		/// Looks first under the storage card folder named in the registry, then under \Program
		/// Files, for each map application.
		/// </summary>
		private void LV_Tracks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string cardFolder=Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\StorageManager\Profiles\SDMemory", "Folder","").ToString();

			string yandexPath="\\"+cardFolder+@"\Program Files\yandexmaps\yandexmaps.exe";

			string googlePath="\\"+cardFolder+@"\Program Files\GoogleMaps\GoogleMaps.exe";

			if (System.IO.File.Exists(yandexPath)==true)
			{
				// Both probes start from the fixed install paths, so a card prefix set by an earlier
				// selection is never added twice.
				exebs="\\"+cardFolder+@"\Program Files\yandexmaps\yandexmaps.exe";

			}
			else
			{
				yandexPath=@"\Program Files\yandexmaps\yandexmaps.exe";
				if (System.IO.File.Exists(yandexPath)==true)
				{
					exebs=@"\Program Files\yandexmaps\yandexmaps.exe";

				}
				else
				{
					exebs="";
				}
			}
			if (System.IO.File.Exists(googlePath)==true)
			{
				googleexebs="\\"+cardFolder+@"\Program Files\GoogleMaps\GoogleMaps.exe";
			}
			else
			{
				googlePath=@"\Program Files\GoogleMaps\GoogleMaps.exe";
				if (System.IO.File.Exists(googlePath)==true)
				{
					googleexebs=@"\Program Files\GoogleMaps\GoogleMaps.exe";
				}
				else
				{
					googleexebs="";
				}
			}

			// SelectedIndices is empty when the selection is cleared, so indexing it throws; the
			// catch then clears SPath and FileName, so no action works on the track left behind.
			try
			{
				ListViewItem item;
				item = LV_Tracks.Items[LV_Tracks.SelectedIndices[0]];
				SPath = item.SubItems[1].Text;
				FileName = item.Text;

			}
			catch{SPath = ""; FileName = "";}
		}

		private void mTrackInfo_Click(object sender, System.EventArgs e)
		{
			// Checks the list selection itself rather than SPath, then shows the details dialog
			// for the selected track.
			if (LV_Tracks.SelectedIndices.Count>0)
			{
				MarshrutInfo fOpen1=new MarshrutInfo();
				fOpen1.path=SPath;
				fOpen1.MarshrutName=LV_Tracks.Items[LV_Tracks.SelectedIndices[0]].Text;
				if(fOpen1.ShowDialog()==DialogResult.Cancel)
				{
					// The dialog is disposed only when it returns Cancel.
					fOpen1.Dispose();
				}
			}
		}

		/// <summary>
		/// Acts only on KML files. googleexebs serves only as a presence check, because the track
		/// file itself is started through the shell so its file association picks the program.
		/// </summary>
		private void mOpenGoogle_Click(object sender, System.EventArgs e)
		{
			string ext =Path.GetExtension(SPath).ToLower();
			if (ext.Equals(".kml"))
			{
				if(System.IO.File.Exists(googleexebs)==true)
				{
					ProcessStartInfo psi = new ProcessStartInfo();
					psi.FileName = SPath;
					psi.UseShellExecute = true;
					Process p = Process.Start(psi);
				}
				this.Close();
			}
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

		/// <summary>
		/// The Russian captions set here are defaults that Localization replaces for any id its
		/// language file defines. The top menu holds mMenu and mExit, and imageList1 holds 64x64
		/// icons in the order ReadTrackList expects.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fTracks));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mMenu = new System.Windows.Forms.MenuItem();
			this.mTrackInfo = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mOpenYandex = new System.Windows.Forms.MenuItem();
			this.mOpenGoogle = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mDelete = new System.Windows.Forms.MenuItem();
			this.mExit = new System.Windows.Forms.MenuItem();
			this.LV_Tracks = new System.Windows.Forms.ListView();
			this.chTracks = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mMenu);
			this.mainMenu1.MenuItems.Add(this.mExit);
			// 
			// mMenu
			// 
			this.mMenu.MenuItems.Add(this.mTrackInfo);
			this.mMenu.MenuItems.Add(this.menuItem2);
			this.mMenu.MenuItems.Add(this.mOpenYandex);
			this.mMenu.MenuItems.Add(this.mOpenGoogle);
			this.mMenu.MenuItems.Add(this.menuItem6);
			this.mMenu.MenuItems.Add(this.mDelete);
			this.mMenu.Text = "Меню";
			// 
			// mTrackInfo
			// 
			this.mTrackInfo.Text = "Информация о маршруте";
			this.mTrackInfo.Click += new System.EventHandler(this.mTrackInfo_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// mOpenYandex
			// 
			this.mOpenYandex.Text = "Открыть Yandex Карты";
			this.mOpenYandex.Click += new System.EventHandler(this.mOpenYandex_Click);
			// 
			// mOpenGoogle
			// 
			this.mOpenGoogle.Text = "Открыть Google Карты";
			this.mOpenGoogle.Click += new System.EventHandler(this.mOpenGoogle_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "-";
			// 
			// mDelete
			// 
			this.mDelete.Text = "Удалить";
			this.mDelete.Click += new System.EventHandler(this.mDelete_Click);
			// 
			// mExit
			// 
			this.mExit.Text = "Выход";
			this.mExit.Click += new System.EventHandler(this.mExit_Click);
			// 
			// LV_Tracks
			// 
			this.LV_Tracks.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.LV_Tracks.Columns.Add(this.chTracks);
			this.LV_Tracks.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LV_Tracks.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.LV_Tracks.FullRowSelect = true;
			this.LV_Tracks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.LV_Tracks.LargeImageList = this.imageList1;
			this.LV_Tracks.Location = new System.Drawing.Point(0, 0);
			this.LV_Tracks.Name = "LV_Tracks";
			this.LV_Tracks.SmallImageList = this.imageList1;
			this.LV_Tracks.Size = new System.Drawing.Size(240, 268);
			this.LV_Tracks.TabIndex = 0;
			this.LV_Tracks.View = System.Windows.Forms.View.Details;
			this.LV_Tracks.SelectedIndexChanged += new System.EventHandler(this.LV_Tracks_SelectedIndexChanged);
			// 
			// chTracks
			// 
			this.chTracks.Text = "Маршруты";
			this.chTracks.Width = 600;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(64, 64);
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			// 
			// fTracks
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.LV_Tracks);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "fTracks";
			this.Text = "Список маршрутов";
			this.Load += new System.EventHandler(this.fTracks_Load);
			this.ResumeLayout(false);

		}

	}
}
