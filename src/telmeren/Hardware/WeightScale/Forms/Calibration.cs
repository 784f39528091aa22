/*
 * Collects calibration points for a weight scale and fits weight as a straight line in voltage.
 * Each point pairs a typed reference weight with a voltage read from the scale. Adding or deleting
 * a point changes four parallel lists at the same index and then calls refreshValues, which
 * rebuilds the list view from them. From three points on it fits the line, stores gain and offset,
 * and fills the fitted and error columns; the OK and Cancel buttons only set the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using telmeren.Math.Numerics.CurveFit;

namespace telmeren.Hardware.WeightScale.Forms;

public class Calibration : Form
{
  /// <summary>
  /// These defaults give weight = voltage until three points exist. Once a fit has run, dropping
  /// below three points leaves that last fit in place.
  /// </summary>
  private double gain = 1.0;
  private double offset;
  private WeightScale currscale;
  private IContainer components;
  private ListView listView1;
  private ColumnHeader colWeight;
  private ColumnHeader colReading;
  private ColumnHeader colNewReading;
  private ColumnHeader colError;
  private TextBox textBoxWeight;
  private Label label1;
  private Label label2;
  private Button btnAddToList;
  private Label labelStatus;
  private Button buttonOK;
  private Button buttonCancel;
  private Label label3;
  private Button buttonIP;
  private Label labelMessages;
  private NumericUpDown numericUpDownDigits;
  private Label label4;

  /// <summary>
  /// Four parallel lists that must keep the same length. Weights are the fit's y values and
  /// readings its x values; newreadings and error are recomputed on every fit.
  /// </summary>
  private List<double> weights = [];
  private List<double> readings = [];
  private List<double> newreadings = [];
  private List<double> error = [];

  public Calibration(WeightScale weightScale)
  {
    InitializeComponent();

    currscale = weightScale;
    textBoxWeight.Text = "1.0";
  }

  public double Gain => gain;
  public double Offset => offset;

  private void buttonAdd_Click(object sender, EventArgs e)
  {
    if (textBoxWeight.Text == string.Empty)
    {
      MessageBox.Show("Please enter reference weight");
      return;
    }

    var voltage = 0.0;

    try
    {
      // The scale is read before the weight text is parsed. If the read fails, its message is
      // shown and no point is added.
      voltage = currscale.GetVoltage((int)numericUpDownDigits.Value);
    }
    catch (Exception ex)
    {
      MessageBox.Show("Error: " + ex.Message);
      return;
    }

    if (!double.TryParse(textBoxWeight.Text, out var weight))
    {
      MessageBox.Show("Please enter reference weight");
      return;
    }

    weights.Add(weight);
    readings.Add(voltage);
    newreadings.Add(0.0);
    error.Add(0.0);

    refreshValues();

    textBoxWeight.Focus();
  }

  /// <summary>
  /// The index comes from the list view, whose rows are built in list order, so it names the same
  /// entry in all four lists.
  /// </summary>
  private void removeAt(int index)
  {
    weights.RemoveAt(index);
    readings.RemoveAt(index);
    newreadings.RemoveAt(index);
    error.RemoveAt(index);

    refreshValues();
  }

  private void refreshValues()
  {
    try
    {
      // Below three points no fit is run: rows show only weight and reading, and labelStatus keeps
      // its previous text.
      if (weights.Count < 3)
      {
        listView1.Items.Clear();
        for (var i = 0; i < weights.Count; i++)
        {
          var weight = weights[i];
          var row = new ListViewItem(weight.ToString("F3"));
          var reading = readings[i];
          row.SubItems.Add(reading.ToString("F3"));
          listView1.Items.Add(row);
        }
      }
      else
      {
        // Fits weights against readings, so readings 0.1, 0.2, 0.3 with weights 1, 2, 3 give gain
        // 10 and offset 0.
        LinearFit.Fit(readings.ToArray(), weights.ToArray(), ref gain, ref offset);

        var yData = weights.ToArray();
        var yFit = new double[yData.Length];

        for (var i = 0; i < yData.Length; i++)
          yFit[i] = gain * readings[i] + offset;

        LinearFit.GoodnessOfFit(yData, yFit, out var rSquared, out var adjRSq, out var chi2);

        labelStatus.Text = "Calibration: Gain:" + gain.ToString("F3") + " Offset:" + offset.ToString("F3") + " fit:" + adjRSq.ToString("F3") + " err:" + chi2.ToString("F3");

        listView1.Items.Clear();

        for (var i = 0; i < weights.Count; i++)
        {
          newreadings[i] = readings[i] * gain + offset;
          // Error is the fitted value minus the reference, so a fitted 2.050 for a 2.000 weight
          // gives 0.050.
          error[i] = newreadings[i] - weights[i];

          var weight = weights[i];
          var row = new ListViewItem(weight.ToString("F3"));
          var reading = readings[i];
          row.SubItems.Add(reading.ToString("F3"));
          row.SubItems.Add(newreadings[i].ToString("F3"));
          row.SubItems.Add(error[i].ToString("F3"));
          listView1.Items.Add(row);
        }
      }
    }
    catch (Exception ex)
    {
      // A failure here is only shown in a message box; the point lists have already changed by
      // then.
      MessageBox.Show(ex.Message);
    }
  }

  private void listView1_DoubleClick(object sender, EventArgs e)
  {
    var selected = ((ListView)sender).SelectedIndices;
    if (selected.Count == 0)
      return;

    // MultiSelect is off, so at most one row is selected.
    var index = selected[0];
    removeAt(index);
  }

  private void listView1_KeyUp(object sender, KeyEventArgs e)
  {
    if (e.KeyCode == Keys.Delete)
    {
      var selected = ((ListView)sender).SelectedIndices;
      if (selected.Count == 0)
        return;

      var index = selected[0];
      removeAt(index);
    }
  }

  private void buttonIP_Click(object sender, EventArgs e)
  {
    if (!double.TryParse(textBoxWeight.Text, out var weight))
    {
      MessageBox.Show("Please enter reference weight");
      return;
    }

    // Steps the reference weight up by 10.35, so 1.0 becomes 11.35.
    textBoxWeight.Text = (weight + 10.35).ToString();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();

    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    var resources = new ComponentResourceManager(typeof(Calibration));
    listView1 = new ListView();
    colWeight = new ColumnHeader();
    colReading = new ColumnHeader();
    colNewReading = new ColumnHeader();
    colError = new ColumnHeader();
    textBoxWeight = new TextBox();
    label1 = new Label();
    label2 = new Label();
    btnAddToList = new Button();
    label3 = new Label();
    buttonCancel = new Button();
    buttonOK = new Button();
    labelStatus = new Label();
    buttonIP = new Button();
    labelMessages = new Label();
    numericUpDownDigits = new NumericUpDown();
    label4 = new Label();
    ((ISupportInitialize)numericUpDownDigits).BeginInit();
    SuspendLayout();

    listView1.BorderStyle = BorderStyle.FixedSingle;
    listView1.Columns.AddRange(new[] { colWeight, colReading, colNewReading, colError });
    listView1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
    listView1.FullRowSelect = true;
    listView1.GridLines = true;
    listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
    listView1.Location = new Point(12, 109);
    listView1.MultiSelect = false;
    listView1.Name = "listView1";
    listView1.Size = new Size(321, 231);
    listView1.TabIndex = 7;
    listView1.UseCompatibleStateImageBehavior = false;
    listView1.View = View.Details;
    listView1.DoubleClick += listView1_DoubleClick;
    listView1.KeyUp += listView1_KeyUp;

    colWeight.Text = "Weight";
    colWeight.Width = 59;

    colReading.Text = "Reading";
    colReading.Width = 81;

    colNewReading.Text = "New Reading";
    colNewReading.Width = 102;

    colError.Text = "Error";
    colError.Width = 62;

    textBoxWeight.BackColor = SystemColors.ControlLight;
    textBoxWeight.Location = new Point(114, 23);
    textBoxWeight.Name = "textBoxWeight";
    textBoxWeight.Size = new Size(66, 20);
    textBoxWeight.TabIndex = 8;

    label1.AutoSize = true;
    label1.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    label1.Location = new Point(45, 26);
    label1.Name = "label1";
    label1.Size = new Size(63, 14);
    label1.TabIndex = 10;
    label1.Text = "Weight:";

    label2.AutoSize = true;
    label2.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    label2.Location = new Point(186, 26);
    label2.Name = "label2";
    label2.Size = new Size(35, 14);
    label2.TabIndex = 9;
    label2.Text = "units";

    btnAddToList.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    btnAddToList.Location = new Point(30, 69);
    btnAddToList.Name = "btnAddToList";
    btnAddToList.Size = new Size(141, 26);
    btnAddToList.TabIndex = 11;
    btnAddToList.Text = "Add to list";
    btnAddToList.UseVisualStyleBackColor = true;
    btnAddToList.Click += buttonAdd_Click;

    label3.BorderStyle = BorderStyle.FixedSingle;
    label3.Location = new Point(12, 9);
    label3.Name = "label3";
    label3.Size = new Size(321, 46);
    label3.TabIndex = 12;

    buttonCancel.DialogResult = DialogResult.Cancel;
    buttonCancel.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    buttonCancel.Location = new Point(12, 420);
    buttonCancel.Name = "buttonCancel";
    buttonCancel.Size = new Size(112, 32);
    buttonCancel.TabIndex = 13;
    buttonCancel.Text = "Cancel";
    buttonCancel.UseVisualStyleBackColor = true;

    buttonOK.DialogResult = DialogResult.OK;
    buttonOK.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    buttonOK.Location = new Point(221, 420);
    buttonOK.Name = "buttonOK";
    buttonOK.Size = new Size(112, 32);
    buttonOK.TabIndex = 13;
    buttonOK.Text = "OK";
    buttonOK.UseVisualStyleBackColor = true;

    labelStatus.BorderStyle = BorderStyle.FixedSingle;
    labelStatus.Font = new Font("Tahoma", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
    labelStatus.Location = new Point(12, 343);
    labelStatus.Name = "labelStatus";
    labelStatus.Size = new Size(321, 66);
    labelStatus.TabIndex = 12;
    labelStatus.Text = "Calibration:";
    labelStatus.TextAlign = ContentAlignment.MiddleCenter;

    buttonIP.BackColor = SystemColors.ControlLightLight;
    buttonIP.Font = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
    buttonIP.ForeColor = Color.White;
    buttonIP.Image = (Image)resources.GetObject("buttonIP.Image");
    buttonIP.Location = new Point(234, 17);
    buttonIP.Name = "buttonIP";
    buttonIP.Size = new Size(65, 32);
    buttonIP.TabIndex = 14;
    buttonIP.Text = "IP";
    buttonIP.UseVisualStyleBackColor = false;
    buttonIP.Click += buttonIP_Click;

    labelMessages.BorderStyle = BorderStyle.FixedSingle;
    labelMessages.Location = new Point(12, 58);
    labelMessages.Name = "labelMessages";
    labelMessages.Size = new Size(321, 48);
    labelMessages.TabIndex = 15;

    numericUpDownDigits.Increment = 10;
    numericUpDownDigits.Location = new Point(270, 74);
    numericUpDownDigits.Maximum = 1000;
    numericUpDownDigits.Minimum = 1;
    numericUpDownDigits.Name = "Digits";
    numericUpDownDigits.Size = new Size(49, 20);
    numericUpDownDigits.TabIndex = 16;
    numericUpDownDigits.Value = 200;

    label4.AutoSize = true;
    label4.Location = new Point(217, 76);
    label4.Name = "label4";
    label4.Size = new Size(49, 13);
    label4.TabIndex = 17;
    label4.Text = "Digits";

    AutoScaleDimensions = new SizeF(6f, 13f);
    AutoScaleMode = AutoScaleMode.Font;
    ClientSize = new Size(347, 461);
    Controls.Add(label4);
    Controls.Add(numericUpDownDigits);
    Controls.Add(btnAddToList);
    Controls.Add(labelMessages);
    Controls.Add(buttonIP);
    Controls.Add(buttonOK);
    Controls.Add(buttonCancel);
    Controls.Add(textBoxWeight);
    Controls.Add(label1);
    Controls.Add(label2);
    Controls.Add(listView1);
    Controls.Add(labelStatus);
    Controls.Add(label3);
    Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = false;
    MinimizeBox = false;
    Name = "Calibration";
    ShowIcon = false;
    ShowInTaskbar = false;
    Text = "Scale Calibration";
    ((ISupportInitialize)numericUpDownDigits).EndInit();
    ResumeLayout(false);
    PerformLayout();
  }
}
