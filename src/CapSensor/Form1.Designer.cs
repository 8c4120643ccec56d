using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;

namespace CapSensor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer_Poll = new System.Windows.Forms.Timer(this.components);
            this.gaugeContainer_Main = new Dundas.Gauges.WinControl.GaugeContainer();
            this.panel_Names = new System.Windows.Forms.Panel();
            this.panel_Navigation = new System.Windows.Forms.Panel();
            this.button_Add_Low = new System.Windows.Forms.Button();
            this.button_Remove_Low = new System.Windows.Forms.Button();
            this.button_Remove_High = new System.Windows.Forms.Button();
            this.button_Add_High = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip_Main = new System.Windows.Forms.MenuStrip();
            this.autoscaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enablePollingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useDefaultTripAndGuardbandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.gaugeContainer_Main)).BeginInit();
            this.panel_Navigation.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.menuStrip_Main.SuspendLayout();
            this.SuspendLayout();
            // 
            // gaugeContainer_Main
            // 
            this.gaugeContainer_Main.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(220)))), ((int)(((byte)(228)))));
            this.gaugeContainer_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gaugeContainer_Main.Name = "gaugeContainer_Main";
            this.gaugeContainer_Main.RefreshRate = 20D;
            this.gaugeContainer_Main.TabIndex = 0;
            // 
            // panel_Names
            // 
            this.panel_Names.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Names.Name = "panel_Names";
            this.panel_Names.Size = new System.Drawing.Size(280, 24);
            this.panel_Names.TabIndex = 1;
            // 
            // panel_Navigation
            // 
            this.panel_Navigation.Controls.Add(this.button_Add_Low);
            this.panel_Navigation.Controls.Add(this.button_Remove_Low);
            this.panel_Navigation.Controls.Add(this.button_Remove_High);
            this.panel_Navigation.Controls.Add(this.button_Add_High);
            this.panel_Navigation.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_Navigation.Name = "panel_Navigation";
            this.panel_Navigation.Size = new System.Drawing.Size(280, 30);
            this.panel_Navigation.TabIndex = 2;
            this.panel_Navigation.Visible = false;
            // 
            // button_Add_Low
            // 
            this.button_Add_Low.Location = new System.Drawing.Point(3, 3);
            this.button_Add_Low.Name = "button_Add_Low";
            this.button_Add_Low.Size = new System.Drawing.Size(32, 23);
            this.button_Add_Low.TabIndex = 0;
            this.button_Add_Low.Text = "<+";
            this.button_Add_Low.Click += new System.EventHandler(this.button_Add_Low_Click);
            // 
            // button_Remove_Low
            // 
            this.button_Remove_Low.Location = new System.Drawing.Point(38, 3);
            this.button_Remove_Low.Name = "button_Remove_Low";
            this.button_Remove_Low.Size = new System.Drawing.Size(32, 23);
            this.button_Remove_Low.TabIndex = 1;
            this.button_Remove_Low.Text = "->";
            this.button_Remove_Low.Click += new System.EventHandler(this.button_Remove_Low_Click);
            // 
            // button_Remove_High
            // 
            this.button_Remove_High.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Remove_High.Location = new System.Drawing.Point(210, 3);
            this.button_Remove_High.Name = "button_Remove_High";
            this.button_Remove_High.Size = new System.Drawing.Size(32, 23);
            this.button_Remove_High.TabIndex = 2;
            this.button_Remove_High.Text = "<-";
            this.button_Remove_High.Click += new System.EventHandler(this.button_Remove_High_Click);
            // 
            // button_Add_High
            // 
            this.button_Add_High.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Add_High.Location = new System.Drawing.Point(245, 3);
            this.button_Add_High.Name = "button_Add_High";
            this.button_Add_High.Size = new System.Drawing.Size(32, 23);
            this.button_Add_High.TabIndex = 3;
            this.button_Add_High.Text = "+>";
            this.button_Add_High.Click += new System.EventHandler(this.button_Add_High_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_Status});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.TabIndex = 3;
            // 
            // toolStripStatusLabel_Status
            // 
            this.toolStripStatusLabel_Status.Name = "toolStripStatusLabel_Status";
            this.toolStripStatusLabel_Status.Text = "Looking for the board...";
            // 
            // menuStrip_Main
            // 
            this.menuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoscaleToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip_Main.Name = "menuStrip_Main";
            this.menuStrip_Main.TabIndex = 4;
            // 
            // autoscaleToolStripMenuItem
            // 
            this.autoscaleToolStripMenuItem.Name = "autoscaleToolStripMenuItem";
            this.autoscaleToolStripMenuItem.Text = "Autoscale";
            this.autoscaleToolStripMenuItem.Click += new System.EventHandler(this.autoscaleToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enablePollingToolStripMenuItem,
            this.useDefaultTripAndGuardbandToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.DropDownOpening += new System.EventHandler(this.optionsToolStripMenuItem_DropDownOpening);
            // 
            // enablePollingToolStripMenuItem
            // 
            this.enablePollingToolStripMenuItem.Name = "enablePollingToolStripMenuItem";
            this.enablePollingToolStripMenuItem.Text = "Enable Polling";
            this.enablePollingToolStripMenuItem.Click += new System.EventHandler(this.enablePollingToolStripMenuItem_Click);
            // 
            // useDefaultTripAndGuardbandToolStripMenuItem
            // 
            this.useDefaultTripAndGuardbandToolStripMenuItem.Name = "useDefaultTripAndGuardbandToolStripMenuItem";
            this.useDefaultTripAndGuardbandToolStripMenuItem.Text = "Use Default Trip and Guardband";
            this.useDefaultTripAndGuardbandToolStripMenuItem.Click += new System.EventHandler(this.useDefaultTripAndGuardbandToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // timer_Poll
            // 
            this.timer_Poll.Interval = 100;
            this.timer_Poll.Tick += new System.EventHandler(this.timer_Poll_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(220)))), ((int)(((byte)(228)))));
            this.ClientSize = new System.Drawing.Size(280, 360);
            this.Controls.Add(this.gaugeContainer_Main);
            this.Controls.Add(this.panel_Names);
            this.Controls.Add(this.panel_Navigation);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip_Main);
            this.MainMenuStrip = this.menuStrip_Main;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Location = new System.Drawing.Point(300, 40);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "mTouch Diagnostic Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gaugeContainer_Main)).EndInit();
            this.panel_Navigation.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip_Main.ResumeLayout(false);
            this.menuStrip_Main.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Dundas.Gauges.WinControl.GaugeContainer gaugeContainer_Main;
        private System.Windows.Forms.Panel panel_Names;
        private System.Windows.Forms.Panel panel_Navigation;
        private System.Windows.Forms.Button button_Add_Low;
        private System.Windows.Forms.Button button_Remove_Low;
        private System.Windows.Forms.Button button_Remove_High;
        private System.Windows.Forms.Button button_Add_High;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Status;
        private System.Windows.Forms.Timer timer_Poll;
        private System.Windows.Forms.MenuStrip menuStrip_Main;
        private System.Windows.Forms.ToolStripMenuItem autoscaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enablePollingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useDefaultTripAndGuardbandToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    }
}
