/*
 * Wraps an AForge DirectShow capture device in a WinForms user control that shows its live frames
 * and offers a context menu for device, frame size, rotation/flip, preview and start/stop. Every
 * device change goes through SetDevice, which unhooks and stops the old device, hooks
 * Device_NewFrame on the new one and caches its capability list, which FrameSize later searches.
 * Device_NewFrame runs on the device's capture thread and stores a rotated clone of each frame in
 * mvCurrentFrame under syncObject, while OnPaint draws that bitmap under the same lock. Frames are
 * dropped unless mvStatus is Running, and only Start sets it, so Start must be called before
 * anything appears. CaptureImage raises a snapshot flag and polls until the frame handler clears
 * it, then clones the stored frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

using AForge.Video.DirectShow;

namespace telmeren.Hardware.Webcam
{
    /// <summary>
    /// A control for selecting and viewing the video source
    /// </summary>
    [ToolboxBitmap(typeof(VideoSourceControl))]
    public partial class VideoSourceControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// SettingsChanged is raised with EventArgs.Empty from OnSettingsChanged but with null from
        /// the DeviceNumber setter, so handlers should not rely on the second argument.
        /// </summary>
        public delegate void OnSettingsChanged_EventHandler(System.Object Sender, System.EventArgs E);
        public delegate void ConnectedDeviceChangedEventHandler(object sender, System.EventArgs e);

        /// <summary>
        /// Class-scoped NLog logger; the frame handler writes a Trace entry for every frame, while
        /// size and device path failures go to Error and Warn.
        /// </summary>
        NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled lazily by VideoDevices on first access and never reassigned afterwards, so
        /// devices plugged in later are not listed by this instance.
        /// </summary>
        private FilterInfoCollection mVideoDevices;
        /// <summary>
        /// Copied from the device in SetDevice and searched by FrameSize for entries matching a
        /// requested size; clearing the device leaves the previous array in place.
        /// </summary>
        private VideoCapabilities[] mVideoCapabilities;
        private VideoCapabilities[] mSnapshotCapabilities;
        private VideoCaptureDevice mDevice;
        /// <summary>
        /// Requested frame size, starting at 320x240 like the designer's control size; UpdateSize
        /// copies it into Width and Height.
        /// </summary>
        private Size mSize = new Size(320, 240);

        private bool mAutoSizeControl = false;
        private bool mvPreview = true;
        private bool mvAutoStart = false;
        private bool mvShowContextMenu = true;
        /// <summary>
        /// Only Start sets Running and only Stop sets Stopped; while Stopped, Device_NewFrame
        /// discards frames even if the device itself is still capturing.
        /// </summary>
        private eStatus mvStatus = eStatus.Stopped;
        private System.Drawing.RotateFlipType mvRotateFlip = System.Drawing.RotateFlipType.RotateNoneFlipNone;

        //Events
        public event OnSettingsChanged_EventHandler SettingsChanged;

        /// <summary>
        /// Latest rotated frame, owned by this control: replaced and disposed in Device_NewFrame
        /// and read by OnPaint and CaptureImage, always under syncObject.
        /// </summary>
        private Bitmap mvCurrentFrame;
        private Bitmap mvSnapShot;
        /// <summary>
        /// Set by CaptureImage and cleared by Device_NewFrame on the capture thread; this handshake
        /// tells CaptureImage that a fresh frame has been stored.
        /// </summary>
        private bool mvSnapShotRequest = false;
        private object syncObject = new object();
        private System.Threading.AutoResetEvent mvFrameEvent = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// UpdateDescription must run after InitializeComponent because it writes lblDescription
        /// and rebuilds the menu items created there.
        /// </summary>
        public VideoSourceControl()
        {
            InitializeComponent();
            UpdateDescription();
        }

        /// <summary>
        /// Chains to the parameterless constructor, then selects by index through DeviceNumber,
        /// which throws for indexes outside -1 to Count - 1.
        /// </summary>
        public VideoSourceControl(int iDeviceNumber) : this()
        {
            DeviceNumber = iDeviceNumber;
            UpdateDescription();
        }

        /// <summary>
        /// Selects by moniker string through DevicePath, whose setter logs a failure to create the
        /// device instead of throwing.
        /// </summary>
        public VideoSourceControl(string devicePath) : this()
        {
            DevicePath = devicePath;
            UpdateDescription();
        }

        /// <summary>
        /// A list of VideoDevices (<see cref="FilterInfoCollection" />) connected to the computer.
        /// </summary>
        public FilterInfoCollection VideoDevices
        {
            get
            {
                // Enumeration happens once; DeviceNumber, UpdateContextMenu and the static list
                // helpers all read this same cached collection.
                if (mVideoDevices == null)
                {
                    mVideoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                }
                return mVideoDevices;
            }
        }

        /// <summary>
        /// The VideoCaptureDevice
        /// </summary> 
        public VideoCaptureDevice Device
        {
            get { return mDevice; }
        }

        /// <summary>
        /// Every path that changes the device, whether DeviceNumber, DevicePath or the source menu,
        /// ends up here.
        /// </summary>
        private void SetDevice(VideoCaptureDevice value)
        {
            // The handler is detached from the old device and the device is stopped first, so a
            // replaced device can no longer push frames into this control or keep capturing.
            if (mDevice != null)
            {
                mDevice.NewFrame -= new AForge.Video.NewFrameEventHandler(Device_NewFrame);
                Stop();
            }

            // A null value clears the device.
            mDevice = value;
            if (value != null)
            {
                // ConnectedDeviceChanged is raised only for a non-null device and before the frame
                // handler is attached, so clearing the device raises nothing.
                OnConnectedDeviceChanged();
                mDevice.NewFrame += new AForge.Video.NewFrameEventHandler(Device_NewFrame);
                mVideoCapabilities = mDevice.VideoCapabilities;
                mSnapshotCapabilities = mDevice.SnapshotCapabilities;
            }
        }

        /// <summary>
        /// OnEvent Handler for <see cref="SettingsChanged" /> event.
        /// </summary>
        protected void OnSettingsChanged()
        {
            if (SettingsChanged != null)
                SettingsChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the connected device is changed.
        /// </summary>
        /// <seealso cref="OnConnectedDeviceChanged" />
        public event ConnectedDeviceChangedEventHandler ConnectedDeviceChanged;

        /// <summary>
        /// OnEvent Handler for <see cref="ConnectedDeviceChanged" /> event.
        /// </summary>
        protected void OnConnectedDeviceChanged()
        {
            if (ConnectedDeviceChanged != null)
                ConnectedDeviceChanged(this, new System.EventArgs());
        }

        /// <summary>
        /// Enables/Disables the preview of the source.
        /// </summary>
        [DefaultValue(true)]
        public bool Preview
        {
            get { return mvPreview; }
            set
            {
                // Only a real change refreshes the label and menu; Device_NewFrame reads the flag
                // to decide whether to invalidate the control.
                if (mvPreview != value)
                {
                    mvPreview = value;
                    UpdateDescription();
                }
            }
        }

        /// <summary>
        /// Provides access to the camera's settings.
        /// </summary>
        public CameraSettings CameraSettings
        {
            // A new wrapper is built on each read around whatever device is current at that
            // moment, so nothing is kept between calls.
            get { return new CameraSettings(mDevice); }
        }

        /// <summary>
        /// Provides access to the video processing settings of the camera.
        /// </summary>
        public VideoProcessingSettings VideoProcessingSettings
        {
            get { return new VideoProcessingSettings(mDevice); }
        }

        /// <summary>
        /// Returns the current <c>DevicePath</c>, <c>FrameSize</c> and <c>RotateFlip</c>.
        /// </summary>
        public string Settings
        {
            get
            {
                // Produces three lines such as DevicePath:<moniker>, Frame size:{Width=640,
                // Height=480} and RotateFlip:<name>; DevicePath is empty when no device is
                // selected.
                System.Text.StringBuilder b = new System.Text.StringBuilder();
                b.Append("DevicePath:" + this.DevicePath);
                b.Append(Environment.NewLine);
                b.Append("Frame size:" + this.FrameSize.ToString());
                b.Append(Environment.NewLine);
                b.Append("RotateFlip:" + this.RotateFlip.ToString());
                return b.ToString();
            }
        }

        /// <summary>
        /// Automatically sets the size of the <c>User Control</c> to the size of the <c>FrameSize</c>
        /// </summary>
        public bool AutoSizeControl
        {
            get { return mAutoSizeControl; }
            set
            {
                // UpdateSize returns at once when the flag is false, so turning it off leaves the
                // control at its last size.
                mAutoSizeControl = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Shows or hides the <c>User Control</c>. Hiding it also turns the preview off.
        /// </summary>
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // With the preview off, Device_NewFrame still stores frames but no longer requests
                // repaints, and OnPaint draws nothing while hidden.
                if (!Visible)
                {
                    this.Preview = false;
                }
            }
        }

        /// <summary>
        /// Enables/Disables the <c>ContextMenu</c>
        /// </summary>
        [DefaultValue(true)]
        public bool ShowContextMenu
        {
            get { return mvShowContextMenu; }
            set
            {
                mvShowContextMenu = value;
                // The menu is attached to pBox inside this panel, so hiding the panel also removes
                // the way to open it.
                ContextPanel.Visible = mvShowContextMenu;
                if (mvShowContextMenu == true)
                    UpdateContextMenu();
            }
        }

        /// <summary>
        /// Gets or sets the Device Number. The Device Number is a zero based index for the device as it shows in the context menu.
        /// </summary>        
        [System.ComponentModel.Browsable(false)]
        public int DeviceNumber
        {
            get
            {
                // Yields -1 both when no device is set and when the device's moniker is not among
                // the enumerated devices.
                if (Device == null) return -1;

                for (int i = 0; i < VideoDevices.Count; i++)
                {
                    if (VideoDevices[i].MonikerString == Device.Source)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                // For -1 the device is cleared here; the range checks below pass for -1 and the
                // creation branch is skipped because it needs value >= 0.
                if (value == -1)
                {
                    SetDevice(null);
                    UpdateDescription();
                }

                // With no devices connected Count - 1 is -1, so every index from 0 upward is
                // rejected.
                if (value > VideoDevices.Count - 1)
                {
                    throw new System.Exception("VideoDevice Index out of Range");
                }
                if (value < -1)
                {
                    throw new System.Exception("VideoDevice Index out of Range");
                }
                // Reselecting the index already in use does nothing, so a running device is not
                // recreated.
                if (value >= 0 && DeviceNumber != value)
                {
                    // AutoStart then calls Start, which sets mvStatus to Running so the new
                    // device's frames are displayed.
                    SetDevice(new VideoCaptureDevice(VideoDevices[value].MonikerString));
                    if (AutoStart)
                    {
                        Start();
                    }
                    if (SettingsChanged != null)
                    {
                        SettingsChanged(this, null);
                    }
                }
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets the frame size of the video.
        /// </summary>        
        [System.ComponentModel.Browsable(true), DefaultValue("320;240")]
        public Size FrameSize
        {
            get { return mSize; }
            set
            {
                // Assigning the current size again is a no-op and raises no event.
                if (FrameSize == value) return;
                // Without a usable device the size is stored as given, with no check against any
                // capability list.
                if (Device == null || Device.Source == "Select a Video Source")
                {
                    mSize = value;
                    if (AutoSizeControl)
                    {
                        UpdateSize();
                    }
                    UpdateDescription();
                    return;
                }

                // Kept so that an unsupported size leaves mSize unchanged when the setter throws.
                Size priorSize = mSize;

                try
                {
                    mSize = value;
                    System.Collections.Generic.List<VideoCapabilities> s = new System.Collections.Generic.List<VideoCapabilities>();
                    // The same frame size can appear several times in the capability list with
                    // different frame rates, so every match is collected.
                    for (int i = 0; i < mVideoCapabilities.Length; i++)
                    {
                        if (mVideoCapabilities[i].FrameSize == mSize)
                        {
                            s.Add(mVideoCapabilities[i]);
                        }
                    }
                    if (s.Count >= 1)
                    {
                        // Picks the lowest average frame rate among the matches. Example: matches
                        // at 30, 15 and 5 fps move the index to 1 and then to 2, so the 5 fps
                        // entry becomes VideoResolution.
                        int iMinFrameIdx = 0;
                        for (int i = 1; i < s.Count; i++)
                        {
                            if (s[i].AverageFrameRate < s[iMinFrameIdx].AverageFrameRate)
                                iMinFrameIdx = i;
                        }

                        Device.VideoResolution = s[iMinFrameIdx];
                    }
                    else
                    {
                        string errorStr = string.Format("Size {0} not supported.", mSize.ToString());
                        _logger.Error(errorStr);

                        // The size is restored before throwing; the catch below logs again and
                        // rethrows to the caller.
                        mSize = priorSize;
                        throw new Exception(errorStr);
                    }
                    // The chosen resolution is applied when the device starts, so a running device
                    // is stopped and started again, with half a second between the two.
                    if (Device.IsRunning)
                    {
                        Device.Stop();
                        System.Threading.Thread.Sleep(500);
                        Device.Start();
                    }
                    UpdateSize();
                    UpdateDescription();

                    OnSettingsChanged();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Error setting the frame size");
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets an array of supported <c>FrameSizes</c> for 
        /// the connected video device.
        /// </summary>
        public Size[] FrameSizes
        {
            get
            {
                System.Collections.Generic.List<Size> s = new System.Collections.Generic.List<Size>();
                if (this.Device != null)
                {
                    // Sizes are de-duplicated because several capabilities can share one; order
                    // follows the device's list, and with no device the array is empty.
                    foreach (VideoCapabilities frameSize in this.Device.VideoCapabilities)
                    {
                        if (!s.Contains(frameSize.FrameSize))
                        {
                            s.Add(frameSize.FrameSize);
                        }
                    }
                }
                return s.ToArray();
            }
        }

        /// <summary>
        /// Name of the Current Device
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string DeviceName
        {
            get
            {
                // Builds a FilterInfo from the moniker to read its friendly name; mDevice is
                // dereferenced, so callers such as UpdateDescription check for a device first.
                return new FilterInfo(mDevice.Source).Name;
            }
        }

        /// <summary>
        /// Returns the Moniker String for the currently selected device.
        /// </summary>        
        [System.ComponentModel.Browsable(false)]
        public string DevicePath
        {
            get
            {
                if (this.Device == null) return string.Empty;
                return Device.Source;
            }
            set
            {
                // The current device is stopped and released before the new one is created.
                if (Device != null)
                {
                    Device.Stop();
                    SetDevice(null);
                }
                try
                {
                    // If creating the device throws, the catch logs a warning and the control is
                    // left with no device, since any old one was cleared above.
                    SetDevice(new VideoCaptureDevice(value));
                    UpdateDescription();
                    UpdateContextMenu();
                }
                catch (Exception ex)
                {
                    _logger.Warn(ex, "Invalid Device Path");
                    UpdateDescription();
                }
            }
        }

        /// <summary>
        /// Gets or sets the RotateFlip Method. This 
        /// flips the image before it is displayed.
        /// </summary>
        /// <value>The default is RotateFlipType.RotateNoneFlipNone</value>
        [System.ComponentModel.DefaultValue(System.Drawing.RotateFlipType.RotateNoneFlipNone)]
        public System.Drawing.RotateFlipType RotateFlip
        {
            get { return mvRotateFlip; }
            set
            {
                // Device_NewFrame applies the new value to each later frame; 90 and 270 degree
                // values make UpdateSize swap width and height.
                mvRotateFlip = value;
                UpdateSize();
                if (ShowContextMenu)
                {
                    UpdateContextMenu();
                }
                OnSettingsChanged();
            }
        }

        /// <summary>
        /// AutoStart starts the device when it is selected through <see cref="DeviceNumber"/>.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoStart
        {
            get { return mvAutoStart; }
            set { mvAutoStart = value; }
        }

        private void UpdateSize()
        {
            // Example with mSize 640x480: a value without a quarter turn gives a 640x480 control,
            // while any 90 or 270 degree value gives 480x640.
            if (mAutoSizeControl == false) return;
            switch (RotateFlip)
            {
                case RotateFlipType.RotateNoneFlipNone:
                case RotateFlipType.Rotate180FlipNone:
                case RotateFlipType.RotateNoneFlipX:
                case RotateFlipType.Rotate180FlipX:
                    Width = mSize.Width;
                    Height = mSize.Height;
                    break;
                case RotateFlipType.Rotate90FlipNone:
                case RotateFlipType.Rotate270FlipNone:
                case RotateFlipType.Rotate90FlipX:
                case RotateFlipType.Rotate270FlipX:
                    Width = mSize.Height;
                    Height = mSize.Width;
                    break;
                default:
                    Width = mSize.Width;
                    Height = mSize.Height;
                    break;
            }
        }

        private void UpdateDescription()
        {
            // The compared literal is the text of the menu entry that clears the device.
            if (this.Device != null && this.Device.Source != "Select a Video Source")
            {
                // The enum name is upper-cased, ROTATE removed and NONE replaced by 0, so
                // ROTATENONEFLIPNONE shows as 0FLIP0; the size shows as {WIDTH=640, HEIGHT=480}.
                lblDescription.Text = (this.DeviceName.ToUpper() +
                    " (Device: " + this.DeviceNumber.ToString() + ")\nSize: " + this.FrameSize.ToString().ToUpper() + ", Flip: " +
                    System.Enum.GetName(typeof(RotateFlipType), mvRotateFlip).ToUpper().Replace("ROTATE", "")
                    .Replace("NONE", "0")
                    );
            }
            else
            {
                lblDescription.Text = "NO DEVICE SELECTED";
            }
            // Every label refresh also rebuilds the menus, so their check marks follow the current
            // device, size and flip.
            UpdateContextMenu();
        }

        /// <summary>
        /// User Control override of <see cref="UserControl.OnPaint"/>.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the latest frame is drawn, stretched over the whole client area; nothing is
            // drawn until a first frame has been stored.
            if (!Visible) return;
            lock (syncObject)
            {
                if (mvCurrentFrame == null) return;
                e.Graphics.DrawImage(this.mvCurrentFrame, this.ClientRectangle);
            }
        }

        private void Device_NewFrame(object sender, AForge.Video.NewFrameEventArgs e)
        {
            // Frames arriving while stopped are discarded, so a pending snapshot request is not
            // served either.
            if (mvStatus != eStatus.Running)
                return;

            lock (syncObject)
            {
                // The control stores and later disposes its own clone, and rotation is applied to
                // that clone, so both the displayed and the captured frames are already rotated.
                Bitmap frame = (Bitmap)e.Frame.Clone();
                frame.RotateFlip(RotateFlip);

                // The previous frame is disposed inside the lock, so OnPaint and CaptureImage
                // never draw or clone a bitmap that is being released.
                if (mvCurrentFrame != null)
                {
                    mvCurrentFrame.Dispose();
                    mvCurrentFrame = null;
                }

                mvCurrentFrame = frame;

                _logger.Trace(Name + ".Device_NewFrame mvSnapShotRequest: " + mvSnapShotRequest.ToString());
                // Clearing the flag only after mvCurrentFrame has been replaced is what ends
                // CaptureImage's wait loop with a new frame in place.
                if (mvSnapShotRequest)
                {
                    _logger.Trace("Device_NewFrame capturing snapshot");
                    mvSnapShot = (Bitmap)frame.Clone();
                    mvSnapShotRequest = false;
                }
                // Invalidate only queues a repaint; OnPaint later runs on the UI thread and takes
                // the same lock.
                if (Preview)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Starts the current VideoDevice
        /// </summary>
        public void Start()
        {
            // The status becomes Running only after a half-second pause, so frames delivered
            // during that time are dropped; Device is dereferenced, so a device must be selected.
            this.Device.Start();
            System.Threading.Thread.Sleep(500);
            mvStatus = eStatus.Running;
        }

        /// <summary>
        /// Stops the Current VideoDevice
        /// </summary>
        public void Stop()
        {
            // The status is changed first, so the frame handler stops storing frames before the
            // device is told to stop.
            mvStatus = eStatus.Stopped;
            Device.Stop();
        }

        /// <summary>
        /// Returns a list of the Connected Video Devices.
        /// </summary>
        /// <returns>Device Array</returns>
        public static Device[] ListDevices()
        {
            // A temporary control is created only to enumerate the devices and is disposed
            // straight away.
            VideoSourceControl vsc = new VideoSourceControl();
            FilterInfoCollection f = vsc.VideoDevices;
            vsc.Dispose();
            System.Collections.Generic.List<Device> d = new System.Collections.Generic.List<Device>();
            // The number given to each Device counts from 1 in enumeration order, while
            // DeviceNumber and the menu count from 0.
            int i = 1;
            foreach (FilterInfo dev in f)
            {
                d.Add(new Device(dev.MonikerString, dev.Name, i));
                i++;
            }
            return d.ToArray();
        }

        /// <summary>
        /// Returns a list Moniker strings for each VideoDevice.
        /// </summary>        
        /// <value>
        /// The returned string array uses the format
        /// <c>DeviceName : MonikerString</c>
        /// </value>
        public static string[] ListDevicesPaths()
        {
            VideoSourceControl vsc = new VideoSourceControl();
            FilterInfoCollection f = vsc.VideoDevices;
            vsc.Dispose();
            string[] d = new string[f.Count];
            for (int i = 0; i < d.Length; i++)
            {
                d[i] = f[i].Name + " : " + f[i].MonikerString;
            }
            return d;
        }

        /// <summary>
        /// True if the selected DevicePath is Connected.
        /// </summary>
        /// <param name="devicePath">The Device's DevicePath (<see cref="DevicePath"/>)</param>
        /// <returns>true if the device is connected</returns>
        public static bool IsConnected(string devicePath)
        {
            // Each call enumerates afresh instead of using the cached VideoDevices, so a device
            // unplugged since then reports false.
            FilterInfoCollection connectedDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            for (int i = 0; i < connectedDevices.Count; i++)
            {
                if (connectedDevices[i].MonikerString == devicePath)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Displays the Device's Property Page/Window
        /// </summary>
        public void DisplayProperties()
        {
            // Needs a selected device and a parent form, whose window handle owns the property
            // page.
            Device.DisplayPropertyPage(this.ParentForm.Handle);
        }

        /// <summary>
        /// Returns a copy of the current frame, starting the device for the capture if it is not running.
        /// </summary>
        /// <returns>Bitmap</returns>
        public System.Drawing.Bitmap CaptureImage()
        {
            _logger.Trace(Name + ".CaptureImage");
            System.Drawing.Bitmap result;
            bool stopAfterSnapshot = false;
            // When the device is idle it is started just for this capture. The code waits up to two
            // seconds until it reports running and then one more second, and stops it again
            // afterwards. A device that fails to start, for example one already in use, never
            // reports running.
            if (mvStatus != eStatus.Running)
            {
                _logger.Warn("Starting device to take image");
                stopAfterSnapshot = true;
                Start();
                // Example: a device that starts running 350 ms in is seen at the check after the
                // fourth 100 ms sleep; one that never runs reaches waited 20 after about two
                // seconds.
                for (int waited = 0; Device.IsRunning == false; waited++)
                {
                    if (waited == 20)
                    {
                        Stop();
                        throw new Exception("The device did not start.");
                    }
                    System.Threading.Thread.Sleep(100);
                }
                System.Threading.Thread.Sleep(1000);
            }

            // Device_NewFrame clears the request once it has stored the next frame, so a current
            // frame exists below.
            mvSnapShotRequest = true;
            // There is no time limit while the device keeps running; the loop ends only once
            // Device_NewFrame clears the flag, which it does only while mvStatus is Running.
            while (mvSnapShotRequest)
            {
                _logger.Trace(base.Name + "CaptureImage mvSnapShotRequest: " + mvSnapShotRequest.ToString());
                _logger.Trace("CaptureImage Waiting for new frame");
                // A device that has stopped, or failed to start, delivers no frame.
                if (Device.IsRunning == false)
                {
                    Stop();
                    throw new Exception("The device is not running.");
                }
                System.Threading.Thread.Sleep(100);
            }

            lock (syncObject)
            {
                // The clone is taken under the lock so the frame handler cannot dispose the source
                // during the copy; the caller owns the returned bitmap.
                result = (Bitmap)this.mvCurrentFrame.Clone();
            }

            // Only a device started by this call is stopped again, so one that was already running
            // keeps running.
            if (stopAfterSnapshot == true)
                Stop();
            _logger.Trace("CaptureImage SnapshotCaptured");
            return result;
        }

        private void UpdateContextMenu()
        {
            // In design mode the menus are left exactly as the designer built them.
            if (this.DesignMode == true) return;
            this.cmDevices.DropDown.Items.Clear();
            ToolStripMenuItem tsi;

            //Device List
            if (this.VideoDevices.Count > 0)
            {
                // The first entry clears the device, and cmSource_Click recognises it by its text.
                // The frame size list is cleared and rebuilt only in this branch, so with no
                // devices it keeps its previous items.
                tsi = new ToolStripMenuItem("Select a Video Source");
                tsi.Name = "--";
                if (this.Device == null)
                {
                    tsi.Checked = true;
                }
                else
                {
                    tsi.Checked = false;
                }
                tsi.Click += new EventHandler(cmSource_Click);
                cmDevices.DropDown.Items.Add(tsi);

                for (int i = 0; i < VideoDevices.Count; i++)
                {
                    // Each item text carries the same zero-based index that DeviceNumber returns,
                    // and the moniker in Tag is what cmSource_Click uses to create the device.
                    tsi = new ToolStripMenuItem(i.ToString() + ": " + VideoDevices[i].Name);
                    tsi.Name = "cmSource_" + i.ToString();
                    tsi.Tag = VideoDevices[i].MonikerString;
                    if (Device != null)
                    {
                        if (VideoDevices[i].MonikerString == Device.Source)
                        {
                            tsi.Checked = true;
                        }
                        else
                        {
                            tsi.Checked = false;
                        }
                    }
                    tsi.Click += new EventHandler(cmSource_Click);
                    cmDevices.DropDown.Items.Add(tsi);
                }

                //Frame Sizes
                cmSize.DropDown.Items.Clear();
                // FrameSizes rebuilds its array from the device on every access; with no device it
                // is empty and no size items are added.
                for (int i = 0; i < FrameSizes.Length; i++)
                {
                    ToolStripMenuItem tItem = new ToolStripMenuItem(FrameSizes[i].ToString());
                    tItem.Click += new EventHandler(cmSize_Click);
                    // cmSize_Click assigns this Size to FrameSize, which throws for any size the
                    // device does not list.
                    tItem.Tag = FrameSizes[i];
                    if (FrameSizes[i] == this.FrameSize)
                    {
                        tItem.Checked = true;
                    }
                    cmSize.DropDown.Items.Add(tItem);
                }
            }

            //Rotate/Flip
            cmRotate.DropDown.Items.Clear();
            // Every enum name is listed, including names that share a value with another, and only
            // the item whose name equals Enum.GetName of the current value is checked.
            String[] o = Enum.GetNames(typeof(RotateFlipType));
            for (int i = 0; i < o.Length; i++)
            {
                ToolStripMenuItem tItem = new ToolStripMenuItem(o[i]);
                // The item text is the exact enum name because cmRotate_Click parses it back with
                // Enum.Parse.
                tItem.Tag = o[i];
                tItem.Click += new EventHandler(cmRotate_Click);
                if (o[i] == Enum.GetName(typeof(RotateFlipType), mvRotateFlip))
                {
                    tItem.Checked = true;
                }
                cmRotate.DropDown.Items.Add(tItem);
            }

            cmPreview.Checked = mvPreview;

            // Start is enabled only while the device is found among the enumerated devices; its
            // text follows mvStatus.
            cmStart.Enabled = (this.DeviceNumber >= 0);
            if (mvStatus == eStatus.Running)
                cmStart.Text = "Stop";
            else
                cmStart.Text = "Start";
        }

        private void cmSize_Click(object sender, EventArgs e)
        {
            FrameSize = (Size)((ToolStripMenuItem)sender).Tag;
        }
        private void cmRotate_Click(object sender, EventArgs e)
        {
            RotateFlip = (System.Drawing.RotateFlipType)System.Enum.Parse(typeof(RotateFlipType), ((ToolStripMenuItem)sender).Text);
        }
        private void cmSource_Click(object sender, EventArgs e)
        {
            // The first entry clears the device; any other creates one from its Tag moniker.
            // Unlike DeviceNumber, this path neither auto-starts nor raises SettingsChanged.
            if (((ToolStripMenuItem)sender).Text == "Select a Video Source")
            {
                SetDevice(null);
            }
            else
            {
                SetDevice(new VideoCaptureDevice((String)((ToolStripMenuItem)sender).Tag));
            }
            UpdateContextMenu();
            UpdateDescription();
        }
        private void cmSizeItem_Click(object sender, EventArgs e)
        {
            // Expects item text of the form WIDTHxHEIGHT, for example 640x480, which splits into
            // 640 and 480; int.Parse throws on any other text.
            string[] parts = ((ToolStripMenuItem)sender).Text.Split('x');
            FrameSize = new Size(int.Parse(parts[0]), int.Parse(parts[1]));
        }

        private void cmProperties_Click(object sender, EventArgs e)
        {
            // Opens a modal dialog built around this control, with the parent control as its
            // owner.
            new telmeren.Hardware.Webcam.Forms.DeviceProperties(this).ShowDialog(this.Parent);
        }
        private void cmProperties2_Click(object sender, EventArgs e)
        {
            this.DisplayProperties();
        }
        private void cmPreview_Click(object sender, EventArgs e)
        {
            // The item does not toggle itself, so its check state is flipped here and then copied
            // to Preview.
            cmPreview.Checked = !cmPreview.Checked;
            Preview = cmPreview.Checked;
        }
        private void cmStart_Click(object sender, EventArgs e)
        {
            // The item's text, set by UpdateContextMenu from mvStatus, decides whether this click
            // starts or stops the device.
            if (cmStart.Text == "Start")
            {
                Start();
                cmStart.Text = "Stop";
            }
            else
            {
                Stop();
                cmStart.Text = "Start";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The device is stopped whether or not disposing is true.
            if (Device != null) Device.Stop();

            if (disposing == true)
            {
                if (components != null)
                    components.Dispose();
                // The current frame belongs to this control, so it is released together with the
                // components.
                if (mvCurrentFrame != null)
                    mvCurrentFrame.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only Running lets Device_NewFrame store frames; the values are fixed at 0 and 1.
        /// </summary>
        public enum eStatus
        {
            Stopped = 0,
            Running = 1
        }
    }
}
