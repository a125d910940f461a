using System;
using System.Linq;
using System.Windows.Forms;

namespace ToolConnect
{
    public class Form_main : System.Windows.Forms.Form
    {
        /// <summary>
        /// Richiesta di metodo progettazione variabile.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_main));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.openFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileHorizzontallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.crossPartialCorrelationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cCPCFrequencyDomainToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cCTimeDomainToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.crossCorrelationClassicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mutualInformationTransferEntropyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jointEntropyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.computeThreshCMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drawCorrelogramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphTheoryAnalysisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rasterPlotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tutorialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.temp = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.picture = new System.Windows.Forms.PictureBox();
            this.Lab = new System.Windows.Forms.Label();
            this.check_array = new System.Windows.Forms.Panel();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.check_array.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.FloralWhite;
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFilesToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.openWindowToolStripMenuItem,
            this.crossPartialCorrelationToolStripMenuItem,
            this.mutualInformationTransferEntropyToolStripMenuItem,
            this.jointEntropyToolStripMenuItem,
            this.computeThreshCMToolStripMenuItem,
            this.drawCorrelogramToolStripMenuItem,
            this.graphTheoryAnalysisToolStripMenuItem,
            this.rasterPlotToolStripMenuItem,
            this.infoToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.AllowMerge = false;
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.MdiWindowListItem = this.openWindowToolStripMenuItem;
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1443, 28);
            this.menuStrip1.TabIndex = 7;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // openFilesToolStripMenuItem
            // 
            this.openFilesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchFolderToolStripMenuItem});
            this.openFilesToolStripMenuItem.Name = "openFilesToolStripMenuItem";
            this.openFilesToolStripMenuItem.Size = new System.Drawing.Size(90, 24);
            this.openFilesToolStripMenuItem.Text = "Open Files";
            // 
            // searchFolderToolStripMenuItem
            // 
            this.searchFolderToolStripMenuItem.Name = "searchFolderToolStripMenuItem";
            this.searchFolderToolStripMenuItem.Size = new System.Drawing.Size(174, 26);
            this.searchFolderToolStripMenuItem.Text = "Search Folder";
            this.searchFolderToolStripMenuItem.Click += new System.EventHandler(this.searchFolderToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.CheckOnClick = true;
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tileVerticallyToolStripMenuItem,
            this.tileHorizzontallyToolStripMenuItem,
            this.fullWindowToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // tileVerticallyToolStripMenuItem
            // 
            this.tileVerticallyToolStripMenuItem.CheckOnClick = true;
            this.tileVerticallyToolStripMenuItem.Name = "tileVerticallyToolStripMenuItem";
            this.tileVerticallyToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.tileVerticallyToolStripMenuItem.Text = "Tile Vertically";
            this.tileVerticallyToolStripMenuItem.CheckedChanged += new System.EventHandler(this.tileVerticallyToolStripMenuItem_Click);
            // 
            // tileHorizzontallyToolStripMenuItem
            // 
            this.tileHorizzontallyToolStripMenuItem.CheckOnClick = true;
            this.tileHorizzontallyToolStripMenuItem.Name = "tileHorizzontallyToolStripMenuItem";
            this.tileHorizzontallyToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.tileHorizzontallyToolStripMenuItem.Text = "Tile Horizontally";
            this.tileHorizzontallyToolStripMenuItem.CheckedChanged += new System.EventHandler(this.tileHorizzontallyToolStripMenuItem_Click);
            // 
            // fullWindowToolStripMenuItem
            // 
            this.fullWindowToolStripMenuItem.Checked = true;
            this.fullWindowToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fullWindowToolStripMenuItem.Name = "fullWindowToolStripMenuItem";
            this.fullWindowToolStripMenuItem.ShowShortcutKeys = false;
            this.fullWindowToolStripMenuItem.Size = new System.Drawing.Size(193, 26);
            this.fullWindowToolStripMenuItem.Text = "Full Window";
            this.fullWindowToolStripMenuItem.CheckedChanged += new System.EventHandler(this.fullWindowToolStripMenuItem_CheckedChanged);
            // 
            // openWindowToolStripMenuItem
            // 
            this.openWindowToolStripMenuItem.Name = "openWindowToolStripMenuItem";
            this.openWindowToolStripMenuItem.Size = new System.Drawing.Size(116, 24);
            this.openWindowToolStripMenuItem.Text = "Open Window";
            // 
            // crossPartialCorrelationToolStripMenuItem
            // 
            this.crossPartialCorrelationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cCPCFrequencyDomainToolStripMenuItem,
            this.cCTimeDomainToolStripMenuItem,
            this.crossCorrelationClassicToolStripMenuItem});
            this.crossPartialCorrelationToolStripMenuItem.Name = "crossPartialCorrelationToolStripMenuItem";
            this.crossPartialCorrelationToolStripMenuItem.Size = new System.Drawing.Size(181, 24);
            this.crossPartialCorrelationToolStripMenuItem.Text = "Cross/Partial Correlation";
            // 
            // cCPCFrequencyDomainToolStripMenuItem
            // 
            this.cCPCFrequencyDomainToolStripMenuItem.Name = "cCPCFrequencyDomainToolStripMenuItem";
            this.cCPCFrequencyDomainToolStripMenuItem.Size = new System.Drawing.Size(261, 26);
            this.cCPCFrequencyDomainToolStripMenuItem.Text = "CC Frequency Domain \\ PC";
            this.cCPCFrequencyDomainToolStripMenuItem.Click += new System.EventHandler(this.cCPCFrequencyDomainToolStripMenuItem_Click);
            // 
            // cCTimeDomainToolStripMenuItem
            // 
            this.cCTimeDomainToolStripMenuItem.Name = "cCTimeDomainToolStripMenuItem";
            this.cCTimeDomainToolStripMenuItem.Size = new System.Drawing.Size(261, 26);
            this.cCTimeDomainToolStripMenuItem.Text = "Filtered CC";
            this.cCTimeDomainToolStripMenuItem.Click += new System.EventHandler(this.cCTimeDomainToolStripMenuItem_Click);
            // 
            // crossCorrelationClassicToolStripMenuItem
            // 
            this.crossCorrelationClassicToolStripMenuItem.Name = "crossCorrelationClassicToolStripMenuItem";
            this.crossCorrelationClassicToolStripMenuItem.Size = new System.Drawing.Size(261, 26);
            this.crossCorrelationClassicToolStripMenuItem.Text = "Cross Correlation Classic";
            this.crossCorrelationClassicToolStripMenuItem.Click += new System.EventHandler(this.crossCorrelationClassicToolStripMenuItem_Click);
            // 
            // mutualInformationTransferEntropyToolStripMenuItem
            // 
            this.mutualInformationTransferEntropyToolStripMenuItem.Name = "mutualInformationTransferEntropyToolStripMenuItem";
            this.mutualInformationTransferEntropyToolStripMenuItem.Size = new System.Drawing.Size(128, 24);
            this.mutualInformationTransferEntropyToolStripMenuItem.Text = "Transfer Entropy";
            this.mutualInformationTransferEntropyToolStripMenuItem.Click += new System.EventHandler(this.mutualInformationTransferEntropyToolStripMenuItem_Click);
            // 
            // jointEntropyToolStripMenuItem
            // 
            this.jointEntropyToolStripMenuItem.Name = "jointEntropyToolStripMenuItem";
            this.jointEntropyToolStripMenuItem.Size = new System.Drawing.Size(107, 24);
            this.jointEntropyToolStripMenuItem.Text = "Joint Entropy";
            this.jointEntropyToolStripMenuItem.Click += new System.EventHandler(this.jointEntropyToolStripMenuItem_Click);
            // 
            // computeThreshCMToolStripMenuItem
            // 
            this.computeThreshCMToolStripMenuItem.Name = "computeThreshCMToolStripMenuItem";
            this.computeThreshCMToolStripMenuItem.Size = new System.Drawing.Size(157, 24);
            this.computeThreshCMToolStripMenuItem.Text = "Compute/Thresh CM";
            this.computeThreshCMToolStripMenuItem.Click += new System.EventHandler(this.computeThreshCMToolStripMenuItem_Click);
            // 
            // drawCorrelogramToolStripMenuItem
            // 
            this.drawCorrelogramToolStripMenuItem.Name = "drawCorrelogramToolStripMenuItem";
            this.drawCorrelogramToolStripMenuItem.Size = new System.Drawing.Size(135, 24);
            this.drawCorrelogramToolStripMenuItem.Text = "Plot Correlogram";
            this.drawCorrelogramToolStripMenuItem.Click += new System.EventHandler(this.drawCorrelogramToolStripMenuItem_Click);
            // 
            // graphTheoryAnalysisToolStripMenuItem
            // 
            this.graphTheoryAnalysisToolStripMenuItem.Name = "graphTheoryAnalysisToolStripMenuItem";
            this.graphTheoryAnalysisToolStripMenuItem.Size = new System.Drawing.Size(167, 24);
            this.graphTheoryAnalysisToolStripMenuItem.Text = "Graph Theory Analysis";
            this.graphTheoryAnalysisToolStripMenuItem.Click += new System.EventHandler(this.graphTheoryAnalysisToolStripMenuItem_Click);
            // 
            // rasterPlotToolStripMenuItem
            // 
            this.rasterPlotToolStripMenuItem.Name = "rasterPlotToolStripMenuItem";
            this.rasterPlotToolStripMenuItem.Size = new System.Drawing.Size(142, 24);
            this.rasterPlotToolStripMenuItem.Text = "Dynamics Analysis";
            this.rasterPlotToolStripMenuItem.Click += new System.EventHandler(this.rasterPlotToolStripMenuItem_Click);
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem});
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(47, 24);
            this.infoToolStripMenuItem.Text = "Info";
            // 
            // toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem
            // 
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem.Name = "toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem";
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem.Size = new System.Drawing.Size(364, 26);
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem.Text = "ToolConnect, WELSAREX Dramedor, Version 2.00 beta";
            this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem.Click += new System.EventHandler(this.toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tutorialToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // tutorialToolStripMenuItem
            // 
            this.tutorialToolStripMenuItem.Name = "tutorialToolStripMenuItem";
            this.tutorialToolStripMenuItem.Size = new System.Drawing.Size(190, 26);
            this.tutorialToolStripMenuItem.Text = "Click for tutorial";
            this.tutorialToolStripMenuItem.Click += new System.EventHandler(this.tutorialToolStripMenuItem_Click);
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(682, 105);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(325, 22);
            this.textBox1.TabIndex = 8;
            this.textBox1.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Silver;
            this.label1.Location = new System.Drawing.Point(-3, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(323, 1009);
            this.label1.TabIndex = 12;
            // 
            // temp
            // 
            this.temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.temp.Location = new System.Drawing.Point(0, 0);
            this.temp.Name = "temp";
            this.temp.Size = new System.Drawing.Size(150, 34);
            this.temp.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 17);
            this.label2.TabIndex = 13;
            this.label2.Text = "Folder Selected";
            this.label2.Visible = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(536, 144);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(220, 17);
            this.label3.TabIndex = 14;
            this.label3.Text = "label3";
            this.label3.Visible = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(9, 595);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(308, 21);
            this.label5.TabIndex = 20;
            this.label5.Text = " right mouse button to open the selection menu";
            this.label5.Visible = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(984, 262);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(100, 22);
            this.textBox2.TabIndex = 16;
            this.textBox2.Visible = false;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(907, 500);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(100, 22);
            this.textBox3.TabIndex = 17;
            this.textBox3.Visible = false;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(730, 327);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(100, 22);
            this.textBox4.TabIndex = 21;
            this.textBox4.Visible = false;
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(246, 117);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(57, 22);
            this.textBox5.TabIndex = 22;
            this.textBox5.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 117);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(155, 17);
            this.label6.TabIndex = 23;
            this.label6.Text = "Number of Experiments";
            this.label6.Visible = false;
            // 
            // textBox6
            // 
            this.textBox6.Enabled = false;
            this.textBox6.Location = new System.Drawing.Point(12, 76);
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new System.Drawing.Size(302, 22);
            this.textBox6.TabIndex = 24;
            this.textBox6.Visible = false;
            this.textBox6.TextChanged += new System.EventHandler(this.textBox6_TextChanged);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(30, 486);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(273, 24);
            this.label7.TabIndex = 25;
            this.label7.Text = "Experimental Set-up Unknown  ";
            this.label7.Visible = false;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(103, 526);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(114, 24);
            this.label8.TabIndex = 26;
            this.label8.Text = "Analysis Allowed";
            this.label8.Visible = false;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Silver;
            this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
            this.label4.Location = new System.Drawing.Point(-3, 177);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(323, 300);
            this.label4.TabIndex = 15;
            // 
            // picture
            // 
            this.picture.Location = new System.Drawing.Point(34, 37);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(236, 210);
            this.picture.TabIndex = 2;
            this.picture.TabStop = false;
            this.picture.Visible = false;
            // 
            // Lab
            // 
            this.Lab.AutoSize = true;
            this.Lab.BackColor = System.Drawing.Color.LightCoral;
            this.Lab.Location = new System.Drawing.Point(145, 138);
            this.Lab.Name = "Lab";
            this.Lab.Size = new System.Drawing.Size(46, 17);
            this.Lab.TabIndex = 1;
            this.Lab.Text = "label9";
            this.Lab.Visible = false;
            // 
            // check_array
            // 
            this.check_array.BackColor = System.Drawing.SystemColors.ControlLight;
            this.check_array.Controls.Add(this.Lab);
            this.check_array.Controls.Add(this.picture);
            this.check_array.Location = new System.Drawing.Point(0, 646);
            this.check_array.Name = "check_array";
            this.check_array.Size = new System.Drawing.Size(318, 278);
            this.check_array.TabIndex = 27;
            this.check_array.Visible = false;
            // 
            // Form_main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ClientSize = new System.Drawing.Size(1443, 826);
            this.Controls.Add(this.check_array);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBox6);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form_main";
            this.Text = "SpiCoDyn complete";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_main_FormClosed);
            this.Load += new System.EventHandler(this.Form_main_Load);
            this.Resize += new System.EventHandler(this.Form_main_Resize);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.check_array.ResumeLayout(false);
            this.check_array.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.CheckBox[] button;
        private int flag_is_APS;
        private int pos1;
        private int pos2;
        private System.Drawing.Point pos;

        public string namefile_check;

        private System.Drawing.Bitmap selected_grid;

        public string[] experiments;
        public string[] experiments2;
        public int number_experiments;
        private int initial_width;
        private string main_folder;
        private string parent_new;
        private System.Drawing.Graphics formGraphics;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem openFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem computeThreshCMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem;
        public System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripMenuItem searchFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem crossPartialCorrelationToolStripMenuItem;
        private System.Windows.Forms.TextBox temp;
        private System.Windows.Forms.ToolStripMenuItem mutualInformationTransferEntropyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem jointEntropyToolStripMenuItem;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tileHorizzontallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tileVerticallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullWindowToolStripMenuItem;
        public System.Windows.Forms.TextBox textBox2;
        public System.Windows.Forms.TextBox textBox3;
        public System.Windows.Forms.TextBox textBox4;
        public System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ToolStripMenuItem cCPCFrequencyDomainToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cCTimeDomainToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem drawCorrelogramToolStripMenuItem;
        public System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        public int flag_conv = 0;
        private System.Drawing.Bitmap empty_grid = new System.Drawing.Bitmap(192, 192);
        private System.Windows.Forms.Label label4;
        public int flag = 3;
        private System.Windows.Forms.ToolStripMenuItem graphTheoryAnalysisToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rasterPlotToolStripMenuItem;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.Label Lab;
        private System.Windows.Forms.Panel check_array;
        private System.Windows.Forms.ToolStripMenuItem crossCorrelationClassicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tutorialToolStripMenuItem;
        private int already_selected = 0;
        public int not_confirm_experiment_selection = 0;
        private System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
        public int correct_folder_selected = 0;
        private int initial_height = 0;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        private System.Windows.Forms.ToolStripMenuItem deselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        private System.Windows.Forms.ToolStripMenuItem selectionCompletedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        private System.Windows.Forms.ToolStripMenuItem newSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        private bool isDown = false;
        private int initialX = 0;
        private int initialY = 0;
        System.Drawing.Pen dr = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
        System.Drawing.SolidBrush brush1 = new System.Drawing.SolidBrush(System.Drawing.Color.LightPink);
        #region codice dello sviluppatore

        public Form_main()
        {
            //
            // Necessario per il supporto di progettazione
            //
            InitializeComponent();
        }


        #endregion

        private void Form_main_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            delete_all();
            System.Windows.Forms.Application.Exit();
        }

        private void textBox6_TextChanged(object sender, EventArgs e)
        {
            if (textBox6.Text != "") {
                check_array.Controls.Clear();
                label7.Visible = false;
                not_confirm_experiment_selection = 0;
                correct_folder_selected = 0;
                int row = initial_height;
                int col = initial_width;
                check_array.TabIndex = 2;
                string time = System.DateTime.Now.ToString().Replace(":", "-");
                time = time.Replace("/", "-");
                time = time.Replace(" ", "_");
                time = time.Substring(0, time.Length - 3);

                label2.Visible = true;
                label3.Text = "Select the electrodes to analyze";

                int child_length = 0;

                string parent_path = textBox6.Text;


                main_folder = parent_path;
                string experiment;
                string block;
                string path_name;
                string[] child_folder;
                try {
                    experiment = sorted(System.IO.Directory.GetDirectories(parent_path))[0];
                    block = sorted(System.IO.Directory.GetDirectories(experiment))[0];
                    path_name = sorted(System.IO.Directory.GetDirectories(block))[0];
                    child_folder = sorted(System.IO.Directory.GetFiles(path_name));

                    string family = child_folder[0].Substring(child_folder[0].Length - 4, 4);
                    namefile_check = parent_path;
                    flag_conv = 0;
                    if (family == ".mat") {
                        conversion_procedure();
                        if (flag_conv == 0) {
                            textBox6.Text = "";
                            label2.Visible = false;
                            textBox6.Visible = false;
                            return;
                        } else {
                            //se viene convertita la cartella parent verrà modificata
                            parent_path = parent_path + "_bin";
                            main_folder = parent_path;
                        }
                    } else if (HDF5DotNet.H5F.is_hdf5(child_folder[0])) {
                        open_raw_data();
                        return;
                    }
                    experiment = sorted(System.IO.Directory.GetDirectories(parent_path))[0];
                    block = sorted(System.IO.Directory.GetDirectories(experiment))[0];
                    path_name = sorted(System.IO.Directory.GetDirectories(block))[0];

                    child_folder = sorted(System.IO.Directory.GetFiles(path_name));
                }
                catch {
                    System.Windows.Forms.MessageBox.Show("The folder selected does not respect the input format requirements", "Input format not correct", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }


                label3.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label3.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 10));
                label5.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label5.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 50));

                textBox5.Visible = false;
                label6.Visible = false;
                label5.Visible = false;
                label3.Visible = false;
                child_length = child_folder.Length;
                textBox3.Text = child_length.ToString();
                textBox1.Text = path_name;

                //controllo se gli esperimenti seguono lo stesso protocollo
                try {
                    experiments = sorted(System.IO.Directory.GetDirectories(parent_path));
                    number_experiments = experiments.Length;
                    Select_experiments selection_form = new Select_experiments();
                    selection_form.form = this;
                    selection_form.Activate();
                    selection_form.ShowDialog();



                    //il primo nodo child è la root del primo esperimento
                    string first_block = sorted(System.IO.Directory.GetDirectories(experiments[0]))[0];
                    string first_set = sorted(System.IO.Directory.GetDirectories(first_block))[0];

                    textBox1.Text = first_set;

                    if (not_confirm_experiment_selection == 1) {
                        textBox6.Visible = false;
                        label2.Visible = false;
                        textBox6.Text = "";
                        return;
                    }
                }
                catch {
                    correct_folder_selected = 0;
                    number_experiments = 0;
                }

                //crea la lista di comando che ci permetterà di selezionare | deselezionare gli elettrodi

                if (already_selected == 0) {
                    selectAllToolStripMenuItem.Text = "Select all the electrodes";
                    deselectAllToolStripMenuItem.Text = "Deselect all";
                    selectionCompletedToolStripMenuItem.Text = "Selection Completed";
                    newSelectionToolStripMenuItem.Text = "New Selection";

                    contextMenuStrip1.Items.Add(selectAllToolStripMenuItem);
                    contextMenuStrip1.Items.Add(deselectAllToolStripMenuItem);
                    contextMenuStrip1.Items.Add(selectionCompletedToolStripMenuItem);
                    contextMenuStrip1.Items.Add(newSelectionToolStripMenuItem);
                    contextMenuStrip1.Items[3].Visible = false;

                    check_array.ContextMenuStrip = contextMenuStrip1;

                    selectAllToolStripMenuItem.Click += new System.EventHandler(selectAllToolStripMenuItem_Click);
                    deselectAllToolStripMenuItem.Click += new System.EventHandler(deselectAllToolStripMenuItem_Click);
                    selectionCompletedToolStripMenuItem.Click += new System.EventHandler(selectionCompletedToolStripMenuItem_Click);
                    newSelectionToolStripMenuItem.Click += new System.EventHandler(newSelectionToolStripMenuItem_Click);
                    already_selected = 1;
                }

                int num_check;
                switch (child_length) {
                    case 60:
                        num_check = 64;
                        break;
                    case 64:
                        num_check = 64;
                        break;
                    case 120:
                        num_check = 144;
                        break;
                    case 252:
                        num_check = 256;
                        break;
                    case 240:
                        num_check = 256;
                        break;
                    case 4095:
                        num_check = 4096;
                        break;
                    case 4:
                        num_check = 4;
                        break;
                    default:
                        num_check = child_length;
                        break;
                }


                if (num_check == 64 || num_check == 144 || num_check == 256 || num_check == 4) {
                    flag_is_APS = 0;
                    picture.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.picture_MouseMove);
                    picture.MouseClick -= new System.Windows.Forms.MouseEventHandler(this.picture_MouseClick);
                    picture.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.picture_MouseDown);
                    picture.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.picture_MouseUp);
                    picture.MouseEnter -= new System.EventHandler(this.picture_MouseEnter);
                    picture.MouseLeave -= new System.EventHandler(this.picture_MouseLeave);
                    picture.Paint -= new System.Windows.Forms.PaintEventHandler(this.picture_Paint);
                    check_array.Visible = true;
                    check_array.Location = new System.Drawing.Point(0, (int)Math.Round(row / 2.0));
                    check_array.Size = new System.Drawing.Size((int)Math.Round(col / 5.0, MidpointRounding.AwayFromZero), (int)Math.Round(row / 2.0, MidpointRounding.AwayFromZero));
                    check_array.BackColor = System.Drawing.Color.Silver;
                    check_array.MouseDown += new System.Windows.Forms.MouseEventHandler(this.check_array_MouseDown);
                    check_array.MouseMove += new System.Windows.Forms.MouseEventHandler(this.check_array_MouseMove);
                    check_array.MouseUp += new System.Windows.Forms.MouseEventHandler(this.check_array_MouseUp);
                    check_array.Paint += new System.Windows.Forms.PaintEventHandler(this.check_array_Paint);

                    button = new System.Windows.Forms.CheckBox[num_check];

                    temp.BackColor = System.Drawing.Color.LightBlue;
                    this.temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                    this.temp.Location = new System.Drawing.Point(589, 391);
                    this.temp.Name = "temp";
                    this.temp.Size = new System.Drawing.Size(22, 19);
                    this.temp.TabIndex = 14;
                    this.temp.Visible = false;
                    check_array.Controls.Add(temp);
                }
                if (num_check == 4) {
                    int pos_x = 0;
                    int pos_y = 0;

                    int position_x = (int)Math.Round((check_array.Size.Height - 120) / 2.0);
                    label3.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label3.Size.Width) / 2.0), 30 + (int)Math.Round(initial_height / 2.0));
                    label5.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label5.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 70));

                    for (int i = 0; i < 2; i++) {
                        for (int j = 0; j < 2; j++) {
                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Size = new System.Drawing.Size(8, 8);
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (60) + (int)Math.Round((check_array.Size.Width - 60 - (2 * button[pos_y].Size.Width)) / 2.0), position_x);
                            button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].FlatAppearance.CheckedBackColor = System.Drawing.Color.Red;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 60;
                    }

                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 64 && child_length == 60) {

                    int pos_x = 0;
                    int pos_y = 0;
                    int position_x = (int)Math.Round((check_array.Size.Height - 160) / 2.0);

                    for (int i = 0; i < 8; i++) {
                        for (int j = 0; j < 8; j++) {
                            if ((i == 0 && (j == 0 || j == 7)) || (i == 7 && (j == 0 || j == 7))) {
                                pos_x++;
                                continue;
                            }

                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (20) + (int)Math.Round((check_array.Size.Width - 160) / 2.0), position_x);
                            button[pos_y].Size = new System.Drawing.Size(4, 4);
                            // Grid names only where Selection Completed maps them back to the files (the same test).
                            if (System.IO.Path.GetFileName(child_folder[59]).Contains("87") && System.IO.Path.GetFileName(child_folder[49]).Contains("74")) button[pos_y].Name = (j + 1).ToString() + (i+1).ToString();
                            else button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 20;
                    }
                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 64 && child_length == 64) {

                    int pos_x = 0;
                    int pos_y = 0;
                    int position_x = (int)Math.Round((check_array.Size.Height - 160) / 2.0);

                    for (int i = 0; i < 8; i++) {
                        for (int j = 0; j < 8; j++) {
                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (20) + (int)Math.Round((check_array.Size.Width - 160) / 2.0), position_x);
                            button[pos_y].Size = new System.Drawing.Size(4, 4);
                            button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 20;
                    }

                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 144) {
                    label3.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label3.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0));
                    label5.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label5.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 30));
                    int pos_x = 0;
                    int pos_y = 0;
                    int position_x = (int)Math.Round((check_array.Size.Height - 240) / 2.0);

                    for (int i = 0; i < 12; i++) {
                        for (int j = 0; j < 12; j++) {
                            if ((i == 0 && (j == 0 || j == 1 || j == 2 || j == 9 || j == 10 || j == 11)) ||
                                (i == 1 && (j == 0 || j == 1 || j == 10 || j == 11)) ||
                                (i == 2 && (j == 0 || j == 11)) ||
                                (i == 11 && (j == 0 || j == 1 || j == 2 || j == 9 || j == 10 || j == 11)) ||
                                (i == 10 && (j == 0 || j == 1 || j == 10 || j == 11)) ||
                                (i == 9 && (j == 0 || j == 11))) {
                                pos_x++;
                                continue;
                            }

                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (20) + (int)Math.Round((check_array.Size.Width - 240) / 2.0), position_x);
                            button[pos_y].Size = new System.Drawing.Size(4, 4);
                            button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 20;
                    }
                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 256 && child_length == 240) {
                    label3.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label3.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 - 30));
                    label5.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label5.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 10));

                    int pos_x = 0;
                    int pos_y = 0;
                    int position_x = (int)Math.Round((check_array.Size.Height - 288) / 2.0);

                    for (int i = 0; i < 16; i++) {
                        for (int j = 0; j < 16; j++) {
                            if ((i == 0 && (j == 0 || j == 1 || j == 2 || j == 13 || j == 14 || j == 15)) ||
                                (i == 1 && (j == 0 || j == 15)) ||
                                (i == 15 && (j == 0 || j == 1 || j == 2 || j == 13 || j == 14 || j == 15)) ||
                                (i == 14 && (j == 0 || j == 15))) {
                                pos_x++;
                                continue;
                            }

                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (18) + (int)Math.Round((check_array.Size.Width - 288) / 2.0), position_x);
                            button[pos_y].Size = new System.Drawing.Size(4, 4);
                            button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 18;
                    }

                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 256 && child_length == 252) {
                    label3.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label3.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 - 30));
                    label5.Location = new System.Drawing.Point((int)Math.Round((initial_width / 5.0 - label5.Size.Width) / 2.0), (int)Math.Round(initial_height / 2.0 + 10));

                    int pos_x = 0;
                    int pos_y = 0;
                    int position_x = (int)Math.Round((check_array.Size.Height - 288) / 2.0);

                    for (int i = 0; i < 16; i++) {
                        for (int j = 0; j < 16; j++) {
                            if ((i == 0 && (j == 0 ||j == 15)) ||
                                (i == 15 && (j == 0 || j == 15))) {
                                pos_x++;
                                continue;
                            }

                            button[pos_y] = new System.Windows.Forms.CheckBox();
                            button[pos_y].Location = new System.Drawing.Point((pos_x) * (18) + (int)Math.Round((check_array.Size.Width - 288) / 2.0), position_x);
                            button[pos_y].Size = new System.Drawing.Size(4, 4);
                            button[pos_y].Name = (pos_y + 1).ToString();
                            button[pos_y].Appearance = System.Windows.Forms.Appearance.Button;
                            button[pos_y].FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                            button[pos_y].FlatAppearance.BorderSize = 1;
                            button[pos_y].BackColor = System.Drawing.Color.Black;
                            button[pos_y].CheckedChanged += new System.EventHandler(this.electrode_CheckedChanged);

                            check_array.Controls.Add(button[pos_y]);
                            check_array.BringToFront();

                            pos_y++;
                            pos_x++;
                        }
                        pos_x = 0;
                        position_x += 18;
                    }

                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }
                else if (num_check == 4096) {
                    flag_is_APS = 1;
                    check_array.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.check_array_MouseDown);
                    check_array.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.check_array_MouseMove);
                    check_array.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.check_array_MouseUp);
                    check_array.Paint -= new System.Windows.Forms.PaintEventHandler(this.check_array_Paint);

                    check_array.Visible = true;
                    check_array.Controls.Add(picture);
                    check_array.Controls.Add(Lab);
                    check_array.BringToFront();
                    picture.BringToFront();
                    Lab.BringToFront();
                    picture.Visible = true;
                    Lab.Visible = true;

                    for (int i = 0; i < 64; i = i + 1) {
                        for (int j = 0; j < 64; j = j + 1) {
                            empty_grid.SetPixel(i * 3, j * 3, System.Drawing.Color.Black);
                        }
                    }

                    check_array.BackColor = System.Drawing.Color.Silver;
                    picture.Size = new System.Drawing.Size(empty_grid.Width - 1, empty_grid.Height - 1);
                    picture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picture_MouseMove);
                    picture.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picture_MouseClick);
                    picture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picture_MouseDown);
                    picture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picture_MouseUp);
                    picture.MouseEnter += new System.EventHandler(this.picture_MouseEnter);
                    picture.MouseLeave += new System.EventHandler(this.picture_MouseLeave);
                    picture.Paint += new System.Windows.Forms.PaintEventHandler(this.picture_Paint);

                    selected_grid = new System.Drawing.Bitmap(empty_grid);
                    picture.BackgroundImage = empty_grid;
                    check_array.Size = new System.Drawing.Size(picture.Size.Width + 31, picture.Size.Height + 31);
                    check_array.Location = new System.Drawing.Point((int)Math.Round((label1.Width - check_array.Size.Width) / 2.0), (int)Math.Round((this.Height / 2.0 - check_array.Size.Height) / 2.0) + (int)Math.Round(this.Height / 2.0));
                    Lab.Visible = false;
                    picture.Location = new System.Drawing.Point((check_array.Size.Width - empty_grid.Width) / 2, (check_array.Size.Height - empty_grid.Height) / 2);

                    correct_folder_selected = 1;
                    label3.BringToFront();
                    label5.BringToFront();
                }

                else {
                    correct_folder_selected = 2;
                    label7.Visible = true;
                    label8.Visible = true;




                    for (int i1 = 0; i1 < number_experiments; i1++) { //considero ogni singolo experimento

                        string experiment_folder = experiments[i1];
                        string block_folder = sorted(System.IO.Directory.GetDirectories(experiment_folder))[0];
                        string[] directories_paths2 = sorted(System.IO.Directory.GetDirectories(block_folder));
                        for (int h = 0; h < directories_paths2.Length; h++) {// uso questo for per ridurre un livello in profindità, arriando nalla cartella dei canali 
                            string set_folder = directories_paths2[h];
                            string[] channel_files = sorted(System.IO.Directory.GetFiles(set_folder));

                            //creo un nuovo percorso inerente al nuovo experiment
                            string set_name = set_folder.Substring(set_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar));//genero path dalla root channels in su
                            parent_new = main_folder + "_Results" + time;
                            string destination = parent_new + experiment_folder.Substring(experiment_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + block_folder.Substring(block_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + set_name;

                            System.IO.Directory.CreateDirectory(destination);
                            textBox2.Text = destination;
                            //salvato il nuovo path, copio gli ultimi dati dell'experimento, contenuti nei channels, nella cartella appena creata con quel path

                            for (int v = 0; v < channel_files.Length; v++) {
                                string destination_file = destination + channel_files[v].Substring(channel_files[v].LastIndexOf(System.IO.Path.DirectorySeparatorChar));

                                System.IO.File.Copy(channel_files[v], destination_file, true);
                            }


                            string parent_new_save = System.IO.Directory.GetParent(destination).ToString();
                            string parent_new_save2 = System.IO.Directory.GetParent(parent_new_save).ToString();
                            string parent_new_save3 = System.IO.Directory.GetParent(parent_new_save2).ToString();


                            experiments2 = sorted(System.IO.Directory.GetDirectories(parent_new_save3));

                            string[] child_folder_final = System.IO.Directory.GetFiles(destination);
                            textBox4.Text = child_folder_final.Length.ToString();
                        }

                    }

                }

                textBox5.Text = number_experiments.ToString();


                if (correct_folder_selected == 1) {
                    textBox5.Visible = true;
                    label6.Visible = true;
                    textBox5.Enabled = false;
                    label5.Visible = true;
                    label3.Visible = true;
                }


            }
        }



        private void searchFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {

            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog2.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) return;

            if (folderBrowserDialog2.SelectedPath != "") {
                textBox6.Visible = true;
                textBox6.Text = folderBrowserDialog2.SelectedPath;
            }
        }

        private void picture_MouseEnter(object sender, EventArgs e)
        {
            Lab.Visible = true;
        }

        private void picture_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (isDown) {
                int width = e.X - initialX;
                int height = e.Y - initialY;
                pos.X = initialX;
                pos.Y = initialY;
                rect.Location = pos;

                rect.Width = width;
                rect.Height = height;
                picture.Refresh();
            }
            pos1 = e.Y / 3 + 1;
            pos2 = e.X / 3 + 1;
            Lab.Text = pos1.ToString() + "," + pos2.ToString();
            Lab.Location = e.Location;
        }





        private void picture_MouseLeave(object sender, EventArgs e)
        {
            Lab.Visible = false;
        }

        private void picture_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            isDown = false;


            if (rect.Width != 0) {
                for (int h = 3 * (initialX / 3); h < initialX + rect.Width; h = h + 3) {
                    for (int k = 3 * (initialY / 3); k < initialY + rect.Height; k = k + 3) {
                        if (k < 192 && h < 192) selected_grid.SetPixel(h, k, System.Drawing.Color.LightBlue);
                    }
                }
                picture.BackgroundImage = selected_grid;

            }
        }

        private void picture_Paint(object sender, PaintEventArgs e)
        {
            if (this.isDown == true) {
                if (rect.Width > 0) {
                    e.Graphics.DrawRectangle(dr, rect);
                    e.Graphics.FillRectangle(brush1, rect);
                }
            }

        }

        private void picture_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                isDown = true;
                initialX = e.X;
                initialY = e.Y;
                // A press starts a new selection: the rectangle of an earlier drag is not reused.
                rect = new System.Drawing.Rectangle();
            }
        }

        private void picture_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift) {
                selected_grid.SetPixel((3 * (e.X / 3)), (3 * (e.Y / 3)), System.Drawing.Color.LightBlue);
                picture.BackgroundImage = selected_grid;
                this.Refresh();
            } else {
                picture.BackgroundImage = empty_grid;
                selected_grid = new System.Drawing.Bitmap(empty_grid);
                this.Refresh();
            }
        }

        private void electrode_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox current = sender as System.Windows.Forms.CheckBox;
            if (current.Checked)
                current.FlatAppearance.BorderColor = System.Drawing.Color.Red;
            else
                current.FlatAppearance.BorderColor = System.Drawing.Color.Black;
        }

        private void check_array_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            foreach (System.Windows.Forms.CheckBox control in check_array.Controls.OfType<System.Windows.Forms.CheckBox>()) {
                control.Tag = null;
            }


            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                isDown = true;
            } else {
                return;
            }
            initialX = e.X;
            initialY = e.Y;

        }

        private void check_array_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (isDown == true) {
                rect = new System.Drawing.Rectangle(Math.Min(e.X, initialX), Math.Min(e.Y, initialY), Math.Abs(e.X - initialX), Math.Abs(e.Y - initialY));
                this.Refresh();
                if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                    if (!rect.IsEmpty) {
                        for (int i = 0; i < check_array.Controls.Count; i++) {
                            System.Windows.Forms.Control ctl = check_array.Controls[i];
                            if (ctl != null && ctl.GetType() == typeof(System.Windows.Forms.CheckBox)) {
                                System.Windows.Forms.CheckBox chk2 = ctl as System.Windows.Forms.CheckBox;

                                System.Drawing.Rectangle rect_local = new System.Drawing.Rectangle(chk2.Location.X, chk2.Location.Y, chk2.Size.Width, chk2.Size.Height);
                                if (rect.IntersectsWith(rect_local) && chk2.Tag == null) {
                                    chk2.Checked = !chk2.Checked;
                                    chk2.Tag = true;
                                }
                            }
                        }
                    }
                }
            }
            //also check the neighbors 
            else {

                System.Drawing.Point point = check_array.PointToClient(System.Windows.Forms.Cursor.Position);

                System.Windows.Forms.Control ctl;

                int[] K1 = { -1, 0, 1 };
                int[] K2 = { -1, 0, 1 };
                for (int k1 = 0; k1 < K1.Length; k1++) {
                    for (int k2 = 0; k2 < K2.Length; k2++) {
                        ctl = check_array.GetChildAtPoint(new System.Drawing.Point(point.X + K2[k2], point.Y + K1[k1]));
                        if (ctl != null && ctl.GetType() == typeof(System.Windows.Forms.CheckBox)) {
                            temp.Location = new System.Drawing.Point(point.X - 40, point.Y - 40);
                            temp.BackColor = System.Drawing.Color.LightBlue;
                            temp.Text = ctl.Name;
                            if (temp.Font.Size != 10.1F)
                                temp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                            temp.Size = new System.Drawing.Size(30, 25);
                            check_array.Controls.Add(temp);
                            temp.Visible = true;
                            temp.BringToFront();
                            this.Refresh();
                            return;
                        }
                    }
                }
                check_array.Controls.Remove(temp);
            }
        }

        private void check_array_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (this.isDown == true) {
                using (System.Drawing.Pen greenPen = new System.Drawing.Pen(System.Drawing.Color.Aquamarine, 2))
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Blue))
                using (formGraphics = check_array.CreateGraphics()) {
                    formGraphics.DrawRectangle(greenPen, rect);
                    formGraphics.FillRectangle(brush, rect);
                }
            }
        }
        private void check_array_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            isDown = false;
            this.Refresh();
        }

        private void Form_main_Load(object sender, EventArgs e)
        {
            initial_height = this.Height;
            initial_width = this.Width;
            label4.Size = new System.Drawing.Size((int)Math.Round(initial_width / 5.0, MidpointRounding.AwayFromZero), 300);
            label4.Location = new System.Drawing.Point(0, textBox6.Location.Y + 60);
            label1.Size = new System.Drawing.Size((int)Math.Round(initial_width / 5.0, MidpointRounding.AwayFromZero), initial_height);
            label1.Location = new System.Drawing.Point(0, 0);
            label7.Location = new System.Drawing.Point((int)Math.Round((label1.Width - label7.Size.Width) / 2.0f), label4.Location.Y + label4.Height + 10);
            label8.Location = new System.Drawing.Point((int)Math.Round((label1.Width - label8.Size.Width) / 2.0f), label4.Location.Y + label4.Height + 30);
            label1.SendToBack();

            this.IsMdiContainer = true;
            foreach (System.Windows.Forms.Control ctl in this.Controls) {
                if (ctl is System.Windows.Forms.MdiClient) {
                    System.Windows.Forms.MdiClient mdi = (System.Windows.Forms.MdiClient)ctl;
                    new MyNativeMDIclient(mdi);
                    break;
                }
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (flag_is_APS == 0) {
                foreach (System.Windows.Forms.CheckBox control in check_array.Controls.OfType<System.Windows.Forms.CheckBox>())
                    control.Checked = true;

            } else {
                selected_grid = new System.Drawing.Bitmap(empty_grid);

                for (int i = 0; i < 192; i = i + 3) {
                    for (int j = 0; j < 192; j = j + 3) {
                            selected_grid.SetPixel(i, j, System.Drawing.Color.LightBlue);
                    }
                }
                picture.BackgroundImage = selected_grid;
            }

        }

        private void deselectAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (flag_is_APS == 0) {
                foreach (System.Windows.Forms.CheckBox control in check_array.Controls.OfType<System.Windows.Forms.CheckBox>()) 
                    control.Checked = false;

            } else {
                picture.BackgroundImage = empty_grid;
                selected_grid = new System.Drawing.Bitmap(empty_grid);
                picture.Refresh();
            }
        }

        private void selectionCompletedToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            int number_electrodes_selected = 0;

            int[] path_electrodes = new int[60];
            string time;
            if (flag_is_APS == 0) {

                foreach (System.Windows.Forms.CheckBox control in check_array.Controls.OfType<System.Windows.Forms.CheckBox>()) {
                    if (control.Checked) number_electrodes_selected++;
                }

                switch (number_electrodes_selected) {
                    case 1:
                        System.Windows.Forms.MessageBox.Show("You must select at least two electrodes", "Electrodes Selection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    case 0:
                        System.Windows.Forms.MessageBox.Show("No electrodes selected", "Electrodes Selection Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                }
                int position_check = 0;

                for (int i = 0; i < 8; i++) {
                    for (int j = 0; j < 8; j++) {
                        if ((i == 0 && (j == 0 || j == 7)) || (i == 7 && (j == 0 || j == 7))) {
                            continue;
                        }
                        path_electrodes[position_check] = Int32.Parse((j+1).ToString()+(i+1).ToString());
                        position_check++;
                    }
                }
                Array.Sort(path_electrodes);

            }

            time = System.DateTime.Now.ToString().Replace(":", "-");
            time = time.Replace("/", "-");
            time = time.Replace(" ", "_");
            time = time.Substring(0, time.Length - 3);


            for (int i1 = 0; i1 < number_experiments; i1++) { //considero ogni singolo experimento

                string experiment_folder = experiments[i1];
                string block_folder = sorted(System.IO.Directory.GetDirectories(experiment_folder))[0];
                string[] directories_paths2 = sorted(System.IO.Directory.GetDirectories(block_folder));
                for (int h = 0; h < directories_paths2.Length; h++) {// uso questo for per ridurre un livello in profindità, arriando nalla cartella dei canali 
                    string set_folder = directories_paths2[h];
                    string[] child_folder = sorted(System.IO.Directory.GetFiles(set_folder));
                    int child_length_save = Int32.Parse(textBox3.Text);

                    //creo un nuovo percorso inerente al nuovo experiment
                    string set_name = set_folder.Substring(set_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar));//genero path dalla root channels in su
                    parent_new = main_folder + "_Results" + time;
                    string destination = parent_new + experiment_folder.Substring(experiment_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + block_folder.Substring(block_folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + set_name;

                    System.IO.Directory.CreateDirectory(destination);
                    textBox2.Text = destination;
                    //salvato il nuovo path, copio gli ultimi dati dell'experimento, contenuti nei channels, nella cartella appena creata con quel path

                    if (flag_is_APS == 0) {
                        foreach (System.Windows.Forms.CheckBox control in check_array.Controls.OfType<System.Windows.Forms.CheckBox>()) {
                            if (control.Checked) {
                                int value = Int32.Parse(control.Name) - 1;
                                if (child_length_save == 60 && (System.IO.Path.GetFileName(child_folder[59]).Contains("87") && System.IO.Path.GetFileName(child_folder[49]).Contains("74"))) {
                                    LibraryRalmetec.add_on_function library = new LibraryRalmetec.add_on_function();
                                    value = library.find(path_electrodes, value + 1);
                                }

                                string destination_file = destination + child_folder[value].Substring(child_folder[value].LastIndexOf(System.IO.Path.DirectorySeparatorChar));

                                System.IO.File.Copy(child_folder[value], destination_file, true);
                            }
                        }

                    }
                    else {
                        string destination_file;
                        for (int i = 0; i < 64; i = i + 1) {
                            for (int j = 0; j < 64; j = j + 1) {
                                if (selected_grid.GetPixel(i * 3, j * 3) != empty_grid.GetPixel(i * 3, j * 3) && (i != 0 || j != 0)) {
                                    destination_file = destination + child_folder[i + 64 * j - 1].Substring(child_folder[i + 64 * j - 1].LastIndexOf(System.IO.Path.DirectorySeparatorChar));

                                    System.IO.File.Copy(child_folder[i + 64 * j - 1], destination_file, true);
                                }
                            }
                        }


                    }



                    string parent_new_save = System.IO.Directory.GetParent(destination).ToString();
                    string parent_new_save2 = System.IO.Directory.GetParent(parent_new_save).ToString();
                    string parent_new_save3 = System.IO.Directory.GetParent(parent_new_save2).ToString();


                    experiments2 = sorted(System.IO.Directory.GetDirectories(parent_new_save3));

                    string[] child_folder_final = System.IO.Directory.GetFiles(destination);
                    textBox4.Text = child_folder_final.Length.ToString();
                }
            }
            contextMenuStrip1.Items[0].Enabled = false;
            contextMenuStrip1.Items[1].Enabled = false;
            contextMenuStrip1.Items[2].Enabled = false;
            contextMenuStrip1.Items[3].Visible = true;
        }

        private void newSelectionToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("Are you sure you want to change your selection? \n All the active algorithm will be stopped", "Confirm new selection", System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (dialogResult == System.Windows.Forms.DialogResult.Cancel) return;

            CC_PC_frequency_Domain frequency_domain = new CC_PC_frequency_Domain();
            Transfer_Entropy transfer_entropy = new Transfer_Entropy();
            JE joint_entropy = new JE();
            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                child_form.Close();
                if (child_form.GetType() == frequency_domain.GetType()) {
                    frequency_domain.form = this;
                    frequency_domain.MdiParent = this;
                    frequency_domain.Activate();
                    frequency_domain.Show();
                } else if (child_form.GetType() == transfer_entropy.GetType()) {
                    transfer_entropy.form = this;
                    transfer_entropy.MdiParent = this;
                    transfer_entropy.Activate();
                    transfer_entropy.Show();
                } else if (child_form.GetType() == joint_entropy.GetType()) {
                    joint_entropy.form = this;
                    joint_entropy.MdiParent = this;
                    joint_entropy.Activate();
                    joint_entropy.Show();
                }
            }
            //change the text into preSelected mode
            deselectAllToolStripMenuItem_Click(sender, e);
            contextMenuStrip1.Items[0].Enabled = true;
            contextMenuStrip1.Items[1].Enabled = true;
            contextMenuStrip1.Items[2].Enabled = true;
            contextMenuStrip1.Items[3].Visible = false;
            textBox2.Text = "";
            delete_all();
        }

        /// <summary>
        /// Directory listings in name order, as Windows gives them: the grid maps file index to
        /// electrode and [0] is taken as the first experiment, block and set.
        /// </summary>
        internal static string[] sorted(string[] paths)
        {
            Array.Sort(paths, StringComparer.OrdinalIgnoreCase);
            return paths;
        }

        /// <summary>The set folders of the first block of each experiment, in name order.</summary>
        internal static string[] sets_of(System.Collections.Generic.IEnumerable<string> experiment_folders)
        {
            return experiment_folders.SelectMany(experiment => sorted(System.IO.Directory.GetDirectories(sorted(System.IO.Directory.GetDirectories(experiment))[0]))).ToArray();
        }

        /// <summary>
        /// The check the analysis windows make before COMPUTE: a selection has been completed, and
        /// an unknown set-up is confirmed by the user.
        /// </summary>
        internal bool results_ready()
        {
            if (textBox1.Text == "" || textBox2.Text == "" || correct_folder_selected == 0) {
                MessageBox.Show("You must choose a folder data: use Open Files from the menu", "Folder Selection Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return correct_folder_selected != 2 || MessageBox.Show("The experimental Set-Up is Unknown, do you want to proceed?",
                "Experimental set-up Unknown", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.Cancel;
        }

        /// <summary>Re-applies the layout chosen in View to the open windows.</summary>
        public void apply_layout(EventArgs e)
        {
            Form_main_Resize(this, e);
        }

        /// <summary>
        /// WM_SYSCOMMAND/SC_MOVE or a left click on the caption (WM_NCLBUTTONDOWN/HTCAPTION): the
        /// analysis windows drop these in WndProc, so they cannot be moved from the system menu or
        /// by dragging their title bar.
        /// </summary>
        internal static bool is_move(Message m)
        {
            return (m.Msg == 0x0112 && m.WParam.ToInt32() == 0xF010) || (m.Msg == 0x00A1 && m.WParam.ToInt32() == 2);
        }

        private void delete_all()
        {
            if (experiments2 != null) {
                for (int i = 0; i < experiments2.Length; i++) {
                    string experiment_folder = experiments2[i];
                    string block = sorted(System.IO.Directory.GetDirectories(experiment_folder))[0];
                    string[] set_folders = System.IO.Directory.GetDirectories(block);
                    for (int j1 = 0, number_sets = set_folders.Length; j1 < number_sets; j1++) {
                        string set_folder = set_folders[j1];
                        //faccio un ulteriore divisione in profondità, arrivando alla cartella dei canali
                        string[] channel_files = System.IO.Directory.GetFiles(set_folder);
                        for (int j2 = 0; j2 < channel_files.Length; j2++)
                        {
                            System.IO.File.Delete(channel_files[j2]);
                        }
                    }
                }
            }
        }
        public void tileVerticallyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            tileVerticallyToolStripMenuItem.CheckOnClick = false;
            if (tileVerticallyToolStripMenuItem.Checked) {

                int column = (int)Math.Round(initial_width * 4 / 5.0 - 25);
                int row = initial_height - 72;
                int offsetheight = 0;

                tileVerticallyToolStripMenuItem.CheckOnClick = false;

                int number_open = 0;
                int offset = (int)Math.Round(initial_width / 5.0);

                foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                    child_form.SuspendLayout();
                    number_open++;
                }



                foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                    switch (number_open) {
                        case 1:
                            child_form.Width = (int)Math.Round(initial_width * 4 / 5.0 - 25);
                            child_form.Height = initial_height - 72;
                            child_form.Location = new System.Drawing.Point((int)Math.Round(initial_width / 5.0), 0);
                            child_form.Show();
                            break;
                        case 2:
                            child_form.Width = column / 2;
                            child_form.Height = row;
                            child_form.Location = new System.Drawing.Point(offset, offsetheight);
                            offset = (child_form.Location.X + child_form.Size.Width);
                            break;
                        case 3:
                            child_form.Width = column / 3;
                            child_form.Height = row;
                            child_form.Location = new System.Drawing.Point(offset, offsetheight);
                            offset = (child_form.Location.X + child_form.Size.Width);
                            break;
                        case 4:
                            child_form.Width = column / 4;
                            child_form.Height = row;
                            child_form.Location = new System.Drawing.Point(offset, offsetheight);
                            offset = (child_form.Location.X + child_form.Size.Width);
                            break;
                        case 5:
                            child_form.Width = column / 5;
                            child_form.Height = row;
                            child_form.Location = new System.Drawing.Point(offset, offsetheight);
                            offset = (child_form.Location.X + child_form.Size.Width);
                            break;
                        case 6:
                            child_form.Width = column / 6;
                            child_form.Height = row;
                            child_form.Location = new System.Drawing.Point(offset, offsetheight);
                            offset = (child_form.Location.X + child_form.Size.Width);
                            break;
                    }
                    child_form.Show();
                    child_form.AutoScroll = true;
                    child_form.ResumeLayout();
                }

                flag = 1;
                fullWindowToolStripMenuItem.Checked = false;
                tileHorizzontallyToolStripMenuItem.Checked = false;
                tileHorizzontallyToolStripMenuItem.CheckOnClick = true;
                fullWindowToolStripMenuItem.CheckOnClick = true;
            }

        }

        public void tileHorizzontallyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (tileHorizzontallyToolStripMenuItem.Checked) {

                int column = (int)Math.Round(initial_width * 4 / 5.0 - 25);
                int row = initial_height - 72;
                int offsetx = (int)Math.Round(initial_width / 5.0);
                tileHorizzontallyToolStripMenuItem.CheckOnClick = false;
                int number_open = 0;
                int offsety = 0;

                foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                    number_open++;
                    child_form.SuspendLayout();
                }

                foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                    switch (number_open) {
                        case 1:
                            child_form.Width = (int)Math.Round(initial_width * 4 / 5.0 - 25);
                            child_form.Height = initial_height - 72;
                            child_form.Location = new System.Drawing.Point((int)Math.Round(initial_width / 5.0), 0);
                            child_form.Show();
                            break;
                        case 2:
                            child_form.Height = row / 2;
                            child_form.Width = column;
                            child_form.Location = new System.Drawing.Point(offsetx, offsety);
                            offsety = (child_form.Location.Y + child_form.Size.Height);
                            break;
                        case 3:
                            child_form.Height = row / 3;
                            child_form.Width = column;
                            child_form.Location = new System.Drawing.Point(offsetx, offsety);
                            offsety = (child_form.Location.Y + child_form.Size.Height);
                            break;
                        case 4:
                            child_form.Height = row / 4;
                            child_form.Width = column;
                            child_form.Location = new System.Drawing.Point(offsetx, offsety);
                            offsety = (child_form.Location.Y + child_form.Size.Height);
                            break;
                        case 5:
                            child_form.Height = row / 5;
                            child_form.Width = column;
                            child_form.Location = new System.Drawing.Point(offsetx, offsety);
                            offsety = (child_form.Location.Y + child_form.Size.Height);
                            break;
                        case 6:
                            child_form.Height = row / 6;
                            child_form.Width = column;
                            child_form.Location = new System.Drawing.Point(offsetx, offsety);
                            offsety = (child_form.Location.Y + child_form.Size.Height);
                            break;
                    }
                    child_form.Show();
                    child_form.AutoScroll = true;
                    child_form.ResumeLayout();
                }
                flag = 2;
                fullWindowToolStripMenuItem.Checked = false;
                tileVerticallyToolStripMenuItem.Checked = false;
                fullWindowToolStripMenuItem.CheckOnClick = true;
                tileVerticallyToolStripMenuItem.CheckOnClick = true;
            }

        }

        public void fullWindowToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
        {
            if (fullWindowToolStripMenuItem.Checked) {
                fullWindowToolStripMenuItem.CheckOnClick = false;
                foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                    child_form.AutoScroll = true;
                    child_form.Width = (int)Math.Round(initial_width * 4 / 5.0 - 25);
                    child_form.Height = initial_height - 72;
                    child_form.Location = new System.Drawing.Point((int)Math.Round(initial_width / 5.0), 0);
                    child_form.Show();
                }
                flag = 0;
                tileVerticallyToolStripMenuItem.Checked = false;
                tileHorizzontallyToolStripMenuItem.Checked = false;
                tileVerticallyToolStripMenuItem.CheckOnClick = true;
                tileHorizzontallyToolStripMenuItem.CheckOnClick = true;
            }

        }

        private void Form_main_Resize(object sender, EventArgs e)
        {
            if (flag == 0 || flag == 3) {
                fullWindowToolStripMenuItem_CheckedChanged(this, e);
            } else if (flag == 1) {
                tileVerticallyToolStripMenuItem_Click(this, e);
            } else if (flag == 2) {
                tileHorizzontallyToolStripMenuItem_Click(this, e);
            }
        }

        private void drawCorrelogramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            plot_Correlogram window = new plot_Correlogram();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void computeThreshCMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Connectivity_Matrix window = new Connectivity_Matrix();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void graphTheoryAnalysisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Graph_Theory window = new Graph_Theory();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void rasterPlotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RasterPlot window = new RasterPlot();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void jointEntropyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            JE window = new JE();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }



        private void cCPCFrequencyDomainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CC_PC_frequency_Domain window = new CC_PC_frequency_Domain();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }

            }
            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void cCTimeDomainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CC_time_domain window = new CC_time_domain();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }



        private void mutualInformationTransferEntropyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Transfer_Entropy window = new Transfer_Entropy();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }
            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void crossCorrelationClassicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CC_classic window = new CC_classic();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {

                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }
            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void toolConnectWELSAREXDramedorVersion100BetaToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void tutorialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string source_file = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "SpiCoDyn_Tutorial", "Tutorial_SpiCoDyn.pdf");
            System.Diagnostics.Process.Start(source_file);
        }
        private void open_raw_data() {
            RawData window = new RawData();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }

            window.MdiParent = this;
            window.form = this;
            window.Activate();
            window.Show();
        }

        private void conversion_procedure() {
            Conversion window = new Conversion();

            foreach (System.Windows.Forms.Form child_form in this.MdiChildren) {
                if (child_form.GetType() == window.GetType()) {
                    return;
                }
            }
            window.form = this;
            window.Activate();
            window.ShowDialog();
        }
    }
}
