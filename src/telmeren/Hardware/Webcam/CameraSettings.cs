/*
 * Wraps each camera-control property of a capture device in a Property that holds only two
 * closures, one reading and one writing through the device's get and set calls, so nothing is
 * cached and every access reaches the device. Building the settings makes no device call. Each
 * setter first reads the half it leaves alone and writes both back, so a value write keeps the
 * mode and a mode write keeps the value.
 */
using System;
using AForge.Video.DirectShow;

namespace telmeren.Hardware.Webcam;

/// <summary>
/// The camera-control properties of a device. Every read and write goes to the device.
/// </summary>
public class CameraSettings
{
    public CameraSettings(VideoCaptureDevice device)
    {
        Pan = new Property(device, CameraControlProperty.Pan);
        Tilt = new Property(device, CameraControlProperty.Tilt);
        Roll = new Property(device, CameraControlProperty.Roll);
        Zoom = new Property(device, CameraControlProperty.Zoom);
        Exposure = new Property(device, CameraControlProperty.Exposure);
        Iris = new Property(device, CameraControlProperty.Iris);
        Focus = new Property(device, CameraControlProperty.Focus);
    }

    public Property Pan { get; }

    public Property Tilt { get; }

    public Property Roll { get; }

    public Property Zoom { get; }

    public Property Exposure { get; }

    public Property Iris { get; }

    public Property Focus { get; }

    /// <summary>
    /// One device property: its value, and whether the device sets it itself (Auto) or keeps the
    /// value written (Manual). Writing one keeps the other as the device holds it.
    /// </summary>
    public class Property
    {
        public enum Mode
        {
            Auto,
            Manual
        }

        /// <summary>
        /// A named delegate, because Func and Action cannot declare out parameters; one call yields
        /// both the value and the auto flag.
        /// </summary>
        delegate void Reader(out int value, out bool auto);

        readonly Reader _read;

        readonly Action<int, bool> _write;

        internal Property(VideoCaptureDevice device, CameraControlProperty property)
        {
            _read = (out int value, out bool auto) =>
            {
                device.GetCameraProperty(property, out value, out var flags);
                // Auto wins whenever its bit is set: flags of Auto | Manual, 3, read as auto.
                auto = (flags & CameraControlFlags.Auto) != 0;
            };
            _write = (value, auto) => device.SetCameraProperty(property, value, auto ? CameraControlFlags.Auto : CameraControlFlags.Manual);
        }

        internal Property(VideoCaptureDevice device, VideoProcAmpProperty property)
        {
            _read = (out int value, out bool auto) =>
            {
                device.GetVideoProperty(property, out value, out var flags);
                auto = (flags & VideoProcAmpFlags.Auto) != 0;
            };
            _write = (value, auto) => device.SetVideoProperty(property, value, auto ? VideoProcAmpFlags.Auto : VideoProcAmpFlags.Manual);
        }

        public int Value
        {
            get
            {
                _read(out var value, out _);
                return value;
            }
            // Two device calls: PropertyMode reads the current flags, then the value is written
            // with them, so writing 50 to a property in auto mode sends 50 with Auto.
            set => _write(value, PropertyMode == Mode.Auto);
        }

        public Mode PropertyMode
        {
            get
            {
                _read(out _, out var auto);
                return auto ? Mode.Auto : Mode.Manual;
            }
            // Reads the current value first, so switching to Manual writes back the value the
            // device holds now.
            set => _write(Value, value == Mode.Auto);
        }
    }
}
