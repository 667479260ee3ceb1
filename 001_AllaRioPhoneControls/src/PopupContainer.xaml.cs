/*
 * Hosts a single element in its content panel; Content reads the panel's first child, or null when
 * the panel is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace AllaRio.PhoneControls
{
    public partial class PopupContainer : UserControl
    {
        private UIElement _content;
        public UIElement Content
        {
            get
            {
                if (_contentPanel.Children.Count > 0)
                {
                    return _contentPanel.Children[0];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The panel is cleared before adding, so only the most recently set element is
                // hosted.
                _contentPanel.Children.Clear();
                _contentPanel.Children.Add(value);
            }
        }

        public PopupContainer()
        {
            InitializeComponent();
        }
    }
}
