// Stand-in for Silverlight's controls (System.Windows.Controls, .Primitives, System.Windows.Shapes,
// System.Windows.Documents): they hold their values, children and items and raise their events;
// nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                bool old = _isEnabled;
                _isEnabled = value;
                if (old != value && IsEnabledChanged != null)
                    IsEnabledChanged(this, new DependencyPropertyChangedEventArgs(null, old, value));
            }
        }

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        public Brush Foreground { get; set; }
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public VerticalAlignment VerticalContentAlignment { get; set; }
        public ControlTemplate Template { get; set; }
        public bool IsTabStop { get; set; } = true;
        public int TabIndex { get; set; }

        /// <summary>
        /// Always gives true without moving focus; Silverlight returns false when the control
        /// cannot take focus.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object _content;

        public object Content
        {
            get { return _content; }
            set { var old = _content; _content = value; Adopt(old, value); OnContentChanged(old, value); }
        }

        public DataTemplate ContentTemplate { get; set; }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { var e = _content as UIElement; return e != null ? new[] { e } : Enumerable.Empty<UIElement>(); }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set { var old = _content; _content = value; Adopt(old, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _content != null ? new[] { _content } : Enumerable.Empty<UIElement>(); }
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;

        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            _owner.Adopt(null, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            _owner.Adopt(item, null);
        }

        protected override void SetItem(int index, UIElement item)
        {
            UIElement old = this[index];
            base.SetItem(index, item);
            _owner.Adopt(old, item);
        }

        protected override void ClearItems()
        {
            UIElement[] old = this.ToArray();
            base.ClearItems();
            foreach (UIElement e in old)
                _owner.Adopt(e, null);
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
            ColumnDefinitions = new List<ColumnDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }
        public bool ShowGridLines { get; set; }

        public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetRowSpan(FrameworkElement element) { return (int)element.GetValue(RowSpanProperty); }
        public static void SetRowSpan(FrameworkElement element, int value) { element.SetValue(RowSpanProperty, value); }
        public static int GetColumnSpan(FrameworkElement element) { return (int)element.GetValue(ColumnSpanProperty); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.SetValue(ColumnSpanProperty, value); }
    }

    public class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), null);
        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double value) { element.SetValue(LeftProperty, value); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double value) { element.SetValue(TopProperty, value); }
        public static int GetZIndex(UIElement element) { return (int)element.GetValue(ZIndexProperty); }
        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
    }

    public enum Orientation { Vertical, Horizontal }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement _child;

        public UIElement Child
        {
            get { return _child; }
            set { var old = _child; _child = value; Adopt(old, value); }
        }

        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Thickness Padding { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _child != null ? new[] { _child } : Enumerable.Empty<UIElement>(); }
        }
    }

    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontFamily FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public FontStyle FontStyle { get; set; }
        public Thickness Padding { get; set; }
    }

    public class TextBox : Control
    {
        private string _text = string.Empty;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                UpdateBindingSource("Text");
                if (TextChanged != null)
                    TextChanged(this, new TextChangedEventArgs());
            }
        }

        public event TextChangedEventHandler TextChanged;
        public TextWrapping TextWrapping { get; set; }
        public bool AcceptsReturn { get; set; }
        public bool IsReadOnly { get; set; }
        public int MaxLength { get; set; }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public InputScope InputScope { get; set; }
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// Both bodies are empty, so SelectionStart and SelectionLength stay as they are, while
        /// Silverlight selects the text and updates them.
        /// </summary>
        public void SelectAll() { }
        public void Select(int start, int length) { }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class Button : ButtonBase
    {
    }

    /// <summary>
    /// A click here only raises Click and never follows NavigateUri, unlike Silverlight, which
    /// navigates to it.
    /// </summary>
    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }
    }

    public class CheckBox : ToggleButton
    {
    }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
        /// <summary>
        /// Neither event is ever raised in this stub, whereas Silverlight raises one of them once
        /// it has tried to load Source.
        /// </summary>
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;
        public event EventHandler<RoutedEventArgs> ImageOpened;
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; set; }
    }

    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
        public double VerticalOffset { get; private set; }
        public double HorizontalOffset { get; private set; }
        /// <summary>
        /// The offsets are stored as given, not clamped to the scrollable range as Silverlight
        /// does.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
        public void ScrollToHorizontalOffset(double offset) { HorizontalOffset = offset; }
    }

    public class ProgressBar : RangeBase
    {
        public bool IsIndeterminate { get; set; }
    }

    public class ItemCollection : ObservableCollection<object>
    {
    }

    /// <summary>Items come from ItemsSource (followed as it changes) or are added; each gets a container built from the ItemTemplate.</summary>
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        private IEnumerable _itemsSource;
        private readonly List<UIElement> _containers = new List<UIElement>();
        private bool _reading;

        public ItemsControl()
        {
            Items = new ItemCollection();
            Items.CollectionChanged += (s, e) => { if (!_reading) Regenerate(); OnItemsChanged(e); };
        }

        public ItemCollection Items { get; private set; }
        public DataTemplate ItemTemplate { get; set; }
        public ItemsPanelTemplate ItemsPanel { get; set; }

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            // Unlike Silverlight, this stub does not throw when Items already holds entries or is
            // changed while ItemsSource is set: Items is cleared and refilled from the source.
            // ItemsPanel is never used.
            set
            {
                var old = _itemsSource as INotifyCollectionChanged;
                if (old != null)
                    old.CollectionChanged -= ItemsSource_CollectionChanged;
                _itemsSource = value;
                var changing = value as INotifyCollectionChanged;
                if (changing != null)
                    changing.CollectionChanged += ItemsSource_CollectionChanged;
                ReadItemsSource();
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CheckAccess())
                ReadItemsSource();
            else
                Dispatcher.BeginInvoke(ReadItemsSource);
        }

        /// <summary>Takes the source's items anew; the containers are built once, after the last.</summary>
        private void ReadItemsSource()
        {
            _reading = true;
            try
            {
                Items.Clear();
                if (_itemsSource != null)
                    foreach (object item in _itemsSource.Cast<object>().ToList())
                        Items.Add(item);
            }
            finally
            {
                _reading = false;
            }
            Regenerate();
        }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e) { }

        /// <summary>The element standing for each item, in order.</summary>
        public IList<UIElement> Containers
        {
            get { return _containers; }
        }

        private void Regenerate()
        {
            foreach (UIElement old in _containers)
                Adopt(old, null);
            _containers.Clear();
            foreach (object item in Items)
            {
                UIElement container = item as UIElement ?? MakeContainer(item);
                _containers.Add(container);
                Adopt(null, container);
            }
        }

        private UIElement MakeContainer(object item)
        {
            DependencyObject content = ItemTemplate != null ? ItemTemplate.LoadContent() : null;
            var container = GetContainerForItem();
            container.DataContext = item;
            container.Content = content ?? (object)new TextBlock { Text = Convert.ToString(item) };
            return container;
        }

        protected virtual ContentControl GetContainerForItem()
        {
            return new ContentPresenterItem();
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _containers; }
        }
    }

    /// <summary>The plain container of an ItemsControl's item.</summary>
    public class ContentPresenterItem : ContentControl
    {
    }

    public class ListBox : Selector
    {
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

        protected override ContentControl GetContainerForItem()
        {
            return new ListBoxItem();
        }
    }

    public class ListBoxItem : ContentControl
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class MediaElement : FrameworkElement
    {
        private Uri _source;
        private MediaElementState _state = MediaElementState.Closed;
        private TimeSpan _position;

        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                _position = TimeSpan.Zero;
                if (value == null)
                {
                    SetState(MediaElementState.Closed);
                    return;
                }
                SetState(MediaElementState.Opening);
                // Nothing is loaded: on the next dispatcher pass the media counts as fully
                // downloaded and buffered, and opens as long as Source is still the same.
                Dispatcher.BeginInvoke(() =>
                {
                    if (_source != value)
                        return;
                    DownloadProgress = 1;
                    BufferingProgress = 1;
                    if (DownloadProgressChanged != null) DownloadProgressChanged(this, new RoutedEventArgs { OriginalSource = this });
                    if (BufferingProgressChanged != null) BufferingProgressChanged(this, new RoutedEventArgs { OriginalSource = this });
                    if (MediaOpened != null) MediaOpened(this, new RoutedEventArgs { OriginalSource = this });
                    if (AutoPlay) Play(); else SetState(MediaElementState.Paused);
                });
            }
        }

        public bool AutoPlay { get; set; } = true;
        public bool IsMuted { get; set; }
        public double Volume { get; set; } = 0.5;
        public Stretch Stretch { get; set; }
        public double DownloadProgress { get; private set; }
        public double BufferingProgress { get; private set; }
        public bool CanSeek { get { return _source != null; } }
        public bool CanPause { get { return _source != null; } }
        /// <summary>
        /// Fixed at three minutes whatever the source, while Silverlight reports the media's own
        /// length.
        /// </summary>
        public Duration NaturalDuration { get { return new Duration(TimeSpan.FromMinutes(3)); } }
        public MediaElementState CurrentState { get { return _state; } }

        public TimeSpan Position
        {
            get { return _position; }
            set { _position = value < TimeSpan.Zero ? TimeSpan.Zero : value; }
        }

        public event RoutedEventHandler MediaOpened;
        /// <summary>
        /// MediaEnded and MediaFailed are never raised here, and Position does not advance while
        /// Playing, unlike Silverlight.
        /// </summary>
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;
        public event RoutedEventHandler CurrentStateChanged;
        public event RoutedEventHandler DownloadProgressChanged;
        public event RoutedEventHandler BufferingProgressChanged;

        public void Play() { if (_source != null) SetState(MediaElementState.Playing); }
        public void Pause() { if (_source != null) SetState(MediaElementState.Paused); }
        public void Stop() { if (_source != null) { _position = TimeSpan.Zero; SetState(MediaElementState.Stopped); } }

        private void SetState(MediaElementState state)
        {
            if (_state == state)
                return;
            _state = state;
            if (CurrentStateChanged != null)
                Dispatcher.BeginInvoke(() => CurrentStateChanged(this, new RoutedEventArgs { OriginalSource = this }));
        }
    }
}

