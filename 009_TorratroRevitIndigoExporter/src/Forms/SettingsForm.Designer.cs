namespace Torratro.Revit.IndigoExporter.Forms
{
	partial class SettingsForm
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

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cbCamera = new System.Windows.Forms.ComboBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.cameraTab = new System.Windows.Forms.TabPage();
			this.vignetting = new System.Windows.Forms.CheckBox();
			this.seperator6 = new RevigoControls.Seperator();
			this.cbxOrientation = new System.Windows.Forms.ComboBox();
			this.cbxSize = new System.Windows.Forms.ComboBox();
			this.numHeight = new System.Windows.Forms.NumericUpDown();
			this.resolutionScreen = new System.Windows.Forms.RadioButton();
			this.numWidth = new System.Windows.Forms.NumericUpDown();
			this.resolutionPrint = new System.Windows.Forms.RadioButton();
			this.lblApproxRAM = new System.Windows.Forms.Label();
			this.cbxDPI = new System.Windows.Forms.ComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.seperator2 = new RevigoControls.Seperator();
			this.tonemappingTab = new System.Windows.Forms.TabPage();
			this.numFnumber = new System.Windows.Forms.NumericUpDown();
			this.numEV = new System.Windows.Forms.NumericUpDown();
			this.numShutterSpeed = new System.Windows.Forms.NumericUpDown();
			this.numISO = new System.Windows.Forms.NumericUpDown();
			this.seperator1 = new RevigoControls.Seperator();
			this.cbxWhiteBalance = new System.Windows.Forms.ComboBox();
			this.cbxFilm = new System.Windows.Forms.ComboBox();
			this.cbxExposurePreset = new System.Windows.Forms.ComboBox();
			this.lblWhiteBalance = new System.Windows.Forms.Label();
			this.lblFilm = new System.Windows.Forms.Label();
			this.lblFnumber = new System.Windows.Forms.Label();
			this.lblShutterSpeed = new System.Windows.Forms.Label();
			this.lblEV = new System.Windows.Forms.Label();
			this.lblISO = new System.Windows.Forms.Label();
			this.lblExposurePreset = new System.Windows.Forms.Label();
			this.environmentTab = new System.Windows.Forms.TabPage();
			this.archGlassAccel = new System.Windows.Forms.CheckBox();
			this.pnlEnvironmentMap = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.numEnvAzimuth = new System.Windows.Forms.NumericUpDown();
			this.numEnvElevation = new System.Windows.Forms.NumericUpDown();
			this.numEnvGain = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.numEnvTemp = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.btnEnvMap = new System.Windows.Forms.Button();
			this.txtEnvPath = new System.Windows.Forms.TextBox();
			this.cbxOptimize = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.seperator7 = new RevigoControls.Seperator();
			this.seperator5 = new RevigoControls.Seperator();
			this.seperator4 = new RevigoControls.Seperator();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cbxEnv = new System.Windows.Forms.ComboBox();
			this.cbxLighting = new System.Windows.Forms.ComboBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.openEnvMapDialog = new System.Windows.Forms.OpenFileDialog();
			this.seperator3 = new RevigoControls.Seperator();
			this.networkRendering = new System.Windows.Forms.CheckBox();
			this.tabControl1.SuspendLayout();
			this.cameraTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
			this.tonemappingTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFnumber)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numShutterSpeed)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numISO)).BeginInit();
			this.environmentTab.SuspendLayout();
			this.pnlEnvironmentMap.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numEnvAzimuth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvElevation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvGain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvTemp)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(50, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "3D View:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cbCamera
			// 
			this.cbCamera.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCamera.FormattingEnabled = true;
			this.cbCamera.Location = new System.Drawing.Point(71, 31);
			this.cbCamera.Name = "cbCamera";
			this.cbCamera.Size = new System.Drawing.Size(192, 21);
			this.cbCamera.TabIndex = 0;
			this.cbCamera.SelectedIndexChanged += new System.EventHandler(this.cbCamera_SelectedIndexChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.cameraTab);
			this.tabControl1.Controls.Add(this.tonemappingTab);
			this.tabControl1.Controls.Add(this.environmentTab);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Multiline = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(280, 389);
			this.tabControl1.TabIndex = 19;
			// 
			// cameraTab
			// 
			this.cameraTab.Controls.Add(this.networkRendering);
			this.cameraTab.Controls.Add(this.vignetting);
			this.cameraTab.Controls.Add(this.seperator3);
			this.cameraTab.Controls.Add(this.seperator6);
			this.cameraTab.Controls.Add(this.cbxOrientation);
			this.cameraTab.Controls.Add(this.cbxSize);
			this.cameraTab.Controls.Add(this.numHeight);
			this.cameraTab.Controls.Add(this.resolutionScreen);
			this.cameraTab.Controls.Add(this.numWidth);
			this.cameraTab.Controls.Add(this.resolutionPrint);
			this.cameraTab.Controls.Add(this.lblApproxRAM);
			this.cameraTab.Controls.Add(this.cbxDPI);
			this.cameraTab.Controls.Add(this.label14);
			this.cameraTab.Controls.Add(this.label9);
			this.cameraTab.Controls.Add(this.label13);
			this.cameraTab.Controls.Add(this.label2);
			this.cameraTab.Controls.Add(this.label12);
			this.cameraTab.Controls.Add(this.seperator2);
			this.cameraTab.Controls.Add(this.label1);
			this.cameraTab.Controls.Add(this.cbCamera);
			this.cameraTab.Location = new System.Drawing.Point(4, 22);
			this.cameraTab.Name = "cameraTab";
			this.cameraTab.Padding = new System.Windows.Forms.Padding(3);
			this.cameraTab.Size = new System.Drawing.Size(272, 363);
			this.cameraTab.TabIndex = 0;
			this.cameraTab.Text = "Camera and Output";
			this.cameraTab.UseVisualStyleBackColor = true;
			// 
			// vignetting
			// 
			this.vignetting.AutoSize = true;
			this.vignetting.Location = new System.Drawing.Point(18, 58);
			this.vignetting.Name = "vignetting";
			this.vignetting.Size = new System.Drawing.Size(73, 17);
			this.vignetting.TabIndex = 25;
			this.vignetting.Text = "Vignetting";
			this.vignetting.UseVisualStyleBackColor = true;
			// 
			// seperator6
			// 
			this.seperator6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator6.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator6.LabelText = "Output";
			this.seperator6.Location = new System.Drawing.Point(3, 81);
			this.seperator6.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator6.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator6.Name = "seperator6";
			this.seperator6.Size = new System.Drawing.Size(260, 19);
			this.seperator6.TabIndex = 24;
			// 
			// cbxOrientation
			// 
			this.cbxOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxOrientation.FormattingEnabled = true;
			this.cbxOrientation.Items.AddRange(new object[] {
            "Landscape",
            "Portrait"});
			this.cbxOrientation.Location = new System.Drawing.Point(142, 148);
			this.cbxOrientation.Name = "cbxOrientation";
			this.cbxOrientation.Size = new System.Drawing.Size(110, 21);
			this.cbxOrientation.TabIndex = 23;
			this.cbxOrientation.SelectedIndexChanged += new System.EventHandler(this.cbxOrientation_SelectedIndexChanged);
			// 
			// cbxSize
			// 
			this.cbxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSize.FormattingEnabled = true;
			this.cbxSize.Location = new System.Drawing.Point(142, 120);
			this.cbxSize.Name = "cbxSize";
			this.cbxSize.Size = new System.Drawing.Size(52, 21);
			this.cbxSize.TabIndex = 13;
			this.cbxSize.SelectedIndexChanged += new System.EventHandler(this.cbxSize_SelectedIndexChanged);
			// 
			// numHeight
			// 
			this.numHeight.Location = new System.Drawing.Point(81, 201);
			this.numHeight.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numHeight.Name = "numHeight";
			this.numHeight.Size = new System.Drawing.Size(67, 20);
			this.numHeight.TabIndex = 21;
			this.numHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numHeight.ValueChanged += new System.EventHandler(this.numHeight_ValueChanged);
			// 
			// resolutionScreen
			// 
			this.resolutionScreen.AutoSize = true;
			this.resolutionScreen.Location = new System.Drawing.Point(81, 101);
			this.resolutionScreen.Name = "resolutionScreen";
			this.resolutionScreen.Size = new System.Drawing.Size(59, 17);
			this.resolutionScreen.TabIndex = 11;
			this.resolutionScreen.TabStop = true;
			this.resolutionScreen.Text = "Screen";
			this.resolutionScreen.UseVisualStyleBackColor = true;
			this.resolutionScreen.CheckedChanged += new System.EventHandler(this.resolutionScreen_CheckedChanged);
			// 
			// numWidth
			// 
			this.numWidth.Location = new System.Drawing.Point(81, 175);
			this.numWidth.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numWidth.Name = "numWidth";
			this.numWidth.Size = new System.Drawing.Size(67, 20);
			this.numWidth.TabIndex = 22;
			this.numWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numWidth.ValueChanged += new System.EventHandler(this.numWidth_ValueChanged);
			// 
			// resolutionPrint
			// 
			this.resolutionPrint.AutoSize = true;
			this.resolutionPrint.Location = new System.Drawing.Point(81, 124);
			this.resolutionPrint.Name = "resolutionPrint";
			this.resolutionPrint.Size = new System.Drawing.Size(55, 17);
			this.resolutionPrint.TabIndex = 12;
			this.resolutionPrint.TabStop = true;
			this.resolutionPrint.Text = "Printer";
			this.resolutionPrint.UseVisualStyleBackColor = true;
			this.resolutionPrint.CheckedChanged += new System.EventHandler(this.resolutionPrint_CheckedChanged);
			// 
			// lblApproxRAM
			// 
			this.lblApproxRAM.AutoSize = true;
			this.lblApproxRAM.Location = new System.Drawing.Point(170, 235);
			this.lblApproxRAM.Name = "lblApproxRAM";
			this.lblApproxRAM.Size = new System.Drawing.Size(22, 13);
			this.lblApproxRAM.TabIndex = 20;
			this.lblApproxRAM.Text = "GB";
			// 
			// cbxDPI
			// 
			this.cbxDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDPI.FormattingEnabled = true;
			this.cbxDPI.Location = new System.Drawing.Point(200, 120);
			this.cbxDPI.Name = "cbxDPI";
			this.cbxDPI.Size = new System.Drawing.Size(52, 21);
			this.cbxDPI.TabIndex = 14;
			this.cbxDPI.SelectedIndexChanged += new System.EventHandler(this.cbxDPI_SelectedIndexChanged);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(15, 235);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(149, 13);
			this.label14.TabIndex = 15;
			this.label14.Text = "RAM needed for image buffer:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(15, 103);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(60, 13);
			this.label9.TabIndex = 18;
			this.label9.Text = "Resolution:";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(34, 203);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(41, 13);
			this.label13.TabIndex = 16;
			this.label13.Text = "Height:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(78, 151);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 13);
			this.label2.TabIndex = 17;
			this.label2.Text = "Orientation:";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(37, 178);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(38, 13);
			this.label12.TabIndex = 19;
			this.label12.Text = "Width:";
			// 
			// seperator2
			// 
			this.seperator2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator2.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator2.LabelText = "Camera";
			this.seperator2.Location = new System.Drawing.Point(6, 6);
			this.seperator2.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator2.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator2.Name = "seperator2";
			this.seperator2.Size = new System.Drawing.Size(260, 19);
			this.seperator2.TabIndex = 4;
			// 
			// tonemappingTab
			// 
			this.tonemappingTab.Controls.Add(this.numFnumber);
			this.tonemappingTab.Controls.Add(this.numEV);
			this.tonemappingTab.Controls.Add(this.numShutterSpeed);
			this.tonemappingTab.Controls.Add(this.numISO);
			this.tonemappingTab.Controls.Add(this.seperator1);
			this.tonemappingTab.Controls.Add(this.cbxWhiteBalance);
			this.tonemappingTab.Controls.Add(this.cbxFilm);
			this.tonemappingTab.Controls.Add(this.cbxExposurePreset);
			this.tonemappingTab.Controls.Add(this.lblWhiteBalance);
			this.tonemappingTab.Controls.Add(this.lblFilm);
			this.tonemappingTab.Controls.Add(this.lblFnumber);
			this.tonemappingTab.Controls.Add(this.lblShutterSpeed);
			this.tonemappingTab.Controls.Add(this.lblEV);
			this.tonemappingTab.Controls.Add(this.lblISO);
			this.tonemappingTab.Controls.Add(this.lblExposurePreset);
			this.tonemappingTab.Location = new System.Drawing.Point(4, 22);
			this.tonemappingTab.Name = "tonemappingTab";
			this.tonemappingTab.Padding = new System.Windows.Forms.Padding(3);
			this.tonemappingTab.Size = new System.Drawing.Size(272, 363);
			this.tonemappingTab.TabIndex = 3;
			this.tonemappingTab.Text = "Tonemapping";
			this.tonemappingTab.UseVisualStyleBackColor = true;
			// 
			// numFnumber
			// 
			this.numFnumber.DecimalPlaces = 2;
			this.numFnumber.Location = new System.Drawing.Point(118, 119);
			this.numFnumber.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
			this.numFnumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numFnumber.Name = "numFnumber";
			this.numFnumber.Size = new System.Drawing.Size(73, 20);
			this.numFnumber.TabIndex = 18;
			this.numFnumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// numEV
			// 
			this.numEV.DecimalPlaces = 2;
			this.numEV.Location = new System.Drawing.Point(118, 145);
			this.numEV.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
			this.numEV.Name = "numEV";
			this.numEV.Size = new System.Drawing.Size(73, 20);
			this.numEV.TabIndex = 17;
			// 
			// numShutterSpeed
			// 
			this.numShutterSpeed.DecimalPlaces = 2;
			this.numShutterSpeed.Location = new System.Drawing.Point(118, 93);
			this.numShutterSpeed.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numShutterSpeed.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numShutterSpeed.Name = "numShutterSpeed";
			this.numShutterSpeed.Size = new System.Drawing.Size(73, 20);
			this.numShutterSpeed.TabIndex = 20;
			this.numShutterSpeed.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// numISO
			// 
			this.numISO.DecimalPlaces = 2;
			this.numISO.Location = new System.Drawing.Point(118, 171);
			this.numISO.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numISO.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numISO.Name = "numISO";
			this.numISO.Size = new System.Drawing.Size(73, 20);
			this.numISO.TabIndex = 19;
			this.numISO.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// seperator1
			// 
			this.seperator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator1.LabelText = "Tone mapping";
			this.seperator1.Location = new System.Drawing.Point(9, 6);
			this.seperator1.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator1.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator1.Name = "seperator1";
			this.seperator1.Size = new System.Drawing.Size(260, 19);
			this.seperator1.TabIndex = 16;
			// 
			// cbxWhiteBalance
			// 
			this.cbxWhiteBalance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxWhiteBalance.FormattingEnabled = true;
			this.cbxWhiteBalance.Location = new System.Drawing.Point(118, 197);
			this.cbxWhiteBalance.Name = "cbxWhiteBalance";
			this.cbxWhiteBalance.Size = new System.Drawing.Size(73, 21);
			this.cbxWhiteBalance.TabIndex = 14;
			// 
			// cbxFilm
			// 
			this.cbxFilm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxFilm.FormattingEnabled = true;
			this.cbxFilm.Location = new System.Drawing.Point(118, 66);
			this.cbxFilm.Name = "cbxFilm";
			this.cbxFilm.Size = new System.Drawing.Size(151, 21);
			this.cbxFilm.TabIndex = 15;
			// 
			// cbxExposurePreset
			// 
			this.cbxExposurePreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxExposurePreset.FormattingEnabled = true;
			this.cbxExposurePreset.Location = new System.Drawing.Point(90, 31);
			this.cbxExposurePreset.Name = "cbxExposurePreset";
			this.cbxExposurePreset.Size = new System.Drawing.Size(179, 21);
			this.cbxExposurePreset.TabIndex = 13;
			this.cbxExposurePreset.SelectedIndexChanged += new System.EventHandler(this.cbxExposurePreset_SelectedIndexChanged);
			// 
			// lblWhiteBalance
			// 
			this.lblWhiteBalance.AutoSize = true;
			this.lblWhiteBalance.Location = new System.Drawing.Point(35, 200);
			this.lblWhiteBalance.Name = "lblWhiteBalance";
			this.lblWhiteBalance.Size = new System.Drawing.Size(80, 13);
			this.lblWhiteBalance.TabIndex = 8;
			this.lblWhiteBalance.Text = "White Balance:";
			this.lblWhiteBalance.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblFilm
			// 
			this.lblFilm.AutoSize = true;
			this.lblFilm.Location = new System.Drawing.Point(87, 69);
			this.lblFilm.Name = "lblFilm";
			this.lblFilm.Size = new System.Drawing.Size(28, 13);
			this.lblFilm.TabIndex = 7;
			this.lblFilm.Text = "Film:";
			this.lblFilm.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblFnumber
			// 
			this.lblFnumber.AutoSize = true;
			this.lblFnumber.Location = new System.Drawing.Point(59, 121);
			this.lblFnumber.Name = "lblFnumber";
			this.lblFnumber.Size = new System.Drawing.Size(56, 13);
			this.lblFnumber.TabIndex = 6;
			this.lblFnumber.Text = "F-Number:";
			this.lblFnumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblShutterSpeed
			// 
			this.lblShutterSpeed.AutoSize = true;
			this.lblShutterSpeed.Location = new System.Drawing.Point(12, 95);
			this.lblShutterSpeed.Name = "lblShutterSpeed";
			this.lblShutterSpeed.Size = new System.Drawing.Size(103, 13);
			this.lblShutterSpeed.TabIndex = 9;
			this.lblShutterSpeed.Text = "Shutter Speed (1/x):";
			this.lblShutterSpeed.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblEV
			// 
			this.lblEV.AutoSize = true;
			this.lblEV.Location = new System.Drawing.Point(91, 147);
			this.lblEV.Name = "lblEV";
			this.lblEV.Size = new System.Drawing.Size(24, 13);
			this.lblEV.TabIndex = 12;
			this.lblEV.Text = "EV:";
			this.lblEV.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblISO
			// 
			this.lblISO.AutoSize = true;
			this.lblISO.Location = new System.Drawing.Point(87, 173);
			this.lblISO.Name = "lblISO";
			this.lblISO.Size = new System.Drawing.Size(28, 13);
			this.lblISO.TabIndex = 11;
			this.lblISO.Text = "ISO:";
			this.lblISO.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblExposurePreset
			// 
			this.lblExposurePreset.AutoSize = true;
			this.lblExposurePreset.Location = new System.Drawing.Point(30, 34);
			this.lblExposurePreset.Name = "lblExposurePreset";
			this.lblExposurePreset.Size = new System.Drawing.Size(54, 13);
			this.lblExposurePreset.TabIndex = 10;
			this.lblExposurePreset.Text = "Exposure:";
			this.lblExposurePreset.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// environmentTab
			// 
			this.environmentTab.Controls.Add(this.archGlassAccel);
			this.environmentTab.Controls.Add(this.pnlEnvironmentMap);
			this.environmentTab.Controls.Add(this.cbxOptimize);
			this.environmentTab.Controls.Add(this.label4);
			this.environmentTab.Controls.Add(this.seperator7);
			this.environmentTab.Controls.Add(this.seperator5);
			this.environmentTab.Controls.Add(this.seperator4);
			this.environmentTab.Controls.Add(this.label6);
			this.environmentTab.Controls.Add(this.label3);
			this.environmentTab.Controls.Add(this.cbxEnv);
			this.environmentTab.Controls.Add(this.cbxLighting);
			this.environmentTab.Location = new System.Drawing.Point(4, 22);
			this.environmentTab.Name = "environmentTab";
			this.environmentTab.Padding = new System.Windows.Forms.Padding(3);
			this.environmentTab.Size = new System.Drawing.Size(272, 363);
			this.environmentTab.TabIndex = 2;
			this.environmentTab.Text = "Environment";
			this.environmentTab.UseVisualStyleBackColor = true;
			// 
			// archGlassAccel
			// 
			this.archGlassAccel.AutoSize = true;
			this.archGlassAccel.Checked = true;
			this.archGlassAccel.CheckState = System.Windows.Forms.CheckState.Checked;
			this.archGlassAccel.Location = new System.Drawing.Point(12, 286);
			this.archGlassAccel.Name = "archGlassAccel";
			this.archGlassAccel.Size = new System.Drawing.Size(176, 17);
			this.archGlassAccel.TabIndex = 16;
			this.archGlassAccel.Text = "Architectural Glass Acceleration";
			this.archGlassAccel.UseVisualStyleBackColor = true;
			// 
			// pnlEnvironmentMap
			// 
			this.pnlEnvironmentMap.Controls.Add(this.label7);
			this.pnlEnvironmentMap.Controls.Add(this.numEnvAzimuth);
			this.pnlEnvironmentMap.Controls.Add(this.numEnvElevation);
			this.pnlEnvironmentMap.Controls.Add(this.numEnvGain);
			this.pnlEnvironmentMap.Controls.Add(this.label8);
			this.pnlEnvironmentMap.Controls.Add(this.numEnvTemp);
			this.pnlEnvironmentMap.Controls.Add(this.label15);
			this.pnlEnvironmentMap.Controls.Add(this.label11);
			this.pnlEnvironmentMap.Controls.Add(this.label16);
			this.pnlEnvironmentMap.Controls.Add(this.label10);
			this.pnlEnvironmentMap.Controls.Add(this.btnEnvMap);
			this.pnlEnvironmentMap.Controls.Add(this.txtEnvPath);
			this.pnlEnvironmentMap.Location = new System.Drawing.Point(0, 85);
			this.pnlEnvironmentMap.Name = "pnlEnvironmentMap";
			this.pnlEnvironmentMap.Size = new System.Drawing.Size(272, 142);
			this.pnlEnvironmentMap.TabIndex = 15;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 11);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(92, 13);
			this.label7.TabIndex = 1;
			this.label7.Text = "Environment map:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// numEnvAzimuth
			// 
			this.numEnvAzimuth.DecimalPlaces = 3;
			this.numEnvAzimuth.Location = new System.Drawing.Point(161, 87);
			this.numEnvAzimuth.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
			this.numEnvAzimuth.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
			this.numEnvAzimuth.Name = "numEnvAzimuth";
			this.numEnvAzimuth.Size = new System.Drawing.Size(65, 20);
			this.numEnvAzimuth.TabIndex = 14;
			// 
			// numEnvElevation
			// 
			this.numEnvElevation.DecimalPlaces = 3;
			this.numEnvElevation.Location = new System.Drawing.Point(161, 113);
			this.numEnvElevation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
			this.numEnvElevation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
			this.numEnvElevation.Name = "numEnvElevation";
			this.numEnvElevation.Size = new System.Drawing.Size(65, 20);
			this.numEnvElevation.TabIndex = 14;
			// 
			// numEnvGain
			// 
			this.numEnvGain.DecimalPlaces = 3;
			this.numEnvGain.Location = new System.Drawing.Point(104, 61);
			this.numEnvGain.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.numEnvGain.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.numEnvGain.Name = "numEnvGain";
			this.numEnvGain.Size = new System.Drawing.Size(65, 20);
			this.numEnvGain.TabIndex = 14;
			this.numEnvGain.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(28, 37);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(70, 13);
			this.label8.TabIndex = 1;
			this.label8.Text = "Temperature:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// numEnvTemp
			// 
			this.numEnvTemp.DecimalPlaces = 3;
			this.numEnvTemp.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numEnvTemp.Location = new System.Drawing.Point(104, 35);
			this.numEnvTemp.Maximum = new decimal(new int[] {
            20000,
            0,
            0,
            0});
			this.numEnvTemp.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.numEnvTemp.Name = "numEnvTemp";
			this.numEnvTemp.Size = new System.Drawing.Size(65, 20);
			this.numEnvTemp.TabIndex = 14;
			this.numEnvTemp.Value = new decimal(new int[] {
            6500,
            0,
            0,
            0});
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(108, 89);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(47, 13);
			this.label15.TabIndex = 1;
			this.label15.Text = "Azimuth:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(101, 115);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(54, 13);
			this.label11.TabIndex = 1;
			this.label11.Text = "Elevation:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(48, 89);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(50, 13);
			this.label16.TabIndex = 1;
			this.label16.Text = "Rotation:";
			this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(36, 63);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(62, 13);
			this.label10.TabIndex = 1;
			this.label10.Text = "Luminance:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnEnvMap
			// 
			this.btnEnvMap.Location = new System.Drawing.Point(223, 6);
			this.btnEnvMap.Name = "btnEnvMap";
			this.btnEnvMap.Size = new System.Drawing.Size(40, 23);
			this.btnEnvMap.TabIndex = 13;
			this.btnEnvMap.Text = "...";
			this.btnEnvMap.UseVisualStyleBackColor = true;
			this.btnEnvMap.Click += new System.EventHandler(this.btnEnvMap_Click);
			// 
			// txtEnvPath
			// 
			this.txtEnvPath.Location = new System.Drawing.Point(104, 8);
			this.txtEnvPath.Name = "txtEnvPath";
			this.txtEnvPath.ReadOnly = true;
			this.txtEnvPath.Size = new System.Drawing.Size(113, 20);
			this.txtEnvPath.TabIndex = 12;
			// 
			// cbxOptimize
			// 
			this.cbxOptimize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxOptimize.FormattingEnabled = true;
			this.cbxOptimize.Location = new System.Drawing.Point(104, 259);
			this.cbxOptimize.Name = "cbxOptimize";
			this.cbxOptimize.Size = new System.Drawing.Size(159, 21);
			this.cbxOptimize.TabIndex = 11;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(9, 262);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(89, 13);
			this.label4.TabIndex = 10;
			this.label4.Text = "Rendering Mode:";
			// 
			// seperator7
			// 
			this.seperator7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator7.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator7.LabelText = "Render Settings";
			this.seperator7.Location = new System.Drawing.Point(6, 233);
			this.seperator7.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator7.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator7.Name = "seperator7";
			this.seperator7.Size = new System.Drawing.Size(260, 19);
			this.seperator7.TabIndex = 9;
			// 
			// seperator5
			// 
			this.seperator5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator5.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator5.LabelText = "Lighting";
			this.seperator5.Location = new System.Drawing.Point(6, 6);
			this.seperator5.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator5.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator5.Name = "seperator5";
			this.seperator5.Size = new System.Drawing.Size(260, 19);
			this.seperator5.TabIndex = 9;
			// 
			// seperator4
			// 
			this.seperator4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator4.LabelText = "Lighting";
			this.seperator4.Location = new System.Drawing.Point(6, 6);
			this.seperator4.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator4.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator4.Name = "seperator4";
			this.seperator4.Size = new System.Drawing.Size(0, 19);
			this.seperator4.TabIndex = 8;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(29, 61);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(69, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "Environment:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(51, 34);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(47, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Lighting:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// cbxEnv
			// 
			this.cbxEnv.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxEnv.FormattingEnabled = true;
			this.cbxEnv.Location = new System.Drawing.Point(104, 58);
			this.cbxEnv.Name = "cbxEnv";
			this.cbxEnv.Size = new System.Drawing.Size(159, 21);
			this.cbxEnv.TabIndex = 0;
			this.cbxEnv.SelectedIndexChanged += new System.EventHandler(this.cbxEnv_SelectedIndexChanged);
			// 
			// cbxLighting
			// 
			this.cbxLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxLighting.FormattingEnabled = true;
			this.cbxLighting.Location = new System.Drawing.Point(104, 31);
			this.cbxLighting.Name = "cbxLighting";
			this.cbxLighting.Size = new System.Drawing.Size(159, 21);
			this.cbxLighting.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(216, 407);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 20;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(135, 407);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 20;
			this.btnOK.Text = "Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// seperator3
			// 
			this.seperator3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator3.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.seperator3.LabelText = "Network Rendering";
			this.seperator3.Location = new System.Drawing.Point(6, 251);
			this.seperator3.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator3.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator3.Name = "seperator3";
			this.seperator3.Size = new System.Drawing.Size(260, 19);
			this.seperator3.TabIndex = 24;
			// 
			// networkRendering
			// 
			this.networkRendering.AutoSize = true;
			this.networkRendering.Location = new System.Drawing.Point(18, 276);
			this.networkRendering.Name = "networkRendering";
			this.networkRendering.Size = new System.Drawing.Size(133, 17);
			this.networkRendering.TabIndex = 26;
			this.networkRendering.Text = "Use network rendering";
			this.networkRendering.UseVisualStyleBackColor = true;
			// 
			// SettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(304, 442);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabControl1);
			this.MinimumSize = new System.Drawing.Size(320, 480);
			this.Name = "SettingsForm";
			this.Text = "Indigo Renderer Settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.Validating += new System.ComponentModel.CancelEventHandler(this.SettingsForm_Validating);
			this.tabControl1.ResumeLayout(false);
			this.cameraTab.ResumeLayout(false);
			this.cameraTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
			this.tonemappingTab.ResumeLayout(false);
			this.tonemappingTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFnumber)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numShutterSpeed)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numISO)).EndInit();
			this.environmentTab.ResumeLayout(false);
			this.environmentTab.PerformLayout();
			this.pnlEnvironmentMap.ResumeLayout(false);
			this.pnlEnvironmentMap.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numEnvAzimuth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvElevation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvGain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numEnvTemp)).EndInit();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbCamera;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage cameraTab;
		private System.Windows.Forms.TabPage environmentTab;
		private RevigoControls.Seperator seperator2;
		private RevigoControls.Seperator seperator4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbxLighting;
		private RevigoControls.Seperator seperator5;
		private RevigoControls.Seperator seperator7;
		private System.Windows.Forms.ComboBox cbxOptimize;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox cbxEnv;
		private System.Windows.Forms.Button btnEnvMap;
		private System.Windows.Forms.TextBox txtEnvPath;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown numEnvGain;
		private System.Windows.Forms.NumericUpDown numEnvTemp;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.OpenFileDialog openEnvMapDialog;
		private System.Windows.Forms.Panel pnlEnvironmentMap;
		private System.Windows.Forms.NumericUpDown numEnvAzimuth;
		private System.Windows.Forms.NumericUpDown numEnvElevation;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.CheckBox archGlassAccel;
		private RevigoControls.Seperator seperator6;
		private System.Windows.Forms.ComboBox cbxOrientation;
		private System.Windows.Forms.ComboBox cbxSize;
		private System.Windows.Forms.NumericUpDown numHeight;
		private System.Windows.Forms.RadioButton resolutionScreen;
		private System.Windows.Forms.NumericUpDown numWidth;
		private System.Windows.Forms.RadioButton resolutionPrint;
		private System.Windows.Forms.Label lblApproxRAM;
		private System.Windows.Forms.ComboBox cbxDPI;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TabPage tonemappingTab;
		private System.Windows.Forms.NumericUpDown numFnumber;
		private System.Windows.Forms.NumericUpDown numEV;
		private System.Windows.Forms.NumericUpDown numShutterSpeed;
		private System.Windows.Forms.NumericUpDown numISO;
		private RevigoControls.Seperator seperator1;
		private System.Windows.Forms.ComboBox cbxWhiteBalance;
		private System.Windows.Forms.ComboBox cbxFilm;
		private System.Windows.Forms.ComboBox cbxExposurePreset;
		private System.Windows.Forms.Label lblWhiteBalance;
		private System.Windows.Forms.Label lblFilm;
		private System.Windows.Forms.Label lblFnumber;
		private System.Windows.Forms.Label lblShutterSpeed;
		private System.Windows.Forms.Label lblEV;
		private System.Windows.Forms.Label lblISO;
		private System.Windows.Forms.Label lblExposurePreset;
		private System.Windows.Forms.CheckBox vignetting;
		private System.Windows.Forms.CheckBox networkRendering;
		private RevigoControls.Seperator seperator3;
	}
}
