using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace WebRVDemo
{
    /// <summary>
    /// Wraps one WebView that hosts the SDK page. The view sits in the container only while an ad
    /// is shown, and the page's notify strings are turned into the C# events below.
    /// </summary>
    public class RVWebView
    {
        // Variables integral to RVWebView's operation:
        // - Our app's Canvas object, which contains any rendered dorviRel frames. (there should only be one at a time.)
        private readonly Panel webRVContainer;
        // - The Webview object provisioned for the dorviRel sdk, which carries out its operations in the background of the app, until we add it to our webRVContainer, above.
        private readonly WebView webView;

        // Custom events for Javascript message events expected from dorviRel SDK. More events can be exposed in future dorviRel releases or extended versions of this class.
        /// <summary>
        /// Event raised when the SDK initializes.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnInit;

        /// <summary>
        /// Event raised when SDK closes ad.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnClose;

        /// <summary>
        /// Event raised when SDK opens ad.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnOpen;

        /// <summary>
        /// Event raised when app flow is ready to show ad.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnReady;

        /// <summary>
        /// Event raised when SDK reports a completed ad.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnCompletion;

        /// <summary>
        /// Event raised when SDK finds no campaigns to load.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnNoCampaigns;

        /// <summary>
        /// Event raised when SDK encounters an error.
        /// </summary>
        public event TypedEventHandler<WebView, WebRVEventArgs> OnError;

        // Our RVWebView constructor. This must be provided with a valid dorviRel appId, userId and rendering container.
        /// <summary>
        /// Initializes a new instance of the <see cref="RVWebView"/> class.
        /// </summary>
        /// <param name="webRVContainer"> This is an empty UI Panel which will be used to set the size of our WebView container, which in this case is our MainPage Canvas object. Any ads which are rendered will match the size and placement of this container, edge-to-edge.</param>
        /// <param name="appID">Your dorviRel SDK app key.</param>
        /// <param name="appUserId">A user identifier which simply attaches a THIS user to any retrieved ad. This can be any preferred identifier string, or the default used in Main Page, above.</param>
        public RVWebView(Panel webRVContainer, string appID, string appUserId)
        {
            // The panel is only stored here. Its size is read each time an ad is shown.
            this.webRVContainer = webRVContainer;

            // Webview is a Windows App XAML Framework component designed to load assets and make bridge calls between Javascript and C# threads within our App. In this app only one webview is created but it is possible to create multiple. You can also separate web content between different webviews.
            webView = new WebView(WebViewExecutionMode.SameThread)
            {
                // Here we're align the webview edge-to-edge within the MainView canvas when it gets added to the view. This is the Canvas object from 'MainPage.xaml' passed in as a parameter on RVWebView's initialization.
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                // Set webview's base background color (FromArgb takes alpha first, so this color is fully transparent).
                DefaultBackgroundColor = Color.FromArgb(0, 0, 0, 255),
                AllowDrop = false,
            };

            // Event subscription for webview, both for init, and for message events, caught in 'ScriptNotify()', declared below.
            webView.NavigationCompleted += NavigationCompleted;
            // For web content, window.external.notify only reaches this handler when the page's
            // URI is allowed by the app manifest's content URI rules.
            webView.ScriptNotify += ScriptNotify;

            // Kicks off the dorviRel SDK operations in the background.
            StartSdk(appID, appUserId);
        }

        // Public controller methods for dorviRel SDK-bound Javascript functions.
        /// <summary>
        /// Loads and shows an dorviRel ad.
        /// </summary>
        public async void ShowRV()
        {
            // Adds the dorviRel webview to our container. Bare HTML and Javascript are loaded anticipatorily so that the actual ad play and display is near instantaneous. One webview can be reused, but should only show one ad at a time.
            AddRVToContainer();
            string[] args = new string[] { $"showRV()" };
            // Nothing awaits this async void method, so any exception must be handled here or it
            // would escape to the UI thread.
            try
            {
                // The text passed to eval runs as script source. It is a fixed call with nothing
                // from the user inserted into it.
                await webView.InvokeScriptAsync("eval", args);
            }
            catch (Exception e)
            {
                // The SDK page has not loaded, or its script failed: an error, not a crash of the app.
                OnError?.Invoke(webView, new WebRVEventArgs($"Script error: {e.Message}"));
            }
        }

        /// <summary>
        /// Updates the dorviRel objects in the container WebView's Javascript engine.
        /// </summary>
        /// <param name="appID">Update existing dorviRel SDK app key.</param>
        public async void UpdateID(string appID)
        {
            // Anticipatory Javascript function to update dorviRel settings, without reloading the source HTML. The app key is passed as an argument, not as script text.
            string[] args = new string[] { appID ?? string.Empty };
            try
            {
                // The argument arrives in the page as a plain string value, so a key containing
                // quotes or script text is never executed.
                await webView.InvokeScriptAsync("updateRV", args);
            }
            catch (Exception e)
            {
                OnError?.Invoke(webView, new WebRVEventArgs($"Script error: {e.Message}"));
            }
        }

        // Call to reload dorviRel HTML and Javascript, before any ads are shown.
        private void StartSdk(string appID, string appUserId)
        {
            // dorviRel-hosted sample Javascript. In turn, this uses the dorviRel SDK and exposes a series of functions for use in hosting context.
            string sampleBase = Environment.GetEnvironmentVariable("WEBRV_SAMPLE_BASE") ?? "https://static.adsample.example/ms/ms_app_sample.html";

            // Any of these optional dorviRel parameters can be passed to set user/ app ids for ad records file.
            string applicationKey = "applicationKey=" + appID;
            // The values are joined without URL escaping, so IDs must not contain characters such
            // as &, =, # or ? or they change the query.
            string applicationUserId = "applicationUserId=" + appUserId;
            // We use AdvertisingID as a convenient lookup parameter for ad attributes.
            string storeId = "storeId=" + Windows.System.UserProfile.AdvertisingManager.AdvertisingId;

            // Assembles our webview source URL, with dorviRel app keys and user ids.
            webView.Navigate(new Uri(sampleBase + "?" + applicationKey + "&" + applicationUserId + "&" + storeId));
        }

        // Child callback handlers below.
        /// <summary>
        /// Raised when the WebView has completed loading its initial content.
        /// </summary>
        private void NavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            // This fires for every completed navigation of this WebView, so OnInit can be raised
            // more than once if the page navigates again.
            if (args.IsSuccess) OnInit?.Invoke(sender, new WebRVEventArgs("SDK initialization completed"));
            else OnError?.Invoke(sender, new WebRVEventArgs($"SDK initialization failed with status: {args.WebErrorStatus.ToString()}"));
        }

        /// <summary>
        /// Raised when a script in a webview has called the notifyEventFire function.
        /// </summary>
        private void ScriptNotify(object sender, NotifyEventArgs e)
        {
            // Debug messages shown in Visual Studio console.
            string notifyString = e.Value;
            // Every notification is logged, including unrecognized ones, before dispatch.
            System.Diagnostics.Debug.WriteLine($"ScriptNotify: {notifyString}");

            // Switch case for SDK notifyEvent values.
            if (notifyString == "CLOSE")
            {
                // Handlers run before the view is removed, so during OnClose it is still in the
                // container.
                OnClose?.Invoke((WebView)sender, new WebRVEventArgs("CLOSE Event Received: Closing"));
                // Remove the dorviRel webview from our container, after the ad is closed.
                RemoveRVFromContainer();
            }
            else if (notifyString == "OPEN")
            {
                // Called after showRV. Ad is on display.
                OnOpen?.Invoke((WebView)sender, new WebRVEventArgs("OPEN Event Received: Ad on screen"));
            }
            else if (notifyString == "READY")
            {
                // Called when SDK is flow-ready. Ad(s) ready to show.
                OnReady?.Invoke((WebView)sender, new WebRVEventArgs("READY Event Received: Ad available"));
            }
            else if (notifyString == "COMPLETION")
            {
                // Called with reward-completed expression. Will be raised on performing a user transaction. OPTIONAL ACTION CAN BE ADDED HERE
                OnCompletion?.Invoke((WebView)sender, new WebRVEventArgs("COMPLETION Event Received: Reward received"));
            }
            else if (notifyString == "NO_CAMPAIGNS")
            {
                // Called if SDK cannot find campaigns to play. Handle this case with an alert to the user, and SDK shutdown. OPTIONAL ACTION CAN BE ADDED HERE
                OnNoCampaigns?.Invoke((WebView)sender, new WebRVEventArgs("NO_CAMPAIGNS Event Received: No ads available"));
                // Remove the dorviRel webview from our container, if no campaigns are found.
                RemoveRVFromContainer();
            }
            else if (notifyString.Contains("ERROR"))
            {
                // Dispatch an error, and remove the dorviRel webview from our container on an error.
                OnError?.Invoke((WebView)sender, new WebRVEventArgs($"Script error"));
                // Contains rather than equality sends any message that includes ERROR down this
                // branch. It is checked after the exact matches, so those names never reach it.
                RemoveRVFromContainer();
            }
            else
            {
                // Anticipate a valid but non-error case event from SDK, for instance: SET and PLAY and LOAD events, which can be registered.
                OnNoCampaigns?.Invoke((WebView)sender, new WebRVEventArgs($"Unknown event : {notifyString}"));
            }
        }

        // Sets web container appropriately and adds our Webview child object CHILD
        private void AddRVToContainer()
        {
            // Match webview component size's to our container canvas, so that we set our ad format immediately, without it jarringly resizing later.
            webView.Width = webRVContainer.ActualWidth;
            // ActualWidth and ActualHeight are 0 until the container has been laid out. Sizing is
            // therefore done at show time and repeated on every show, in case the container was
            // resized.
            webView.Height = webRVContainer.ActualHeight;

            // Adding an element that already has a parent throws. The check makes repeated ShowRV
            // calls harmless.
            if (!webRVContainer.Children.Contains(webView)) webRVContainer.Children.Add(webView);
        }

        // Entirely removes the vestigial dorviRel webcomponent after player closes ad.
        private void RemoveRVFromContainer()
        {
            // Only the view is detached. The WebView and its loaded page stay alive, so the next
            // ShowRV reuses them without reloading.
            if (webRVContainer.Children.Contains(webView)) webRVContainer.Children.Remove(webView);
        }
    }
}
