/*
 * Maps the comma-separated columns of a chosen speed-camera text file onto six fixed database
 * fields and reloads a SQLite table from that file. On load the form opens the database file if it
 * is present, then relabels its controls from an XML translation file chosen by a registry locale.
 * The user picks a file, which fills the combo box from its header line, then selects a base row
 * and a file field and attaches them; the fields fieldbase and fieldfile carry those two
 * selections from the selection handlers to the attach and detach buttons. Each attached row
 * stores the file field name and its position in subitems, and pbUpdateBase_Click reads those
 * positions to turn every data line into an insert inside one transaction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using Finisar.SQLite;
using WeltaRel.Properties;

namespace WeltaRel
{
    /// <summary>
    /// The six list rows are built in a fixed order (X, Y, Type, Speed, Dirtype, Direction), and
    /// the import reads them by that position.
    /// </summary>
    public class MainSCC : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mExit;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.PictureBox pbSearch;
        private System.Windows.Forms.TextBox tbPathFileSpeedCam;
        private System.Windows.Forms.Label lbPathFileSpeedCam;
        private System.Windows.Forms.Label lbFileFields;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cbFieldName;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        /// <summary>
        /// SubItems[0] of each row is the base field name; once attached, SubItems[1] is the file
        /// field name and SubItems[2] is its column index, which the zero-width CH_Index column
        /// hides.
        /// </summary>
        private System.Windows.Forms.ListView LV_FieldName;
        private System.Windows.Forms.ColumnHeader CH_Base;
        private System.Windows.Forms.ColumnHeader CH_File;
        private System.Windows.Forms.PictureBox pbAttacheField;
        private System.Windows.Forms.PictureBox pbUpdateBase;
        private System.Windows.Forms.PictureBox pbDetachField;
        private System.Windows.Forms.ColumnHeader CH_Index;
        /// <summary>
        /// Tracks data lines during import; its maximum is the file's line count minus the header
        /// line.
        /// </summary>
        private System.Windows.Forms.ProgressBar pbCount;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSCC));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mExit = new System.Windows.Forms.MenuItem();
            this.panel9 = new System.Windows.Forms.Panel();
            this.pbSearch = new System.Windows.Forms.PictureBox();
            this.tbPathFileSpeedCam = new System.Windows.Forms.TextBox();
            this.lbPathFileSpeedCam = new System.Windows.Forms.Label();
            this.lbFileFields = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbFieldName = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pbUpdateBase = new System.Windows.Forms.PictureBox();
            this.pbDetachField = new System.Windows.Forms.PictureBox();
            this.pbAttacheField = new System.Windows.Forms.PictureBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.LV_FieldName = new System.Windows.Forms.ListView();
            this.CH_Base = new System.Windows.Forms.ColumnHeader();
            this.CH_File = new System.Windows.Forms.ColumnHeader();
            this.CH_Index = new System.Windows.Forms.ColumnHeader();
            this.pbCount = new System.Windows.Forms.ProgressBar();
            this.panel9.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mExit);
            // 
            // mExit
            // 
            this.mExit.Text = "Выход";
            this.mExit.Click += new System.EventHandler(this.mExit_Click);
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.panel9.Controls.Add(this.pbSearch);
            this.panel9.Controls.Add(this.tbPathFileSpeedCam);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 14);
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
            // tbPathFileSpeedCam
            // 
            this.tbPathFileSpeedCam.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.tbPathFileSpeedCam.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
            this.tbPathFileSpeedCam.Location = new System.Drawing.Point(3, 3);
            this.tbPathFileSpeedCam.Name = "tbPathFileSpeedCam";
            this.tbPathFileSpeedCam.Size = new System.Drawing.Size(234, 21);
            this.tbPathFileSpeedCam.TabIndex = 0;
            // 
            // lbPathFileSpeedCam
            // 
            this.lbPathFileSpeedCam.BackColor = System.Drawing.Color.Gray;
            this.lbPathFileSpeedCam.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbPathFileSpeedCam.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbPathFileSpeedCam.ForeColor = System.Drawing.Color.White;
            this.lbPathFileSpeedCam.Location = new System.Drawing.Point(0, 0);
            this.lbPathFileSpeedCam.Name = "lbPathFileSpeedCam";
            this.lbPathFileSpeedCam.Size = new System.Drawing.Size(240, 14);
            this.lbPathFileSpeedCam.Text = "Файл SpeedCam";
            this.lbPathFileSpeedCam.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbFileFields
            // 
            this.lbFileFields.BackColor = System.Drawing.Color.Gray;
            this.lbFileFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbFileFields.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbFileFields.ForeColor = System.Drawing.Color.White;
            this.lbFileFields.Location = new System.Drawing.Point(0, 40);
            this.lbFileFields.Name = "lbFileFields";
            this.lbFileFields.Size = new System.Drawing.Size(240, 14);
            this.lbFileFields.Text = "Поля файла";
            this.lbFileFields.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.panel1.Controls.Add(this.cbFieldName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 54);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 25);
            // 
            // cbFieldName
            // 
            this.cbFieldName.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.cbFieldName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFieldName.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.cbFieldName.Location = new System.Drawing.Point(0, 0);
            this.cbFieldName.Name = "cbFieldName";
            this.cbFieldName.Size = new System.Drawing.Size(240, 25);
            this.cbFieldName.TabIndex = 0;
            this.cbFieldName.SelectedValueChanged += new System.EventHandler(this.cbFieldName_SelectedValueChanged);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.panel3.Controls.Add(this.pbUpdateBase);
            this.panel3.Controls.Add(this.pbDetachField);
            this.panel3.Controls.Add(this.pbAttacheField);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 79);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(240, 30);
            // 
            // pbUpdateBase
            // 
            this.pbUpdateBase.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.pbUpdateBase.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbUpdateBase.Image = ((System.Drawing.Image)(resources.GetObject("pbUpdateBase.Image")));
            this.pbUpdateBase.Location = new System.Drawing.Point(60, 0);
            this.pbUpdateBase.Name = "pbUpdateBase";
            this.pbUpdateBase.Size = new System.Drawing.Size(30, 30);
            this.pbUpdateBase.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbUpdateBase.Click += new System.EventHandler(this.pbUpdateBase_Click);
            // 
            // pbDetachField
            // 
            this.pbDetachField.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.pbDetachField.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbDetachField.Image = ((System.Drawing.Image)(resources.GetObject("pbDetachField.Image")));
            this.pbDetachField.Location = new System.Drawing.Point(30, 0);
            this.pbDetachField.Name = "pbDetachField";
            this.pbDetachField.Size = new System.Drawing.Size(30, 30);
            this.pbDetachField.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDetachField.Click += new System.EventHandler(this.pbDetachField_Click);
            // 
            // pbAttacheField
            // 
            this.pbAttacheField.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.pbAttacheField.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbAttacheField.Image = ((System.Drawing.Image)(resources.GetObject("pbAttacheField.Image")));
            this.pbAttacheField.Location = new System.Drawing.Point(0, 0);
            this.pbAttacheField.Name = "pbAttacheField";
            this.pbAttacheField.Size = new System.Drawing.Size(30, 30);
            this.pbAttacheField.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbAttacheField.Click += new System.EventHandler(this.pbAttacheField_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.pbCount);
            this.panel4.Controls.Add(this.LV_FieldName);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 109);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(240, 159);
            // 
            // LV_FieldName
            // 
            this.LV_FieldName.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.LV_FieldName.Columns.Add(this.CH_Base);
            this.LV_FieldName.Columns.Add(this.CH_File);
            this.LV_FieldName.Columns.Add(this.CH_Index);
            this.LV_FieldName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LV_FieldName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.LV_FieldName.FullRowSelect = true;
            this.LV_FieldName.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            listViewItem1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem1.Text = "X";
            listViewItem2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem2.Text = "Y";
            listViewItem3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem3.Text = "Type";
            listViewItem4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem4.Text = "Speed";
            listViewItem5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem5.Text = "Dirtype";
            listViewItem6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            listViewItem6.Text = "Direction";
            this.LV_FieldName.Items.Add(listViewItem1);
            this.LV_FieldName.Items.Add(listViewItem2);
            this.LV_FieldName.Items.Add(listViewItem3);
            this.LV_FieldName.Items.Add(listViewItem4);
            this.LV_FieldName.Items.Add(listViewItem5);
            this.LV_FieldName.Items.Add(listViewItem6);
            this.LV_FieldName.Location = new System.Drawing.Point(0, 0);
            this.LV_FieldName.Name = "LV_FieldName";
            this.LV_FieldName.Size = new System.Drawing.Size(240, 159);
            this.LV_FieldName.TabIndex = 0;
            this.LV_FieldName.View = System.Windows.Forms.View.Details;
            this.LV_FieldName.SelectedIndexChanged += new System.EventHandler(this.LV_FieldName_SelectedIndexChanged);
            // 
            // CH_Base
            // 
            this.CH_Base.Text = "База";
            this.CH_Base.Width = 106;
            // 
            // CH_File
            // 
            this.CH_File.Text = "Файл";
            this.CH_File.Width = 112;
            // 
            // CH_Index
            // 
            this.CH_Index.Text = "";
            this.CH_Index.Width = 0;
            // 
            // pbCount
            // 
            this.pbCount.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbCount.Location = new System.Drawing.Point(0, 139);
            this.pbCount.Name = "pbCount";
            this.pbCount.Size = new System.Drawing.Size(240, 20);
            // 
            // MainSCC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbFileFields);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.lbPathFileSpeedCam);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "MainSCC";
            this.Text = "Конвертер";
            this.Load += new System.EventHandler(this.MainSCC_Load);
            this.panel9.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        const string HKEY_CURRENT_USER = "HKEY_CURRENT_USER";
        const string keyHTC = @"Software\HTC\Manila";
        /// <summary>
        /// Full key name with the root prefix, as Registry.GetValue and SetValue expect;
        /// Localization reads and writes the Locale value under it.
        /// </summary>
        const string keyLocalDC = HKEY_CURRENT_USER + @"\" + keyHTC;

        /// <summary>
        /// Static and shared by every handler; stays null when the database file is absent at load,
        /// and the import handler then imports nothing.
        /// </summary>
        private static SQLiteConnection sqlite_conn = null;
        /// <summary>
        /// Reassigned for every statement of an import and, like the connection, shared statically.
        /// </summary>
        private static SQLiteCommand sqlite_cmd = null;
        private static SQLiteDataReader sqlite_datareader = null;

        /// <summary>
        /// Holds the last line read: the header after pbSearch_Click, but null after an import has
        /// read to the end of the file, which is why the header split guards against null.
        /// </summary>
        public string line = "";
        public string fieldbase = "";
        public string fieldfile = "";
        /// <summary>
        /// -1 means no base row is selected; it is set by LV_FieldName_SelectedIndexChanged and
        /// reset after attach or detach.
        /// </summary>
        public int fieldbaseind = -1;
        /// <summary>
        /// The cbFieldName index, stored as text in the row's third subitem and later used as the
        /// column number when data lines are split.
        /// </summary>
        public int fieldfileind = -1;
        public string localepath = "";
        public string locale = "";

        public MainSCC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Finds the translation file for the registry locale, falls back to a default file and
        /// writes en-us to the registry whenever no match is found, then copies translated texts
        /// onto the matching controls.
        /// </summary>
        private void Localization()
        {
            string TransId = "";
            int TransUnit = 0;

            locale = Convert.ToString(Registry.GetValue(keyLocalDC, "Locale", ""));
            localepath = "";

            // The index file lists trans-unit elements whose id is a locale name and whose source
            // attribute is a file name under \windows.
            if (File.Exists(@"\windows\311650cc_manila"))
            {
                if (locale.Length > 0)
                {
                    XmlTextReader XMLreader = new XmlTextReader(@"\windows\311650cc_manila");
                    while (XMLreader.Read())
                    {
                        if (XMLreader.NodeType == XmlNodeType.Element)
                        {
                            if (XMLreader.Name.Equals("trans-unit"))
                            {
                                string tmp = XMLreader.GetAttribute("id").ToString();
                                // The locale and the index id are both lowered before comparing.
                                if (locale.ToLower().Equals(tmp.ToLower()))
                                {
                                    localepath = @"\windows\" + XMLreader.GetAttribute("source").ToString();
                                    break;
                                }
                            }
                        }
                    }
                    XMLreader.Close();
                }
                else
                {
                    localepath = @"\windows\6a9ac8a3_manila";
                    Registry.SetValue(keyLocalDC, "Locale", "en-us");
                }
            }
            else
            {
                localepath = @"\windows\6a9ac8a3_manila";
                Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }

            // Reached when the index file exists but no trans-unit id matched the locale.
            if (localepath.Length == 0)
            {
                localepath = @"\windows\6a9ac8a3_manila";
                Registry.SetValue(keyLocalDC, "Locale", "en-us");
            }

            // A trans-unit element records its id, a later source element raises TransUnit, and
            // the next text node is taken as that id's text; ids with no matching control are read
            // and ignored.
            XmlTextReader reader = new XmlTextReader(localepath);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals("trans-unit"))
                    {
                        TransId = reader.GetAttribute("id").ToString();
                    }
                    if (reader.Name.Equals("source"))
                    {
                        TransUnit = 1;
                    }
                }
                if (reader.NodeType == XmlNodeType.Text)
                {
                    if (TransUnit == 1)
                    {
                        if (TransId.Equals("MainSCC"))
                        {
                            this.Text = reader.Value;
                        }
                        else if (TransId.Equals("lbPathFileSpeedCam"))
                        {
                            lbPathFileSpeedCam.Text = reader.Value;
                        }
                        else if (TransId.Equals("mExit"))
                        {
                            mExit.Text = reader.Value;
                        }
                        else if (TransId.Equals("lbFileFields"))
                        {
                            lbFileFields.Text = reader.Value;
                        }
                        else if (TransId.Equals("CH_Base"))
                        {
                            CH_Base.Text = reader.Value;
                        }
                        else if (TransId.Equals("CH_File"))
                        {
                            CH_File.Text = reader.Value;
                        }
                        // Lowering the flag means only the first text node after a source element
                        // is applied.
                        TransUnit = 0;
                    }
                } 
            }
            reader.Close();
        }

        /// <summary>
        /// Asks for the file path, then rebuilds the combo box from the comma-separated header in
        /// the file's first line.
        /// </summary>
        private void pbSearch_Click(object sender, EventArgs e)
        {
            fPathFileSpeedCam fFileSpeedCam = new fPathFileSpeedCam();
            // On cancel the text box keeps its earlier path, so the header of that earlier file is
            // read again.
            if (fFileSpeedCam.ShowDialog() == DialogResult.Cancel)
            {
                fFileSpeedCam.Dispose();
            }
            else
            {
                tbPathFileSpeedCam.Text = fFileSpeedCam.path;
                fFileSpeedCam.Dispose();
            }
            // Получение заголовков файла
            if (tbPathFileSpeedCam.Text.Length > 0)
            {
                using (StreamReader sr = new StreamReader(tbPathFileSpeedCam.Text))
                {
                    // The loop exits at once, so only the first line is kept.
                    while ((line = sr.ReadLine()) != null)
                    {
                        break;
                    }
                }
            }
            // Формирование списка Combobox
            cbFieldName.Items.Clear();
            // Example: the header "X, Y ,Speed" gives the items X, Y and Speed, because each field
            // is trimmed and blank fields are dropped.
            string[] HeaderFields = (line ?? "").Split(',');
            foreach (string ofield in HeaderFields)
            {
                if (ofield.Trim() != "")
                    cbFieldName.Items.Add(ofield.Trim());
            }
        }

        private void mExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A non-empty fieldbase implies a selected row, because the selection handler clears it
        /// whenever nothing is selected, so SelectedIndices[0] is read directly.
        /// </summary>
        private void pbAttacheField_Click(object sender, EventArgs e)
        {
            if ((fieldbase.Length > 0) & (fieldfile.Length > 0))
            {
                // Получение заголовка базы
                ListViewItem item = LV_FieldName.Items[LV_FieldName.SelectedIndices[0]];

                // Очистка подпунктов и установка
                string tmp = item.Text;
                // SubItems[0] holds the item's Text, so clearing removes it; the text is saved and
                // restored first, and the two new subitems then sit at positions 1 and 2.
                item.SubItems.Clear();
                item.Text = tmp;

                ListViewItem.ListViewSubItem iFileHeaderTitle = new ListViewItem.ListViewSubItem();
                ListViewItem.ListViewSubItem iIndexHeaderTitle = new ListViewItem.ListViewSubItem();

                iFileHeaderTitle.Text = fieldfile;
                iIndexHeaderTitle.Text = fieldfileind.ToString();

                item.SubItems.Add(iFileHeaderTitle);
                item.SubItems.Add(iIndexHeaderTitle);

                // Only the base selection is cleared, so another attach waits for a new row
                // selection while the chosen file field stays set.
                fieldbase = "";
                fieldbaseind = -1;
            }
        }

        /// <summary>
        /// Keeps only the base name of the selected row, which removes its mapping; the import will
        /// not run until that row is attached again.
        /// </summary>
        private void pbDetachField_Click(object sender, EventArgs e)
        {
            if (fieldbase.Length > 0)
            {
                // Получение заголовка базы
                ListViewItem item = LV_FieldName.Items[LV_FieldName.SelectedIndices[0]];
                // Очистка подпунктов и установка
                string tmp = item.Text;
                item.SubItems.Clear();
                item.Text = tmp;

                fieldbase = "";
                fieldbaseind = -1;
            }
        }

        private void cbFieldName_SelectedValueChanged(object sender, EventArgs e)
        {
            // With the list cleared nothing is selected, and no file field is kept.
            fieldfile = Convert.ToString(cbFieldName.SelectedItem);
            // -1 when nothing is selected.
            fieldfileind = cbFieldName.SelectedIndex;
        }

        private void LV_FieldName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // When the selection becomes empty SelectedIndices[0] throws, and the catch resets
                // the base selection.
                ListViewItem item = LV_FieldName.Items[LV_FieldName.SelectedIndices[0]];
                fieldbase = item.Text;
                fieldbaseind = item.Index;
            }
            catch
            {
                fieldbase = "";
                fieldbaseind = -1;
            }
        }

        /// <summary>
        /// The connection opens only if the database file exists; Localization runs afterwards, on
        /// controls already built by the constructor.
        /// </summary>
        private void MainSCC_Load(object sender, EventArgs e)
        {
            string dbfile = @"\SC.sqlite";
            if (System.IO.File.Exists(dbfile))
            {
                sqlite_conn = new SQLiteConnection("Data Source=" + dbfile + ";Version=3;New=False;Compress=True;");
                sqlite_conn.Open();
            }
            Localization();
        }

        /// <summary>
        /// Adds a named string parameter, so each file value reaches the insert as a value and not
        /// as SQL text.
        /// </summary>
        private static void AddParameter(IDbCommand command, string name, string value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Runs only when every row is mapped and a connection exists; it replaces the speedcam
        /// table with the data lines of the file.
        /// </summary>
        private void pbUpdateBase_Click(object sender, EventArgs e)
        {
            // Сверка сопоставлений полей базы и файла
            int i = -1;
            int i_spr = 0;
            // The increment happens in the test, so the body sees 0 to Count-1: with 6 rows, the
            // test at i = 5 finds 5 < 5 false and the loop ends after the body ran for 0 through
            // 5.
            while (i++ < LV_FieldName.Items.Count-1)
            {
                // A row counts as mapped only when both its file name and index subitems are
                // non-empty; the Count check keeps unmapped rows from being indexed past their
                // end.
                if (LV_FieldName.Items[i].SubItems.Count > 2 && (LV_FieldName.Items[i].SubItems[1].Text.Length > 0) & (LV_FieldName.Items[i].SubItems[2].Text.Length > 0))
                {
                    i_spr++;
                }
            }
            // i is reused as the file line counter, with 0 marking the header line.
            i = 0;
            // Загрузка в базу
            if (i_spr == LV_FieldName.Items.Count && sqlite_conn != null)
            {
                // Очистка таблицы
                sqlite_cmd = sqlite_conn.CreateCommand();
                // The table is emptied and refilled inside one transaction: a row that cannot be
                // imported rolls it back, so the cameras already stored are kept.
                sqlite_cmd.CommandText = "begin";
                sqlite_cmd.ExecuteNonQuery();
                try
                {
                    sqlite_cmd.CommandText = "delete from speedcam";
                    sqlite_datareader = sqlite_cmd.ExecuteReader();
                    sqlite_datareader.Close();
                    // Определение количества строк файла
                    pbCount.Maximum = 0;
                    if (tbPathFileSpeedCam.Text.Length > 0)
                    {
                        using (StreamReader sr = new StreamReader(tbPathFileSpeedCam.Text))
                        {
                            while ((line = sr.ReadLine()) != null)
                            {
                                pbCount.Maximum = pbCount.Maximum + 1;
                            }
                        }
                        // Excludes the header: a header plus 100 data lines gives Maximum 100,
                        // which matches the last value of i written to the bar.
                        pbCount.Maximum = pbCount.Maximum - 1;
                    }
                    // Загрузка данных в таблицу
                    string[] replaceType;
                    string iX, iY, iSPEED, iTYPE, iDIRTYPE, iDIRECTION;
                    string iREQ;
                    if (tbPathFileSpeedCam.Text.Length > 0)
                    {
                        using (StreamReader sr = new StreamReader(tbPathFileSpeedCam.Text))
                        {
                            while ((line = sr.ReadLine()) != null)
                            {
                                // Skips the header line, where i is 0.
                                if (i > 0)
                                {
                                    replaceType = line.Split(',');
                                    // Values are taken by each row's stored column index in the
                                    // fixed row order; a line with fewer fields than a mapped
                                    // index throws, and the catch rolls back the whole import.
                                    iX = replaceType[Convert.ToInt32(LV_FieldName.Items[0].SubItems[2].Text)];
                                    iY = replaceType[Convert.ToInt32(LV_FieldName.Items[1].SubItems[2].Text)];
                                    iTYPE = replaceType[Convert.ToInt32(LV_FieldName.Items[2].SubItems[2].Text)];
                                    iSPEED = replaceType[Convert.ToInt32(LV_FieldName.Items[3].SubItems[2].Text)];
                                    iDIRTYPE = replaceType[Convert.ToInt32(LV_FieldName.Items[4].SubItems[2].Text)];
                                    iDIRECTION = replaceType[Convert.ToInt32(LV_FieldName.Items[5].SubItems[2].Text)];
                                    iREQ = @"insert into speedcam (X,Y,TYPE,SPEED,DIRTYPE,DIRECTION) values (@X,@Y,@TYPE,@SPEED,@DIRTYPE,@DIRECTION)";
                                    if (Convert.ToDouble(iSPEED.ToString()) > 0.0)
                                    {
                                        sqlite_cmd = sqlite_conn.CreateCommand();
                                        sqlite_cmd.CommandText = iREQ;
                                        AddParameter(sqlite_cmd, "@X", iX);
                                        AddParameter(sqlite_cmd, "@Y", iY);
                                        AddParameter(sqlite_cmd, "@TYPE", iTYPE);
                                        AddParameter(sqlite_cmd, "@SPEED", iSPEED);
                                        AddParameter(sqlite_cmd, "@DIRTYPE", iDIRTYPE);
                                        AddParameter(sqlite_cmd, "@DIRECTION", iDIRECTION);
                                        sqlite_datareader = sqlite_cmd.ExecuteReader();
                                        sqlite_datareader.Close();
                                    }
                                    // Stays within 1..Maximum, because i counts data lines
                                    // starting from 1.
                                    pbCount.Value = i;
                                }
                                i++;
                            }
                        }
                    }
                    sqlite_cmd = sqlite_conn.CreateCommand();
                    sqlite_cmd.CommandText = "commit";
                    sqlite_cmd.ExecuteNonQuery();
                }
                catch
                {
                    sqlite_cmd = sqlite_conn.CreateCommand();
                    sqlite_cmd.CommandText = "rollback";
                    sqlite_cmd.ExecuteNonQuery();
                    // Rethrows after the rollback, so the error leaves the click handler with the
                    // earlier table contents kept.
                    throw;
                }
            }
            // Reset after the import, and also when the mapping is incomplete or there is no
            // database and nothing was imported.
            pbCount.Value = 0;
        }
    }
}
