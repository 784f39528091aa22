namespace telmeren.Hardware.Webcam
{
    partial class VideoSourceControl
    {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip cmDevice;
        private System.Windows.Forms.ToolStripMenuItem cmDevices;
        private System.Windows.Forms.ToolStripMenuItem cmSize;
        private System.Windows.Forms.ToolStripMenuItem cmSize_0;
        private System.Windows.Forms.ToolStripMenuItem cmSize_1;
        private System.Windows.Forms.ToolStripMenuItem cmSize_2;
        private System.Windows.Forms.ToolStripMenuItem cmSize_3;
        private System.Windows.Forms.ToolStripMenuItem cmProperties;
        private System.Windows.Forms.ToolStripMenuItem cmDeviceProperties;
        private System.Windows.Forms.ToolStripMenuItem cmProperties2;
        private System.Windows.Forms.ToolStripMenuItem cmPreview;
        private System.Windows.Forms.ToolStripMenuItem cmStart;
        private System.Windows.Forms.PictureBox pBox;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel ContextPanel;
        private System.Windows.Forms.Timer t1;
        private System.Windows.Forms.ToolStripMenuItem cmRotate;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoSourceControl));
            this.cmDevice = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmDevices = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSize = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSize_0 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSize_1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSize_2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmSize_3 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmRotate = new System.Windows.Forms.ToolStripMenuItem();
            this.cmProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDeviceProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.cmProperties2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cmPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.cmStart = new System.Windows.Forms.ToolStripMenuItem();
            this.lblDescription = new System.Windows.Forms.Label();
            this.ContextPanel = new System.Windows.Forms.Panel();
            this.pBox = new System.Windows.Forms.PictureBox();
            this.t1 = new System.Windows.Forms.Timer(this.components);
            this.cmDevice.SuspendLayout();
            this.ContextPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBox)).BeginInit();
            this.SuspendLayout();
            // 
            // cmDevice
            // 
            this.cmDevice.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDevices,
            this.cmSize,
            this.cmRotate,
            this.cmProperties,
            this.cmPreview,
            this.cmStart});
            this.cmDevice.Name = "cmDevice";
            this.cmDevice.Size = new System.Drawing.Size(154, 136);
            // 
            // cmDevices
            // 
            this.cmDevices.Name = "cmDevices";
            this.cmDevices.Size = new System.Drawing.Size(153, 22);
            this.cmDevices.Text = "Video Source";
            // 
            // cmSize
            // 
            this.cmSize.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmSize_0,
            this.cmSize_1,
            this.cmSize_2,
            this.cmSize_3});
            this.cmSize.Name = "cmSize";
            this.cmSize.Size = new System.Drawing.Size(153, 22);
            this.cmSize.Text = "Frame Size";
            // 
            // cmSize_0
            // 
            this.cmSize_0.Checked = true;
            this.cmSize_0.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmSize_0.Name = "cmSize_0";
            this.cmSize_0.Size = new System.Drawing.Size(127, 22);
            this.cmSize_0.Text = "0: EOS Webcam";
            this.cmSize_0.Click += new System.EventHandler(this.cmSizeItem_Click);
            // 
            // cmSize_1
            // 
            this.cmSize_1.Name = "cmSize_1";
            this.cmSize_1.Size = new System.Drawing.Size(127, 22);
            this.cmSize_1.Text = "1: Canon";
            this.cmSize_1.Click += new System.EventHandler(this.cmSizeItem_Click);
            // 
            // cmSize_2
            // 
            this.cmSize_2.Name = "cmSize_2";
            this.cmSize_2.Size = new System.Drawing.Size(127, 22);
            this.cmSize_2.Text = "2: Logitech";
            this.cmSize_2.Click += new System.EventHandler(this.cmSizeItem_Click);
            // 
            // cmSize_3
            // 
            this.cmSize_3.Name = "cmSize_3";
            this.cmSize_3.Size = new System.Drawing.Size(127, 22);
            this.cmSize_3.Text = "3: Microsoft";
            this.cmSize_3.Click += new System.EventHandler(this.cmSizeItem_Click);
            // 
            // cmRotate
            // 
            this.cmRotate.Name = "cmRotate";
            this.cmRotate.Size = new System.Drawing.Size(153, 22);
            this.cmRotate.Text = "Rotate / Flip";
            // 
            // cmProperties
            // 
            this.cmProperties.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDeviceProperties,
            this.cmProperties2});
            this.cmProperties.Name = "cmProperties";
            this.cmProperties.Size = new System.Drawing.Size(153, 22);
            this.cmProperties.Text = "Properties";
            // 
            // cmDeviceProperties
            // 
            this.cmDeviceProperties.Name = "cmDeviceProperties";
            this.cmDeviceProperties.Size = new System.Drawing.Size(202, 22);
            this.cmDeviceProperties.Text = "Device Properties...";
            this.cmDeviceProperties.Click += new System.EventHandler(this.cmProperties_Click);
            // 
            // cmProperties2
            // 
            this.cmProperties2.Name = "cmProperties2";
            this.cmProperties2.Size = new System.Drawing.Size(202, 22);
            this.cmProperties2.Text = "Video Source Properties...";
            this.cmProperties2.Click += new System.EventHandler(this.cmProperties2_Click);
            // 
            // cmPreview
            // 
            this.cmPreview.Name = "cmPreview";
            this.cmPreview.Size = new System.Drawing.Size(153, 22);
            this.cmPreview.Text = "Preview";
            this.cmPreview.Click += new System.EventHandler(this.cmPreview_Click);
            // 
            // cmStart
            // 
            this.cmStart.Name = "cmStart";
            this.cmStart.Size = new System.Drawing.Size(153, 22);
            this.cmStart.Text = "Start";
            this.cmStart.Click += new System.EventHandler(this.cmStart_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.Location = new System.Drawing.Point(37, 3);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(72, 24);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Description";
            // 
            // ContextPanel
            // 
            this.ContextPanel.AutoSize = true;
            this.ContextPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ContextPanel.Controls.Add(this.pBox);
            this.ContextPanel.Controls.Add(this.lblDescription);
            this.ContextPanel.Location = new System.Drawing.Point(3, 3);
            this.ContextPanel.Name = "ContextPanel";
            this.ContextPanel.Size = new System.Drawing.Size(141, 38);
            this.ContextPanel.TabIndex = 4;
            // 
            // pBox
            // 
            this.pBox.BackColor = System.Drawing.Color.Transparent;
            this.pBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBox.BackgroundImage")));
            this.pBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pBox.ContextMenuStrip = this.cmDevice;
            this.pBox.Location = new System.Drawing.Point(3, 3);
            this.pBox.Name = "pBox";
            this.pBox.Size = new System.Drawing.Size(32, 32);
            this.pBox.TabIndex = 1;
            this.pBox.TabStop = false;
            // 
            // t1
            // 
            this.t1.Interval = 10;
            // 
            // VideoSourceControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.ContextPanel);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(32, 24);
            this.Name = "VideoSourceControl";
            this.Size = new System.Drawing.Size(320, 240);
            this.cmDevice.ResumeLayout(false);
            this.ContextPanel.ResumeLayout(false);
            this.ContextPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
