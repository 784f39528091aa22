/*
 * Exercises the webcam control through its properties, its right-click menu and its capture calls,
 * each test on a fresh form holding one control. The base constructor puts two named virtual
 * cameras in the environment before it creates the control, then shows the form; Dispose tears the
 * form down after each test. Menu walks the context menu path, Description reads the status label,
 * and Modal pumps the message loop or catches the property page while a click blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using telmeren.Hardware.Webcam;
using Xunit;

namespace telmeren.Hardware.Tests;

/// <summary>
/// The webcam control on a form, with the virtual cameras Front and Rear of the AForge stand-in.
/// </summary>
public abstract class CameraTests : IDisposable
{
    protected readonly Form _form = new Form();
    protected readonly VideoSourceControl _camera;

    protected CameraTests()
    {
        // Set before the control is created; the tests expect Front at device number 0 and Rear at
        // 1.
        Environment.SetEnvironmentVariable("VIRTUAL_CAMERAS", "Front;Rear");
        _camera = new VideoSourceControl();
        _form.Controls.Add(_camera);
        // Showing the form gives the control a window handle, so it can paint, draw to a bitmap
        // and get timer ticks while Modal.Pump runs.
        _form.Show();
    }

    /// <summary>
    /// Disposing the form also disposes the control it contains.
    /// </summary>
    public void Dispose() => _form.Dispose();

    /// <summary>
    /// An item of the control's right-click menu, by name or text at each level of its path.
    /// </summary>
    protected ToolStripMenuItem Menu(params string[] path)
    {
        // The menu hangs off the pBox picture inside ContextPanel; a missing name makes the
        // indexer return null and the lookup fails with a NullReferenceException.
        var items = _camera.Controls["ContextPanel"].Controls["pBox"].ContextMenuStrip.Items;
        ToolStripMenuItem item = null;
        foreach (var key in path)
        {
            // Single throws when no item or more than one matches, so a renamed or duplicated
            // entry fails here; the cast also throws if a level holds anything other than menu
            // items.
            item = items.Cast<ToolStripMenuItem>().Single(candidate => candidate.Name == key || candidate.Text == key);
            items = item.DropDownItems;
        }
        // With an empty path the loop never runs and null is returned.
        return item;
    }
}

public class WebcamTests : CameraTests
{
    string Description => _camera.Controls["ContextPanel"].Controls["lblDescription"].Text;

    /// <summary>
    /// Compared as ARGB integers because Color equality also compares names, so Color.Yellow would
    /// never equal a pixel read back with GetPixel.
    /// </summary>
    static int Argb(Bitmap image, int x, int y) => image.GetPixel(x, y).ToArgb();

    [Fact]
    public void ListsTheAttachedCameras()
    {
        var devices = VideoSourceControl.ListDevices();

        // Index is one-based while DeviceNumber and the list position are zero-based: Rear is
        // devices[1] but prints as 2.
        Assert.Equal(["1 Front", "2 Rear"], devices.Select(device => device.Index + " " + device.Name));
        Assert.Equal(devices.Select(device => device.Name + " : " + device.MonikerString), VideoSourceControl.ListDevicesPaths());
        Assert.True(VideoSourceControl.IsConnected(devices[1].MonikerString));
        Assert.False(VideoSourceControl.IsConnected("@device:none"));
    }

    [Fact]
    public void SelectsACameraByNumberPathOrMenu()
    {
        var events = new List<string>();
        _camera.ConnectedDeviceChanged += (sender, e) => events.Add("device");
        _camera.SettingsChanged += (sender, e) => events.Add("settings");

        _camera.DeviceNumber = 1;
        Assert.StartsWith("REAR (Device: 1)\nSize: {WIDTH=320, HEIGHT=240}, Flip: ", Description);
        Assert.Contains("DevicePath:" + VideoSourceControl.ListDevices()[1].MonikerString, _camera.Settings);
        // Distinct allows either event to fire more than once, but the first device event must
        // still come before the first settings event.
        Assert.Equal(["device", "settings"], events.Distinct());
        // With two cameras only 0 and 1 are valid; Assert.Throws requires exactly Exception, not a
        // subtype.
        Assert.Throws<Exception>(() => _camera.DeviceNumber = 2);

        // An unknown path clears the selection instead of throwing, and DevicePath then reads back
        // empty.
        _camera.DevicePath = "@device:none";
        Assert.Equal(string.Empty, _camera.DevicePath);
        Assert.Equal("NO DEVICE SELECTED", Description);

        // The source items are named cmSource_ followed by the zero-based device number.
        Menu("cmDevices", "cmSource_0").PerformClick();
        Assert.Equal(0, _camera.DeviceNumber);
        Assert.StartsWith("FRONT (Device: 0)", Description);
        _camera.DeviceNumber = -1;
        Assert.Null(_camera.Device);
        Assert.Equal("NO DEVICE SELECTED", Description);
        Menu("cmDevices", "cmSource_1").PerformClick();
        // This entry is matched by its text; clicking it clears the selection again.
        Menu("cmDevices", "Select a Video Source").PerformClick();
        Assert.Null(_camera.Device);
    }

    [Fact]
    public void StartsStopsAndPaintsTheFrames()
    {
        // With AutoStart set, selecting a device starts it, so IsRunning holds without a call to
        // Start.
        _camera.AutoStart = true;
        _camera.DeviceNumber = 0;
        var start = Menu("cmStart");
        Assert.True(_camera.Device.IsRunning);
        Assert.Equal("Stop", start.Text);

        Modal.Pump(200);
        using var shown = new Bitmap(_camera.Width, _camera.Height);
        _camera.DrawToBitmap(shown, new Rectangle(Point.Empty, shown.Size));
        // The pixel at three quarters of the width and height lies in the lower-right quarter of
        // the painted frame, which must be yellow.
        Assert.Equal(Color.Yellow.ToArgb(), Argb(shown, shown.Width * 3 / 4, shown.Height * 3 / 4));

        start.PerformClick();
        Assert.False(_camera.Device.IsRunning);
        Assert.Equal("Start", start.Text);
        start.PerformClick();
        Assert.True(_camera.Device.IsRunning);
        _camera.Stop();
        Assert.False(_camera.Device.IsRunning);

        _camera.Start();
        var front = _camera.Device;
        // Switching devices from the menu stops the old camera and resets the button to Start.
        Menu("cmDevices", "cmSource_1").PerformClick();
        Assert.False(front.IsRunning);
        Assert.Equal("Start", start.Text);

        Menu("cmPreview").PerformClick();
        Assert.False(_camera.Preview);
    }

    [Fact]
    public void SetsTheFrameSizeAtTheLowestRate()
    {
        _camera.DeviceNumber = 0;
        _camera.Start();
        using (var first = _camera.CaptureImage())
            Assert.Equal(new Size(320, 240), first.Size);
        // Only these two sizes are offered, smallest first.
        Assert.Equal([new Size(320, 240), new Size(640, 480)], _camera.FrameSizes);

        _camera.FrameSize = new Size(640, 480);
        // The larger size is set at its lowest frame rate, 15 here, and a running camera keeps
        // running.
        Assert.Equal(15, _camera.Device.VideoResolution.AverageFrameRate);
        Assert.True(_camera.Device.IsRunning);
        // The pump lets a frame of the new size arrive before the capture.
        Modal.Pump(200);
        using (var image = _camera.CaptureImage())
            Assert.Equal(new Size(640, 480), image.Size);

        // A size that FrameSizes does not offer throws and leaves the current size unchanged.
        Assert.Throws<Exception>(() => _camera.FrameSize = new Size(100, 100));
        Assert.Equal(new Size(640, 480), _camera.FrameSize);

        // Size items are matched by the text of the Size value.
        Menu("cmSize", "{Width=320, Height=240}").PerformClick();
        Assert.Equal(new Size(320, 240), _camera.Device.VideoResolution.FrameSize);
    }

    [Fact]
    public void RotatesTheFramesAndTheControl()
    {
        _camera.AutoSizeControl = true;
        _camera.DeviceNumber = 0;

        Menu("cmRotate", "Rotate90FlipNone").PerformClick();
        Assert.Equal(RotateFlipType.Rotate90FlipNone, _camera.RotateFlip);
        // AutoSizeControl makes the control follow the frame size, which a quarter turn swaps from
        // 320x240 to 240x320.
        Assert.Equal(new Size(240, 320), _camera.Size);

        // Turned clockwise: the blue bottom left comes to the top left, the red top left to the top right.
        using var image = _camera.CaptureImage();
        Assert.Equal(new Size(240, 320), image.Size);
        // In the 240x320 image, (60, 80) is the centre of the top-left quarter and (180, 80) the
        // centre of the top-right quarter.
        Assert.Equal(Color.Blue.ToArgb(), Argb(image, 60, 80));
        Assert.Equal(Color.Red.ToArgb(), Argb(image, 180, 80));
    }

    [Fact]
    public void CapturesFromAStoppedCameraAndStopsItAgain()
    {
        _camera.DeviceNumber = 0;

        using var image = _camera.CaptureImage();

        Assert.Equal(new Size(320, 240), image.Size);
        // (80, 60) is the centre of the top-left quarter of the 320x240 frame.
        Assert.Equal(Color.Red.ToArgb(), Argb(image, 80, 60));
        // Capturing from a stopped camera leaves it stopped again afterwards.
        Assert.False(_camera.Device.IsRunning);

        // Another control holds the camera, so this one cannot start it.
        using var other = new VideoSourceControl(0);
        other.Start();
        // Run on a worker so the wait below can fail after six seconds instead of hanging the
        // test.
        var capture = Task.Run(() =>
        {
            Assert.Throws<Exception>(() => _camera.CaptureImage());
            // Start does not throw here, yet the camera still cannot deliver, so the next capture
            // throws too.
            _camera.Start();
            Assert.Throws<Exception>(() => _camera.CaptureImage());
        });
        Assert.True(capture.Wait(6000));
        Assert.False(_camera.Device.IsRunning);
    }

    [Fact]
    public void OpensTheDevicePropertyPage()
    {
        _camera.DeviceNumber = 1;

        // PerformClick blocks while the page is open; Modal.Run picks up the page from its timer,
        // closes it and returns it.
        var page = Modal.Run(() => Menu("cmProperties", "cmProperties2").PerformClick());

        Assert.Equal("Rear Properties", page.Text);
    }

    [Fact]
    public void ReadsAndWritesCameraAndVideoSettings()
    {
        _camera.DeviceNumber = 1;
        var exposure = _camera.CameraSettings.Exposure;
        var whiteBalance = _camera.VideoProcessingSettings.WhiteBalance;

        // The value is written while the mode is Auto, and writing it must not change the mode.
        exposure.PropertyMode = CameraSettings.Property.Mode.Auto;
        exposure.Value = -4;
        Assert.Equal(CameraSettings.Property.Mode.Auto, exposure.PropertyMode);
        exposure.PropertyMode = CameraSettings.Property.Mode.Manual;
        _camera.Device.GetCameraProperty(CameraControlProperty.Exposure, out var value, out var flags);
        // Switching to Manual sends the stored -4 to the device together with the Manual flag.
        Assert.Equal((-4, CameraControlFlags.Manual), (value, flags));

        whiteBalance.PropertyMode = CameraSettings.Property.Mode.Manual;
        whiteBalance.Value = 5000;
        // Switching back to Auto keeps 5000 on the device, now with the Auto flag.
        whiteBalance.PropertyMode = CameraSettings.Property.Mode.Auto;
        _camera.Device.GetVideoProperty(VideoProcAmpProperty.WhiteBalance, out value, out var videoFlags);
        Assert.Equal((5000, VideoProcAmpFlags.Auto), (value, videoFlags));
        // A fresh read through VideoProcessingSettings returns the device value.
        Assert.Equal(5000, _camera.VideoProcessingSettings.WhiteBalance.Value);
    }
}
