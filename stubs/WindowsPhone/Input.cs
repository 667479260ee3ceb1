// Stand-in for Silverlight's System.Windows.Input (keys, tap event args, input scopes)
// and System.Windows.Ink, which the project's files import.
using System;

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Delete = 19, Unknown = 255
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
        public int PlatformKeyCode { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public Point GetPosition(UIElement relativeTo) { return new Point(); }
    }

    public enum InputScopeNameValue { Default = 0, Url = 1, EmailNameOrAddress = 45, Number = 29, Text = 49, Search = 50, TelephoneNumber = 32 }

    public class InputScopeName : DependencyObject
    {
        public InputScopeNameValue NameValue { get; set; }
    }

    public class InputScope : DependencyObject
    {
        public InputScope() { Names = new System.Collections.Generic.List<InputScopeName>(); }
        public InputScope(string name) : this() { Names.Add(new InputScopeName { NameValue = (InputScopeNameValue)Enum.Parse(typeof(InputScopeNameValue), name, true) }); }
        public System.Collections.Generic.List<InputScopeName> Names { get; private set; }
    }
}

namespace System.Windows.Ink
{
    public class StrokeCollection
    {
    }
}
