// Stand-in for Microsoft.Phone.Shell (PhoneApplicationService and its lifetime events, the
// ApplicationBar, SystemTray, ShellTileSchedule) and Microsoft.Phone.Tasks (the launchers). What
// the app hands to the phone — a launcher shown, a tile schedule started — is reported to the
// phone program, which prints it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// Imitates the phone's shell and launcher types: the lifetime events fire only when the phone
    /// program calls the matching Raise method, and State is a plain dictionary that survives a
    /// tombstone only by going through SaveState and RestoreState, which convert it with
    /// SavedValue.
    /// </summary>
    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved) { IsApplicationInstancePreserved = isApplicationInstancePreserved; }
        public bool IsApplicationInstancePreserved { get; private set; }
    }

    /// <summary>The app's lifetime: the phone program raises its events.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
            State = new Dictionary<string, object>();
        }

        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ActivatedEventArgs> Activated;

        /// <summary>Used by the phone program.</summary>
        public void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
        public void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
        public void RaiseDeactivated() { if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs()); }
        public void RaiseActivated(bool preserved) { if (Activated != null) Activated(this, new ActivatedEventArgs(preserved)); }

        /// <summary>State as the phone keeps it over a tombstone.</summary>
        public List<Microsoft.Phone.Controls.SavedValue> SaveState() { return Microsoft.Phone.Controls.SavedValue.Save(State); }
        public void RestoreState(List<Microsoft.Phone.Controls.SavedValue> saved) { State = Microsoft.Phone.Controls.SavedValue.Restore(saved); }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        double Opacity { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        string Text { get; set; }
        event EventHandler Click;
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            IsMenuEnabled = true;
            Opacity = 1;
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public bool IsEnabled { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        /// <summary>A tap on the item (used by the phone program).</summary>
        public void PerformClick()
        {
            if (IsEnabled && Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public static class SystemTray
    {
        private static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));
        private static bool _isVisible = true;

        public static bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public static void SetIsVisible(DependencyObject element, bool isVisible) { element.SetValue(IsVisibleProperty, isVisible); }
    }

    public enum UpdateInterval { EveryHour, EveryDay, EveryWeek, EveryMonth }
    public enum UpdateRecurrence { Onetime, Interval }

    public class ShellTileSchedule
    {
        public UpdateInterval Interval { get; set; }
        public UpdateRecurrence Recurrence { get; set; }
        public Uri RemoteImageUri { get; set; }

        public void Start()
        {
            // On the phone, Start makes the shell fetch RemoteImageUri on the given recurrence and
            // interval and put it on the app's tile; this stub fetches nothing and only reports
            // the three settings.
            PhoneStandIn.Host.Report(string.Format("tile schedule: {0} {1} {2}", Recurrence, Interval, RemoteImageUri));
        }

        public void Stop()
        {
            PhoneStandIn.Host.Report("tile schedule stopped");
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>Every launcher reports what it was given when shown.</summary>
    public abstract class LauncherBase
    {
        protected void Report(string what, params object[] values)
        {
            // On the phone, each launcher's Show opens the matching phone app; here no launcher
            // opens anything, and Show only passes its values on, joined with " | ", with a null
            // value shown as an empty string.
            PhoneStandIn.Host.Report(what + ": " + string.Join(" | ", values.Select(v => Convert.ToString(v))));
        }
    }

    public class EmailComposeTask : LauncherBase
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { Report("email", To, Subject, Body); }
    }

    public class SmsComposeTask : LauncherBase
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() { Report("sms", To, Body); }
    }

    public class WebBrowserTask : LauncherBase
    {
        public string URL { get; set; }
        public Uri Uri { get; set; }
        public void Show() { Report("web browser", Uri != null ? Uri.ToString() : URL); }
    }

    public enum MarketplaceContentType { Applications = 1, Music = 2 }

    public class MarketplaceDetailTask : LauncherBase
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }
        public void Show() { Report("marketplace detail", ContentIdentifier ?? "this app", ContentType); }
    }

    public class MarketplaceReviewTask : LauncherBase
    {
        public void Show() { Report("marketplace review", "this app"); }
    }

    public class MarketplaceSearchTask : LauncherBase
    {
        public string SearchTerms { get; set; }
        public MarketplaceContentType ContentType { get; set; }
        public void Show() { Report("marketplace search", SearchTerms, ContentType); }
    }

    [Flags]
    public enum MediaPlaybackControls { None = 0, Pause = 1, Stop = 2, Seek = 4, Skip = 8, FastForward = 16, Rewind = 32, All = 63 }
    public enum MediaLocationType { None, Install, Data }

    public class MediaPlayerLauncher : LauncherBase
    {
        public Uri Media { get; set; }
        public MediaPlaybackControls Controls { get; set; }
        public MediaLocationType Location { get; set; }
        public void Show() { Report("media player", Media, Controls, Location); }
    }
}
