// Stand-in for the scale's hardware (load cell and amplifier), which these machines lack.

namespace telmeren.Hardware.WeightScale;

/// <summary>
/// A scale whose voltage is a fixed linear function of the load the user sets.
/// </summary>
public class VirtualScale : WeightScale
{
  /// <summary>
  /// The load on the scale.
  /// </summary>
  public double Load { get; set; }

  /// <summary>
  /// 0.002 V per unit of load plus 0.1 V.
  /// </summary>
  protected override double ReadVoltage()
  {
    return 0.002 * Load + 0.1;
  }
}
