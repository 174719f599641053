/*
 * Carries the one text message that RVWebView attaches to each event it raises, whether fixed
 * status text or a script error; MainPage's handlers pass that Message straight to a dialog.
 */
using System;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Automation.Provider;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace WebRVDemo
{
    public class WebRVEventArgs : EventArgs
    {
        public WebRVEventArgs(string message)
        {
            Message = message;
        }
        /// <summary>
        /// The setter is public, and one instance goes to every handler of an event, so a handler
        /// that changes the text changes it for the handlers after it.
        /// </summary>
        public string Message { get; set; }
    }
}
