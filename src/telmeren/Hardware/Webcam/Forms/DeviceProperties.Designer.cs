namespace telmeren.Hardware.Webcam.Forms;

partial class DeviceProperties
{
    global::System.Windows.Forms.GroupBox _camProperties;
    global::System.Windows.Forms.Label _camMinimumLabel;
    global::System.Windows.Forms.Label _camDefaultLabel;
    global::System.Windows.Forms.GroupBox _vidProperties;
    global::System.Windows.Forms.Label _vidMinimumLabel;
    global::System.Windows.Forms.Label _vidDefaultLabel;
    global::System.Windows.Forms.Button _defaultButton;
    global::System.Windows.Forms.Button _okButton;
    global::System.Windows.Forms.Button _cancelButton;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    void InitializeComponent()
    {
        _camProperties = new global::System.Windows.Forms.GroupBox();
        _camMinimumLabel = new global::System.Windows.Forms.Label();
        _camDefaultLabel = new global::System.Windows.Forms.Label();
        _vidProperties = new global::System.Windows.Forms.GroupBox();
        _vidMinimumLabel = new global::System.Windows.Forms.Label();
        _vidDefaultLabel = new global::System.Windows.Forms.Label();
        _defaultButton = new global::System.Windows.Forms.Button();
        _okButton = new global::System.Windows.Forms.Button();
        _cancelButton = new global::System.Windows.Forms.Button();
        _camProperties.SuspendLayout();
        _vidProperties.SuspendLayout();
        SuspendLayout();
        // 
        // _camProperties
        // 
        _camProperties.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _camProperties.Controls.Add(_camMinimumLabel);
        _camProperties.Controls.Add(_camDefaultLabel);
        _camProperties.Font = new global::System.Drawing.Font("Segoe UI", 9F, global::System.Drawing.FontStyle.Bold,
            global::System.Drawing.GraphicsUnit.Point, ((byte) (0)));
        _camProperties.Location = new global::System.Drawing.Point(12, 13);
        _camProperties.Name = "_camProperties";
        _camProperties.Size = new global::System.Drawing.Size(480, 37);
        _camProperties.TabIndex = 0;
        _camProperties.TabStop = false;
        _camProperties.Text = "Camera Control Properties";
        // 
        // _camMinimumLabel
        // 
        _camMinimumLabel.AutoSize = true;
        _camMinimumLabel.Location = new global::System.Drawing.Point(386, 18);
        _camMinimumLabel.Name = "_camMinimumLabel";
        _camMinimumLabel.Size = new global::System.Drawing.Size(42, 14);
        _camMinimumLabel.TabIndex = 0;
        _camMinimumLabel.Text = "Minimum";
        // 
        // _camDefaultLabel
        // 
        _camDefaultLabel.AutoSize = true;
        _camDefaultLabel.Location = new global::System.Drawing.Point(439, 18);
        _camDefaultLabel.Name = "_camDefaultLabel";
        _camDefaultLabel.Size = new global::System.Drawing.Size(35, 14);
        _camDefaultLabel.TabIndex = 0;
        _camDefaultLabel.Text = "Default";
        // 
        // _vidProperties
        // 
        _vidProperties.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _vidProperties.Controls.Add(_vidMinimumLabel);
        _vidProperties.Controls.Add(_vidDefaultLabel);
        _vidProperties.Font = new global::System.Drawing.Font("Segoe UI", 9F, global::System.Drawing.FontStyle.Bold,
            global::System.Drawing.GraphicsUnit.Point, ((byte) (0)));
        _vidProperties.Location = new global::System.Drawing.Point(12, 56);
        _vidProperties.Name = "_vidProperties";
        _vidProperties.Size = new global::System.Drawing.Size(480, 40);
        _vidProperties.TabIndex = 0;
        _vidProperties.TabStop = false;
        _vidProperties.Text = "Video properties";
        // 
        // _vidMinimumLabel
        // 
        _vidMinimumLabel.AutoSize = true;
        _vidMinimumLabel.Location = new global::System.Drawing.Point(386, 18);
        _vidMinimumLabel.Name = "_vidMinimumLabel";
        _vidMinimumLabel.Size = new global::System.Drawing.Size(42, 14);
        _vidMinimumLabel.TabIndex = 22;
        _vidMinimumLabel.Text = "Minimum";
        // 
        // _vidDefaultLabel
        // 
        _vidDefaultLabel.AutoSize = true;
        _vidDefaultLabel.Location = new global::System.Drawing.Point(439, 18);
        _vidDefaultLabel.Name = "_vidDefaultLabel";
        _vidDefaultLabel.Size = new global::System.Drawing.Size(35, 14);
        _vidDefaultLabel.TabIndex = 21;
        _vidDefaultLabel.Text = "Default";
        // 
        // _defaultButton
        // 
        _defaultButton.Location = new global::System.Drawing.Point(12, 102);
        _defaultButton.Name = "_defaultButton";
        _defaultButton.Size = new global::System.Drawing.Size(163, 23);
        _defaultButton.TabIndex = 1;
        _defaultButton.Text = "Default";
        _defaultButton.UseVisualStyleBackColor = true;
        _defaultButton.Click += DefaultButtonClickHandler;
        // 
        // _okButton
        // 
        _okButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;
        _okButton.Location = new global::System.Drawing.Point(424, 102);
        _okButton.Name = "_okButton";
        _okButton.Size = new global::System.Drawing.Size(68, 23);
        _okButton.TabIndex = 1;
        _okButton.Text = "OK";
        _okButton.UseVisualStyleBackColor = true;
        // 
        // _cancelButton
        // 
        _cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
        _cancelButton.Location = new global::System.Drawing.Point(350, 102);
        _cancelButton.Name = "_cancelButton";
        _cancelButton.Size = new global::System.Drawing.Size(68, 23);
        _cancelButton.TabIndex = 1;
        _cancelButton.Text = "Cancel";
        _cancelButton.UseVisualStyleBackColor = true;
        // 
        // DeviceProperties
        // 
        AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
        ClientSize = new global::System.Drawing.Size(504, 132);
        Controls.Add(_cancelButton);
        Controls.Add(_okButton);
        Controls.Add(_defaultButton);
        Controls.Add(_vidProperties);
        Controls.Add(_camProperties);
        Font = new global::System.Drawing.Font("Segoe UI", 9F, global::System.Drawing.FontStyle.Regular,
            global::System.Drawing.GraphicsUnit.Point, ((byte) (0)));
        FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        Name = "DeviceProperties";
        ShowIcon = false;
        ShowInTaskbar = false;
        Text = "Device Properties";
        _camProperties.ResumeLayout(false);
        _camProperties.PerformLayout();
        _vidProperties.ResumeLayout(false);
        _vidProperties.PerformLayout();
        ResumeLayout(false);
    }
}
