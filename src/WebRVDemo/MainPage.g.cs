#pragma warning disable CS0649 // set by InitializeComponent
namespace WebRVDemo
{
    // The fields that the XAML compiler generates for the x:Name elements of MainPage.xaml.
    public sealed partial class MainPage
    {
        private global::Windows.UI.Xaml.Controls.Button buttonShowAd;
        private global::Windows.UI.Xaml.Controls.Button buttonUpdateID;
        private global::Windows.UI.Xaml.Controls.TextBox textBoxAppID;
        private global::Windows.UI.Xaml.Controls.Canvas webViewContainer;
    }
}
