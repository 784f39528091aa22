namespace telmeren.Hardware.Webcam;

/// <summary>
/// The range of a device property as the device reports it.
/// </summary>
internal class Range
{
    internal Range(int min, int max, int step, int @default)
    {
        Min = min;
        Max = max;
        Step = step;
        Default = @default;
    }

    public int Min { get; }

    public int Max { get; }

    public int Step { get; }

    public int Default { get; }
}
