// Stand-in for Silverlight's element core (System.Windows): DependencyObject, UIElement,
// FrameworkElement and their small value types. No layout or rendering: elements keep their
// values, parents, names, bindings and events, which is what the project's code relies on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        private static Dispatcher _ui;
        private static readonly object _uiLock = new object();
        private Dictionary<DependencyProperty, object> _values;

        /// <summary>The one UI thread's dispatcher.</summary>
        public Dispatcher Dispatcher
        {
            get { return UiDispatcher; }
        }

        internal static Dispatcher UiDispatcher
        {
            get
            {
                lock (_uiLock)
                {
                    if (_ui == null)
                        _ui = new Dispatcher();
                    return _ui;
                }
            }
        }

        public bool CheckAccess()
        {
            return Dispatcher.CheckAccess();
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (_values != null && _values.TryGetValue(dp, out value))
                return value;
            return dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            if (_values == null)
                _values = new Dictionary<DependencyProperty, object>();
            _values[dp] = value;
            if (dp.Changed != null && !Equals(old, value))
                dp.Changed(this, new DependencyPropertyChangedEventArgs(dp, old, value));
        }
    }

    public class DependencyProperty
    {
        internal string Name;
        internal object DefaultValue;
        internal PropertyChangedCallback Changed;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty
            {
                Name = name,
                DefaultValue = typeMetadata != null ? typeMetadata.DefaultValue : (propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null),
                Changed = typeMetadata != null ? typeMetadata.PropertyChangedCallback : null
            };
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) { DefaultValue = defaultValue; PropertyChangedCallback = propertyChangedCallback; }
        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        internal SizeChangedEventArgs(Size previousSize, Size newSize)
        {
            PreviousSize = previousSize;
            NewSize = newSize;
        }
        public Size PreviousSize { get; private set; }
        public Size NewSize { get; private set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextWrapping { Wrap = 1, NoWrap = 2 }
    public enum TextAlignment { Center, Left, Right, Justify }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this() { TopLeft = TopRight = BottomRight = BottomLeft = uniformRadius; }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; HasTimeSpan = true; }
        public TimeSpan TimeSpan { get; private set; }
        public bool HasTimeSpan { get; private set; }
        public static implicit operator Duration(TimeSpan timeSpan) { return new Duration(timeSpan); }
    }

    /// <summary>Elements have no layout here: the visual tree is the logical one.</summary>
    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;

        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public Geometry Clip { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public Size RenderSize { get { return new Size(ActualSizeWidth, ActualSizeHeight); } }

        internal virtual double ActualSizeWidth { get { return 0; } }
        internal virtual double ActualSizeHeight { get { return 0; } }

        public event KeyEventHandler KeyUp;
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;

        /// <summary>The element this one stands in: a panel, content control, border, popup or list.</summary>
        internal UIElement VisualParent { get; private set; }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        internal void SetVisualParent(UIElement parent)
        {
            VisualParent = parent;
            var fe = this as FrameworkElement;
            if (fe != null)
            {
                fe.OnParentContextChanged();
                var parentElement = parent as FrameworkElement;
                if (parentElement != null && parentElement.IsLoaded)
                    Dispatcher.BeginInvoke(() => fe.RaiseLoaded());
            }
        }

        /// <summary>Sets a visual child's parent when it comes in and clears it when it goes.</summary>
        internal void Adopt(object oldChild, object newChild)
        {
            var old = oldChild as UIElement;
            if (old != null && old.VisualParent == this)
                old.SetVisualParent(null);
            var child = newChild as UIElement;
            if (child != null)
                child.SetVisualParent(this);
        }

        /// <summary>
        /// Ignores the given element and always returns a new MatrixTransform, unlike Silverlight,
        /// which gives the transform from this element to that one. Positions worked out through it
        /// won't reflect where the elements are.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            return new MatrixTransform();
        }

        /// <summary>Raises the key event as the phone's keyboard would (used by the phone program).</summary>
        public void RaiseKey(Key key)
        {
            if (KeyUp != null) KeyUp(this, new KeyEventArgs { Key = key, OriginalSource = this });
        }

        /// <summary>Raises a tap on this element (used by the phone program).</summary>
        public void RaiseTap()
        {
            if (Tap != null) Tap(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        private object _dataContext;
        private bool _hasDataContext;
        private double _width = double.NaN;
        private double _height = double.NaN;
        private ResourceDictionary _resources;
        private List<BindingExpression> _bindings;

        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public Style Style { get; set; }

        /// <summary>The names this element's XAML registered, when it is the root of a XAML file or template.</summary>
        internal Dictionary<string, object> NameScope { get; set; }

        internal bool IsLoaded { get; private set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        public ResourceDictionary Resources
        {
            get { return _resources ?? (_resources = new ResourceDictionary()); }
            set { _resources = value; }
        }

        internal bool HasResources
        {
            get { return _resources != null; }
        }

        public double Width
        {
            get { return _width; }
            // SizeChanged is raised at once on every set, even when the value doesn't change.
            // Silverlight raises it only after a layout pass that changes the rendered size.
            set { var old = RenderSize; _width = value; OnSizeChanged(old); }
        }

        public double Height
        {
            get { return _height; }
            set { var old = RenderSize; _height = value; OnSizeChanged(old); }
        }

        public double ActualWidth { get { return ActualSizeWidth; } }
        public double ActualHeight { get { return ActualSizeHeight; } }

        /// <summary>
        /// Without layout, the actual size is just the set Width, or 0 while it is unset (NaN). In
        /// Silverlight, the actual size comes from measure and arrange.
        /// </summary>
        internal override double ActualSizeWidth { get { return double.IsNaN(_width) ? 0 : _width; } }
        internal override double ActualSizeHeight { get { return double.IsNaN(_height) ? 0 : _height; } }

        private void OnSizeChanged(Size old)
        {
            if (SizeChanged != null)
                SizeChanged(this, new SizeChangedEventArgs(old, RenderSize));
        }

        /// <summary>Local value, or the parent's: the data context is inherited down the tree.</summary>
        public object DataContext
        {
            get
            {
                if (_hasDataContext)
                    return _dataContext;
                var parent = VisualParent as FrameworkElement;
                return parent != null ? parent.DataContext : null;
            }
            set
            {
                _dataContext = value;
                _hasDataContext = true;
                OnContextChanged();
            }
        }

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
            {
                var fe = e as FrameworkElement;
                object found;
                if (fe != null && fe.NameScope != null && fe.NameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }

        internal BindingExpression AddBinding(System.Reflection.PropertyInfo property, Binding binding)
        {
            if (_bindings == null)
                _bindings = new List<BindingExpression>();
            _bindings.RemoveAll(b => b.Property == property);
            var expression = new BindingExpression(this, property, binding);
            _bindings.Add(expression);
            expression.Refresh();
            return expression;
        }

        /// <summary>A control changed a TwoWay-bound property itself: the binding writes it back.</summary>
        internal void UpdateBindingSource(string propertyName)
        {
            if (_bindings != null)
                foreach (var b in _bindings.ToArray())
                    if (b.Property.Name == propertyName)
                        b.UpdateSource();
        }

        /// <summary>The inherited data context may have changed: re-read what depends on it.</summary>
        internal void OnParentContextChanged()
        {
            var own = _bindings == null ? null : _bindings.FirstOrDefault(b => b.Property.Name == "DataContext");
            if (own != null)
                own.Refresh();
            else if (!_hasDataContext)
                OnContextChanged();
        }

        private void OnContextChanged()
        {
            if (_bindings != null)
                foreach (var b in _bindings.ToArray())
                    if (b.Property.Name != "DataContext")
                        b.Refresh();
            foreach (var child in VisualChildren.ToArray())
            {
                var fe = child as FrameworkElement;
                if (fe != null)
                    fe.OnParentContextChanged();
            }
        }

        /// <summary>Raises Loaded on this element and everything below it, as when a page is shown.</summary>
        internal void RaiseLoaded()
        {
            IsLoaded = true;
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs { OriginalSource = this });
            foreach (var child in VisualChildren.ToArray())
            {
                var fe = child as FrameworkElement;
                if (fe != null && !fe.IsLoaded)
                    fe.RaiseLoaded();
            }
        }

        internal void RaiseUnloaded()
        {
            IsLoaded = false;
            foreach (var child in VisualChildren.ToArray())
            {
                var fe = child as FrameworkElement;
                if (fe != null && fe.IsLoaded)
                    fe.RaiseUnloaded();
            }
            if (Unloaded != null)
                Unloaded(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        private readonly Dictionary<object, object> _items = new Dictionary<object, object>();

        public object this[object key]
        {
            get { object v; return _items.TryGetValue(key, out v) ? v : null; }
            set { _items[key] = value; }
        }

        public void Add(object key, object value) { _items.Add(key, value); }
        public bool Contains(object key) { return _items.ContainsKey(key); }
        public bool ContainsKey(object key) { return _items.ContainsKey(key); }
        public bool Remove(object key) { return _items.Remove(key); }
        public void Clear() { _items.Clear(); }
        public int Count { get { return _items.Count; } }
        public ICollection<object> Keys { get { return _items.Keys; } }
        public ICollection<object> Values { get { return _items.Values; } }
        public bool TryGetValue(object key, out object value) { return _items.TryGetValue(key, out value); }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return _items; } }
        ICollection IDictionary.Keys { get { return _items.Keys; } }
        ICollection IDictionary.Values { get { return _items.Values; } }
        void IDictionary.Remove(object key) { _items.Remove(key); }
        public void Add(KeyValuePair<object, object> item) { _items.Add(item.Key, item.Value); }
        public bool Contains(KeyValuePair<object, object> item) { return ((ICollection<KeyValuePair<object, object>>)_items).Contains(item); }
        public void CopyTo(KeyValuePair<object, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<object, object>>)_items).CopyTo(array, arrayIndex); }
        public void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public bool Remove(KeyValuePair<object, object> item) { return _items.Remove(item.Key); }
        public IEnumerator<KeyValuePair<object, object>> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
        IDictionaryEnumerator IDictionary.GetEnumerator() { return _items.GetEnumerator(); }
    }

    /// <summary>
    /// Style is empty in this stub, with no setters or target type, so assigning one changes no
    /// property. In Silverlight, a style's setters apply to the element.
    /// </summary>
    public class Style : DependencyObject
    {
    }

    public class GeneralTransform : DependencyObject
    {
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }
}
