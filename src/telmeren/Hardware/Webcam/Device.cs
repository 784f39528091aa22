/*
 * Immutable description of one capture device: moniker string, display name and index, created
 * only inside its assembly.
 */
namespace telmeren.Hardware.Webcam;

public class Device
{

    internal Device(string monikerString, string name, int index)
    {
        MonikerString = monikerString;
        Name = name;
        Index = index;
    }

    public string MonikerString { get; }

    public string Name { get; }

    public int Index { get; }
}
