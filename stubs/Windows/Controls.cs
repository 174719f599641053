// Stands in for the Windows Runtime API that the app calls (Windows.UI.Xaml.Controls, Windows.UI.Xaml.Navigation):
// the controls of the app's pages, on Linux. A typed line is what a user does to them on a screen.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        internal virtual void Input(string line) { }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Frame : ContentControl
    {
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool Navigate(Type sourcePageType, object parameter)
        {
            try
            {
                // This stub only creates the page: it keeps no back stack and raises no Navigated
                // event, unlike the UWP Frame.
                Content = Activator.CreateInstance(sourcePageType);
                return true;
            }
            catch (Exception)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs { SourcePageType = sourcePageType });
                return false;
            }
        }
    }

    public class Page : ContentControl
    {
        public void InitializeComponent() => Application.LoadComponent(this);
    }

    public abstract class Panel : FrameworkElement
    {
        public IList<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class Canvas : Panel { }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    // A line equal to the button's content clicks it.
    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        internal override void Input(string line)
        {
            if (line == Content as string) Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    // A line "PLACEHOLDER=TEXT", PLACEHOLDER being the box's placeholder text, types TEXT into the box.
    public class TextBox : Control
    {
        public string Text { get; set; }
        public string PlaceholderText { get; set; }

        internal override void Input(string line)
        {
            if (line.StartsWith(PlaceholderText + "=")) Text = line.Substring(PlaceholderText.Length + 1);
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationFailedEventArgs : EventArgs
    {
        public Type SourcePageType { get; set; }
    }
}
