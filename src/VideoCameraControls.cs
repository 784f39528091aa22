using AForge.Video.DirectShow;

internal sealed partial class CameraControl
{
    bool _initialized;

    public CameraControlProperty Property
    {
        get => _property;
        set => _property = value;
    }

    public int Value
    {
        get => _trackbarRange.Value;
        set => _trackbarRange.Value = value;
    }

    public int Default => _default;

    /// <summary>
    /// While Auto is ticked the slider is disabled.
    /// </summary>
    public bool Auto
    {
        get => _checkboxAuto.Checked;
        set => _checkboxAuto.Checked = value;
    }

    /// <summary>
    /// Sets Auto from the flags read with the current value and shows that value. Only from then
    /// on does the control raise PropertyChanged and AutoChanged.
    /// </summary>
    public void Init(bool auto)
    {
        Auto = auto;
        _labelValue.Text = Value.ToString();
        _initialized = true;
    }

    void InitializeComponent()
    {
        _components = new System.ComponentModel.Container();
        _resetTimer = new System.Windows.Forms.Timer(_components);
        _checkboxAuto = new System.Windows.Forms.CheckBox();
        _trackbarRange = new System.Windows.Forms.TrackBar();
        _labelValue = new System.Windows.Forms.Label();
        _label = new System.Windows.Forms.Label();
        PropertyRow.Build(this, _label, _trackbarRange, _labelValue, _checkboxAuto);
        _trackbarRange.ValueChanged += (sender, e) =>
        {
            if (_initialized)
                PropertyChanged?.Invoke(_property, Value);
        };
        _checkboxAuto.CheckedChanged += (sender, e) =>
        {
            if (_initialized)
                AutoChanged?.Invoke(_property, Auto ? CameraControlFlags.Auto : CameraControlFlags.Manual);
        };
        Enter += (sender, e) => Selected?.Invoke(_property, this);
    }
}

internal sealed partial class VideoProcControl
{
    bool _initialized;

    /// <summary>
    /// The label shows the enum member name as it stands.
    /// </summary>
    public VideoProcAmpProperty Property
    {
        get => _property;
        set
        {
            _property = value;
            _labelProperty.Text = value.ToString();
        }
    }

    public int Value
    {
        get => _trackbarRange.Value;
        set => _trackbarRange.Value = value;
    }

    public int Default => _default;

    /// <summary>
    /// While Auto is ticked the slider is disabled.
    /// </summary>
    public bool Auto
    {
        get => _checkboxAuto.Checked;
        set => _checkboxAuto.Checked = value;
    }

    /// <summary>
    /// Sets Auto from the flags read with the current value and shows that value. Only from then
    /// on does the control raise PropertyChanged and AutoChanged.
    /// </summary>
    public void Init(bool auto)
    {
        Auto = auto;
        _labelValue.Text = Value.ToString();
        _initialized = true;
    }

    void InitializeComponent()
    {
        _components = new System.ComponentModel.Container();
        _resetTimer = new System.Windows.Forms.Timer(_components);
        _checkboxAuto = new System.Windows.Forms.CheckBox();
        _trackbarRange = new System.Windows.Forms.TrackBar();
        _labelValue = new System.Windows.Forms.Label();
        _labelProperty = new System.Windows.Forms.Label();
        PropertyRow.Build(this, _labelProperty, _trackbarRange, _labelValue, _checkboxAuto);
        _trackbarRange.ValueChanged += (sender, e) =>
        {
            if (_initialized)
                PropertyChanged?.Invoke(_property, Value);
        };
        _checkboxAuto.CheckedChanged += (sender, e) =>
        {
            if (_initialized)
                AutoChanged?.Invoke(_property, Auto ? VideoProcAmpFlags.Auto : VideoProcAmpFlags.Manual);
        };
        Enter += (sender, e) => Selected?.Invoke(_property, this);
    }
}

/// <summary>
/// The layout that CameraControl and VideoProcControl share: one row 40 pixels high that fits the
/// dialog's 480-pixel groups, with the property's name at the left, the slider, the value's text
/// and the Auto check box.
/// </summary>
internal static class PropertyRow
{
    internal static void Build(System.Windows.Forms.UserControl row, System.Windows.Forms.Label name, System.Windows.Forms.TrackBar slider, System.Windows.Forms.Label value, System.Windows.Forms.CheckBox auto)
    {
        row.SuspendLayout();
        name.Location = new System.Drawing.Point(0, 12);
        name.Size = new System.Drawing.Size(130, 16);
        slider.AutoSize = false;
        slider.Location = new System.Drawing.Point(130, 4);
        slider.Size = new System.Drawing.Size(235, 32);
        slider.TickStyle = System.Windows.Forms.TickStyle.None;
        value.Location = new System.Drawing.Point(370, 12);
        value.Size = new System.Drawing.Size(44, 16);
        auto.Location = new System.Drawing.Point(414, 10);
        auto.Size = new System.Drawing.Size(60, 20);
        auto.Text = "Auto";
        // The value's text follows the slider; the slider is off while the device sets the value.
        slider.ValueChanged += (sender, e) => value.Text = slider.Value.ToString();
        auto.CheckedChanged += (sender, e) => slider.Enabled = !auto.Checked;
        row.Controls.AddRange(new System.Windows.Forms.Control[] { name, slider, value, auto });
        row.Size = new System.Drawing.Size(474, 40);
        row.ResumeLayout(false);
    }
}
