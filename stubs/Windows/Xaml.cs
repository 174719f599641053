// Stands in for the Windows Runtime API that the app calls (Windows.UI.Xaml): the application, its window and
// the loading of XAML, on Linux. There is no screen: the window's loop reads typed lines from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml
{
    public class Application
    {
        private static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        public event EventHandler<SuspendingEventArgs> Suspending;

        // Creates the app in a new window, launches it, runs the window until standard input ends, then suspends it.
        // Awaits on the window's thread carry on in its loop, and so do the errors of async void methods.
        public static void Start(Func<object, Application> callback)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            Window.Current = new Window();
            SynchronizationContext.SetSynchronizationContext(new WindowSynchronizationContext(Window.Current));
            try
            {
                Application app = callback(null);
                app.OnLaunched(new LaunchActivatedEventArgs { Arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1)) });
                Window.Current.Run();
                app.Suspending?.Invoke(app, new SuspendingEventArgs());
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        public void InitializeComponent() => LoadComponent(this);

        // Builds the component from the embedded XAML whose x:Class is its type, as the XAML compiler's code would.
        internal static void LoadComponent(object component)
        {
            Assembly assembly = component.GetType().Assembly;
            XElement xaml = assembly.GetManifestResourceNames()
                .Select(name => XElement.Load(assembly.GetManifestResourceStream(name)))
                .First(root => (string)root.Attribute(x + "Class") == component.GetType().FullName);
            Build(component, xaml, component);
        }

        // Sets the attributes that the element has a property or event for, then creates and nests its children.
        // Layout and rendering are not rebuilt: other attributes and property elements (Grid.RowDefinitions) are passed over.
        private static void Build(object component, XElement xaml, object element)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == x + "Name")
                    component.GetType().GetField(attribute.Value, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, element);
                else if (attribute.Name.Namespace != XNamespace.None) continue;
                else if (element.GetType().GetProperty(name) is PropertyInfo property)
                    property.SetValue(element, Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                else if (element.GetType().GetEvent(name) is EventInfo handler)
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
            }
            foreach (XElement child in xaml.Elements().Where(child => !child.Name.LocalName.Contains('.')))
            {
                // Element names are looked up only among this stub's Windows.UI.Xaml.Controls
                // types, while XAML proper resolves each element through its xmlns namespace.
                var created = (FrameworkElement)Activator.CreateInstance(typeof(Panel).Assembly.GetType(typeof(Panel).Namespace + "." + child.Name.LocalName));
                Build(component, child, created);
                if (element is Panel panel) panel.Children.Add(created);
                else ((ContentControl)element).Content = created;
            }
        }
    }

    public sealed class Window
    {
        private readonly Queue<Action> posted = new Queue<Action>();

        /// <summary>
        /// This stub keeps one static window for the whole process, so any thread reads it, while
        /// UWP gives each UI thread its own Current and null elsewhere.
        /// </summary>
        public static Window Current { get; internal set; }

        public object Content { get; set; }

        // The window is shown by Application.Start's loop; there is no screen to bring it to the front of.
        public void Activate() { }

        internal void Post(Action action) => posted.Enqueue(action);

        // Carries out what has been posted, then hands one typed line to every enabled control, until input ends.
        internal void Run()
        {
            while (true)
            {
                while (posted.Count > 0) posted.Dequeue()();
                string line = Console.ReadLine();
                if (line == null) return;
                foreach (Control control in Elements(Content).OfType<Control>().Where(control => control.IsEnabled).ToList()) control.Input(line);
            }
        }

        private static IEnumerable<object> Elements(object element)
        {
            IEnumerable<object> children = element is Panel panel ? panel.Children
                : element is ContentControl { Content: FrameworkElement content } ? new[] { content } : Enumerable.Empty<object>();
            return children.SelectMany(Elements).Prepend(element);
        }
    }

    internal sealed class WindowSynchronizationContext : SynchronizationContext
    {
        private readonly Window window;

        internal WindowSynchronizationContext(Window window) => this.window = window;

        public override void Post(SendOrPostCallback callback, object state) => window.Post(() => callback(state));
    }

    public class FrameworkElement
    {
        public double Width { get; set; }
        public double Height { get; set; }
        // There is no layout pass, so the actual size stays 0.
        public double ActualWidth { get; }
        public double ActualHeight { get; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public bool AllowDrop { get; set; }
    }

    public sealed class RoutedEventArgs : EventArgs { }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }
}

namespace Windows.UI.Xaml.Automation { }
namespace Windows.UI.Xaml.Automation.Peers { }
namespace Windows.UI.Xaml.Automation.Provider { }
namespace Windows.UI.Xaml.Controls.Primitives { }
namespace Windows.UI.Xaml.Data { }
namespace Windows.UI.Xaml.Documents { }
namespace Windows.UI.Xaml.Input { }
namespace Windows.UI.Xaml.Markup { }
namespace Windows.UI.Xaml.Media { }
namespace Windows.UI.Xaml.Media.Animation { }
