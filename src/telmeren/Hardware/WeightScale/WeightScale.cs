namespace telmeren.Hardware.WeightScale;

/// <summary>
/// A scale read through a voltage. Each bench subclasses it for its own hardware; hardware errors
/// pass through to the caller.
/// </summary>
public abstract class WeightScale
{
  /// <summary>
  /// Multiplies the voltage in GetWeight. Set by the caller from the Calibration dialog.
  /// </summary>
  public double Gain { get; set; } = 1.0;

  /// <summary>
  /// Added after the gain in GetWeight. Set by the caller from the Calibration dialog.
  /// </summary>
  public double Offset { get; set; }

  /// <summary>
  /// Reads one raw voltage sample from the hardware.
  /// </summary>
  protected abstract double ReadVoltage();

  /// <summary>
  /// The average of the given number of voltage samples.
  /// </summary>
  public double GetVoltage(int samples)
  {
    var sum = 0.0;
    for (var i = 0; i < samples; i++)
      sum += ReadVoltage();

    return sum / samples;
  }

  /// <summary>
  /// Gain * one voltage sample + Offset.
  /// </summary>
  public double GetWeight()
  {
    return Gain * ReadVoltage() + Offset;
  }
}
