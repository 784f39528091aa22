/*
 * Builds a dialog with one slider row for each camera-control and video property whose range the
 * capture device reports, and relays row events to the device. The constructor fills both group
 * boxes from the device and then stacks the video group under the camera group. It places the
 * buttons below both groups and sizes the form to fit. Value edits are written with the Manual
 * flag, a mode change rewrites the current value with the new flags, and selecting a row reloads
 * the device's value into it.
 */
using System;
using AForge.Video.DirectShow;

namespace telmeren.Hardware.Webcam.Forms
{
    /// <summary>
    /// Summary description for DeviceProperties.
    /// </summary>
    public partial class DeviceProperties : System.Windows.Forms.Form
    {
        // Video source
        VideoSourceControl _source;
        // Video device
        VideoCaptureDevice _device;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        global::System.ComponentModel.IContainer _components;

        /// <summary>
        /// The flags are always Manual, so any slider move on a camera row takes that property out
        /// of automatic mode.
        /// </summary>
        void CameraPropertyChanged(CameraControlProperty cameraControlProperty, int value)
        {
            _device.SetCameraProperty(cameraControlProperty, value, CameraControlFlags.Manual);
        }

        /// <summary>
        /// This overload is picked for AutoChanged by its flags parameter type. The flags read back
        /// are discarded, so the newly chosen flags are written instead of the device's current
        /// ones.
        /// </summary>
        void CameraPropertyChanged(CameraControlProperty cameraControlProperty, CameraControlFlags cameraControlFlags)
        {
            // When only the mode changes, the current value is sent again together with the new flags.
            _device.GetCameraProperty(cameraControlProperty, out var value, out _);
            _device.SetCameraProperty(cameraControlProperty, value, cameraControlFlags);
        }

        void VideoPropertyChanged(VideoProcAmpProperty videoProcAmpProperty, VideoProcAmpFlags videoProcAmpFlags)
        {
            // When only the mode changes, the current value is sent again together with the new flags.
            _device.GetVideoProperty(videoProcAmpProperty, out var value, out _);
            _device.SetVideoProperty(videoProcAmpProperty, value, videoProcAmpFlags);
        }

        /// <summary>
        /// This is bound to PropertyChanged. As with camera rows, it writes Manual, so moving the
        /// slider ends automatic mode.
        /// </summary>
        void VideoPropertyChanged(VideoProcAmpProperty videoProcAmpProperty, int value)
        {
            _device.SetVideoProperty(videoProcAmpProperty, value, VideoProcAmpFlags.Manual);
        }

        void VideoPropertySelected(VideoProcAmpProperty videoProcAmpProperty, VideoProcControl control)
        {
            // The device's current value is shown in the control.
            _device.GetVideoProperty(videoProcAmpProperty, out var value, out _);
            control.Value = value;
        }

        /// <summary>
        /// Same as VideoPropertySelected: selecting the row makes it show the device's current
        /// reading.
        /// </summary>
        void CameraPropertySelected(CameraControlProperty cameraControlProperty, CameraControl cameraControl)
        {
            _device.GetCameraProperty(cameraControlProperty, out var value, out _);
            cameraControl.Value = value;
        }

