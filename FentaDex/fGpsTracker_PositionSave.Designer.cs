using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace FentaDex
{
    partial class fGpsTracker_PositionSave
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fGpsTracker_PositionSave));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mSave = new System.Windows.Forms.MenuItem();
            this.mExit = new System.Windows.Forms.MenuItem();
            this.tbNamePoint = new System.Windows.Forms.TextBox();
            this.lbNamePoint = new System.Windows.Forms.Label();
            this.ipKey = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.tbLatitude = new System.Windows.Forms.TextBox();
            this.lbLatitude = new System.Windows.Forms.Label();
            this.tbLongitude = new System.Windows.Forms.TextBox();
            this.lbLongitude = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mSave);
            this.mainMenu1.MenuItems.Add(this.mExit);
            //
            // mSave
            //
            this.mSave.Text = "Сохранить";
            this.mSave.Click += new System.EventHandler(this.mSave_Click);
            //
            // mExit
            //
            this.mExit.Text = "Выход";
            this.mExit.Click += new System.EventHandler(this.mExit_Click);
            // 
            // tbNamePoint
            // 
            this.tbNamePoint.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.tbNamePoint.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbNamePoint.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.tbNamePoint.Location = new System.Drawing.Point(0, 14);
            this.tbNamePoint.Name = "tbNamePoint";
            this.tbNamePoint.Size = new System.Drawing.Size(240, 24);
            this.tbNamePoint.TabIndex = 3;
            this.tbNamePoint.Text = "Введите имя точки";
            this.tbNamePoint.GotFocus += new System.EventHandler(this.tbNamePoint_GotFocus);
            this.tbNamePoint.LostFocus += new System.EventHandler(this.tbNamePoint_LostFocus);
            // 
            // lbNamePoint
            // 
            this.lbNamePoint.BackColor = System.Drawing.Color.Gray;
            this.lbNamePoint.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbNamePoint.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbNamePoint.ForeColor = System.Drawing.Color.White;
            this.lbNamePoint.Location = new System.Drawing.Point(0, 0);
            this.lbNamePoint.Name = "lbNamePoint";
            this.lbNamePoint.Size = new System.Drawing.Size(240, 14);
            this.lbNamePoint.Text = "Имя расчетной точки";
            this.lbNamePoint.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // tbLatitude
            // 
            this.tbLatitude.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.tbLatitude.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbLatitude.Enabled = false;
            this.tbLatitude.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.tbLatitude.Location = new System.Drawing.Point(0, 52);
            this.tbLatitude.Name = "tbLatitude";
            this.tbLatitude.Size = new System.Drawing.Size(240, 24);
            this.tbLatitude.TabIndex = 6;
            //
            // lbLatitude
            //
            this.lbLatitude.BackColor = System.Drawing.Color.Gray;
            this.lbLatitude.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbLatitude.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbLatitude.ForeColor = System.Drawing.Color.White;
            this.lbLatitude.Location = new System.Drawing.Point(0, 38);
            this.lbLatitude.Name = "lbLatitude";
            this.lbLatitude.Size = new System.Drawing.Size(240, 14);
            this.lbLatitude.Text = "Широта";
            this.lbLatitude.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // tbLongitude
            // 
            this.tbLongitude.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.tbLongitude.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbLongitude.Enabled = false;
            this.tbLongitude.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.tbLongitude.Location = new System.Drawing.Point(0, 90);
            this.tbLongitude.Name = "tbLongitude";
            this.tbLongitude.Size = new System.Drawing.Size(240, 24);
            this.tbLongitude.TabIndex = 9;
            //
            // lbLongitude
            //
            this.lbLongitude.BackColor = System.Drawing.Color.Gray;
            this.lbLongitude.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbLongitude.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbLongitude.ForeColor = System.Drawing.Color.White;
            this.lbLongitude.Location = new System.Drawing.Point(0, 76);
            this.lbLongitude.Name = "lbLongitude";
            this.lbLongitude.Size = new System.Drawing.Size(240, 14);
            this.lbLongitude.Text = "Долгота";
            this.lbLongitude.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // fGpsTracker_PositionSave
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tbLongitude);
            this.Controls.Add(this.lbLongitude);
            this.Controls.Add(this.tbLatitude);
            this.Controls.Add(this.lbLatitude);
            this.Controls.Add(this.tbNamePoint);
            this.Controls.Add(this.lbNamePoint);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "fGpsTracker_PositionSave";
            this.Text = "Добавить точку";
            this.Load += new System.EventHandler(this.fGpsTracker_PositionSave_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mSave;
        private System.Windows.Forms.MenuItem mExit;
        private System.Windows.Forms.TextBox tbNamePoint;
        private System.Windows.Forms.Label lbNamePoint;
        private Microsoft.WindowsCE.Forms.InputPanel ipKey;
        private System.Windows.Forms.TextBox tbLatitude;
        private System.Windows.Forms.Label lbLatitude;
        private System.Windows.Forms.TextBox tbLongitude;
        private System.Windows.Forms.Label lbLongitude;
    }
}
