using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

// The tests share one X display and WinForms' message loop, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace telmeren.Hardware.Tests;

/// <summary>
/// Modal windows (dialogs and message boxes) block until closed, so a WinForms timer started
/// before they open hands the new window to the test and then closes it.
/// </summary>
static class Modal
{
    /// <summary>
    /// Runs open and returns the window it showed, after inspect has seen it; null when none showed.
    /// </summary>
    public static Form Run(Action open, Action<Form> inspect = null)
    {
        var before = Application.OpenForms.Cast<Form>().ToList();
        Form seen = null;
        using var timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            seen = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && !before.Contains(form));
            if (seen == null)
                return;
            timer.Stop();
            inspect?.Invoke(seen);
            if (seen.Visible)
                seen.Close();
        };
        timer.Start();
        open();
        return seen;
    }

    /// <summary>
    /// The text of the message box that action shows (read from Mono's message box form), or null.
    /// </summary>
    public static string Message(Action action)
    {
        var box = Run(action);
        return (string)box?.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
    }

    /// <summary>
    /// Lets the message loop run for the given time, so timers tick and frames arrive.
    /// </summary>
    public static void Pump(int milliseconds)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }
}
