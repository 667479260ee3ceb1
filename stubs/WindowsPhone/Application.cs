// Stand-in for Silverlight's System.Windows.Application, its resources and MessageBox, and the
// small host hooks (PhoneStandIn.Host) through which the phone program sees what the app hands to
// the phone: launchers, message boxes, tile schedules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        private static Application _current;
        private readonly ResourceDictionary _resources = new ResourceDictionary();

        public Application()
        {
            _current = this;
            Markup.XamlReader.ForgetTypes();
            System.Windows.Controls.Primitives.Popup.Open.Clear();
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
            // The phone's theme resources that the code reads.
            _resources["PhoneAccentColor"] = Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2);
            _resources["PhoneAccentBrush"] = new SolidColorBrush((Color)_resources["PhoneAccentColor"]);
            _resources["PhoneForegroundBrush"] = new SolidColorBrush(Colors.White);
            _resources["PhoneBackgroundBrush"] = new SolidColorBrush(Colors.Black);
            _resources["PhoneChromeBrush"] = new SolidColorBrush(Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F));
            _resources["PhoneLightThemeVisibility"] = Visibility.Collapsed;
            _resources["PhoneDarkThemeVisibility"] = Visibility.Visible;
        }

        public static Application Current
        {
            get { return _current; }
        }

        public ResourceDictionary Resources
        {
            get { return _resources; }
        }

        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public IList ApplicationLifetimeObjects { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Gives an exception that escaped queued work to the app; true when the app handled it.</summary>
        internal static bool RaiseUnhandledException(Exception e)
        {
            if (_current == null || _current.UnhandledException == null)
                return false;
            var args = new ApplicationUnhandledExceptionEventArgs(e, false);
            try
            {
                _current.UnhandledException(_current, args);
            }
            catch (Exception)
            {
                return false;
            }
            return args.Handled;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            StreamResourceInfo info = GetResourceStream(resourceLocator);
            if (info == null)
                throw new ArgumentException("No XAML resource " + resourceLocator);
            using (info.Stream)
                Markup.XamlReader.LoadComponent(component, XDocument.Load(info.Stream).Root);
        }

        /// <summary>Serves "/Assembly;component/path" (or "/path" in the app's assembly) from embedded resources.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = uriResource.OriginalString.Split('?')[0].TrimStart('/');
            Assembly assembly = null;
            int marker = path.IndexOf(";component/", StringComparison.Ordinal);
            if (marker >= 0)
            {
                string name = path.Substring(0, marker);
                path = path.Substring(marker + ";component/".Length);
                assembly = AppAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                if (assembly == null)
                {
                    try { assembly = AppLoadContext.LoadFromAssemblyName(new AssemblyName(name)); }
                    catch (Exception) { return null; }
                }
            }
            else if (_current != null)
                assembly = _current.GetType().Assembly;
            if (assembly == null)
                return null;
            Stream stream = assembly.GetManifestResourceStream(path);
            return stream == null ? null : new StreamResourceInfo(stream);
        }

        /// <summary>The load context the app runs in: the phone program may load each start of the app anew.</summary>
        internal static System.Runtime.Loader.AssemblyLoadContext AppLoadContext
        {
            get
            {
                return (_current != null ? System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(_current.GetType().Assembly) : null)
                    ?? System.Runtime.Loader.AssemblyLoadContext.Default;
            }
        }

        /// <summary>The assemblies the app sees: its own load context's, then the shared ones.</summary>
        internal static IEnumerable<Assembly> AppAssemblies()
        {
            return AppLoadContext.Assemblies.Concat(System.Runtime.Loader.AssemblyLoadContext.Default.Assemblies);
        }

        /// <summary>A saved type name read back in the app's load context.</summary>
        internal static Type GetAppType(string assemblyQualifiedName)
        {
            return Type.GetType(assemblyQualifiedName, name => AppLoadContext.LoadFromAssemblyName(name), null);
        }

        /// <summary>The app assembly's XAML paths and the classes they define, for navigation.</summary>
        internal static Type FindPageType(Uri uri)
        {
            StreamResourceInfo info = GetResourceStream(uri);
            if (info == null)
                return null;
            string className;
            using (info.Stream)
            using (var reader = System.Xml.XmlReader.Create(info.Stream))
            {
                reader.MoveToContent();
                className = reader.GetAttribute("Class", Markup.XamlReader.X);
            }
            return className != null ? Markup.XamlReader.FindType(className) : null;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK);
        }

        /// <summary>The phone program shows the message and gives the user's answer.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var answer = PhoneStandIn.Host.AnswerMessageBox;
            if (answer != null)
                return answer(messageBoxText, caption, button);
            PhoneStandIn.Host.Report(string.Format("message box: {0} | {1}", caption, messageBoxText));
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }
        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost() { Settings = new Settings(); }
        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace PhoneStandIn
{
    /// <summary>
    /// Where the phone stand-in meets the phone program (stubs/Phone) or a test: what the app hands
    /// to the phone is reported here, and message boxes are answered here.
    /// </summary>
    public static class Host
    {
        /// <summary>Launchers, tile schedules, navigations, as text.</summary>
        public static event Action<string> Reported;

        /// <summary>Answers MessageBox.Show (text, caption, buttons); without it every box answers OK.</summary>
        public static Func<string, string, System.Windows.MessageBoxButton, System.Windows.MessageBoxResult> AnswerMessageBox;

        /// <summary>Raised when an exception the app did not handle ends it.</summary>
        public static event Action<Exception> Ended;

        internal static void End(Exception e)
        {
            var ended = Ended;
            if (ended != null)
                ended(e);
        }

        internal static void Report(string what)
        {
            var reported = Reported;
            if (reported != null)
                reported(what);
        }
    }
}
