/*
 * Exercises the device-properties dialog on the first camera. Each test works the rows through
 * their sliders, check boxes and buttons, then checks the result by reading the device directly.
 * Rows are found by group name and position, and a row's parts by type and position in the order
 * PropertyRow.Build adds them: name label, slider, value label, Auto box.
 */
using System.Linq;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using telmeren.Hardware.Webcam.Forms;
using Xunit;

namespace telmeren.Hardware.Tests;

public class DevicePropertiesTests : CameraTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with device 0 selected.
    /// </summary>
    public DevicePropertiesTests()
    {
        _camera.DeviceNumber = 0;
    }

    VideoCaptureDevice Device => _camera.Device;

    static T Row<T>(Form dialog, string group, int index) => dialog.Controls[group].Controls.OfType<T>().ElementAt(index);

    static T Part<T>(Control row, int index = 0) => row.Controls.OfType<T>().ElementAt(index);

    [Fact]
    public void OpensFromTheMenuWithARowPerReportedPropertyAndClosesOnOKOrCancel()
    {
        Device.SetCameraProperty(CameraControlProperty.Exposure, -5, CameraControlFlags.Auto);
        Device.SetCameraProperty(CameraControlProperty.Focus, 100, CameraControlFlags.Manual);

        var dialog = Modal.Run(() => Menu("cmProperties", "cmDeviceProperties").PerformClick(), form =>
        {
            var cameraRows = form.Controls["_camProperties"].Controls.OfType<CameraControl>().ToList();
            var videoRows = form.Controls["_vidProperties"].Controls.OfType<VideoProcControl>().ToList();
            // Rows appear only for the properties the virtual camera keeps: Zoom, Exposure and
            // Focus, and five proc-amp properties.
            Assert.Equal([CameraControlProperty.Zoom, CameraControlProperty.Exposure, CameraControlProperty.Focus], cameraRows.Select(row => row.Property));
            Assert.Equal(5, videoRows.Count);
            // Exposure was written as -5 with Auto above, so the second row shows -5 with its box
            // ticked.
            Assert.Equal((-5, true), (cameraRows[1].Value, cameraRows[1].Auto));
            // Label 1 is the value text, which Init sets from the slider, so it reads 100.
            Assert.Equal((100, false, "100"), (cameraRows[2].Value, cameraRows[2].Auto, Part<Label>(cameraRows[2], 1).Text));
            // The groups stack 10 pixels apart, and the OK button sits 10 pixels below the second
            // group.
            Assert.Equal(form.Controls["_camProperties"].Bottom + 10, form.Controls["_vidProperties"].Top);
            Assert.Equal(form.Controls["_vidProperties"].Bottom + 10, form.Controls["_okButton"].Top);
            ((Button)form.Controls["_okButton"]).PerformClick();
        });
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.False(dialog.Visible);

        dialog = Modal.Run(() => Menu("cmProperties", "cmDeviceProperties").PerformClick(), form => ((Button)form.Controls["_cancelButton"]).PerformClick());
        Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
        Assert.False(dialog.Visible);
    }

    [Fact]
    public void SlidersAndAutoBoxesWriteToTheDevice()
    {
        using var dialog = new DeviceProperties(_camera);
        dialog.Show();
        var zoom = Row<CameraControl>(dialog, "_camProperties", 0);
        var brightness = Row<VideoProcControl>(dialog, "_vidProperties", 0);

        // Once a row is initialized, moving its slider raises PropertyChanged. The device then
        // holds 250 and 90 with Manual, the flags these two properties start with.
        Part<TrackBar>(zoom).Value = 250;
        Part<TrackBar>(brightness).Value = 90;
        Device.GetCameraProperty(CameraControlProperty.Zoom, out var value, out var flags);
        Assert.Equal((250, CameraControlFlags.Manual), (value, flags));
        Device.GetVideoProperty(VideoProcAmpProperty.Brightness, out value, out var videoFlags);
        Assert.Equal((90, VideoProcAmpFlags.Manual), (value, videoFlags));

        // Ticking Auto disables the slider and raises AutoChanged with Auto. Zoom reads back Auto
        // even though its capabilities list only Manual, because writes keep the flags as given.
        Part<CheckBox>(zoom).Checked = true;
        Part<CheckBox>(brightness).Checked = true;
        Assert.False(Part<TrackBar>(zoom).Enabled);
        Device.GetCameraProperty(CameraControlProperty.Zoom, out _, out flags);
        Device.GetVideoProperty(VideoProcAmpProperty.Brightness, out _, out videoFlags);
        Assert.Equal((CameraControlFlags.Auto, VideoProcAmpFlags.Auto), (flags, videoFlags));

        // Unticking writes Manual and leaves 250 and 90 in place.
        Part<CheckBox>(zoom).Checked = false;
        Part<CheckBox>(brightness).Checked = false;
        Device.GetCameraProperty(CameraControlProperty.Zoom, out value, out flags);
        Device.GetVideoProperty(VideoProcAmpProperty.Brightness, out var brightnessValue, out videoFlags);
        Assert.Equal((250, CameraControlFlags.Manual, 90, VideoProcAmpFlags.Manual), (value, flags, brightnessValue, videoFlags));
    }

    [Fact]
    public void SelectingARowShowsTheDevicesValue()
    {
        using var dialog = new DeviceProperties(_camera);
        dialog.Show();
        var focus = Row<CameraControl>(dialog, "_camProperties", 2);
        var contrast = Row<VideoProcControl>(dialog, "_vidProperties", 1);
        // The device changes after the rows were filled, so matching values afterwards must come
        // from selecting the rows.
        Device.SetCameraProperty(CameraControlProperty.Focus, 55, CameraControlFlags.Manual);
        Device.SetVideoProperty(VideoProcAmpProperty.Contrast, 77, VideoProcAmpFlags.Manual);

        // Focusing a check box raises its row's Enter event, which raises Selected with that row's
        // property.
        Part<CheckBox>(focus).Focus();
        Part<CheckBox>(contrast).Focus();

        Assert.Equal((55, 77), (focus.Value, contrast.Value));
    }

    [Fact]
    public void DefaultPutsEveryRowAndTheDeviceBackToItsDefault()
    {
        using var dialog = new DeviceProperties(_camera);
        dialog.Show();
        var zoom = Row<CameraControl>(dialog, "_camProperties", 0);
        var gain = Row<VideoProcControl>(dialog, "_vidProperties", 4);
        zoom.Value = 300;
        gain.Value = 200;
        // Auto mode here lets the test check that Default also puts Exposure back to Manual.
        _camera.CameraSettings.Exposure.PropertyMode = Webcam.CameraSettings.Property.Mode.Auto;

        ((Button)dialog.Controls["_defaultButton"]).PerformClick();

        Assert.All(dialog.Controls["_camProperties"].Controls.OfType<CameraControl>(), row => Assert.Equal(row.Default, row.Value));
        Assert.All(dialog.Controls["_vidProperties"].Controls.OfType<VideoProcControl>(), row => Assert.Equal(row.Default, row.Value));
        Device.GetCameraProperty(CameraControlProperty.Zoom, out var zoomValue, out _);
        Device.GetVideoProperty(VideoProcAmpProperty.Gain, out var gainValue, out _);
        // 100 and 0 are the defaults the virtual camera reports for Zoom and Gain.
        Assert.Equal((100, 0), (zoomValue, gainValue));
        Assert.Equal(Webcam.CameraSettings.Property.Mode.Manual, _camera.CameraSettings.Exposure.PropertyMode);
    }
}
