using System;
using System.Drawing;
using System.Windows.Forms;
using telmeren.Hardware.Webcam;
using telmeren.Hardware.WeightScale;
using telmeren.Hardware.WeightScale.Forms;

namespace telmeren.Hardware.Example;

/// <summary>
/// A caller of the library: the webcam control with the first camera started (everything else
/// through the control's right-click menu on its icon), a captured still, and the weight scale's
/// dialogs on the stand-in scale.
/// </summary>
static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();

        var form = new Form { Text = "telmeren.Hardware example", ClientSize = new Size(670, 330) };
        var camera = new VideoSourceControl { Location = new Point(10, 10), AutoStart = true };
        var still = new PictureBox { Location = new Point(340, 10), Size = new Size(320, 240), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
        var capture = new Button { Text = "Capture", Location = new Point(340, 260), Width = 100 };
        capture.Click += (sender, e) =>
        {
            // CaptureImage throws when no camera is selected or the camera does not run.
            try
            {
                still.Image = camera.CaptureImage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Capture");
            }
        };

        var scale = new VirtualScale();
        var load = new NumericUpDown { Location = new Point(10, 295), Width = 100, Maximum = 10000, DecimalPlaces = 2 };
        load.ValueChanged += (sender, e) => scale.Load = (double)load.Value;
        var calibrate = new Button { Text = "Calibration...", Location = new Point(120, 293), Width = 100 };
        calibrate.Click += (sender, e) =>
        {
            using var calibration = new Calibration(scale);
            if (calibration.ShowDialog(form) == DialogResult.OK)
            {
                scale.Gain = calibration.Gain;
                scale.Offset = calibration.Offset;
            }
        };
        var display = new Button { Text = "Display", Location = new Point(230, 293), Width = 100 };
        display.Click += (sender, e) => new Display(scale).Show(form);

        form.Controls.AddRange(new Control[] { camera, still, capture, load, calibrate, display });
        camera.DeviceNumber = 0;
        Application.Run(form);
    }
}