namespace System.Windows
{
    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) : this() { Value = value; GridUnitType = type; }
        public GridLength(string text) : this()
        {
            if (text == "Auto")
                GridUnitType = GridUnitType.Auto;
            else if (text.EndsWith("*"))
            {
                GridUnitType = GridUnitType.Star;
                Value = text.Length == 1 ? 1 : double.Parse(text.TrimEnd('*'), System.Globalization.CultureInfo.InvariantCulture);
            }
            else
                Value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }
        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
        public static GridLength Auto { get { return new GridLength(0, GridUnitType.Auto); } }
    }

}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>A tap on the button (used by the phone program).</summary>
        public void PerformClick()
        {
            if (!IsEnabled)
                return;
            OnClick();
        }

        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? _isChecked = false;

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                UpdateBindingSource("IsChecked");
                if (value == true && Checked != null)
                    Checked(this, new RoutedEventArgs { OriginalSource = this });
                else if (value == false && Unchecked != null)
                    Unchecked(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        public bool IsThreeState { get; set; }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// IsThreeState is ignored, so a click never sets null as Silverlight's three-state cycle
        /// does, and checking a RadioButton leaves the others in its group checked, where
        /// Silverlight unchecks them.
        /// </summary>
        protected override void OnClick()
        {
            var radio = this as RadioButton;
            IsChecked = radio != null ? true : IsChecked != true;
            base.OnClick();
        }
    }

    public abstract class RangeBase : Control
    {
        /// <summary>
        /// Value is not coerced into Minimum..Maximum and raises no ValueChanged event, and
        /// SmallChange and LargeChange start at 0 rather than Silverlight's 0.1 and 1.
        /// </summary>
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public double Value { get; set; }
        public double SmallChange { get; set; }
        public double LargeChange { get; set; }
    }

    /// <summary>SelectedIndex and SelectedItem follow each other and raise SelectionChanged.</summary>
    public class Selector : ItemsControl
    {
        private int _selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { Select(value >= 0 && value < Items.Count ? value : -1); }
        }

        public object SelectedItem
        {
            get { return _selectedIndex >= 0 && _selectedIndex < Items.Count ? Items[_selectedIndex] : null; }
            set { Select(Items.IndexOf(value)); }
        }

        private void Select(int index)
        {
            if (index == _selectedIndex)
                return;
            object old = SelectedItem;
            _selectedIndex = index;
            UpdateBindingSource("SelectedIndex");
            UpdateBindingSource("SelectedItem");
            OnSelectionChanged(new SelectionChangedEventArgs(old != null ? new[] { old } : new object[0], index >= 0 ? new[] { SelectedItem } : new object[0]));
        }

        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        /// <summary>A panorama, pivot or list picker always shows one of its items once it has some.</summary>
        internal virtual bool SelectsFirstItem { get { return false; } }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_selectedIndex >= Items.Count)
                Select(-1);
            if (SelectsFirstItem && _selectedIndex < 0 && Items.Count > 0)
                Select(0);
        }
    }

    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        private UIElement _child;
        private bool _isOpen;

        /// <summary>The popups now open, shown over the page.</summary>
        public static readonly List<Popup> Open = new List<Popup>();

        public UIElement Child
        {
            get { return _child; }
            set { var old = _child; _child = value; Adopt(old, value); }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                if (_isOpen == value)
                    return;
                _isOpen = value;
                if (value)
                {
                    Open.Add(this);
                    if (Opened != null) Opened(this, EventArgs.Empty);
                    RaiseLoaded();
                }
                else
                {
                    Open.Remove(this);
                    if (Closed != null) Closed(this, EventArgs.Empty);
                }
            }
        }

        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public event EventHandler Opened;
        public event EventHandler Closed;

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return _child != null ? new[] { _child } : Enumerable.Empty<UIElement>(); }
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Rectangle : Shape
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
    }

}
