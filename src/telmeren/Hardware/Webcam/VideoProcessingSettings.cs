/*
 * Wraps the ten proc-amp properties of a capture device, brightness through gain, in
 * CameraSettings.Property objects built with their VideoProcAmpProperty constructor. They go
 * through the device's video-property calls with the same read-then-write setters as the
 * camera-control properties, and nothing is cached, so each access reaches the device.
 */
using AForge.Video.DirectShow;

namespace telmeren.Hardware.Webcam;

/// <summary>
/// The video processing (proc amp) properties of a device. Every read and write goes to the device.
/// </summary>
public class VideoProcessingSettings
{
    /// <summary>
    /// Each property holds only the device and its enum member, so building the settings makes no
    /// device call; the device is first reached when a property is read or written.
    /// </summary>
    public VideoProcessingSettings(VideoCaptureDevice device)
    {
        Brightness = new CameraSettings.Property(device, VideoProcAmpProperty.Brightness);
        Contrast = new CameraSettings.Property(device, VideoProcAmpProperty.Contrast);
        Hue = new CameraSettings.Property(device, VideoProcAmpProperty.Hue);
        Saturation = new CameraSettings.Property(device, VideoProcAmpProperty.Saturation);
        Sharpness = new CameraSettings.Property(device, VideoProcAmpProperty.Sharpness);
        Gamma = new CameraSettings.Property(device, VideoProcAmpProperty.Gamma);
        ColorEnable = new CameraSettings.Property(device, VideoProcAmpProperty.ColorEnable);
        WhiteBalance = new CameraSettings.Property(device, VideoProcAmpProperty.WhiteBalance);
        BacklightCompensation = new CameraSettings.Property(device, VideoProcAmpProperty.BacklightCompensation);
        Gain = new CameraSettings.Property(device, VideoProcAmpProperty.Gain);
    }

    public CameraSettings.Property Brightness { get; }

    public CameraSettings.Property Contrast { get; }

    public CameraSettings.Property Hue { get; }

    public CameraSettings.Property Saturation { get; }

    public CameraSettings.Property Sharpness { get; }

    public CameraSettings.Property Gamma { get; }

    public CameraSettings.Property ColorEnable { get; }

    public CameraSettings.Property WhiteBalance { get; }

    public CameraSettings.Property BacklightCompensation { get; }

    public CameraSettings.Property Gain { get; }
}
