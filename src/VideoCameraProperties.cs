/*
 * Declares two matching WinForms user controls: one edits a DirectShow camera-control property and
 * the other a video-processing-amplifier property. Each takes its trackbar limits, step and
 * default from a Range, keeps that default, and raises three events: a new value, a change of
 * flags, and being selected. DeviceProperties subscribes to all three events and forwards them to
 * the capture device.
 */
using AForge.Video.DirectShow;

internal sealed partial class CameraControl : System.Windows.Forms.UserControl
{
    /// <summary>
    /// DeviceProperties answers this event by writing the value with the Manual flag.
    /// </summary>
    public delegate void ValueChangedHandler(CameraControlProperty cameraControlProperty, int value);

    /// <summary>
    /// The control passes itself so that the handler can write the device's current reading back
    /// into its Value.
    /// </summary>
    public delegate void ControlChangedHandler(CameraControlProperty cameraControlProperty, CameraControl control);

    public delegate void FlagsChangedHandler(CameraControlProperty cameraControlProperty, CameraControlFlags flags);

    public event ValueChangedHandler PropertyChanged;

    public event FlagsChangedHandler AutoChanged;

    public event ControlChangedHandler Selected;

    CameraControlProperty _property;

    /// <summary>
    /// This is the range default kept for resets. It stays zero when the parameterless constructor
    /// is used.
    /// </summary>
    int _default;

    System.ComponentModel.IContainer _components;

    System.Windows.Forms.CheckBox _checkboxAuto;

    System.Windows.Forms.TrackBar _trackbarRange;

    System.Windows.Forms.Label _labelValue;

    System.Windows.Forms.Label _label;

    System.Windows.Forms.Timer _resetTimer;

    internal CameraControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Minimum and Maximum are set before Value, so the default lands inside the new range. For
    /// example, Range(-10, 10, 1, 0) gives a trackbar from -10 to 10 that starts at 0.
    /// </summary>
    internal CameraControl(CameraControlProperty cameraControlProperty, telmeren.Hardware.Webcam.Range range)
    {
        InitializeComponent();

        Property = cameraControlProperty;
        _label.Text = cameraControlProperty.ToString();

        _trackbarRange.Minimum = range.Min;
        _trackbarRange.Maximum = range.Max;
        _trackbarRange.SmallChange = range.Step;
        // Value is assigned before _default, so anything the Value setter does runs while _default
        // is still zero.
        Value = range.Default;

        _default = range.Default;
    }

    /// <summary>
    /// Designer components are released only on explicit disposal, never from a finalizer, and then
    /// the base control disposes itself.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }
}

internal sealed partial class VideoProcControl : System.Windows.Forms.UserControl
{
    public delegate void ValueChangedHandler(VideoProcAmpProperty videoProcAmpProperty, int value);

    public delegate void ControlChangedHandler(VideoProcAmpProperty videoProcAmpProperty, VideoProcControl control);

    public delegate void FlagsChangedHandler(VideoProcAmpProperty videoProcAmpProperty, VideoProcAmpFlags flags);

    public event ValueChangedHandler PropertyChanged;

    public event FlagsChangedHandler AutoChanged;

    public event ControlChangedHandler Selected;

    int _default;

    System.ComponentModel.IContainer _components;

    System.Windows.Forms.CheckBox _checkboxAuto;

    System.Windows.Forms.TrackBar _trackbarRange;

    System.Windows.Forms.Label _labelValue;

    System.Windows.Forms.Label _labelProperty;

    System.Windows.Forms.Timer _resetTimer;

    /// <summary>
    /// This starts as BacklightCompensation, the same property the parameterless constructor
    /// assigns through Property.
    /// </summary>
    VideoProcAmpProperty _property = VideoProcAmpProperty.BacklightCompensation;

    internal VideoProcControl()
    {
        InitializeComponent();
        Property = VideoProcAmpProperty.BacklightCompensation;
    }

    /// <summary>
    /// Unlike CameraControl, this constructor sets no label text. The range is set before Value for
    /// the same reason as in CameraControl.
    /// </summary>
    internal VideoProcControl(VideoProcAmpProperty videoProcAmpProperty, telmeren.Hardware.Webcam.Range range)
    {
        InitializeComponent();
        Property = videoProcAmpProperty;

        _trackbarRange.Minimum = range.Min;
        _trackbarRange.Maximum = range.Max;
        _trackbarRange.SmallChange = range.Step;
        Value = range.Default;

        _default = range.Default;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }
}
