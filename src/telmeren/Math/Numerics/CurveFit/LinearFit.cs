using System;
using System.Linq;

namespace telmeren.Math.Numerics.CurveFit;

/// <summary>
/// Least-squares straight line y = slope * x + intercept.
/// </summary>
public static class LinearFit
{
  /// <summary>
  /// Fits y = slope * x + intercept by least squares. Throws ArgumentException when the lengths
  /// differ or the x values are not at least two different ones.
  /// </summary>
  public static void Fit(double[] x, double[] y, ref double slope, ref double intercept)
  {
    if (x.Length != y.Length)
      throw new ArgumentException("Cannot fit a line: " + x.Length + " x values but " + y.Length + " y values.");

    if (x.All(value => value == x[0]))
      throw new ArgumentException("Cannot fit a line: at least two different x values are needed.");

    var meanX = x.Average();
    var meanY = y.Average();
    var sxy = 0.0;
    var sxx = 0.0;
    for (var i = 0; i < x.Length; i++)
    {
      sxy += (x[i] - meanX) * (y[i] - meanY);
      sxx += (x[i] - meanX) * (x[i] - meanX);
    }

    slope = sxy / sxx;
    intercept = meanY - slope * meanX;
  }

  /// <summary>
  /// R^2 = 1 - SSres / SStot, R^2 adjusted for one predictor, and chi2 = sum of (y - yFit)^2.
  /// </summary>
  public static void GoodnessOfFit(double[] y, double[] yFit, out double rSquared, out double adjRSq, out double chi2)
  {
    var n = y.Length;
    var meanY = y.Average();
    var ssRes = 0.0;
    var ssTot = 0.0;
    for (var i = 0; i < n; i++)
    {
      ssRes += (y[i] - yFit[i]) * (y[i] - yFit[i]);
      ssTot += (y[i] - meanY) * (y[i] - meanY);
    }

    rSquared = 1 - ssRes / ssTot;
    adjRSq = 1 - (1 - rSquared) * (n - 1) / (n - 2);
    chi2 = ssRes;
  }
}
