// Stand-in for the phone's page navigation (Microsoft.Phone.Controls.PhoneApplicationFrame and
// PhoneApplicationPage, System.Windows.Navigation): the frame creates the page whose XAML has the
// uri's path, keeps a back stack of page instances, runs OnNavigatedFrom/OnNavigatedTo with the
// query string and raises Loaded, BackKeyPress and OrientationChanged. Navigation happens on the
// UI thread after the calling code returns, as on the phone.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Serialization;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri) : this(content, uri, NavigationMode.New) { }
        internal NavigationEventArgs(object content, Uri uri, NavigationMode mode)
        {
            Content = content;
            Uri = uri;
            NavigationMode = mode;
        }
        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        internal NavigationFailedEventArgs(Uri uri, Exception exception) { Uri = uri; Exception = exception; }
        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString) { QueryString = queryString; }
        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class JournalEntry
    {
        internal JournalEntry(Uri source) { Source = source; }
        public Uri Source { get; private set; }
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page;
        internal Dictionary<string, object> State;
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { _frame = frame; }

        public bool Navigate(Uri source) { return _frame.Navigate(source); }
        public void GoBack() { _frame.GoBack(); }
    }
}

namespace Microsoft.Phone.Controls
{
    [Flags]
    public enum PageOrientation
    {
        None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34
    }

    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation) { Orientation = orientation; }
        public PageOrientation Orientation { get; private set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly List<JournalEntry> _backStack = new List<JournalEntry>();
        private JournalEntry _current;

        /// <summary>The frame the app made last: the one the phone drives.</summary>
        public static PhoneApplicationFrame Current { get; private set; }

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack { get { return _backStack.Count > 0; } }
        public Uri CurrentSource { get { return _current != null ? _current.Source : null; } }

        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => Go(source, NavigationMode.New, null));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("Cannot go back.");
            Dispatcher.BeginInvoke(() =>
            {
                if (CanGoBack)
                    Go(null, NavigationMode.Back, null);
            });
        }

        private void Go(Uri source, NavigationMode mode, JournalEntry target)
        {
            JournalEntry entry = mode == NavigationMode.Back ? _backStack[_backStack.Count - 1] : target ?? new JournalEntry(source);
            source = entry.Source;
            PhoneApplicationPage page;
            try
            {
                page = entry.Page ?? CreatePage(source);
            }
            catch (Exception e)
            {
                if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                var failed = new NavigationFailedEventArgs(source, e);
                if (NavigationFailed != null)
                    NavigationFailed(this, failed);
                if (!failed.Handled)
                    throw e;
                return;
            }

            // No Navigating event or OnNavigatingFrom runs before the switch, so a page cannot
            // cancel leaving. The phone's frame raises both, and they can cancel the navigation.
            var navigated = new NavigationEventArgs(page, source, mode);
            if (_current != null && _current.Page != null)
            {
                _current.Page.NavigatedFrom(navigated);
                _current.Page.RaiseUnloaded();
                if (mode == NavigationMode.New)
                    _backStack.Add(_current);
            }
            if (mode == NavigationMode.Back)
                _backStack.RemoveAt(_backStack.Count - 1);

            bool fresh = entry.Page == null;
            entry.Page = page;
            _current = entry;
            page.Enter(new NavigationService(this), new NavigationContext(ParseQuery(source)), fresh ? entry.State : null);
            PhoneStandIn.Host.Report("navigated: " + source);
            Content = page;
            if (Navigated != null)
                Navigated(this, navigated);
            page.NavigatedTo(navigated);
            Dispatcher.BeginInvoke(() => { if (_current == entry) page.RaiseLoaded(); });
        }

        private static PhoneApplicationPage CreatePage(Uri source)
        {
            Type type = Application.FindPageType(source);
            if (type == null)
                throw new InvalidOperationException("No XAML page at " + source);
            return (PhoneApplicationPage)Activator.CreateInstance(type);
        }

        private static Dictionary<string, string> ParseQuery(Uri source)
        {
            var query = new Dictionary<string, string>();
            string text = source.OriginalString;
            int mark = text.IndexOf('?');
            if (mark < 0)
                return query;
            foreach (string pair in text.Substring(mark + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                // Keys and values are kept exactly as written in the uri, so "name=a%20b" gives
                // "a%20b". The phone's NavigationContext.QueryString gives values already
                // URL-decoded.
                query[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? string.Empty : pair.Substring(eq + 1);
            }
            return query;
        }

        /// <summary>The hardware back key (used by the phone program): false when the app has nowhere to go back to and closes.</summary>
        public bool PressBack()
        {
            if (_current != null && _current.Page != null && _current.Page.PressBack())
                return true;
            if (!CanGoBack)
                return false;
            Go(null, NavigationMode.Back, null);
            return true;
        }

        /// <summary>The app leaves the screen (used by the phone program): the page is navigated from, to outside the app.</summary>
        public void Deactivate()
        {
            if (_current != null && _current.Page != null)
                _current.Page.NavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.New));
        }

        /// <summary>The app comes back to the screen with its instance kept (used by the phone program).</summary>
        public void Reactivate()
        {
            if (_current != null && _current.Page != null)
                _current.Page.NavigatedTo(new NavigationEventArgs(_current.Page, _current.Source, NavigationMode.Back));
        }

        /// <summary>Turns the phone (used by the phone program).</summary>
        public void Rotate(PageOrientation orientation)
        {
            if (_current != null && _current.Page != null)
                _current.Page.ChangeOrientation(orientation);
        }

        /// <summary>What the phone keeps of the frame when the app is tombstoned: the uris and each page's State.</summary>
        public string SaveJournal()
        {
            var saved = new SavedJournal();
            foreach (JournalEntry entry in _backStack.Concat(_current != null ? new[] { _current } : new JournalEntry[0]))
                saved.Pages.Add(new SavedPage { Uri = entry.Source.OriginalString, State = SavedValue.Save(entry.Page != null ? entry.Page.PageState : entry.State) });
            var writer = new StringWriter();
            new XmlSerializer(typeof(SavedJournal)).Serialize(writer, saved);
            return writer.ToString();
        }

        /// <summary>Brings the journal back after a tombstone and navigates to its last page; each page is created anew with its State.</summary>
        public void RestoreJournal(string journal)
        {
            var saved = (SavedJournal)new XmlSerializer(typeof(SavedJournal)).Deserialize(new StringReader(journal));
            if (saved.Pages.Count == 0)
                return;
            _backStack.Clear();
            foreach (SavedPage page in saved.Pages.Take(saved.Pages.Count - 1))
                _backStack.Add(new JournalEntry(new Uri(page.Uri, UriKind.RelativeOrAbsolute)) { State = SavedValue.Restore(page.State) });
            SavedPage last = saved.Pages[saved.Pages.Count - 1];
            var target = new JournalEntry(new Uri(last.Uri, UriKind.RelativeOrAbsolute)) { State = SavedValue.Restore(last.State) };
            Dispatcher.BeginInvoke(() => Go(target.Source, NavigationMode.New, target));
        }

        public class SavedJournal
        {
            public List<SavedPage> Pages = new List<SavedPage>();
        }

        public class SavedPage
        {
            public string Uri;
            public List<SavedValue> State;
        }
    }

    /// <summary>One State entry as the phone serializes it when the app is tombstoned.</summary>
    public class SavedValue
    {
        public string Key;
        public string Type;
        public string Xml;

        internal static List<SavedValue> Save(IDictionary<string, object> state)
        {
            var list = new List<SavedValue>();
            if (state == null)
                return list;
            foreach (var pair in state.Where(p => p.Value != null))
            {
                var writer = new StringWriter();
                // Values go through XmlSerializer here, so a type needs a public parameterless
                // constructor and only its public members are kept. The phone uses
                // DataContractSerializer for page State, which also keeps [DataMember] fields that
                // are not public.
                new XmlSerializer(pair.Value.GetType()).Serialize(writer, pair.Value);
                list.Add(new SavedValue { Key = pair.Key, Type = pair.Value.GetType().AssemblyQualifiedName, Xml = writer.ToString() });
            }
            return list;
        }

        internal static Dictionary<string, object> Restore(List<SavedValue> values)
        {
            var state = new Dictionary<string, object>();
            foreach (SavedValue value in values ?? new List<SavedValue>())
            {
                Type type = System.Windows.Application.GetAppType(value.Type);
                if (type != null)
                    state[value.Key] = new XmlSerializer(type).Deserialize(new StringReader(value.Xml));
            }
            return state;
        }
    }

    /// <summary>
    /// TransitionFrame plays no page transitions here; it only navigates, as its base does. The
    /// toolkit's frame animates pages in and out.
    /// </summary>
    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class PhoneApplicationPage : UserControl
    {
        private Dictionary<string, object> _state = new Dictionary<string, object>();

        public NavigationService NavigationService { get; private set; }
        public NavigationContext NavigationContext { get; private set; }
        /// <summary>
        /// State can be read at any time here, including from the constructor. The phone throws
        /// InvalidOperationException when State is used before OnNavigatedTo.
        /// </summary>
        public IDictionary<string, object> State { get { return _state; } }
        public IApplicationBar ApplicationBar { get; set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }

        public PageOrientation Orientation { get; set; } = PageOrientation.PortraitUp;

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null)
                BackKeyPress(this, e);
        }

        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            if (OrientationChanged != null)
                OrientationChanged(this, e);
        }

        internal void Enter(NavigationService service, NavigationContext context, Dictionary<string, object> state)
        {
            NavigationService = service;
            NavigationContext = context;
            if (state != null)
                _state = state;
        }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal Dictionary<string, object> PageState { get { return _state; } }

        internal bool PressBack()
        {
            var e = new CancelEventArgs();
            OnBackKeyPress(e);
            return e.Cancel;
        }

        internal void ChangeOrientation(PageOrientation orientation)
        {
            bool landscape = (orientation & PageOrientation.Landscape) != 0;
            if (landscape && SupportedOrientations == SupportedPageOrientation.Portrait)
                return;
            if (!landscape && SupportedOrientations == SupportedPageOrientation.Landscape)
                return;
            Orientation = orientation;
            OnOrientationChanged(new OrientationChangedEventArgs(orientation));
        }
    }
}
