/*
 * Tests the calibration dialog, the live weight display and the line-fit helpers, using a scale
 * subclass whose voltage comes from a lambda that each test controls. The calibration tests type a
 * weight, click add and read the list back as joined strings. Message boxes are caught through
 * Modal.Message. The display only polls while Modal.Pump spins the message loop.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using telmeren.Hardware.WeightScale.Forms;
using telmeren.Math.Numerics.CurveFit;
using Xunit;

namespace telmeren.Hardware.Tests;

public class WeightScaleTests
{
    /// <summary>A scale whose samples come from read, so tests choose them or make them fail.</summary>
    class TestScale(Func<double> read) : WeightScale.WeightScale
    {
        /// <summary>
        /// Every reading calls read, so a counter lambda yields 0, 1, 2 and so on, and a throwing
        /// lambda fails the reading.
        /// </summary>
        protected override double ReadVoltage() => read();
    }

    static void Add(Calibration calibration, string weight)
    {
        calibration.Controls["textBoxWeight"].Text = weight;
        ((Button)calibration.Controls["btnAddToList"]).PerformClick();
    }

    /// <summary>Each row of the calibration list as its cells joined by spaces.</summary>
    static string[] Rows(Calibration calibration) =>
        ((ListView)calibration.Controls["listView1"]).Items.Cast<ListViewItem>()
            .Select(row => string.Join(" ", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text))).ToArray();

    /// <summary>
    /// Calls the protected OnKeyUp or OnDoubleClick through reflection, which raises the list's
    /// event as a user action would.
    /// </summary>
    static void Raise(Control control, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, [e]);

    [Fact]
    public void CalibrationListsOneReadingAveragedOverDigitsSamples()
    {
        var sample = 0;
        using var calibration = new Calibration(new TestScale(() => sample++));
        calibration.Show();
        ((NumericUpDown)calibration.Controls["Digits"]).Value = 3;

        // The row shows 1.000 because, with Digits at 3, three reads of 0, 1 and 2 average to 1.
        Add(calibration, "5");

        Assert.Equal(["5.000 1.000"], Rows(calibration));
    }

    [Fact]
    public void CalibrationFitsFromThreePointsAndRefitsWhenOneIsRemoved()
    {
        var reading = 0.0;
        using var calibration = new Calibration(new TestScale(() => reading));
        calibration.Show();
        var list = (ListView)calibration.Controls["listView1"];
        var status = calibration.Controls["labelStatus"];
        void AddPoint(double voltage, string weight)
        {
            reading = voltage;
            Add(calibration, weight);
        }

        AddPoint(1, "10");
        AddPoint(2, "20");
        AddPoint(3, "33");
        // For points (1, 10), (2, 20), (3, 33): the means are 2 and 21, the slope is 23/2 = 11.5
        // and the offset is 21 - 23 = -2. The residuals -0.5, 1 and -0.5 sum in squares to err
        // 1.5. With a total of 266, the adjusted R² is 1 - (1.5/266)·2/1 ≈ 0.989.
        const string fit = "Calibration: Gain:11.500 Offset:-2.000 fit:0.989 err:1.500";
        // Each row reads weight, voltage, predicted weight and predicted minus weight.
        string[] rows = ["10.000 1.000 9.500 -0.500", "20.000 2.000 21.000 1.000", "33.000 3.000 32.500 -0.500"];
        Assert.Equal(fit, status.Text);
        Assert.Equal(rows, Rows(calibration));

        AddPoint(4, "99");
        list.Items[3].Selected = true;
        // Deleting the 99 outlier with the Delete key restores exactly the three-point fit.
        Raise(list, "OnKeyUp", new KeyEventArgs(Keys.Delete));
        Assert.Equal(fit, status.Text);
        Assert.Equal(rows, Rows(calibration));

        list.Items[0].Selected = true;
        Raise(list, "OnDoubleClick", EventArgs.Empty);
        // Double-clicking removes the selected row, and the two rows left lose their fit columns.
        Assert.Equal(["20.000 2.000", "33.000 3.000"], Rows(calibration));
    }

    [Fact]
    public void CalibrationAsksForAWeightWhenNoneOrNoNumberIsEntered()
    {
        using var calibration = new Calibration(new TestScale(() => 1));
        calibration.Show();

        Assert.Equal("Please enter reference weight", Modal.Message(() => Add(calibration, "")));
        Assert.Equal("Please enter reference weight", Modal.Message(() => Add(calibration, "abc")));
        // Neither rejected entry adds a row.
        Assert.Empty(Rows(calibration));
        Assert.Equal("Please enter reference weight", Modal.Message(() => ((Button)calibration.Controls["buttonIP"]).PerformClick()));
    }

    [Fact]
    public void CalibrationShowsAScaleErrorAndAddsNothing()
    {
        using var calibration = new Calibration(new TestScale(() => throw new InvalidOperationException("no signal")));
        calibration.Show();

        // The exception message appears after an "Error: " prefix.
        Assert.Equal("Error: no signal", Modal.Message(() => Add(calibration, "10")));
        Assert.Empty(Rows(calibration));
    }

    [Fact]
    public void CalibrationShowsWhyNoLineFits()
    {
        using var calibration = new Calibration(new TestScale(() => 1));
        calibration.Show();
        Add(calibration, "10");
        Add(calibration, "20");

        // The first two adds show no box, since nothing would close it; the fit is tried once the
        // third point is in, and all three readings share voltage 1.
        Assert.Equal("Cannot fit a line: at least two different x values are needed.", Modal.Message(() => Add(calibration, "30")));
    }

    [Fact]
    public void CalibrationGivesGainAndOffsetAfterOK()
    {
        var reading = 0.0;
        using var calibration = new Calibration(new TestScale(() => reading));
        var result = DialogResult.None;

        // ShowDialog blocks, so the adds and the OK click run inside the timer's inspect callback;
        // readings 1, 2 and 3 with weights 10, 20 and 30 give gain 10 and offset 0.
        Modal.Run(() => result = calibration.ShowDialog(), form =>
        {
            // The loop variable is the captured reading, so each Add samples the value just set.
            for (reading = 1; reading <= 3; reading++)
                Add(calibration, (10 * reading).ToString());
            ((Button)form.Controls["buttonOK"]).PerformClick();
        });

        Assert.Equal(DialogResult.OK, result);
        Assert.Equal(10, calibration.Gain, 9);
        Assert.Equal(0, calibration.Offset, 9);
    }

    [Fact]
    public void DisplayShowsTheWeightWithGainAndOffset()
    {
        using var display = new Display(new WeightScale.VirtualScale { Load = 100, Gain = 500, Offset = -50 });
        display.Show();
        // The pump lets the display's polling run before the label is read.
        Modal.Pump(400);
        Assert.Equal("100.000", display.Controls["labelWeight"].Text);
    }

    [Fact]
    public void DisplayShowsAScaleErrorOnceAndGoesOnPolling()
    {
        var broken = true;
        using var display = new Display(new TestScale(() => broken ? throw new InvalidOperationException("no signal") : 2));
        display.Show();

        Assert.Equal("Error getting weight: no signal", Modal.Message(() => Modal.Pump(400)));
        // A scale that is still broken shows no second box during the next pump.
        Assert.Null(Modal.Message(() => Modal.Pump(600)));
        broken = false;
        // Once the scale works again, polling resumes and the label updates.
        Modal.Pump(400);
        Assert.Equal("2.000", display.Controls["labelWeight"].Text);
    }

    [Fact]
    public void LinearFitFindsTheLeastSquaresLine()
    {
        double slope = 0, intercept = 0;
        // x has mean 4/3 and y has mean 5/3; Sxy = 12/9 and Sxx = 42/9, so the slope is 2/7 and
        // the intercept is 5/3 - (2/7)(4/3) = 9/7.
        LinearFit.Fit([0, 1, 3], [1, 2, 2], ref slope, ref intercept);

        Assert.Equal(2.0 / 7, slope, 9);
        Assert.Equal(9.0 / 7, intercept, 9);
    }

    [Fact]
    public void LinearFitThrowsWhenNoLineCanBeFitted()
    {
        double slope = 0, intercept = 0;
        // Arrays of different lengths throw.
        Assert.Throws<ArgumentException>(() => LinearFit.Fit([1, 2], [1, 2, 3], ref slope, ref intercept));
        // Identical x values leave zero spread and throw.
        Assert.Throws<ArgumentException>(() => LinearFit.Fit([2, 2, 2], [1, 2, 3], ref slope, ref intercept));
    }

    [Fact]
    public void LinearFitGoodnessOfFit()
    {
        // The expected values match these rules: chi2 is the squared difference sum, where only 5
        // against 4 differs, giving 1. R² is 1 - 1/5, where 5 is the first array's squared spread
        // about 2.5. Adjusted R² is 1 - 0.2·3/2 = 0.7 for four points.
        LinearFit.GoodnessOfFit([1, 2, 3, 4], [1, 2, 3, 5], out var rSquared, out var adjRSq, out var chi2);
        Assert.Equal(0.8, rSquared, 9);
        Assert.Equal(0.7, adjRSq, 9);
        Assert.Equal(1, chi2, 9);
    }
}
