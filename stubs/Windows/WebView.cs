// Stands in for the Windows Runtime API that the app calls (the WebView of Windows.UI.Xaml.Controls), on Linux:
// it loads a page, runs its inline scripts with Jint, and raises its events on the window's loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jint;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.Web;

namespace Windows.UI.Xaml.Controls
{
    public enum WebViewExecutionMode { SameThread, SeparateThread, SeparateProcess }

    public sealed class WebView : FrameworkElement
    {
        private readonly Window window = Window.Current;
        // A blank page, until a page loads.
        private Engine engine = new Engine();

        /// <summary>
        /// The execution mode is ignored here: scripts always run on the window's loop, whatever
        /// mode is asked for.
        /// </summary>
        public WebView(WebViewExecutionMode executionMode) { }

        public Color DefaultBackgroundColor { get; set; }

        public event TypedEventHandler<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<NotifyEventArgs> ScriptNotify;

        public void Navigate(Uri source) => window.Post(() => Load(source));

        // Calls the page's script function (eval among them) on the window's loop; its result as text.
        public Task<string> InvokeScriptAsync(string scriptName, IEnumerable<string> arguments)
        {
            var result = new TaskCompletionSource<string>();
            window.Post(() =>
            {
                try { result.SetResult(engine.Invoke(scriptName, arguments.ToArray<object>()).ToString()); }
                catch (Exception e) { result.SetException(e); }
            });
            return result.Task;
        }

        // Loads the page (a file: address from disk, else over HTTP), runs its inline scripts, where
        // window.external.notify(text) raises ScriptNotify, then raises NavigationCompleted.
        private void Load(Uri source)
        {
            string html;
            try
            {
                html = source.IsFile ? File.ReadAllText(source.LocalPath) : new HttpClient().GetStringAsync(source).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                WebErrorStatus status = e is HttpRequestException { StatusCode: { } code } ? (WebErrorStatus)code
                    : e is FileNotFoundException || e is DirectoryNotFoundException ? WebErrorStatus.NotFound : WebErrorStatus.CannotConnect;
                NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs { WebErrorStatus = status });
                return;
            }
            engine = new Engine().SetValue("external", new { notify = new Action<string>(value => window.Post(() => ScriptNotify?.Invoke(this, new NotifyEventArgs { Value = value }))) });
            engine.Execute("var window = this;");
            // A script with a src runs as empty text, as it is never fetched, and no DOM is built.
            foreach (Match script in Regex.Matches(html, @"<script[^>]*>([\s\S]*?)</script>", RegexOptions.IgnoreCase)) engine.Execute(script.Groups[1].Value);
            window.Post(() => NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs { IsSuccess = true }));
        }
    }

    public sealed class WebViewNavigationCompletedEventArgs
    {
        public bool IsSuccess { get; set; }
        public WebErrorStatus WebErrorStatus { get; set; }
    }

    public sealed class NotifyEventArgs
    {
        public string Value { get; set; }
    }
}
