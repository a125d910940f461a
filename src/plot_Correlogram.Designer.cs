namespace ToolConnect
{
    partial class plot_Correlogram
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.openCorrelogramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.electrodesFormatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x860ElectrodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mEAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x12120ElectrodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mEAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.x16252ElectrodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.x644096ElectrodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.othersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.blueToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.redToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.blackToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.greenToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.yellowToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.greyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.brownToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.purpleToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.lineWidthToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ptToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.ptToolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.ptToolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.axisLimitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.manualToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.holdOnTheSameGraphToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.picture = new System.Windows.Forms.PictureBox();
            this.Lab = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(22, 114);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(94, 31);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // textBox2
            // 
            this.textBox2.Enabled = false;
            this.textBox2.Location = new System.Drawing.Point(212, 114);
            this.textBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(94, 31);
            this.textBox2.TabIndex = 1;
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(402, 111);
            this.button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(112, 36);
            this.button1.TabIndex = 2;
            this.button1.Text = "Plot";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 25);
            this.label1.TabIndex = 4;
            this.label1.Text = "Electrode 1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(207, 70);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(121, 25);
            this.label2.TabIndex = 5;
            this.label2.Text = "Electrode 2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(146, 122);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 25);
            this.label3.TabIndex = 6;
            this.label3.Text = "VS";
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openCorrelogramToolStripMenuItem,
            this.optionsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(9, 3, 0, 3);
            this.menuStrip1.Size = new System.Drawing.Size(2206, 42);
            this.menuStrip1.TabIndex = 12;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // openCorrelogramToolStripMenuItem
            // 
            this.openCorrelogramToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchToolStripMenuItem});
            this.openCorrelogramToolStripMenuItem.Name = "openCorrelogramToolStripMenuItem";
            this.openCorrelogramToolStripMenuItem.Size = new System.Drawing.Size(160, 36);
            this.openCorrelogramToolStripMenuItem.Text = "Open Folder";
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(186, 38);
            this.searchToolStripMenuItem.Text = "Search";
            this.searchToolStripMenuItem.Click += new System.EventHandler(this.openCorrelogramToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.electrodesFormatToolStripMenuItem,
            this.colorToolStripMenuItem1,
            this.lineWidthToolStripMenuItem1,
            this.axisLimitsToolStripMenuItem,
            this.holdOnTheSameGraphToolStripMenuItem,
            this.exportSetupToolStripMenuItem,
            this.saveToolStripMenuItem2});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(111, 36);
            this.optionsToolStripMenuItem.Text = "Options";
            // 
            // electrodesFormatToolStripMenuItem
            // 
            this.electrodesFormatToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.x860ElectrodesToolStripMenuItem,
            this.x12120ElectrodesToolStripMenuItem,
            this.x16252ElectrodesToolStripMenuItem,
            this.x644096ElectrodesToolStripMenuItem,
            this.othersToolStripMenuItem});
            this.electrodesFormatToolStripMenuItem.Name = "electrodesFormatToolStripMenuItem";
            this.electrodesFormatToolStripMenuItem.Size = new System.Drawing.Size(375, 38);
            this.electrodesFormatToolStripMenuItem.Text = "Electrodes Format";
            // 
            // x860ElectrodesToolStripMenuItem
            // 
            this.x860ElectrodesToolStripMenuItem.Checked = true;
            this.x860ElectrodesToolStripMenuItem.CheckOnClick = true;
            this.x860ElectrodesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.x860ElectrodesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mEAToolStripMenuItem});
            this.x860ElectrodesToolStripMenuItem.Name = "x860ElectrodesToolStripMenuItem";
            this.x860ElectrodesToolStripMenuItem.Size = new System.Drawing.Size(368, 38);
            this.x860ElectrodesToolStripMenuItem.Text = "8x8 (60 electrodes)";
            this.x860ElectrodesToolStripMenuItem.Click += new System.EventHandler(this.x860ElectrodesToolStripMenuItem_Click);
            // 
            // mEAToolStripMenuItem
            // 
            this.mEAToolStripMenuItem.Checked = true;
            this.mEAToolStripMenuItem.CheckOnClick = true;
            this.mEAToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mEAToolStripMenuItem.Name = "mEAToolStripMenuItem";
            this.mEAToolStripMenuItem.Size = new System.Drawing.Size(164, 38);
            this.mEAToolStripMenuItem.Text = "MEA";
            // 
            // x12120ElectrodesToolStripMenuItem
            // 
            this.x12120ElectrodesToolStripMenuItem.CheckOnClick = true;
            this.x12120ElectrodesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mEAToolStripMenuItem1});
            this.x12120ElectrodesToolStripMenuItem.Name = "x12120ElectrodesToolStripMenuItem";
            this.x12120ElectrodesToolStripMenuItem.Size = new System.Drawing.Size(368, 38);
            this.x12120ElectrodesToolStripMenuItem.Text = "12x12 (120 electrodes)";
            this.x12120ElectrodesToolStripMenuItem.Click += new System.EventHandler(this.x12120ElectrodesToolStripMenuItem_Click);
            // 
            // mEAToolStripMenuItem1
            // 
            this.mEAToolStripMenuItem1.CheckOnClick = true;
            this.mEAToolStripMenuItem1.Name = "mEAToolStripMenuItem1";
            this.mEAToolStripMenuItem1.Size = new System.Drawing.Size(164, 38);
            this.mEAToolStripMenuItem1.Text = "MEA";
            // 
            // x16252ElectrodesToolStripMenuItem
            // 
            this.x16252ElectrodesToolStripMenuItem.CheckOnClick = true;
            this.x16252ElectrodesToolStripMenuItem.Name = "x16252ElectrodesToolStripMenuItem";
            this.x16252ElectrodesToolStripMenuItem.Size = new System.Drawing.Size(368, 38);
            this.x16252ElectrodesToolStripMenuItem.Text = "16x16 (252 electrodes)";
            this.x16252ElectrodesToolStripMenuItem.Click += new System.EventHandler(this.x16252ElectrodesToolStripMenuItem_Click);
            // 
            // x644096ElectrodesToolStripMenuItem
            // 
            this.x644096ElectrodesToolStripMenuItem.CheckOnClick = true;
            this.x644096ElectrodesToolStripMenuItem.Name = "x644096ElectrodesToolStripMenuItem";
            this.x644096ElectrodesToolStripMenuItem.Size = new System.Drawing.Size(368, 38);
            this.x644096ElectrodesToolStripMenuItem.Text = "64x64 (4096 electrodes)";
            this.x644096ElectrodesToolStripMenuItem.Click += new System.EventHandler(this.x644096ElectrodesToolStripMenuItem_Click);
            // 
            // othersToolStripMenuItem
            // 
            this.othersToolStripMenuItem.Name = "othersToolStripMenuItem";
            this.othersToolStripMenuItem.Size = new System.Drawing.Size(368, 38);
            this.othersToolStripMenuItem.Text = "Others";
            this.othersToolStripMenuItem.Click += new System.EventHandler(this.othersToolStripMenuItem_Click);
            // 
            // colorToolStripMenuItem1
            // 
            this.colorToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.blueToolStripMenuItem1,
            this.redToolStripMenuItem1,
            this.blackToolStripMenuItem1,
            this.greenToolStripMenuItem1,
            this.yellowToolStripMenuItem1,
            this.greyToolStripMenuItem1,
            this.brownToolStripMenuItem1,
            this.purpleToolStripMenuItem1});
            this.colorToolStripMenuItem1.Name = "colorToolStripMenuItem1";
            this.colorToolStripMenuItem1.Size = new System.Drawing.Size(375, 38);
            this.colorToolStripMenuItem1.Text = "Color";
            // 
            // blueToolStripMenuItem1
            // 
            this.blueToolStripMenuItem1.Checked = true;
            this.blueToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.blueToolStripMenuItem1.Name = "blueToolStripMenuItem1";
            this.blueToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.blueToolStripMenuItem1.Text = "Blue";
            this.blueToolStripMenuItem1.Click += new System.EventHandler(this.blueToolStripMenuItem_Click);
            // 
            // redToolStripMenuItem1
            // 
            this.redToolStripMenuItem1.Name = "redToolStripMenuItem1";
            this.redToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.redToolStripMenuItem1.Text = "Red";
            this.redToolStripMenuItem1.Click += new System.EventHandler(this.redToolStripMenuItem_Click);
            // 
            // blackToolStripMenuItem1
            // 
            this.blackToolStripMenuItem1.Name = "blackToolStripMenuItem1";
            this.blackToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.blackToolStripMenuItem1.Text = "Black";
            this.blackToolStripMenuItem1.Click += new System.EventHandler(this.blackToolStripMenuItem_Click);
            // 
            // greenToolStripMenuItem1
            // 
            this.greenToolStripMenuItem1.Name = "greenToolStripMenuItem1";
            this.greenToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.greenToolStripMenuItem1.Text = "Green";
            this.greenToolStripMenuItem1.Click += new System.EventHandler(this.greenToolStripMenuItem_Click);
            // 
            // yellowToolStripMenuItem1
            // 
            this.yellowToolStripMenuItem1.Name = "yellowToolStripMenuItem1";
            this.yellowToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.yellowToolStripMenuItem1.Text = "Yellow";
            this.yellowToolStripMenuItem1.Click += new System.EventHandler(this.yellowToolStripMenuItem_Click);
            // 
            // greyToolStripMenuItem1
            // 
            this.greyToolStripMenuItem1.Name = "greyToolStripMenuItem1";
            this.greyToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.greyToolStripMenuItem1.Text = "Grey";
            this.greyToolStripMenuItem1.Click += new System.EventHandler(this.greyToolStripMenuItem_Click);
            // 
            // brownToolStripMenuItem1
            // 
            this.brownToolStripMenuItem1.Name = "brownToolStripMenuItem1";
            this.brownToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.brownToolStripMenuItem1.Text = "Cyan";
            this.brownToolStripMenuItem1.Click += new System.EventHandler(this.brownToolStripMenuItem_Click);
            // 
            // purpleToolStripMenuItem1
            // 
            this.purpleToolStripMenuItem1.Name = "purpleToolStripMenuItem1";
            this.purpleToolStripMenuItem1.Size = new System.Drawing.Size(184, 38);
            this.purpleToolStripMenuItem1.Text = "Purple";
            this.purpleToolStripMenuItem1.Click += new System.EventHandler(this.purpleToolStripMenuItem_Click);
            // 
            // lineWidthToolStripMenuItem1
            // 
            this.lineWidthToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ptToolStripMenuItem3,
            this.ptToolStripMenuItem4,
            this.ptToolStripMenuItem5});
            this.lineWidthToolStripMenuItem1.Name = "lineWidthToolStripMenuItem1";
            this.lineWidthToolStripMenuItem1.Size = new System.Drawing.Size(375, 38);
            this.lineWidthToolStripMenuItem1.Text = "Line Width";
            // 
            // ptToolStripMenuItem3
            // 
            this.ptToolStripMenuItem3.Name = "ptToolStripMenuItem3";
            this.ptToolStripMenuItem3.Size = new System.Drawing.Size(157, 38);
            this.ptToolStripMenuItem3.Text = "1 pt";
            this.ptToolStripMenuItem3.Click += new System.EventHandler(this.ptToolStripMenuItem_Click);
            // 
            // ptToolStripMenuItem4
            // 
            this.ptToolStripMenuItem4.Checked = true;
            this.ptToolStripMenuItem4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ptToolStripMenuItem4.Name = "ptToolStripMenuItem4";
            this.ptToolStripMenuItem4.Size = new System.Drawing.Size(157, 38);
            this.ptToolStripMenuItem4.Text = "2 pt";
            this.ptToolStripMenuItem4.Click += new System.EventHandler(this.ptToolStripMenuItem1_Click);
            // 
            // ptToolStripMenuItem5
            // 
            this.ptToolStripMenuItem5.Name = "ptToolStripMenuItem5";
            this.ptToolStripMenuItem5.Size = new System.Drawing.Size(157, 38);
            this.ptToolStripMenuItem5.Text = "3 pt";
            this.ptToolStripMenuItem5.Click += new System.EventHandler(this.ptToolStripMenuItem2_Click);
            // 
            // axisLimitsToolStripMenuItem
            // 
            this.axisLimitsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoToolStripMenuItem1,
            this.manualToolStripMenuItem1});
            this.axisLimitsToolStripMenuItem.Name = "axisLimitsToolStripMenuItem";
            this.axisLimitsToolStripMenuItem.Size = new System.Drawing.Size(375, 38);
            this.axisLimitsToolStripMenuItem.Text = "Axis Limits";
            // 
            // autoToolStripMenuItem1
            // 
            this.autoToolStripMenuItem1.Checked = true;
            this.autoToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoToolStripMenuItem1.Name = "autoToolStripMenuItem1";
            this.autoToolStripMenuItem1.Size = new System.Drawing.Size(195, 38);
            this.autoToolStripMenuItem1.Text = "Auto";
            this.autoToolStripMenuItem1.Click += new System.EventHandler(this.autoToolStripMenuItem1_Click);
            // 
            // manualToolStripMenuItem1
            // 
            this.manualToolStripMenuItem1.Name = "manualToolStripMenuItem1";
            this.manualToolStripMenuItem1.Size = new System.Drawing.Size(195, 38);
            this.manualToolStripMenuItem1.Text = "Manual";
            this.manualToolStripMenuItem1.Click += new System.EventHandler(this.axisLimitsToolStripMenuItem_Click);
            // 
            // holdOnTheSameGraphToolStripMenuItem
            // 
            this.holdOnTheSameGraphToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enabledToolStripMenuItem,
            this.disabledToolStripMenuItem});
            this.holdOnTheSameGraphToolStripMenuItem.Name = "holdOnTheSameGraphToolStripMenuItem";
            this.holdOnTheSameGraphToolStripMenuItem.Size = new System.Drawing.Size(375, 38);
            this.holdOnTheSameGraphToolStripMenuItem.Text = "Hold on the same graph";
            // 
            // enabledToolStripMenuItem
            // 
            this.enabledToolStripMenuItem.Name = "enabledToolStripMenuItem";
            this.enabledToolStripMenuItem.Size = new System.Drawing.Size(207, 38);
            this.enabledToolStripMenuItem.Text = "Enabled";
            this.enabledToolStripMenuItem.Click += new System.EventHandler(this.enabledToolStripMenuItem_Click);
            // 
            // disabledToolStripMenuItem
            // 
            this.disabledToolStripMenuItem.Checked = true;
            this.disabledToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.disabledToolStripMenuItem.Name = "disabledToolStripMenuItem";
            this.disabledToolStripMenuItem.Size = new System.Drawing.Size(207, 38);
            this.disabledToolStripMenuItem.Text = "Disabled";
            this.disabledToolStripMenuItem.Click += new System.EventHandler(this.disabledToolStripMenuItem_Click);
            // 
            // exportSetupToolStripMenuItem
            // 
            this.exportSetupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoToolStripMenuItem,
            this.manualToolStripMenuItem});
            this.exportSetupToolStripMenuItem.Name = "exportSetupToolStripMenuItem";
            this.exportSetupToolStripMenuItem.Size = new System.Drawing.Size(375, 38);
            this.exportSetupToolStripMenuItem.Text = "Export Resolution Setup";
            // 
            // autoToolStripMenuItem
            // 
            this.autoToolStripMenuItem.Checked = true;
            this.autoToolStripMenuItem.CheckOnClick = true;
            this.autoToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoToolStripMenuItem.Name = "autoToolStripMenuItem";
            this.autoToolStripMenuItem.Size = new System.Drawing.Size(195, 38);
            this.autoToolStripMenuItem.Text = "Auto";
            this.autoToolStripMenuItem.Click += new System.EventHandler(this.autoToolStripMenuItem_Click);
            // 
            // manualToolStripMenuItem
            // 
            this.manualToolStripMenuItem.CheckOnClick = true;
            this.manualToolStripMenuItem.Name = "manualToolStripMenuItem";
            this.manualToolStripMenuItem.Size = new System.Drawing.Size(195, 38);
            this.manualToolStripMenuItem.Text = "Manual";
            this.manualToolStripMenuItem.Click += new System.EventHandler(this.manualToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem2
            // 
            this.saveToolStripMenuItem2.Name = "saveToolStripMenuItem2";
            this.saveToolStripMenuItem2.Size = new System.Drawing.Size(375, 38);
            this.saveToolStripMenuItem2.Text = "Save";
            this.saveToolStripMenuItem2.Click += new System.EventHandler(this.saveToolStripMenuItem1_Click);
            // 
            // textBox3
            // 
            this.textBox3.Enabled = false;
            this.textBox3.Location = new System.Drawing.Point(13, 294);
            this.textBox3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(348, 31);
            this.textBox3.TabIndex = 13;
            this.textBox3.Visible = false;
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 252);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(197, 25);
            this.label4.TabIndex = 14;
            this.label4.Text = "Folder Correlogram";
            this.label4.Visible = false;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(22, 202);
            this.textBox4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(148, 31);
            this.textBox4.TabIndex = 16;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 166);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(91, 25);
            this.label5.TabIndex = 17;
            this.label5.Text = "Bin Size";
            // 
            // chart1
            // 
            chartArea1.AxisX.IsLabelAutoFit = false;
            chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea1.AxisX.Title = "t(ms)";
            chartArea1.AxisX.TitleAlignment = System.Drawing.StringAlignment.Far;
            chartArea1.AxisX.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea1.AxisY.IsLabelAutoFit = false;
            chartArea1.AxisY.LabelStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea1.AxisY.Title = "Cxy(t)\n\n";
            chartArea1.AxisY.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            legend1.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            legend1.IsTextAutoFit = false;
            legend1.Name = "Legend1";
            legend1.Position.Auto = false;
            legend1.Position.Height = 23.00414F;
            legend1.Position.Width = 45.29114F;
            legend1.Position.X = 54.70886F;
            legend1.Position.Y = 3F;
            this.chart1.Legends.Add(legend1);
            this.chart1.Location = new System.Drawing.Point(706, 99);
            this.chart1.Margin = new System.Windows.Forms.Padding(6);
            this.chart1.Name = "chart1";
            series1.ChartArea = "ChartArea1";
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chart1.Series.Add(series1);
            this.chart1.Size = new System.Drawing.Size(1500, 853);
            this.chart1.TabIndex = 18;
            this.chart1.Text = "chart1";
            this.chart1.Visible = false;
            this.chart1.MouseEnter += new System.EventHandler(this.chart1_MouseEnter);
            this.chart1.MouseLeave += new System.EventHandler(this.chart1_MouseLeave);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.checkBox2.Location = new System.Drawing.Point(328, 202);
            this.checkBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(303, 29);
            this.checkBox2.TabIndex = 118;
            this.checkBox2.Text = "Filtered Cross-Correlogram";
            this.checkBox2.UseVisualStyleBackColor = false;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(411, 294);
            this.textBox5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(94, 31);
            this.textBox5.TabIndex = 119;
            this.textBox5.Visible = false;
            // 
            // textBox6
            // 
            this.textBox6.Location = new System.Drawing.Point(411, 389);
            this.textBox6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new System.Drawing.Size(94, 31);
            this.textBox6.TabIndex = 120;
            this.textBox6.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(397, 252);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(189, 25);
            this.label6.TabIndex = 121;
            this.label6.Text = "% window tail filter";
            this.label6.Visible = false;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(397, 349);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(215, 25);
            this.label7.TabIndex = 122;
            this.label7.Text = "% window recompute";
            this.label7.Visible = false;
            // 
            // picture
            // 
            this.picture.Location = new System.Drawing.Point(13, 428);
            this.picture.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(660, 660);
            this.picture.TabIndex = 123;
            this.picture.TabStop = false;
            this.picture.Visible = false;
            this.picture.Click += new System.EventHandler(this.picture_Click);
            this.picture.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picture_MouseClick);
            // 
            // Lab
            // 
            this.Lab.AutoSize = true;
            this.Lab.BackColor = System.Drawing.Color.LightCoral;
            this.Lab.Location = new System.Drawing.Point(236, 733);
            this.Lab.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Lab.Name = "Lab";
            this.Lab.Size = new System.Drawing.Size(70, 25);
            this.Lab.TabIndex = 124;
            this.Lab.Text = "label9";
            this.Lab.Visible = false;
            // 
            // plot_Correlogram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(2206, 1120);
            this.Controls.Add(this.Lab);
            this.Controls.Add(this.picture);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox6);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "plot_Correlogram";
            this.Text = "Plot Correlograms";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.plot_Correlogram_FormClosed);
            this.Load += new System.EventHandler(this.plot_Correlogram_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lineWidthToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem ptToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem ptToolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem ptToolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem2;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem colorToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem blueToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem redToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem blackToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem greenToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem yellowToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem greyToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem brownToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem purpleToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem holdOnTheSameGraphToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enabledToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disabledToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manualToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openCorrelogramToolStripMenuItem;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem electrodesFormatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x860ElectrodesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x12120ElectrodesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x16252ElectrodesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem x644096ElectrodesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem othersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mEAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mEAToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem axisLimitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem manualToolStripMenuItem1;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.Label Lab;
    }
}
