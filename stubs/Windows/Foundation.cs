// Stands in for the Windows Runtime API that the app calls (Windows.Foundation, Windows.ApplicationModel,
// Windows.System, Windows.UI, Windows.Web): only the types and members that the app uses, on Linux.
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace System.Runtime.InteropServices.WindowsRuntime { }

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Collections { }

namespace Windows.ApplicationModel
{
    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }

    public sealed class SuspendingOperation
    {
        public SuspendingDeferral GetDeferral() => new SuspendingDeferral();
    }

    // The process ends once Application.Start returns, so nothing is left to wait on the deferral.
    public sealed class SuspendingDeferral
    {
        public void Complete() { }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public enum ApplicationExecutionState { NotRunning, Running, Suspended, Terminated, ClosedByUser }

    public sealed class LaunchActivatedEventArgs
    {
        /// <summary>
        /// Application.Start in this stub never sets these, so every launch reads NotRunning and no
        /// prelaunch, where Windows reports the real prior state.
        /// </summary>
        public ApplicationExecutionState PreviousExecutionState { get; set; }
        public bool PrelaunchActivated { get; set; }
        public string Arguments { get; set; }
    }
}

namespace Windows.System.UserProfile
{
    public static class AdvertisingManager
    {
        // Empty, as on Windows when the user has turned the advertising ID off.
        public static string AdvertisingId => string.Empty;
    }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }
}

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
        private static Window openIn;
        private readonly string content;

        public MessageDialog(string content) => this.content = content;

        // There is no screen: the dialog's content is one line on standard output. As on Windows, a window has
        // one dialog open at most; it closes on the window's loop, as if its button were clicked at once.
        public Task ShowAsync()
        {
            if (openIn == Window.Current) throw new UnauthorizedAccessException("Access is denied.");
            openIn = Window.Current;
            Console.WriteLine(content);
            var closed = new TaskCompletionSource();
            Window.Current.Post(() => { openIn = null; closed.SetResult(); });
            return closed.Task;
        }
    }
}

namespace Windows.Web
{
    // Also any HTTP status, cast from its number.
    public enum WebErrorStatus { Unknown = 0, CannotConnect = 14, NotFound = 404 }
}
