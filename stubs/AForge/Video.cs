// Stand-in for the AForge.Video library (not served by any registry here): only the frame event
// that telmeren.Hardware uses. The frames come from the virtual cameras in DirectShow.cs.
using System;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        /// <summary>
        /// The frame belongs to the source and is valid only while the handler runs.
        /// </summary>
        public Bitmap Frame { get; }
    }
}
