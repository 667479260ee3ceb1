// Stand-in for Silverlight's data binding (System.Windows.Data): one-way bindings from the inherited
// DataContext, re-read when the source raises PropertyChanged; TwoWay also
// writes a control's own changes back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public class Binding
    {
        public Binding() { Mode = BindingMode.OneWay; }
        public PropertyPath Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }

    /// <summary>One binding of one element's property.</summary>
    public class BindingExpression
    {
        private readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> _watched = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        private object _leaf;
        private PropertyInfo _leafProperty;

        internal BindingExpression(FrameworkElement target, PropertyInfo property, Binding binding)
        {
            Target = target;
            Property = property;
            ParentBinding = binding;
        }

        internal FrameworkElement Target { get; private set; }
        internal PropertyInfo Property { get; private set; }
        public Binding ParentBinding { get; private set; }

        internal void Refresh()
        {
            foreach (var w in _watched)
                w.Key.PropertyChanged -= w.Value;
            _watched.Clear();
            _leaf = null;
            _leafProperty = null;

            object value = Property.Name != "DataContext" ? Target.DataContext
                : Target.VisualParent is FrameworkElement ? ((FrameworkElement)Target.VisualParent).DataContext : null;
            if (value == null)
                return;

            string path = ParentBinding.Path != null ? ParentBinding.Path.Path : null;
            if (!string.IsNullOrEmpty(path) && path != ".")
            {
                foreach (string part in path.Split('.'))
                {
                    if (value == null)
                        return;
                    Watch(value, part);
                    PropertyInfo p = value.GetType().GetProperty(part);
                    if (p == null)
                        return;
                    _leaf = value;
                    _leafProperty = p;
                    value = p.GetValue(value, null);
                }
            }

            if (ParentBinding.Converter != null)
                value = ParentBinding.Converter.Convert(value, Property.PropertyType, ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
            object converted;
            if (Markup.XamlReader.TryCoerce(value, Property.PropertyType, out converted))
            {
                try { Property.SetValue(Target, converted, null); }
                catch (TargetInvocationException) { }
            }
        }

        /// <summary>A TwoWay target changed: write the new value back to the source.</summary>
        internal void UpdateSource()
        {
            object value;
            if (ParentBinding.Mode == BindingMode.TwoWay && _leafProperty != null && _leafProperty.CanWrite
                && Markup.XamlReader.TryCoerce(Property.GetValue(Target, null), _leafProperty.PropertyType, out value))
                _leafProperty.SetValue(_leaf, value, null);
        }

        private void Watch(object source, string part)
        {
            var notifier = source as INotifyPropertyChanged;
            if (notifier == null)
                return;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part)
                {
                    if (Target.CheckAccess())
                        Refresh();
                    else
                        Target.Dispatcher.BeginInvoke(Refresh);
                }
            };
            notifier.PropertyChanged += handler;
            _watched.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(notifier, handler));
        }
    }

}

namespace System.Windows
{
    public class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; private set; }
    }
}
