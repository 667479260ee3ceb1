// Stand-in for the phone's own controls (Microsoft.Phone.Controls: WebBrowser, Panorama, Pivot)
// and the phone toolkit's (ListPicker, ContextMenu/MenuItem, GestureService/GestureListener and
// the gesture event args, PerformanceProgressBar). They hold their values and raise
// their events; the phone program raises the user's gestures through the Raise methods.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class NavigatingEventArgs : EventArgs
    {
        public NavigatingEventArgs(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Navigate raises Navigating, then Navigated and LoadCompleted for the uri; nothing is fetched or shown.</summary>
    public class WebBrowser : Control
    {
        private string _html;

        /// <summary>
        /// Setting Source only stores the uri and raises no events. On the phone, setting Source
        /// navigates the browser.
        /// </summary>
        public Uri Source { get; set; }
        public bool IsScriptEnabled { get; set; }

        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event LoadCompletedEventHandler LoadCompleted;
        public event NavigationFailedEventHandler NavigationFailed;

        public void Navigate(Uri uri)
        {
            Dispatcher.BeginInvoke(() => Go(uri, null));
        }

        public void NavigateToString(string html)
        {
            Dispatcher.BeginInvoke(() => Go(null, html));
        }

        /// <summary>The user follows a link in the page (used by the phone program).</summary>
        public void Browse(Uri uri)
        {
            Go(uri, null);
        }

        private void Go(Uri uri, string html)
        {
            var navigating = new NavigatingEventArgs(uri);
            if (Navigating != null)
                Navigating(this, navigating);
            if (navigating.Cancel)
                return;
            Source = uri;
            _html = html;
            var e = new NavigationEventArgs(null, uri);
            if (Navigated != null)
                Navigated(this, e);
            if (LoadCompleted != null)
                LoadCompleted(this, e);
        }

        /// <summary>
        /// Always returns null, and no script runs, whatever IsScriptEnabled holds. The phone's
        /// browser calls the named script function and throws when scripts are off or the function
        /// is missing.
        /// </summary>
        public object InvokeScript(string scriptName, params string[] args)
        {
            return null;
        }

        public string SaveToString()
        {
            // Gives back the string from NavigateToString, or else a made-up page holding one link
            // to Source. The phone's browser returns the HTML of the page it actually loaded.
            return _html ?? string.Format("<html><body><a href=\"{0}\">{0}</a></body></html>", Source);
        }
    }

    /// <summary>The panorama's items are its PanoramaItems; the first is shown until another is chosen.</summary>
    public class Panorama : Selector
    {
        public object Title { get; set; }
        public System.Windows.Media.Brush Background { get; set; }

        public object DefaultItem
        {
            get { return SelectedItem; }
            set { SelectedItem = value; }
        }

        internal override bool SelectsFirstItem { get { return true; } }
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
        public Orientation Orientation { get; set; }
    }

    public class Pivot : Selector
    {
        public object Title { get; set; }

        internal override bool SelectsFirstItem { get { return true; } }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    /// <summary>A list picker always has a selection once it has items.</summary>
    public class ListPicker : Selector
    {
        public object Header { get; set; }
        public DataTemplate FullModeItemTemplate { get; set; }

        internal override bool SelectsFirstItem { get { return true; } }
    }

    public class ContextMenu : ItemsControl
    {
        /// <summary>
        /// Setting IsOpen shows nothing here. In the toolkit, setting IsOpen opens or closes the
        /// menu on screen.
        /// </summary>
        public bool IsOpen { get; set; }
    }

    public static class ContextMenuService
    {
        private static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), null);

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            return (ContextMenu)element.GetValue(ContextMenuProperty);
        }

        /// <summary>The menu takes its owner's data context, as on the phone.</summary>
        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
            if (value != null && element is UIElement)
                value.SetVisualParent((UIElement)element);
        }
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
    }

    public class MenuItem : HeaderedItemsControl
    {
        public event RoutedEventHandler Click;

        /// <summary>A tap on the menu item (used by the phone program).</summary>
        public void PerformClick()
        {
            if (IsEnabled && Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class PerformanceProgressBar : ProgressBar
    {
    }

    public static class GestureService
    {
        private static readonly DependencyProperty GestureListenerProperty = DependencyProperty.RegisterAttached("GestureListener", typeof(GestureListener), typeof(GestureService), null);

        public static GestureListener GetGestureListener(DependencyObject obj)
        {
            var listener = FindGestureListener(obj);
            if (listener == null)
                SetGestureListener(obj, listener = new GestureListener());
            return listener;
        }

        public static void SetGestureListener(DependencyObject obj, GestureListener value)
        {
            obj.SetValue(GestureListenerProperty, value);
            if (value != null)
                value.Element = obj as UIElement;
        }

        /// <summary>The element's listener if it has one (used by the phone program).</summary>
        public static GestureListener FindGestureListener(DependencyObject obj)
        {
            return (GestureListener)obj.GetValue(GestureListenerProperty);
        }
    }

    public class GestureListener
    {
        internal UIElement Element;

        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<DragStartedGestureEventArgs> DragStarted;
        public event EventHandler<DragDeltaGestureEventArgs> DragDelta;
        public event EventHandler<DragCompletedGestureEventArgs> DragCompleted;
        public event EventHandler<PinchStartedGestureEventArgs> PinchStarted;
        public event EventHandler<PinchGestureEventArgs> PinchDelta;
        public event EventHandler<PinchGestureEventArgs> PinchCompleted;

        /// <summary>A double tap at a point of the element (used by the phone program).</summary>
        public void RaiseDoubleTap(Point at)
        {
            if (DoubleTap != null)
                DoubleTap(Element, new GestureEventArgs(at, at));
        }

        /// <summary>A drag by (dx, dy) from a point (used by the phone program).</summary>
        public void RaiseDrag(Point from, double dx, double dy)
        {
            if (DragStarted != null)
                DragStarted(Element, new DragStartedGestureEventArgs(from));
            if (DragDelta != null)
                DragDelta(Element, new DragDeltaGestureEventArgs(new Point(from.X + dx, from.Y + dy), dx, dy));
            if (DragCompleted != null)
                DragCompleted(Element, new DragCompletedGestureEventArgs(new Point(from.X + dx, from.Y + dy), dx, dy));
        }

        /// <summary>Two fingers at f1 and f2 moving apart or together by the given ratio (used by the phone program).</summary>
        public void RaisePinch(Point f1, Point f2, double ratio)
        {
            var c = new Point((f1.X + f2.X) / 2, (f1.Y + f2.Y) / 2);
            var g1 = new Point(c.X + (f1.X - c.X) * ratio, c.Y + (f1.Y - c.Y) * ratio);
            var g2 = new Point(c.X + (f2.X - c.X) * ratio, c.Y + (f2.Y - c.Y) * ratio);
            if (PinchStarted != null)
                PinchStarted(Element, new PinchStartedGestureEventArgs(f1, f2));
            if (PinchDelta != null)
                PinchDelta(Element, new PinchGestureEventArgs(g1, g2, ratio));
            if (PinchCompleted != null)
                PinchCompleted(Element, new PinchGestureEventArgs(g1, g2, ratio));
        }
    }

    public class GestureEventArgs : EventArgs
    {
        private readonly Point _p1;
        private readonly Point _p2;

        internal GestureEventArgs(Point p1, Point p2) { _p1 = p1; _p2 = p2; }

        public bool Handled { get; set; }

        /// <summary>
        /// The element argument is ignored, and the point is returned exactly as the phone program
        /// raised it. The toolkit translates the position into the given element's coordinates.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return _p1; }
        public Point GetPosition(UIElement relativeTo, int index) { return index == 0 ? _p1 : _p2; }
    }

    public class DragStartedGestureEventArgs : GestureEventArgs
    {
        internal DragStartedGestureEventArgs(Point p) : base(p, p) { }
    }

    public class DragDeltaGestureEventArgs : GestureEventArgs
    {
        internal DragDeltaGestureEventArgs(Point p, double dx, double dy) : base(p, p) { HorizontalChange = dx; VerticalChange = dy; }
        public double HorizontalChange { get; private set; }
        public double VerticalChange { get; private set; }
    }

    public class DragCompletedGestureEventArgs : GestureEventArgs
    {
        internal DragCompletedGestureEventArgs(Point p, double dx, double dy) : base(p, p) { HorizontalChange = dx; VerticalChange = dy; }
        public double HorizontalChange { get; private set; }
        public double VerticalChange { get; private set; }
    }

    public class PinchStartedGestureEventArgs : GestureEventArgs
    {
        internal PinchStartedGestureEventArgs(Point f1, Point f2) : base(f1, f2) { }
    }

    public class PinchGestureEventArgs : GestureEventArgs
    {
        internal PinchGestureEventArgs(Point f1, Point f2, double ratio) : base(f1, f2) { DistanceRatio = ratio; }
        public double DistanceRatio { get; private set; }
    }
}

namespace System.Windows.Navigation
{
    public delegate void LoadCompletedEventHandler(object sender, NavigationEventArgs e);
}
