/*
 * A clickable tile showing a name, a body of either text or an image, and an optional count badge.
 * Mode chooses which body element is visible, the string properties write straight through to the
 * named elements, and the vertical image alignment setter also adjusts the image's grid row span.
 * Tile_Click relays a click to the Click event with this tile as sender.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AllaRio.Util;
using System.Windows.Media.Imaging;

namespace AllaRio.PhoneControls
{
    public partial class Tile : UserControl
    {
        public event EventHandler<EventArgs> Click;
        private void FireClick(EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var fire = Click;
            if (fire != null)
            {
                fire(this, e);
            }
        }

        private TileMode _tileMode = TileMode.Image;
        public TileMode Mode 
        { 
            get{return _tileMode;}
            set
            {
                _tileMode = value;
                // Any mode other than Text, the default Image included, shows the image and hides
                // the text.
                switch(value)
                {
                    case TileMode.Text:
                        _textContent.Visibility = Visibility.Visible;
                        _imageContent.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        _textContent.Visibility = Visibility.Collapsed;
                        _imageContent.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        public String TileName
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
        public String ContentText
        {
            get { return _textContent.Text; }
            set { _textContent.Text = value; }
        }
        public String ContentImagePath
        {
            get
            {
                return null;
            }
            set
            {
                if (value != null)
                {
                    // The path is read as a relative URI, so a string that is an absolute URI
                    // throws; null leaves the current image unchanged.
                    Uri r = new Uri(value, UriKind.Relative);
                    BitmapImage bitmap = new BitmapImage(r);
                    _imageContent.Source = bitmap;
                }
            }
        }

        public HorizontalAlignment HorizontalImageAlignment
        {
            get { return _imageContent == null ? HorizontalAlignment.Center : _imageContent.HorizontalAlignment; }
            set { if (_imageContent != null) { _imageContent.HorizontalAlignment = value; } }
        }
        public VerticalAlignment VerticalImageAlignment
        {
            get
            {
                return _imageContent == null ? VerticalAlignment.Center : _imageContent.VerticalAlignment;
            }
            set
            {
                if (_imageContent != null) 
                { 
                    _imageContent.VerticalAlignment = value;
                   
                    // A centred image spans one grid row; top, bottom or stretch alignment spans
                    // two.
                    int rowspan = _imageContent.VerticalAlignment == VerticalAlignment.Center ? 1 : 2;
                    Grid.SetRowSpan(_imageContent, rowspan);
                }
            }
        }

        public int TileCount
        {
            get { return ConvertEx.SafeToInt32(_txtCount.Text); }
            set 
            {
                // The count is clamped to 0..99 before display: for example -3 shows 0 with the
                // badge collapsed, and 150 shows 99 with the badge visible. The getter reads the
                // displayed text back, so it reflects the clamped value.
                int bounded = System.Math.Min(System.Math.Max(value, 0), 99);
                if (bounded == 0)
                {
                    _tileCount.Visibility = Visibility.Collapsed;
                }
                else if (value > 0)
                {
                    _tileCount.Visibility = Visibility.Visible;
                }
                _txtCount.Text = bounded.ToString();
            }
        }

        public Tile()
        {
            InitializeComponent();
        }

        private void Tile_Click(object sender, RoutedEventArgs e)
        {
            FireClick(e);
        }
    }
}
