using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace telmeren.Hardware.WeightScale.Forms;

public class Display : Form
{
  private WeightScale currscale;
  private bool failing;
  private IContainer components;
  private Timer timer;
  private Label labelWeight;

  public Display(WeightScale weightScale)
  {
    InitializeComponent();
    currscale = weightScale;

    // Polls the scale every 250 ms for as long as the window is open.
    timer.Start();
  }

  private void timer_Tick(object sender, EventArgs e)
  {
    try
    {
      labelWeight.Text = currscale.GetWeight().ToString("F3");
      failing = false;
    }
    catch (Exception ex)
    {
      // An error that goes on is shown once, and polling goes on so the weight returns with the
      // scale.
      if (failing)
        return;
      failing = true;
      // The timer is stopped while the message box is open. The box keeps pumping messages, so
      // ticks would otherwise keep failing and stack up more dialogs.
      timer.Stop();
      MessageBox.Show("Error getting weight: " + ex.Message);
      timer.Start();
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();

    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    components = new Container();
    timer = new Timer(components);
    labelWeight = new Label();
    SuspendLayout();

    timer.Interval = 250;
    timer.Tick += timer_Tick;

    labelWeight.Font = new Font("Tahoma", 20.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
    labelWeight.Location = new Point(12, 21);
    labelWeight.Name = "labelWeight";
    labelWeight.Size = new Size(183, 32);
    labelWeight.TabIndex = 0;
    labelWeight.Text = "0.000";
    labelWeight.TextAlign = ContentAlignment.MiddleCenter;

    AutoScaleDimensions = new SizeF(10f, 22f);
    AutoScaleMode = AutoScaleMode.Font;
    ClientSize = new Size(207, 75);
    Controls.Add(labelWeight);
    Font = new Font("Tahoma", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
    FormBorderStyle = FormBorderStyle.FixedToolWindow;
    Margin = new Padding(5);
    Name = "Display";
    Text = "Display";
    TopMost = true;
    ResumeLayout(false);
  }
}
