using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace WebRVDemo
{
    public sealed partial class MainPage : Page
    {
        // RVWebView instance which will control loading, closing and events for the dorviRel.
        private RVWebView mainWebView;
        // Only one MessageDialog may be open at a time, so each SDK response waits for the one before it to close.
        private readonly SemaphoreSlim dialogOpen = new SemaphoreSlim(1);

        // Constructor for our Page.
        public MainPage()
        {
            // Boilerplate initializer for all Pages.
            InitializeComponent();
            
            // Input a valid, registered app ID, or a test app ID, as a parameter in order to set it as the applicationKey for the webview.
            string appID = "YOUR_APP_ID";
            // Input any user identifier, or leave as is, if you don't have one handy. This is simply to record which user views which ad.
            string appUserId = "user-id";

            // Create an RVWebView instance with our webViewContainer (a Canvas) object from 'MainPage.xaml' and our appID and appUserId from the previous two lines; then assign it to our 'mainWebView' variable.
            mainWebView = new RVWebView(webViewContainer, appID, appUserId);
            // Add handlers to the C# events exposed by RVWebView. RVWebView routes specific events which occur from unpacked Javascript messages within the SDK webview.
            mainWebView.OnInit += WebRV_Init;
            // Every SDK event only shows its message. The Ready handler also re-enables controls.
            mainWebView.OnClose += WebRV_Close;
            mainWebView.OnOpen += WebRV_Open;
            mainWebView.OnReady += WebRV_Ready;
            mainWebView.OnCompletion += WebRV_Completion;
            mainWebView.OnNoCampaigns += WebRV_NoCampaigns;
            mainWebView.OnError += WebRV_Error;
        }

        // Async event handler for our 'Show Ad' button. Runs when user clicks 'Show Ad'.
        private void ShowAd_ClickAsync(object sender, RoutedEventArgs e)
        {
            // Run 'ShowRV' in our mainWebView, which calls the Javascript function 'showRV()' defined in the sample HTML we're using. This triggers the actual sequence of ad events.
            mainWebView.ShowRV();
        }

        // Async event handler for our 'Update App ID' button. Runs when user clicks 'Update App ID'.
        private void UpdateID_ClickAsync(object sender, RoutedEventArgs e)
        {
            // Run 'UpdateID' in our mainWebView, which calls the Javascript function 'updateRV()' defined with an argument in the sample HTML we're using. This updates the applicationKey and applicationUserId for the dorviRel frame.
            mainWebView.UpdateID(textBoxAppID.Text);
            // The 'Show Ad' button is being deliberately disabled pending a new webview initialization, because dorviRel SDK throws exception in Javascript engine when changing application keys while using the same webview.
            buttonShowAd.IsEnabled = false;
            // Our 'AppID' TextBox is left for easy convenience, to input new applicationKeys
        }

        // C# equivalent handlers for the dorviRel.INFO Javascript events. These handle any response from the events that the RVWebView API routes.

        // Fires on 'INIT'/ initialization complete event.
        private void WebRV_Init(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Fires on 'CLOSE' event.
        private void WebRV_Close(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Fires on 'OPEN' event.
        private void WebRV_Open(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Fires on 'READY' event.
        private void WebRV_Ready(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
            
            // Re-enable ad show button and appID text field once sequence is completed.
            buttonShowAd.IsEnabled = true;
            // READY is the signal that the SDK is usable again. After an ID update, Show Ad stays
            // disabled until this event arrives.
            buttonUpdateID.IsEnabled = true;
            textBoxAppID.IsEnabled = true;
        }

        // Fires on 'COMPLETION' event.
        private void WebRV_Completion(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Fires on 'NO_CAMPAIGNS' event.
        private void WebRV_NoCampaigns(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Fires on 'catch' error message.
        private void WebRV_Error(WebView sender, WebRVEventArgs args)
        {
            ShowSdkResponse(args.Message);
        }

        // Async show MessageDialog for any C# event triggered above, or other C# native errors.
        private async void ShowSdkResponse(string msg)
        {
            // This is async void, so the event handlers return immediately while their dialogs
            // queue. The dialog is created before waiting; only showing it is serialized.
            var message = new MessageDialog(msg);
            // A second MessageDialog.ShowAsync while one is still open throws. With a count of 1,
            // each dialog waits here until the previous one closes, so events arriving close
            // together are shown in turn.
            await dialogOpen.WaitAsync();
            try
            {
                await message.ShowAsync();
            }
            finally
            {
                // Releasing in finally means a failed ShowAsync cannot block every later dialog
                // forever.
                dialogOpen.Release();
            }
        }
    }
}