        /// <summary>
        /// Minimum and Maximum are set before Value, so the default is inside the range when it is
        /// assigned.
        /// </summary>
        void SetupTrackBar(ref System.Windows.Forms.TrackBar trackBar, int min, int max, int smallChange, int defaultValue)
        {
            trackBar.Minimum = min;
            trackBar.Maximum = max;
            trackBar.SmallChange = smallChange;
            trackBar.Value = defaultValue;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="source">
        /// Camera Object
        /// </param>
        public DeviceProperties(VideoSourceControl source)
        {
            // The rows must be built first, because the layout lines below read the group heights
            // that these methods set. For example, a camera group at Top 13 with Height 100 puts
            // the video group at 123. A video Height of 80 then puts the buttons at 213 and gives
            // a form Height of 213 + 23 + 30 = 266.
            InitializeComponent();
            _source = source;
            _device = source.Device;
            SetCameraProps();
            SetVideoProps();
            this._vidProperties.Top = this._camProperties.Top + this._camProperties.Height + 10;
            _defaultButton.Top = _cancelButton.Top = _okButton.Top = this._vidProperties.Top + this._vidProperties.Height + 10;
            Height = this._okButton.Top + this._okButton.Height + 30;
        }

        void DefaultButtonClickHandler(object sender, EventArgs e)
        {
            // The exact-type check resets only the slider rows and skips the Minimum and Default
            // caption labels in the same group.
            foreach (System.Windows.Forms.Control control in this._camProperties.Controls)
                if (control.GetType() == typeof(CameraControl))
                    ((CameraControl) control).Value = ((CameraControl) control).Default;
            // Exposure is switched to manual through the source's settings, not through a row,
            // between the two reset loops.
            _source.CameraSettings.Exposure.PropertyMode = CameraSettings.Property.Mode.Manual;
            // Set to manual 
            foreach (System.Windows.Forms.Control control in this._vidProperties.Controls)
                if (control.GetType() == typeof(VideoProcControl))
                    ((VideoProcControl) control).Value = ((VideoProcControl) control).Default;
        }

        /// <summary>
        /// Properties whose range query fails get no row. The counter advances only for added rows,
        /// so the rows stack without gaps.
        /// </summary>
        void SetVideoProps()
        {
            var counter = 0;
            foreach (VideoProcAmpProperty item in Enum.GetValues(typeof(VideoProcAmpProperty)))
            {
                if (_device.GetVideoPropertyRange(item, out var min, out var max, out var step, out var defaultValue, out var flags))
                {
                    var row = new VideoProcControl(item, new Range(min, max, step, defaultValue));
                    // Auto comes from the range query's flags, while Init gets the flags read with
                    // the current value, and the two can differ.
                    row.Auto = (flags & VideoProcAmpFlags.Auto) != 0;
                    // Each row sits 3 pixels under the previous one, starting 35 pixels down,
                    // below the captions. For example, with a row height of 40, the third row
                    // (counter 2) lands at y = 43 * 2 + 35 = 121.
                    row.Location = new System.Drawing.Point(3, ((row.Height + 3) * (counter++)) + 35);
                    _device.GetVideoProperty(item, out var value, out flags);
                    row.Value = value;
                    row.Init((flags & VideoProcAmpFlags.Auto) != 0);
                    // Handlers are attached only after Value and Init, so any events raised during
                    // setup reach none of these handlers.
                    row.PropertyChanged += VideoPropertyChanged;
                    row.Selected += VideoPropertySelected;
                    // PropertyChanged and AutoChanged both bind to VideoPropertyChanged, with the
                    // overload chosen by the delegate's second parameter type.
                    row.AutoChanged += VideoPropertyChanged;
                    this._vidProperties.Controls.Add(row);
                    // The group grows to 10 pixels below its newest row, and the constructor's
                    // layout relies on this final height.
                    this._vidProperties.Height = row.Top + row.Height + 10;
                }
            }
        }

        /// <summary>
        /// Same pattern as SetVideoProps, applied to camera-control properties and the camera group
        /// box.
        /// </summary>
        void SetCameraProps()
        {
            var counter = 0;
            foreach (CameraControlProperty cameraControlProperty in Enum.GetValues(typeof(CameraControlProperty)))
            {
                if (_device.GetCameraPropertyRange(cameraControlProperty, out var min, out var max, out var steppingDelta,
                        out var defaultValue, out var cameraControlFlags))
                {
                    // We have values for this property
                    var row = new CameraControl(cameraControlProperty,
                        new Range(min, max, steppingDelta, defaultValue));
                    row.Auto = (cameraControlFlags & CameraControlFlags.Auto) != 0;
                    row.Location = new System.Drawing.Point(3, ((row.Height + 3) * (counter++)) + 35);
                    // Go get actual value
                    _device.GetCameraProperty(cameraControlProperty, out var value, out cameraControlFlags);
                    row.Value = value;
                    row.Init((cameraControlFlags & CameraControlFlags.Auto) != 0);
                    row.PropertyChanged += CameraPropertyChanged;
                    row.Selected += CameraPropertySelected;
                    row.AutoChanged += CameraPropertyChanged;

                    this._camProperties.Controls.Add(row);
                    this._camProperties.Height = row.Top + row.Height + 10;
                }
            }
        }
    }
}
