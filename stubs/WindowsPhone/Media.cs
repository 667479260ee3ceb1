// Stand-in for Silverlight's System.Windows.Media (brushes, colours, transforms, geometry, images)
// and System.Windows.Media.Animation. Nothing is drawn. A storyboard, when begun, sets each
// animation's final value on its target at once and then raises Completed (unless it repeats
// forever), so code that waits on an animation's end state sees it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        /// <summary>"#AARRGGBB", "#RRGGBB" or a name from Colors.</summary>
        internal static Color Parse(string text)
        {
            text = text.Trim();
            if (text.StartsWith("#"))
            {
                string hex = text.Substring(1);
                if (hex.Length == 6)
                    hex = "FF" + hex;
                uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return FromArgb((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
            PropertyInfo named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
                throw new FormatException("Not a colour: " + text);
            return (Color)named.GetValue(null, null);
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color DarkGray { get { return Color.FromArgb(255, 169, 169, 169); } }
        public static Color LightGray { get { return Color.FromArgb(255, 211, 211, 211); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Brown { get { return Color.FromArgb(255, 165, 42, 42); } }
        public static Color Magenta { get { return Color.FromArgb(255, 255, 0, 255); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
    }

    public abstract class Brush : DependencyObject
    {
        public double Opacity { get; set; } = 1;
        public Transform Transform { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    public abstract class TileBrush : Brush
    {
        public Stretch Stretch { get; set; }
        public AlignmentX AlignmentX { get; set; }
        public AlignmentY AlignmentY { get; set; }
    }

    public class ImageBrush : TileBrush
    {
        public ImageSource ImageSource { get; set; }
    }

    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped, Individualizing, AcquiringLicense }

    public enum Stretch { None, Fill, Uniform, UniformToFill }
    public enum AlignmentX { Left, Center, Right }
    public enum AlignmentY { Top, Center, Bottom }

    public abstract class ImageSource : DependencyObject
    {
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; private set; }
    }

    public struct FontWeight
    {
    }

    public static class FontWeights
    {
        /// <summary>
        /// Normal and Bold both return the same empty FontWeight here, so the two cannot be told
        /// apart, unlike Silverlight, where they carry different weights.
        /// </summary>
        public static FontWeight Normal { get { return new FontWeight(); } }
        public static FontWeight Bold { get { return new FontWeight(); } }
    }

    public struct FontStyle
    {
    }

    public struct Matrix
    {
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public static Matrix Identity { get { return new Matrix { M11 = 1, M22 = 1 }; } }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public class MatrixTransform : Transform
    {
        public MatrixTransform() { Matrix = Matrix.Identity; }
        public Matrix Matrix { get; set; }
    }

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double SkewX { get; set; }
        public double SkewY { get; set; }
        public double Rotation { get; set; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
    }

    public abstract class Geometry : DependencyObject
    {
    }

    public class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            var e = reference as UIElement;
            return e != null ? e.VisualParent : null;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            var e = reference as UIElement;
            return e != null ? e.VisualChildren.Count() : 0;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    /// <summary>A snapshot of an element: its size only, as nothing is drawn.</summary>
    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
        }

        /// <summary>
        /// The transform argument is ignored here, and no pixels are captured; Silverlight renders
        /// the element through that transform into the bitmap.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform)
        {
            PixelWidth = (int)element.RenderSize.Width;
            PixelHeight = (int)element.RenderSize.Height;
        }
    }
}

namespace System.Windows.Media.Animation
{
    public enum FillBehavior { HoldEnd, Stop }

    public struct RepeatBehavior
    {
        public RepeatBehavior(string text) : this() { IsForever = text == "Forever"; }
        internal bool IsForever { get; private set; }
        public static RepeatBehavior Forever { get { return new RepeatBehavior("Forever"); } }
    }

    public abstract class Timeline : DependencyObject
    {
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Timeline), null);
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Timeline), null);

        public Duration Duration { get; set; }
        public TimeSpan? BeginTime { get; set; }
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
        public FillBehavior FillBehavior { get; set; }
        public event EventHandler Completed;

        /// <summary>The names of the XAML this timeline came from, to find its targets.</summary>
        internal Dictionary<string, object> NameScope;

        internal void RaiseCompleted()
        {
            if (Completed != null)
                Completed(this, EventArgs.Empty);
        }

        /// <summary>Sets the animation's final value on its target.</summary>
        internal virtual void ApplyEnd(Dictionary<string, object> names) { }
    }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        private bool _running;

        public Storyboard() { Children = new List<Timeline>(); }
        public List<Timeline> Children { get; private set; }

        public static void SetTargetName(Timeline element, string name) { element.SetValue(TargetNameProperty, name); }
        public static string GetTargetName(Timeline element) { return (string)element.GetValue(TargetNameProperty); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.SetValue(TargetPropertyProperty, path); }
        public static PropertyPath GetTargetProperty(Timeline element) { return (PropertyPath)element.GetValue(TargetPropertyProperty); }

        public void Begin()
        {
            _running = true;
            foreach (Timeline child in Children)
                child.ApplyEnd(NameScope ?? new Dictionary<string, object>());
            if (!RepeatBehavior.IsForever && !Children.Any(c => c.RepeatBehavior.IsForever))
                Dispatcher.BeginInvoke(() => { if (_running) { _running = false; RaiseCompleted(); } });
        }

        /// <summary>
        /// Here Stop only keeps a pending Completed from being raised and leaves every final value
        /// set by Begin in place, unlike Silverlight, where Stop returns animated properties to
        /// their values from before the animation.
        /// </summary>
        public void Stop() { _running = false; }
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public double? By { get; set; }

        /// <summary>
        /// Only To is applied here, so an animation given only From or By leaves its target
        /// unchanged, and AutoReverse and FillBehavior.Stop still leave it at To; in Silverlight,
        /// By moves the value by that amount, and those two settings end at the starting value.
        /// </summary>
        internal override void ApplyEnd(Dictionary<string, object> names)
        {
            if (To.HasValue)
                AnimationTarget.Set(this, names, To.Value);
        }
    }

    /// <summary>Resolves Storyboard.TargetName and a TargetProperty path such as "Opacity",
    /// "(UIElement.Opacity)" or "(UIElement.RenderTransform).(CompositeTransform.TranslateY)".</summary>
    internal static class AnimationTarget
    {
        internal static void Set(Timeline timeline, Dictionary<string, object> names, object value)
        {
            string name = Storyboard.GetTargetName(timeline);
            PropertyPath path = Storyboard.GetTargetProperty(timeline);
            object target = null;
            if (name != null)
                names.TryGetValue(name, out target);
            if (target == null || path == null || path.Path == null)
                return;
            string[] steps = path.Path.Split(new[] { ")." }, StringSplitOptions.None).Select(s => s.Trim('(', ')')).ToArray();
            for (int i = 0; i < steps.Length && target != null; i++)
            {
                string propertyName = steps[i].Substring(steps[i].LastIndexOf('.') + 1);
                PropertyInfo property = target.GetType().GetProperty(propertyName);
                if (property == null)
                    return;
                if (i < steps.Length - 1)
                {
                    target = property.GetValue(target, null);
                    continue;
                }
                object converted;
                if (property.CanWrite && XamlReader.TryCoerce(value, property.PropertyType, out converted))
                    property.SetValue(target, converted, null);
            }
        }
    }
}
