namespace SyvaVik
{
    partial class FormSyvaVik
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSyvaVik));
            this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemShow = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.imageTray = new System.Windows.Forms.ImageList(this.components);
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.listBoxHistory = new System.Windows.Forms.ListBox();
            this.timerCycle = new System.Windows.Forms.Timer(this.components);
            this.ButtonView = new System.Windows.Forms.Button();
            this.ButtonUpdate = new System.Windows.Forms.Button();
            this.ButtonLogDel = new System.Windows.Forms.Button();
            this.ButtonHide = new System.Windows.Forms.Button();
            this.toolTipUpdater = new System.Windows.Forms.ToolTip(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.labelCheck = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.trayMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // TrayIcon
            // 
            this.TrayIcon.ContextMenuStrip = this.trayMenu;
            resources.ApplyResources(this.TrayIcon, "TrayIcon");
            this.TrayIcon.DoubleClick += new System.EventHandler(this.TrayIcon_DoubleClick);
            // 
            // trayMenu
            // 
            this.trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemShow,
            this.MenuItemSetup,
            this.MenuItemExit});
            this.trayMenu.Name = "trayMenu";
            resources.ApplyResources(this.trayMenu, "trayMenu");
            // 
            // MenuItemShow
            // 
            this.MenuItemShow.Name = "MenuItemShow";
            resources.ApplyResources(this.MenuItemShow, "MenuItemShow");
            this.MenuItemShow.Click += new System.EventHandler(this.MenuItemShow_Click);
            // 
            // MenuItemSetup
            // 
            this.MenuItemSetup.Name = "MenuItemSetup";
            resources.ApplyResources(this.MenuItemSetup, "MenuItemSetup");
            this.MenuItemSetup.Click += new System.EventHandler(this.MenuItemSetup_Click);
            // 
            // MenuItemExit
            // 
            this.MenuItemExit.Name = "MenuItemExit";
            resources.ApplyResources(this.MenuItemExit, "MenuItemExit");
            this.MenuItemExit.Click += new System.EventHandler(this.MenuItemExit_Click);
            // 
            // imageTray
            // 
            this.imageTray.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageTray.ImageStream")));
            this.imageTray.TransparentColor = System.Drawing.Color.Transparent;
            this.imageTray.Images.SetKeyName(0, "WindowShow.png");
            this.imageTray.Images.SetKeyName(1, "WindowHide.png");
            this.imageTray.Images.SetKeyName(2, "PushpinHS.png");
            this.imageTray.Images.SetKeyName(3, "CheckNewVersion.png");
            this.imageTray.Images.SetKeyName(4, "Setup.png");
            this.imageTray.Images.SetKeyName(5, "ExitUpdater.png");
            this.imageTray.Images.SetKeyName(6, "INFO.ICO");
            this.imageTray.Images.SetKeyName(7, "ReleaseNote.png");
            this.imageTray.Images.SetKeyName(8, "LogClear.png");
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.ForeColor = System.Drawing.Color.Black;
            this.labelVersion.Name = "labelVersion";
            // 
            // labelDate
            // 
            resources.ApplyResources(this.labelDate, "labelDate");
            this.labelDate.ForeColor = System.Drawing.Color.Black;
            this.labelDate.Name = "labelDate";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // listBoxHistory
            // 
            resources.ApplyResources(this.listBoxHistory, "listBoxHistory");
            this.listBoxHistory.FormattingEnabled = true;
            this.listBoxHistory.Name = "listBoxHistory";
            // 
            // timerCycle
            // 
            this.timerCycle.Interval = 5000;
            this.timerCycle.Tick += new System.EventHandler(this.timerCycle_Tick);
            // 
            // ButtonView
            // 
            resources.ApplyResources(this.ButtonView, "ButtonView");
            this.ButtonView.ImageList = this.imageTray;
            this.ButtonView.Name = "ButtonView";
            this.ButtonView.UseVisualStyleBackColor = true;
            this.ButtonView.Click += new System.EventHandler(this.ButtonView_Click);
            // 
            // ButtonUpdate
            // 
            resources.ApplyResources(this.ButtonUpdate, "ButtonUpdate");
            this.ButtonUpdate.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonUpdate.ImageList = this.imageTray;
            this.ButtonUpdate.Name = "ButtonUpdate";
            this.ButtonUpdate.UseVisualStyleBackColor = false;
            this.ButtonUpdate.Click += new System.EventHandler(this.ButtonUpdate_Click);
            // 
            // ButtonLogDel
            // 
            resources.ApplyResources(this.ButtonLogDel, "ButtonLogDel");
            this.ButtonLogDel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonLogDel.ImageList = this.imageTray;
            this.ButtonLogDel.Name = "ButtonLogDel";
            this.ButtonLogDel.UseVisualStyleBackColor = false;
            this.ButtonLogDel.Click += new System.EventHandler(this.ButtonLogDel_Click);
            // 
            // ButtonHide
            // 
            resources.ApplyResources(this.ButtonHide, "ButtonHide");
            this.ButtonHide.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonHide.ImageList = this.imageTray;
            this.ButtonHide.Name = "ButtonHide";
            this.ButtonHide.UseVisualStyleBackColor = false;
            this.ButtonHide.Click += new System.EventHandler(this.ButtonHide_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // labelCheck
            // 
            resources.ApplyResources(this.labelCheck, "labelCheck");
            this.labelCheck.ForeColor = System.Drawing.Color.Black;
            this.labelCheck.Name = "labelCheck";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // FormSyvaVik
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ButtonLogDel);
            this.Controls.Add(this.ButtonView);
            this.Controls.Add(this.ButtonHide);
            this.Controls.Add(this.ButtonUpdate);
            this.Controls.Add(this.listBoxHistory);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelCheck);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSyvaVik";
            this.Activated += new System.EventHandler(this.FormSyvaVik_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSyvaVik_FormClosing);
            this.trayMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon TrayIcon;
        private System.Windows.Forms.ContextMenuStrip trayMenu;
        private System.Windows.Forms.ToolStripMenuItem MenuItemSetup;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExit;
        private System.Windows.Forms.ImageList imageTray;
        private System.Windows.Forms.Label labelCheck;
        private System.Windows.Forms.ToolStripMenuItem MenuItemShow;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelDate;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.ListBox listBoxHistory;
        private System.Windows.Forms.Timer timerCycle;
        private System.Windows.Forms.Button ButtonView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ButtonUpdate;
        private System.Windows.Forms.Button ButtonLogDel;
        private System.Windows.Forms.Button ButtonHide;
        private System.Windows.Forms.ToolTip toolTipUpdater;
        private System.Windows.Forms.Label label2;
    }
}
