/*
 * Builds the oscilloscope window's controls, sets their ranges, defaults and layout, and wires
 * their events to the handlers in the form's other partial file. The 40 ms timer drives the
 * periodic redraw, and the four CustomPanel controls are the drawing surfaces for the buffer
 * summary, main graph, position scrollbar and trigger slider.
 */
namespace Pololu
{
    partial class Form1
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
            // Disposes only the designer-made components container, which owns the update timer;
            // the base call then disposes the child controls.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.persistenceCB = new System.Windows.Forms.CheckBox();
            this.startStopButton = new System.Windows.Forms.Button();
            this.voltsPerDivA = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.voltsPerDivB = new System.Windows.Forms.NumericUpDown();
            this.persistenceTime = new System.Windows.Forms.NumericUpDown();
            this.allAnalogModeRB = new System.Windows.Forms.RadioButton();
            this.analogAndDigitalModeRB = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.periodSelection = new System.Windows.Forms.NumericUpDown();
            this.saveButton = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.colorA = new System.Windows.Forms.Panel();
            this.colorB = new System.Windows.Forms.Panel();
            this.IOA = new System.Windows.Forms.ComboBox();
            this.IOB = new System.Windows.Forms.ComboBox();
            this.outputStateHighA = new System.Windows.Forms.CheckBox();
            this.outputStateHighB = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.maxA = new System.Windows.Forms.Label();
            this.minA = new System.Windows.Forms.Label();
            this.minB = new System.Windows.Forms.Label();
            this.maxB = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.triggerLevel = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.triggerMode = new System.Windows.Forms.ComboBox();
            this.triggerB = new System.Windows.Forms.RadioButton();
            this.triggerA = new System.Windows.Forms.RadioButton();
            this.scrollbar = new Pololu.CustomPanel();
            this.allData = new Pololu.CustomPanel();
            this.graph = new Pololu.CustomPanel();
            this.trigger = new Pololu.CustomPanel();
            ((System.ComponentModel.ISupportInitialize)(this.voltsPerDivA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.voltsPerDivB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.persistenceTime)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.periodSelection)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.triggerLevel)).BeginInit();
            this.SuspendLayout();
            // 
            // updateTimer
            // 
            this.updateTimer.Interval = 40;
            this.updateTimer.Tick += new System.EventHandler(this.UpdateTimer_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(201, 89);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "ms/div";
            // 
            // persistenceCB
            // 
            this.persistenceCB.AutoSize = true;
            this.persistenceCB.Enabled = false;
            this.persistenceCB.Location = new System.Drawing.Point(631, 31);
            this.persistenceCB.Name = "persistenceCB";
            this.persistenceCB.Size = new System.Drawing.Size(81, 17);
            this.persistenceCB.TabIndex = 16;
            this.persistenceCB.Text = "Persistence";
            this.persistenceCB.UseVisualStyleBackColor = true;
            // 
            // startStopButton
            // 
            this.startStopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.startStopButton.Location = new System.Drawing.Point(745, 10);
            this.startStopButton.Name = "startStopButton";
            this.startStopButton.Size = new System.Drawing.Size(75, 23);
            this.startStopButton.TabIndex = 17;
            this.startStopButton.Text = "Run";
            this.startStopButton.UseVisualStyleBackColor = true;
            this.startStopButton.Click += new System.EventHandler(this.startStopButton_Click);
            // 
            // voltsPerDivA
            // 
            this.voltsPerDivA.DecimalPlaces = 1;
            this.voltsPerDivA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.voltsPerDivA.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.voltsPerDivA.Location = new System.Drawing.Point(6, 21);
            this.voltsPerDivA.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.voltsPerDivA.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.voltsPerDivA.Name = "voltsPerDivA";
            this.voltsPerDivA.Size = new System.Drawing.Size(52, 20);
            this.voltsPerDivA.TabIndex = 18;
            this.voltsPerDivA.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.voltsPerDivA.ValueChanged += new System.EventHandler(this.voltsPerDivA_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(60, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "V/div";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(60, 23);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 13);
            this.label4.TabIndex = 21;
            this.label4.Text = "V/div";
            // 
            // voltsPerDivB
            // 
            this.voltsPerDivB.DecimalPlaces = 1;
            this.voltsPerDivB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.voltsPerDivB.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.voltsPerDivB.Location = new System.Drawing.Point(6, 21);
            this.voltsPerDivB.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.voltsPerDivB.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.voltsPerDivB.Name = "voltsPerDivB";
            this.voltsPerDivB.Size = new System.Drawing.Size(52, 20);
            this.voltsPerDivB.TabIndex = 20;
            this.voltsPerDivB.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.voltsPerDivB.ValueChanged += new System.EventHandler(this.voltsPerDivB_ValueChanged);
            // 
            // persistenceTime
            // 
            this.persistenceTime.Enabled = false;
            this.persistenceTime.Location = new System.Drawing.Point(673, 49);
            this.persistenceTime.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.persistenceTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.persistenceTime.Name = "persistenceTime";
            this.persistenceTime.Size = new System.Drawing.Size(32, 20);
            this.persistenceTime.TabIndex = 22;
            this.persistenceTime.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.persistenceTime.ValueChanged += new System.EventHandler(this.persistenceTime_ValueChanged);
            // 
            // allAnalogModeRB
            // 
            this.allAnalogModeRB.AutoSize = true;
            this.allAnalogModeRB.Checked = true;
            this.allAnalogModeRB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.allAnalogModeRB.Location = new System.Drawing.Point(6, 19);
            this.allAnalogModeRB.Name = "allAnalogModeRB";
            this.allAnalogModeRB.Size = new System.Drawing.Size(174, 17);
            this.allAnalogModeRB.TabIndex = 23;
            this.allAnalogModeRB.TabStop = true;
            this.allAnalogModeRB.Text = "2 8-bit Analog Channels, 10kHz";
            this.allAnalogModeRB.UseVisualStyleBackColor = true;
            this.allAnalogModeRB.CheckedChanged += new System.EventHandler(this.allAnalogModeRB_CheckedChanged);
            // 
            // analogAndDigitalModeRB
            // 
            this.analogAndDigitalModeRB.AutoSize = true;
            this.analogAndDigitalModeRB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.analogAndDigitalModeRB.Location = new System.Drawing.Point(6, 39);
            this.analogAndDigitalModeRB.Name = "analogAndDigitalModeRB";
            this.analogAndDigitalModeRB.Size = new System.Drawing.Size(255, 17);
            this.analogAndDigitalModeRB.TabIndex = 24;
            this.analogAndDigitalModeRB.Text = "1 7-bit Analog Channel, 1 Digital Channel, 20kHz";
            this.analogAndDigitalModeRB.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.allAnalogModeRB);
            this.groupBox1.Controls.Add(this.analogAndDigitalModeRB);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(266, 62);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Mode";
            // 
            // periodSelection
            // 
            this.periodSelection.Location = new System.Drawing.Point(155, 87);
            this.periodSelection.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.periodSelection.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.periodSelection.Name = "periodSelection";
            this.periodSelection.Size = new System.Drawing.Size(44, 20);
            this.periodSelection.TabIndex = 26;
            this.periodSelection.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.periodSelection.ValueChanged += new System.EventHandler(this.periodSelection_ValueChanged);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Enabled = false;
            this.saveButton.Location = new System.Drawing.Point(745, 49);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 34);
            this.saveButton.TabIndex = 27;
            this.saveButton.Text = "Save as PNG";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "png";
            this.saveFileDialog.FileName = "SLOscope_capture.png";
            this.saveFileDialog.Filter = "png image files (*.png)|*.png|All files|*.*";
            // 
            // colorA
            // 
            this.colorA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorA.Location = new System.Drawing.Point(360, 10);
            this.colorA.Name = "colorA";
            this.colorA.Size = new System.Drawing.Size(20, 20);
            this.colorA.TabIndex = 28;
            this.colorA.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.colorA_MouseClick);
            // 
            // colorB
            // 
            this.colorB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.colorB.Location = new System.Drawing.Point(467, 10);
            this.colorB.Name = "colorB";
            this.colorB.Size = new System.Drawing.Size(20, 20);
            this.colorB.TabIndex = 29;
            this.colorB.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.colorB_MouseClick);
            // 
            // IOA
            // 
            this.IOA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IOA.Enabled = false;
            this.IOA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IOA.FormattingEnabled = true;
            this.IOA.Items.AddRange(new object[] {
            "Input",
            "Output"});
            this.IOA.Location = new System.Drawing.Point(6, 49);
            this.IOA.Name = "IOA";
            this.IOA.Size = new System.Drawing.Size(74, 21);
            this.IOA.TabIndex = 30;
            this.IOA.SelectedIndexChanged += new System.EventHandler(this.IOA_SelectedIndexChanged);
            // 
            // IOB
            // 
            this.IOB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.IOB.Enabled = false;
            this.IOB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IOB.FormattingEnabled = true;
            this.IOB.Items.AddRange(new object[] {
            "Input",
            "Output"});
            this.IOB.Location = new System.Drawing.Point(6, 49);
            this.IOB.Name = "IOB";
            this.IOB.Size = new System.Drawing.Size(74, 21);
            this.IOB.TabIndex = 31;
            this.IOB.SelectedIndexChanged += new System.EventHandler(this.IOB_SelectedIndexChanged);
            // 
            // outputStateHighA
            // 
            this.outputStateHighA.AutoSize = true;
            this.outputStateHighA.Enabled = false;
            this.outputStateHighA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outputStateHighA.Location = new System.Drawing.Point(6, 76);
            this.outputStateHighA.Name = "outputStateHighA";
            this.outputStateHighA.Size = new System.Drawing.Size(83, 17);
            this.outputStateHighA.TabIndex = 32;
            this.outputStateHighA.Text = "Output High";
            this.outputStateHighA.UseVisualStyleBackColor = true;
            this.outputStateHighA.CheckedChanged += new System.EventHandler(this.outputStateHighA_CheckedChanged);
            // 
            // outputStateHighB
            // 
            this.outputStateHighB.AutoSize = true;
            this.outputStateHighB.Enabled = false;
            this.outputStateHighB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outputStateHighB.Location = new System.Drawing.Point(6, 76);
            this.outputStateHighB.Name = "outputStateHighB";
            this.outputStateHighB.Size = new System.Drawing.Size(83, 17);
            this.outputStateHighB.TabIndex = 33;
            this.outputStateHighB.Text = "Output High";
            this.outputStateHighB.UseVisualStyleBackColor = true;
            this.outputStateHighB.CheckedChanged += new System.EventHandler(this.outputStateHighB_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.IOA);
            this.groupBox2.Controls.Add(this.outputStateHighA);
            this.groupBox2.Controls.Add(this.voltsPerDivA);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(284, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(101, 101);
            this.groupBox2.TabIndex = 34;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Channel A";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.voltsPerDivB);
            this.groupBox3.Controls.Add(this.outputStateHighB);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.IOB);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(391, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(101, 101);
            this.groupBox3.TabIndex = 35;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Channel B";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(68, 89);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 13);
            this.label1.TabIndex = 36;
            this.label1.Text = "Horizontal scale:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(632, 51);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(39, 13);
            this.label5.TabIndex = 37;
            this.label5.Text = "length:";
            // 
            // maxA
            // 
            this.maxA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.maxA.AutoSize = true;
            this.maxA.Location = new System.Drawing.Point(13, 544);
            this.maxA.Name = "maxA";
            this.maxA.Size = new System.Drawing.Size(43, 13);
            this.maxA.TabIndex = 38;
            this.maxA.Text = "Max A: ";
            this.maxA.Visible = false;
            // 
            // minA
            // 
            this.minA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.minA.AutoSize = true;
            this.minA.Location = new System.Drawing.Point(98, 544);
            this.minA.Name = "minA";
            this.minA.Size = new System.Drawing.Size(40, 13);
            this.minA.TabIndex = 39;
            this.minA.Text = "Min A: ";
            this.minA.Visible = false;
            // 
            // minB
            // 
            this.minB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.minB.AutoSize = true;
            this.minB.Location = new System.Drawing.Point(730, 544);
            this.minB.Name = "minB";
            this.minB.Size = new System.Drawing.Size(40, 13);
            this.minB.TabIndex = 41;
            this.minB.Text = "Min B: ";
            this.minB.Visible = false;
            // 
            // maxB
            // 
            this.maxB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.maxB.AutoSize = true;
            this.maxB.Location = new System.Drawing.Point(645, 544);
            this.maxB.Name = "maxB";
            this.maxB.Size = new System.Drawing.Size(43, 13);
            this.maxB.TabIndex = 40;
            this.maxB.Text = "Max B: ";
            this.maxB.Visible = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.triggerLevel);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.triggerMode);
            this.groupBox4.Controls.Add(this.triggerB);
            this.groupBox4.Controls.Add(this.triggerA);
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox4.Location = new System.Drawing.Point(498, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(117, 101);
            this.groupBox4.TabIndex = 36;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Triggering";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(90, 77);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(22, 13);
            this.label7.TabIndex = 47;
            this.label7.Text = "mV";
            // 
            // triggerLevel
            // 
            this.triggerLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerLevel.Location = new System.Drawing.Point(44, 75);
            this.triggerLevel.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.triggerLevel.Name = "triggerLevel";
            this.triggerLevel.Size = new System.Drawing.Size(44, 20);
            this.triggerLevel.TabIndex = 46;
            this.triggerLevel.Value = new decimal(new int[] {
            2500,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(6, 77);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 13);
            this.label6.TabIndex = 45;
            this.label6.Text = "Level:";
            // 
            // triggerMode
            // 
            this.triggerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.triggerMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerMode.FormattingEnabled = true;
            this.triggerMode.Items.AddRange(new object[] {
            "Disabled",
            "Rising Edge",
            "Falling Edge"});
            this.triggerMode.Location = new System.Drawing.Point(6, 20);
            this.triggerMode.Name = "triggerMode";
            this.triggerMode.Size = new System.Drawing.Size(105, 21);
            this.triggerMode.TabIndex = 33;
            // 
            // triggerB
            // 
            this.triggerB.AutoSize = true;
            this.triggerB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerB.Location = new System.Drawing.Point(66, 45);
            this.triggerB.Name = "triggerB";
            this.triggerB.Size = new System.Drawing.Size(32, 17);
            this.triggerB.TabIndex = 44;
            this.triggerB.Text = "B";
            this.triggerB.UseVisualStyleBackColor = true;
            // 
            // triggerA
            // 
            this.triggerA.AutoSize = true;
            this.triggerA.Checked = true;
            this.triggerA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerA.Location = new System.Drawing.Point(24, 45);
            this.triggerA.Name = "triggerA";
            this.triggerA.Size = new System.Drawing.Size(32, 17);
            this.triggerA.TabIndex = 43;
            this.triggerA.TabStop = true;
            this.triggerA.Text = "A";
            this.triggerA.UseVisualStyleBackColor = true;
            // 
            // scrollbar
            // 
            this.scrollbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.scrollbar.BackColor = System.Drawing.SystemColors.Control;
            this.scrollbar.Location = new System.Drawing.Point(1, 230);
            this.scrollbar.Name = "scrollbar";
            this.scrollbar.Size = new System.Drawing.Size(15, 311);
            this.scrollbar.TabIndex = 11;
            this.scrollbar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.scrollbar_MouseMove);
            this.scrollbar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.scrollbar_MouseDown);
            this.scrollbar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.scrollbar_MouseUp);
            // 
            // allData
            // 
            this.allData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.allData.BackColor = System.Drawing.Color.Black;
            this.allData.Location = new System.Drawing.Point(16, 119);
            this.allData.Name = "allData";
            this.allData.Size = new System.Drawing.Size(800, 102);
            this.allData.TabIndex = 10;
            this.allData.MouseMove += new System.Windows.Forms.MouseEventHandler(this.allData_MouseMove);
            this.allData.MouseDown += new System.Windows.Forms.MouseEventHandler(this.allData_MouseDown);
            this.allData.MouseUp += new System.Windows.Forms.MouseEventHandler(this.allData_MouseUp);
            // 
            // graph
            // 
            this.graph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.graph.BackColor = System.Drawing.Color.Black;
            this.graph.Location = new System.Drawing.Point(16, 230);
            this.graph.Name = "graph";
            this.graph.Size = new System.Drawing.Size(800, 311);
            this.graph.TabIndex = 9;
            this.graph.MouseLeave += new System.EventHandler(this.graph_MouseLeave);
            this.graph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.graph_MouseMove);
            this.graph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.graph_MouseDown);
            this.graph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.graph_MouseUp);
            this.graph.MouseEnter += new System.EventHandler(this.graph_MouseEnter);
            // 
            // trigger
            // 
            this.trigger.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trigger.BackColor = System.Drawing.SystemColors.Control;
            this.trigger.Location = new System.Drawing.Point(816, 230);
            this.trigger.Name = "trigger";
            this.trigger.Size = new System.Drawing.Size(15, 311);
            this.trigger.TabIndex = 12;
            this.trigger.MouseMove += new System.Windows.Forms.MouseEventHandler(this.trigger_MouseMove);
            this.trigger.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trigger_MouseDown);
            this.trigger.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trigger_MouseUp);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(832, 566);
            this.Controls.Add(this.trigger);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.colorB);
            this.Controls.Add(this.minB);
            this.Controls.Add(this.maxB);
            this.Controls.Add(this.minA);
            this.Controls.Add(this.colorA);
            this.Controls.Add(this.maxA);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.periodSelection);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.scrollbar);
            this.Controls.Add(this.persistenceTime);
            this.Controls.Add(this.startStopButton);
            this.Controls.Add(this.allData);
            this.Controls.Add(this.persistenceCB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.graph);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Pololu SLO-scope";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.voltsPerDivA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.voltsPerDivB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.persistenceTime)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.periodSelection)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.triggerLevel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Once started, ticks every 40 ms and calls UpdateTimer_Tick.
        /// </summary>
        private System.Windows.Forms.Timer updateTimer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox persistenceCB;
        private System.Windows.Forms.Button startStopButton;
        /// <summary>
        /// Range is 0.5 to 5 V/div in 0.5 steps, default 1; in the designer's decimal arrays, 65536
        /// in the last word means scale 1, so {5,0,0,65536} is 0.5.
        /// </summary>
        private System.Windows.Forms.NumericUpDown voltsPerDivA;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown voltsPerDivB;
        private System.Windows.Forms.NumericUpDown persistenceTime;
        private CustomPanel allData;
        private CustomPanel scrollbar;
        private System.Windows.Forms.RadioButton allAnalogModeRB;
        private System.Windows.Forms.RadioButton analogAndDigitalModeRB;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Milliseconds per division, 1 to 500, default 50; times ten divisions and the sample
        /// rate, it sets how many readings the main graph shows.
        /// </summary>
        private System.Windows.Forms.NumericUpDown periodSelection;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.Panel colorA;
        private System.Windows.Forms.Panel colorB;
        private System.Windows.Forms.ComboBox IOA;
        private System.Windows.Forms.ComboBox IOB;
        private System.Windows.Forms.CheckBox outputStateHighA;
        private System.Windows.Forms.CheckBox outputStateHighB;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label maxA;
        private System.Windows.Forms.Label minA;
        private System.Windows.Forms.Label minB;
        private System.Windows.Forms.Label maxB;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton triggerB;
        private System.Windows.Forms.RadioButton triggerA;
        private CustomPanel graph;
        private System.Windows.Forms.ComboBox triggerMode;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Trigger level in millivolts, 0 to 5000, default 2500.
        /// </summary>
        private System.Windows.Forms.NumericUpDown triggerLevel;
        private System.Windows.Forms.Label label7;
        private CustomPanel trigger;
    }
}
