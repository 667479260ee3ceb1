// The phone's part, for the phone program and the tests: it starts the app from its manifest,
// raises the lifetime events, takes commands standing in for the user's fingers and prints the
// screen as text. It does the phone's part and no more: everything else is the app's own code on
// the phone stand-in (stubs/WindowsPhone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using AmCharts.Windows.QuickCharts;

namespace PhoneStandIn
{
    public class PhoneDevice : IDisposable
    {
        public const string Help = "commands: tap NAME|TEXT, type NAME TEXT, check NAME, select NAME INDEX, hold LIST INDEX (its context menu), back, "
            + "rotate landscape|portrait, browse URL, doubletap NAME, drag NAME DX DY, pinch NAME RATIO, deactivate, activate, tombstone, close, wait SECONDS, screen";

        /// <summary>
        /// A fixed 400 ms pause stands in for the splash screen, which on a phone stays up while
        /// the app starts rather than for a set time.
        /// </summary>
        private static readonly TimeSpan SplashTime = TimeSpan.FromMilliseconds(400);
        private readonly string _storage;
        private ContextMenu _openMenu;

        /// <summary>Starts the phone with the app's isolated storage in this folder.</summary>
        public PhoneDevice(string storage)
        {
            _storage = Path.GetFullPath(storage);
            Directory.CreateDirectory(_storage);
            System.IO.IsolatedStorage.IsolatedStorageFile.Root = _storage;
            Output = s => { };
            ReadAnswer = () => "ok";
        }

        /// <summary>Where the phone prints what happens.</summary>
        public Action<string> Output { get; set; }

        /// <summary>The user's answer to a message box: "ok" or "cancel".</summary>
        public Func<string> ReadAnswer { get; set; }

        public event Action Ended;
        public bool Running { get; private set; }

        public PhoneApplicationFrame Frame { get { return PhoneApplicationFrame.Current; } }
        public PhoneApplicationPage Page { get { return Frame != null ? Frame.Content as PhoneApplicationPage : null; } }

        private static Dispatcher Ui { get { return Deployment.Current.Dispatcher; } }
        private string TombstoneFile { get { return _storage + ".tombstone"; } }

        /// <summary>Starts the app from its assembly file, in a load context of its own as a new process would: its statics start afresh.</summary>
        public void Start(string appPath)
        {
            Start(new AppLoadContext(Path.GetFullPath(appPath)).LoadFromAssemblyPath(Path.GetFullPath(appPath)));
        }

        public void Start(Assembly app)
        {
            Host.Reported += OnReported;
            Host.Ended += OnEnded;
            Host.AnswerMessageBox = Ask;
            string startPage = ReadStartPage(app);
            Ui.Invoke(() =>
            {
                Type appType = app.GetTypes().First(t => t.IsSubclassOf(typeof(Application)));
                Activator.CreateInstance(appType);
                // The splash screen: the phone shows it for a moment while the app starts.
                Thread.Sleep(SplashTime);
                PhoneApplicationService service = PhoneApplicationService.Current;
                // Tombstoned state and the page journal come back from a file beside the storage
                // folder, deleted once read; a phone keeps these in the system, not in a file.
                if (File.Exists(TombstoneFile))
                {
                    Tombstone saved;
                    using (var reader = File.OpenText(TombstoneFile))
                        saved = (Tombstone)new XmlSerializer(typeof(Tombstone)).Deserialize(reader);
                    File.Delete(TombstoneFile);
                    service.RestoreState(saved.State);
                    service.RaiseActivated(false);
                    Frame.RestoreJournal(saved.Journal);
                }
                else
                {
                    service.RaiseLaunching();
                    Frame.Navigate(new Uri("/" + startPage, UriKind.Relative));
                }
            });
            Running = true;
            Settle();
        }

        private static string ReadStartPage(Assembly app)
        {
            using (Stream manifest = app.GetManifestResourceStream("Properties/WMAppManifest.xml"))
            {
                if (manifest == null)
                    throw new CommandException("The app has no Properties/WMAppManifest.xml");
                XElement task = XDocument.Load(manifest).Descendants().First(e => e.Name.LocalName == "DefaultTask");
                return (string)task.Attribute("NavigationPage");
            }
        }

