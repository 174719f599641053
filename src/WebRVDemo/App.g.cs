namespace WebRVDemo
{
    // The entry point that the XAML compiler generates for App.xaml.
    public static class Program
    {
        static void Main(string[] args)
        {
            global::Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
