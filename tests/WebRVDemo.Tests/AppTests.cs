/*
 * Runs the whole app in one process, as Main does. Each test sets the page address in an
 * environment variable, puts the typed lines on standard input and captures standard output, where
 * every message dialog prints one line. Application.Start returns only once input ends, so the
 * returned lines are all the dialogs shown during the run.
 */
using System;
using System.IO;
using Windows.UI.Xaml;
using Xunit;

namespace WebRVDemo.Tests
{
    // Each test starts the app as Main does, types lines into its window and reads the dialogs that it printed.
    public class AppTests
    {
        private static readonly string SamplePage = Path.Combine(AppContext.BaseDirectory, "ms_app_sample.html");

        private static string[] Run(string page, params string[] lines)
        {
            Environment.SetEnvironmentVariable("WEBRV_SAMPLE_BASE", new Uri(page).AbsoluteUri);
            var output = new StringWriter();
            // The lines are joined with "\n" and no trailing newline. The last line is still read,
            // then ReadLine returns null and the window's loop ends.
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(output);
            Application.Start((p) => new App());
            // Removing empty entries leaves one element per dialog. For example, output "A\nB\n"
            // gives { "A", "B" }.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        [Theory]
        [InlineData("ms_app_sample.html", "SDK initialization completed")]
        [InlineData("missing.html", "SDK initialization failed with status: NotFound")]
        public void StartsTheSdk(string page, string dialog)
        {
            // With no typed lines, only the dialog from loading the page appears. For
            // missing.html, WebView.Load catches FileNotFoundException and reports NotFound.
            Assert.Equal(new[] { dialog }, Run(Path.Combine(AppContext.BaseDirectory, page)));
        }

        [Fact]
        public void ShowAdAndUpdateAppIdWithoutTheSdkPageAreErrors()
        {
            Assert.Equal(new[]
            {
                "SDK initialization failed with status: NotFound",
                "Script error: showRV is not defined",
                "Script error: Can only invoke functions",
            }, Run(Path.Combine(AppContext.BaseDirectory, "missing.html"), "Show Ad", "Update App ID"));
        }

        [Fact]
        public void ShowAdPlaysTheAd()
        {
            Assert.Equal(new[]
            {
                "SDK initialization completed",
                "OPEN Event Received: Ad on screen",
                "COMPLETION Event Received: Reward received",
                "CLOSE Event Received: Closing",
            }, Run(SamplePage, "Show Ad"));
        }

        [Fact]
        public void UpdateAppIdWithAKeyMakesTheSdkReadyToShowAgain()
        {
            Assert.Equal(new[]
            {
                "SDK initialization completed",
                "READY Event Received: Ad available",
                "OPEN Event Received: Ad on screen",
                "COMPLETION Event Received: Reward received",
                "CLOSE Event Received: Closing",
            }, Run(SamplePage, "App ID=KEY", "Update App ID", "Show Ad"));
        }

        [Fact]
        public void UpdateAppIdWithoutAKeyIsAnErrorAndShowAdWaitsForAKey()
        {
            // "App ID=" types an empty string, because nothing follows the "App ID=" prefix that
            // TextBox.Input strips.
            Assert.Equal(new[]
            {
                "SDK initialization completed",
                "Script error",
                "READY Event Received: Ad available",
            }, Run(SamplePage, "App ID=", "Update App ID", "Show Ad", "App ID=KEY2", "Update App ID"));
        }

        [Fact]
        public void RoutesTheSdksOtherEvents()
        {
            string page = Path.Combine(Path.GetTempPath(), "webrv_notify_page.html");
            // This page's updateRV passes its key straight to window.external.notify. The text
            // typed into App ID therefore comes back as the event name.
            File.WriteAllText(page, "<script>function updateRV(key) { window.external.notify(key); }</script>");
            Assert.Equal(new[]
            {
                "SDK initialization completed",
                "NO_CAMPAIGNS Event Received: No ads available",
                "Script error",
                "Unknown event : PLAY",
            }, Run(page, "App ID=NO_CAMPAIGNS", "Update App ID", "App ID=LOAD_ERROR", "Update App ID", "App ID=PLAY", "Update App ID"));
        }
    }
}