        /// <summary>Runs one command and gives the screen after it (null when the app has ended).</summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0].ToLowerInvariant();
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                if (command == "wait")
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                else if (command != "screen")
                {
                    Action action = null;
                    Ui.Invoke(() => action = Prepare(command, words, rest));
                    Ui.Invoke(action);
                }
            }
            catch (Exception e) when (e is CommandException || e.InnerException is CommandException)
            {
                Output("error: " + (e.InnerException ?? e).Message);
            }
            catch (Exception e)
            {
                // An exception from the app's own handler goes where the phone sends it: to the app.
                var error = ExceptionDispatchInfo.Capture(e.InnerException ?? e);
                Ui.BeginInvoke(() => error.Throw());
            }
            if (!Running)
                return null;
            Settle();
            return Screen();
        }

        /// <summary>Finds what the command acts on (a CommandException when it cannot) and gives the user's action.</summary>
        private Action Prepare(string command, string[] words, string rest)
        {
            try
            {
                PhoneApplicationService service = PhoneApplicationService.Current;
                switch (command)
                {
                    case "tap":
                        object target = Find(rest);
                        return () => Tap(target);
                    case "type":
                        var box = (TextBox)FindElement(words[1]);
                        string text = rest.Substring(words[1].Length).Trim();
                        return () => { box.Text = text; box.Focus(); box.RaiseKey(Key.Enter); };
                    case "check":
                        var toggle = (ToggleButton)FindElement(rest);
                        return toggle.PerformClick;
                    case "select":
                        var selector = (Selector)FindElement(words[1]);
                        int index = int.Parse(words[2]);
                        return () => selector.SelectedIndex = index;
                    case "hold":
                        ContextMenu menu = MenuOf((ItemsControl)FindElement(words[1]), int.Parse(words[2]));
                        return () => { _openMenu = menu; menu.IsOpen = true; };
                    case "back":
                        return () =>
                        {
                            if (_openMenu != null)
                                CloseMenu();
                            else if (!Frame.PressBack())
                                Close(service);
                        };
                    case "rotate":
                        return () => Frame.Rotate(rest.StartsWith("l") ? PageOrientation.LandscapeLeft : PageOrientation.PortraitUp);
                    case "browse":
                        var browser = Elements(Page).OfType<WebBrowser>().FirstOrDefault(e => IsShown(e));
                        if (browser == null)
                            throw new CommandException("no web browser on this page");
                        var uri = new Uri(rest, UriKind.Absolute);
                        return () => browser.Browse(uri);
                    case "doubletap":
                        var tapped = Listener(rest);
                        return () => tapped.RaiseDoubleTap(new Point(100, 100));
                    case "drag":
                        var dragged = Listener(words[1]);
                        double dx = Number(words[2]), dy = Number(words[3]);
                        return () => dragged.RaiseDrag(new Point(100, 100), dx, dy);
                    case "pinch":
                        var pinched = Listener(words[1]);
                        double ratio = Number(words[2]);
                        return () => pinched.RaisePinch(new Point(100, 100), new Point(200, 200), ratio);
                    case "deactivate":
                        return () => { Frame.Deactivate(); service.RaiseDeactivated(); };
                    case "activate":
                        return () => { service.RaiseActivated(true); Frame.Reactivate(); };
                    case "tombstone":
                        return () =>
                        {
                            Frame.Deactivate();
                            service.RaiseDeactivated();
                            var saved = new Tombstone { State = service.SaveState(), Journal = Frame.SaveJournal() };
                            using (var writer = File.CreateText(TombstoneFile))
                                new XmlSerializer(typeof(Tombstone)).Serialize(writer, saved);
                            Stop("tombstoned");
                        };
                    case "close":
                        return () => Close(service);
                    default:
                        throw new CommandException("unknown command. " + Help);
                }
            }
            catch (Exception e) when (!(e is CommandException))
            {
                throw new CommandException(e.Message);
            }
        }

        private static double Number(string text)
        {
            return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void Close(PhoneApplicationService service)
        {
            service.RaiseClosing();
            Stop("closed");
        }

        private void Stop(string how)
        {
            Output("the app is " + how);
            Running = false;
            Dispose();
        }

        public void Dispose()
        {
            Host.Reported -= OnReported;
            Host.Ended -= OnEnded;
            if (Host.AnswerMessageBox == (Func<string, string, MessageBoxButton, MessageBoxResult>)Ask)
                Host.AnswerMessageBox = null;
        }

        private void OnReported(string what)
        {
            Output("> " + what);
        }

        private void OnEnded(Exception e)
        {
            Output("the app ended: " + e);
            Running = false;
            Dispose();
            if (Ended != null)
                Ended();
        }

        private MessageBoxResult Ask(string text, string caption, MessageBoxButton button)
        {
            Output(string.Format("> message box: {0} | {1} [{2}]", caption, text, button == MessageBoxButton.OKCancel ? "ok/cancel" : "ok"));
            string answer;
            while ((answer = (ReadAnswer() ?? "ok").Trim().ToLowerInvariant()) != "ok" && answer != "cancel")
                Output("answer ok or cancel");
            return button == MessageBoxButton.OKCancel && answer == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }

        /// <summary>Waits until the UI thread has had nothing to do for a moment.</summary>
        public void Settle()
        {
            int quiet = 0;
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (quiet < 5 && DateTime.Now < deadline)
            {
                Thread.Sleep(20);
                quiet = Ui.IsIdle ? quiet + 1 : 0;
            }
        }

        /// <summary>Runs code on the UI thread.</summary>
        public T Read<T>(Func<T> read)
        {
            T value = default(T);
            Ui.Invoke(() => value = read());
            return value;
        }

        // ---- finding things on the screen

        private static IEnumerable<DependencyObject> Elements(DependencyObject root)
        {
            if (root == null)
                yield break;
            yield return root;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
                foreach (DependencyObject d in Elements(VisualTreeHelper.GetChild(root, i)))
                    yield return d;
        }

        private IEnumerable<DependencyObject> ScreenElements()
        {
            return Popup.Open.Where(p => p.Child != null).SelectMany(p => Elements(p.Child)).Concat(Elements(Page));
        }

        private static bool IsShown(DependencyObject d)
        {
            return IsShownWithin(null)(d);
        }

        private UIElement FindElement(string name)
        {
            var found = ScreenElements().OfType<FrameworkElement>().Where(e => e.Name == name).ToList();
            var element = found.FirstOrDefault(IsShown) ?? found.FirstOrDefault();
            if (element == null)
                throw new CommandException("nothing named " + name + " on this page");
            return element;
        }

        /// <summary>By name, else by the text it shows: open context menu items, app-bar buttons and menu items, then the page's buttons, then the rest of the page.</summary>
        private object Find(string nameOrText)
        {
            if (_openMenu != null)
            {
                var item = _openMenu.Items.OfType<MenuItem>().FirstOrDefault(m => Convert.ToString(m.Header) == nameOrText || m.Name == nameOrText);
                if (item != null)
                    return item;
            }
            IApplicationBar bar = Page != null ? Page.ApplicationBar : null;
            if (bar != null && bar.IsVisible)
            {
                var button = bar.Buttons.Cast<IApplicationBarMenuItem>().Concat(bar.IsMenuEnabled ? bar.MenuItems.Cast<IApplicationBarMenuItem>() : Enumerable.Empty<IApplicationBarMenuItem>())
                    .FirstOrDefault(b => b.Text == nameOrText);
                if (button != null)
                    return button;
            }
            var shown = ScreenElements().OfType<FrameworkElement>().Where(IsShown).ToList();
            return (object)shown.FirstOrDefault(e => e.Name == nameOrText)
                ?? shown.OfType<ButtonBase>().FirstOrDefault(e => Own(e) == "(" + nameOrText + ")")
                ?? shown.FirstOrDefault(e => Own(e) == nameOrText)
                ?? FindElement(nameOrText);
        }

        private void Tap(object target)
        {
            if (target is ApplicationBarMenuItem)
                ((ApplicationBarMenuItem)target).PerformClick();
            else if (target is MenuItem)
            {
                CloseMenu();
                ((MenuItem)target).PerformClick();
            }
            else
            {
                var element = (UIElement)target;
                ButtonBase button = element as ButtonBase;
                for (var up = element; button == null && up != null; up = VisualTreeHelper.GetParent(up) as UIElement)
                    button = up as ButtonBase;
                if (button == null)
                    button = Elements(element).OfType<ButtonBase>().FirstOrDefault();
                if (button != null)
                    button.PerformClick();
                else
                    element.RaiseTap();
            }
        }

        private static ContextMenu MenuOf(ItemsControl list, int index)
        {
            ContextMenu menu = Elements(list.Containers[index]).Select(ContextMenuService.GetContextMenu).FirstOrDefault(m => m != null);
            if (menu == null)
                throw new CommandException("this item has no context menu");
            return menu;
        }

        private void CloseMenu()
        {
            if (_openMenu != null)
                _openMenu.IsOpen = false;
            _openMenu = null;
        }

        private GestureListener Listener(string name)
        {
            var listener = Elements(FindElement(name)).Select(GestureService.FindGestureListener).FirstOrDefault(l => l != null);
            if (listener == null)
                throw new CommandException(name + " takes no gestures");
            return listener;
        }

        // ---- the screen as text

        /// <summary>The current page's visible elements with their names, texts and list items.</summary>
        public string Screen()
        {
            return Read(() =>
            {
                var screen = new StringBuilder();
                screen.AppendLine("== " + (Frame != null ? Convert.ToString(Frame.CurrentSource) : "(no page)") + " ==");
                foreach (Popup popup in Popup.Open)
                    Print(popup.Child, 0, screen);
                Print(Page, 0, screen);
                IApplicationBar bar = Page != null ? Page.ApplicationBar : null;
                if (bar != null && bar.IsVisible)
                {
                    screen.Append("app bar:");
                    foreach (IApplicationBarMenuItem b in bar.Buttons)
                        screen.Append(b.IsEnabled ? " (" + b.Text + ")" : " (" + b.Text + ", disabled)");
                    if (bar.IsMenuEnabled && bar.MenuItems.Count > 0)
                        screen.Append(" | menu: " + string.Join(", ", bar.MenuItems.Cast<IApplicationBarMenuItem>().Select(m => m.Text)));
                    screen.AppendLine();
                }
                if (_openMenu != null)
                    screen.AppendLine("context menu: " + string.Join(", ", _openMenu.Items.OfType<MenuItem>().Select(m => m.Header)));
                return screen.ToString().TrimEnd();
            });
        }

        private void Print(DependencyObject d, int depth, StringBuilder screen)
        {
            var element = d as UIElement;
            if (element == null || element.Visibility == Visibility.Collapsed || element.Opacity == 0)
                return;
            var fe = element as FrameworkElement;
            string own = Own(element);
            bool named = fe != null && !string.IsNullOrEmpty(fe.Name) && !fe.Name.StartsWith("LayoutRoot");
            if (named || !string.IsNullOrEmpty(own))
            {
                string disabled = element is Control && !((Control)element).IsEnabled ? " (disabled)" : string.Empty;
                screen.AppendLine(new string(' ', depth * 2) + (named ? fe.Name + ": " : string.Empty) + element.GetType().Name + (string.IsNullOrEmpty(own) ? string.Empty : " " + own) + Colour(element) + disabled);
                depth++;
            }
            var list = element as ItemsControl;
            if (list != null && !(list.Items.Count > 0 && list.Items[0] is UIElement))
            {
                for (int i = 0; i < list.Containers.Count; i++)
                    screen.AppendLine(new string(' ', depth * 2) + i + ": " + TextOf(list.Containers[i]));
                return;
            }
            if (element is ButtonBase && !(element is ToggleButton) || element is ListPicker)
                return;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                Print(VisualTreeHelper.GetChild(element, i), depth, screen);
        }

        /// <summary>What an element itself shows: its text, content, header, state or source.</summary>
        private static string Own(DependencyObject d)
        {
            if (d is TextBlock) return ((TextBlock)d).Text;
            if (d is TextBox) return "[" + ((TextBox)d).Text + "]";
            if (d is ToggleButton) return (((ToggleButton)d).IsChecked == true ? "[x] " : "[ ] ") + ((ToggleButton)d).Content;
            if (d is ButtonBase) return "(" + (((ButtonBase)d).Content as string ?? TextOf((ButtonBase)d)) + ")";
            if (d is PanoramaItem) return Convert.ToString(((PanoramaItem)d).Header);
            if (d is PivotItem) return Convert.ToString(((PivotItem)d).Header);
            if (d is Panorama) return ((Panorama)d).Title + (((Panorama)d).SelectedItem is PanoramaItem ? " (in front: " + ((PanoramaItem)((Panorama)d).SelectedItem).Header + ")" : string.Empty);
            if (d is ListPicker) return ((ListPicker)d).Header + ": " + (((ListPicker)d).SelectedIndex >= 0 ? TextOf(((ListPicker)d).Containers[((ListPicker)d).SelectedIndex]) : string.Empty);
            if (d is ProgressBar && ((ProgressBar)d).IsIndeterminate) return "loading...";
            if (d is MediaElement) return "media " + ((MediaElement)d).Source + " " + ((MediaElement)d).CurrentState;
            if (d is WebBrowser) return "browser " + ((WebBrowser)d).Source;
            if (d is Image && ((Image)d).Source is System.Windows.Media.Imaging.BitmapImage) return "image " + ((System.Windows.Media.Imaging.BitmapImage)((Image)d).Source).UriSource + Zoom(((Image)d).RenderTransform as CompositeTransform);
            if (d is SerialChart) return Bars((SerialChart)d);
            return null;
        }

        /// <summary>An image's scale and offset, when its transform is not the identity.</summary>
        private static string Zoom(CompositeTransform t)
        {
            if (t == null || t.ScaleX == 1 && t.ScaleY == 1 && t.TranslateX == 0 && t.TranslateY == 0)
                return string.Empty;
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, " (zoom {0:0.##}, at {1:0.##},{2:0.##})", t.ScaleX, t.TranslateX, t.TranslateY);
        }

        /// <summary>A chart's bars: each item's category and its graphs' values.</summary>
        private static string Bars(SerialChart chart)
        {
            if (chart.DataSource == null)
                return null;
            Func<object, string, object> value = (item, path) => item.GetType().GetProperty(path).GetValue(item);
            return string.Join(" ", chart.DataSource.Cast<object>().Select(item => "| " + value(item, chart.CategoryValueMemberPath)
                + string.Concat(chart.Graphs.Select(g => " " + value(item, g.ValueMemberPath)))));
        }

        /// <summary>The colour of an element drawn with one of the app's resource brushes.</summary>
        private static string Colour(UIElement e)
        {
            Brush brush = e is TextBlock ? ((TextBlock)e).Foreground : e is Control ? ((Control)e).Foreground ?? ((Control)e).Background
                : e is Panel ? ((Panel)e).Background : e is Border ? ((Border)e).Background : null;
            return brush is SolidColorBrush && Application.Current.Resources.Values.Contains(brush) ? " " + ((SolidColorBrush)brush).Color : string.Empty;
        }

        private static string TextOf(UIElement element)
        {
            return string.Join(" | ", Elements(element).Where(IsShownWithin(element)).Select(e => e is TextBlock ? ((TextBlock)e).Text : e is ButtonBase && e != element ? Own(e) : null).Where(t => !string.IsNullOrEmpty(t)));
        }

        private static Func<DependencyObject, bool> IsShownWithin(UIElement root)
        {
            return d =>
            {
                for (var e = d as UIElement; e != null && e != root; e = VisualTreeHelper.GetParent(e) as UIElement)
                    if (e.Visibility == Visibility.Collapsed || e.Opacity == 0)
                        return false;
                return true;
            };
        }

        /// <summary>Loads the app and the libraries beside it; the phone platform stand-in is shared.</summary>
        private class AppLoadContext : System.Runtime.Loader.AssemblyLoadContext
        {
            private readonly string _folder;

            public AppLoadContext(string appPath) { _folder = Path.GetDirectoryName(appPath); }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(_folder, name.Name + ".dll");
                return name.Name != "WindowsPhone" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>A command the phone cannot carry out (nothing of that name, no such command).</summary>
        public class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        public class Tombstone
        {
            public List<SavedValue> State;
            public string Journal;
        }
    }
}
