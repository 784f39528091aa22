// Stand-in for the AForge.Video.DirectShow library. DirectShow capture needs Windows and a camera,
// which these machines lack, so this presents virtual cameras instead: their names come from the
// VIRTUAL_CAMERAS environment variable (for example "Front;Rear"; one camera when it is unset).
// Each camera draws its frames on a thread at the chosen size and rate, and keeps the values and
// flags of a few camera-control and video-proc-amp properties per moniker. Only the members that
// telmeren.Hardware calls are here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public enum CameraControlProperty
    {
        Pan = 0,
        Tilt,
        Roll,
        Zoom,
        Exposure,
        Iris,
        Focus
    }

    [Flags]
    public enum CameraControlFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    public enum VideoProcAmpProperty
    {
        Brightness = 0,
        Contrast,
        Hue,
        Saturation,
        Sharpness,
        Gamma,
        ColorEnable,
        WhiteBalance,
        BacklightCompensation,
        Gain
    }

    [Flags]
    public enum VideoProcAmpFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string monikerString)
        {
            Name = VirtualCamera.Find(monikerString).Name;
            MonikerString = monikerString;
        }

        public string Name { get; }

        public string MonikerString { get; }
    }

    /// <summary>
    /// The devices of a category as they are attached now. Only video input devices exist here.
    /// </summary>
    public class FilterInfoCollection : ReadOnlyCollection<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
            : base(VirtualCamera.Monikers().Select(moniker => new FilterInfo(moniker)).ToList())
        {
        }
    }

    public class VideoCapabilities
    {
        internal VideoCapabilities(int width, int height, int averageFrameRate)
        {
            FrameSize = new Size(width, height);
            AverageFrameRate = averageFrameRate;
        }

        public Size FrameSize { get; }

        public int AverageFrameRate { get; }
    }

    public class VideoCaptureDevice
    {
        readonly VirtualCamera _camera;
        readonly ManualResetEvent _stop = new ManualResetEvent(false);
        Thread _thread;

        /// <summary>
        /// Throws when the moniker names no attached camera.
        /// </summary>
        public VideoCaptureDevice(string deviceMoniker)
        {
            _camera = VirtualCamera.Find(deviceMoniker);
            Source = deviceMoniker;
        }

        public event NewFrameEventHandler NewFrame;

        public string Source { get; }

        public VideoCapabilities[] VideoCapabilities => VirtualCamera.Capabilities;

        /// <summary>
        /// The virtual cameras have no still pin.
        /// </summary>
        public VideoCapabilities[] SnapshotCapabilities => new VideoCapabilities[0];

        /// <summary>
        /// Taken at the next Start; null means the first capability.
        /// </summary>
        public VideoCapabilities VideoResolution { get; set; }

        public bool IsRunning => _thread != null && _thread.IsAlive;

        public void Start()
        {
            if (IsRunning)
                return;
            _stop.Reset();
            _thread = new Thread(Capture) { IsBackground = true, Name = Source };
            _thread.Start();
        }

        public void Stop()
        {
            if (!IsRunning)
                return;
            _stop.Set();
            _thread.Join();
        }

        /// <summary>
        /// A camera serves one capture at a time: another device that starts on it meanwhile ends at
        /// once, as a camera in use does.
        /// </summary>
        void Capture()
        {
            lock (_camera)
            {
                if (_camera.InUse)
                    return;
                _camera.InUse = true;
            }
            var resolution = VideoResolution ?? VideoCapabilities[0];
            var count = 0;
            try
            {
                do
                {
                    using (var frame = Draw(resolution.FrameSize, count++))
                        NewFrame?.Invoke(this, new NewFrameEventArgs(frame));
                }
                while (!_stop.WaitOne(1000 / resolution.AverageFrameRate));
            }
            finally
            {
                _camera.InUse = false;
            }
        }

        /// <summary>
        /// Quarters in red, green, blue and yellow from the top left, clockwise to the bottom
        /// right, so any rotation or flip shows; the frame count in the middle.
        /// </summary>
        static Bitmap Draw(Size size, int count)
        {
            var frame = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb);
            int w = size.Width / 2, h = size.Height / 2;
            using (var g = Graphics.FromImage(frame))
            {
                g.FillRectangle(Brushes.Red, 0, 0, w, h);
                g.FillRectangle(Brushes.Lime, w, 0, w, h);
                g.FillRectangle(Brushes.Yellow, w, h, w, h);
                g.FillRectangle(Brushes.Blue, 0, h, w, h);
                g.DrawString(count.ToString(), SystemFonts.DefaultFont, Brushes.Black, w - 12, h - 6);
            }
            return frame;
        }

        /// <summary>
        /// A plain modal window naming the device, in place of the driver's property page.
        /// </summary>
        public void DisplayPropertyPage(IntPtr parentWindow)
        {
            using (var page = new Form { Text = _camera.Name + " Properties", StartPosition = FormStartPosition.CenterParent })
            {
                page.Controls.Add(new Label { Text = _camera.Name, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                page.ShowDialog(Control.FromHandle(parentWindow));
            }
        }

        public bool GetCameraProperty(CameraControlProperty property, out int value, out CameraControlFlags controlFlags)
        {
            var found = VirtualCamera.Read(_camera.CameraControls, property, out var setting);
            value = setting.Value;
            controlFlags = (CameraControlFlags)setting.Flags;
            return found;
        }

        public bool SetCameraProperty(CameraControlProperty property, int value, CameraControlFlags controlFlags)
        {
            return VirtualCamera.Write(_camera.CameraControls, property, value, (int)controlFlags);
        }

        public bool GetCameraPropertyRange(CameraControlProperty property, out int minValue, out int maxValue, out int stepSize, out int defaultValue, out CameraControlFlags controlFlags)
        {
            var found = VirtualCamera.Read(_camera.CameraControls, property, out var setting);
            minValue = setting.Min;
            maxValue = setting.Max;
            stepSize = setting.Step;
            defaultValue = setting.Default;
            controlFlags = (CameraControlFlags)setting.Caps;
            return found;
        }

        public bool GetVideoProperty(VideoProcAmpProperty property, out int value, out VideoProcAmpFlags controlFlags)
        {
            var found = VirtualCamera.Read(_camera.VideoProcAmp, property, out var setting);
            value = setting.Value;
            controlFlags = (VideoProcAmpFlags)setting.Flags;
            return found;
        }

        public bool SetVideoProperty(VideoProcAmpProperty property, int value, VideoProcAmpFlags controlFlags)
        {
            return VirtualCamera.Write(_camera.VideoProcAmp, property, value, (int)controlFlags);
        }

        public bool GetVideoPropertyRange(VideoProcAmpProperty property, out int minValue, out int maxValue, out int stepSize, out int defaultValue, out VideoProcAmpFlags controlFlags)
        {
            var found = VirtualCamera.Read(_camera.VideoProcAmp, property, out var setting);
            minValue = setting.Min;
            maxValue = setting.Max;
            stepSize = setting.Step;
            defaultValue = setting.Default;
            controlFlags = (VideoProcAmpFlags)setting.Caps;
            return found;
        }
    }

    /// <summary>
    /// One virtual camera's property state, kept per moniker for the life of the process.
    /// </summary>
    sealed class VirtualCamera
    {
        const string MonikerPrefix = @"@device:pnp:\\?\virtual#";
        const int Auto = 1, Manual = 2;

        static readonly Dictionary<string, VirtualCamera> Cameras = new Dictionary<string, VirtualCamera>();

        internal static readonly VideoCapabilities[] Capabilities =
        {
            new VideoCapabilities(320, 240, 30),
            new VideoCapabilities(640, 480, 30),
            new VideoCapabilities(640, 480, 15)
        };

        internal readonly Dictionary<CameraControlProperty, Setting> CameraControls = new Dictionary<CameraControlProperty, Setting>
        {
            [CameraControlProperty.Zoom] = new Setting(100, 400, 10, 100, Manual),
            [CameraControlProperty.Exposure] = new Setting(-11, -2, 1, -6, Auto | Manual),
            [CameraControlProperty.Focus] = new Setting(0, 250, 5, 40, Auto | Manual)
        };

        internal readonly Dictionary<VideoProcAmpProperty, Setting> VideoProcAmp = new Dictionary<VideoProcAmpProperty, Setting>
        {
            [VideoProcAmpProperty.Brightness] = new Setting(0, 255, 1, 128, Manual),
            [VideoProcAmpProperty.Contrast] = new Setting(0, 255, 1, 32, Manual),
            [VideoProcAmpProperty.Saturation] = new Setting(0, 255, 1, 64, Manual),
            [VideoProcAmpProperty.WhiteBalance] = new Setting(2800, 6500, 10, 4600, Auto | Manual),
            [VideoProcAmpProperty.Gain] = new Setting(0, 255, 1, 0, Manual)
        };

        VirtualCamera(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        internal bool InUse { get; set; }

        internal static IEnumerable<string> Monikers()
        {
            var names = Environment.GetEnvironmentVariable("VIRTUAL_CAMERAS") ?? "Virtual Camera";
            return names.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(name => MonikerPrefix + name.Trim());
        }

        internal static VirtualCamera Find(string moniker)
        {
            if (!Monikers().Contains(moniker))
                throw new ArgumentException("No video device is attached with the moniker " + moniker);
            lock (Cameras)
            {
                if (!Cameras.TryGetValue(moniker, out var camera))
                    Cameras[moniker] = camera = new VirtualCamera(moniker.Substring(MonikerPrefix.Length));
                return camera;
            }
        }

        /// <summary>
        /// False, with all zeros, for a property the camera lacks.
        /// </summary>
        internal static bool Read<T>(Dictionary<T, Setting> settings, T property, out Setting setting)
        {
            if (settings.TryGetValue(property, out setting))
                return true;
            setting = new Setting(0, 0, 0, 0, 0);
            return false;
        }

        /// <summary>
        /// Keeps the value, held within the range, and the flags as given.
        /// </summary>
        internal static bool Write<T>(Dictionary<T, Setting> settings, T property, int value, int flags)
        {
            if (!settings.TryGetValue(property, out var setting))
                return false;
            setting.Value = Math.Max(setting.Min, Math.Min(setting.Max, value));
            setting.Flags = flags;
            return true;
        }

        internal sealed class Setting
        {
            internal Setting(int min, int max, int step, int @default, int caps)
            {
                Min = min;
                Max = max;
                Step = step;
                Default = Value = @default;
                Caps = caps;
                // A property that the camera can set itself starts in auto mode.
                Flags = (caps & Auto) != 0 ? Auto : caps;
            }

            internal int Min { get; }
            internal int Max { get; }
            internal int Step { get; }
            internal int Default { get; }
            internal int Caps { get; }
            internal int Value { get; set; }
            internal int Flags { get; set; }
        }
    }
}
