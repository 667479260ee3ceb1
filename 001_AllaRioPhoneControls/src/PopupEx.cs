/*
 * Shows an element in a popup over a phone page and ties the popup's lifetime to that page. Show
 * records the page, hooks its back key and orientation events, hides the page's application bar
 * while remembering its earlier visibility, and builds a PopupContainer whose DataContext is this
 * object, so Title, SubTitle, Opacity, Width and Height are there for its bindings. Hide, reached
 * from the back key or the container's close button, unhooks those handlers, closes the popup and
 * restores the application bar. Show must come first, since Hide uses the popup and page that Show
 * sets.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;

namespace AllaRio.PhoneControls
{
    public class PopupEx : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        Popup Popup { get; set; }
        PopupContainer Container { get; set; }
        PhoneApplicationPage ParentPage { get; set; }
        /// <summary>
        /// Holds the application bar's visibility from before Show hid it, so Hide can put back
        /// that state instead of always making the bar visible.
        /// </summary>
        bool ParentPageApplicationBarVisibleBeforePopup { get; set; }
        
        private string _title;
        public string Title
        {
            get { return _title; }
            set 
            {
                if (value != _title) 
                {
                    _title = value;
                    NotifyPropertyChanged("Title");
                } 
            }
        }

        private string _subTitle;
        public string SubTitle
        {
            get { return _subTitle; }
            set 
            {
                if (value != _subTitle) 
                {
                    _subTitle = value;
                    NotifyPropertyChanged("SubTitle");
                } 
            }
        }

        /// <summary>
        /// Content reaches the container only inside Show, and this setter raises no change
        /// notification, so setting it after Show does not alter what is displayed.
        /// </summary>
        private UIElement _content;
        public UIElement Content
        {
            get { return _content; }
            set 
            { 
                if (value != _content)
                {
                    _content = value;
                }    
            }
        }

        private double _opacity = 0.95;
        public double Opacity
        {
            get { return _opacity; }
            set
            {
                if (value != _opacity)
                {
                    _opacity = value;
                    NotifyPropertyChanged("Opacity");
                }
            }
        }

        private int _width = 480;
        public int Width
        {
            get { return _width; }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    NotifyPropertyChanged("Width");
                }
            }
        }

        private int _height = 800;
        public int Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    _height = value;
                    NotifyPropertyChanged("Height");
                }
            }
        }

        
        public PopupEx()
        {
        }


        /// <summary>
        /// Cancelling the back key keeps the page from navigating away; while the popup is shown,
        /// the key only closes it.
        /// </summary>
        void ParentPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }

        
        public void Show(PhoneApplicationPage parent)
        {
            ParentPage = parent;
            ParentPage.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(ParentPage_BackKeyPress);
            ParentPage.OrientationChanged += new EventHandler<OrientationChangedEventArgs>(ParentPage_OrientationChanged);

            if (ParentPage.ApplicationBar != null)
            {
                ParentPageApplicationBarVisibleBeforePopup = ParentPage.ApplicationBar.IsVisible;
                ParentPage.ApplicationBar.IsVisible = false;
            }
            
            Container = new PopupContainer();
            Container.DataContext = this;
            // The close button is wired here and unwired in Hide, so a shown popup can also be
            // closed without the back key.
            Container._cmdClose.Click += new RoutedEventHandler(ContainerClose_Click);
            Container.Content = Content;

            Popup = new Popup();
            Popup.Child = Container;
            Popup.IsOpen = true;
        }

        void ParentPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            var newOrientation = e.Orientation;
            // PageOrientation is a set of flags, so testing the Landscape and Portrait bits
            // matches each of their left/right or up/down variants; landscape collapses the title
            // panel and close button, and portrait shows them again.
            if ((newOrientation & PageOrientation.Landscape) != 0)
            {
                Container._pnlTitle.Visibility = Visibility.Collapsed;
                Container._cmdClose.Visibility = Visibility.Collapsed;
            }
            else
            if ((newOrientation & PageOrientation.Portrait) != 0)
            {
                Container._pnlTitle.Visibility = Visibility.Visible;
                Container._cmdClose.Visibility = Visibility.Visible;
            }
        }

        void ContainerClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        void Hide()
        {
            // Handler removal is wrapped so that an exception there still lets the popup close and
            // the application bar be restored.
            try
            {
                if (ParentPage != null)
                {
                    ParentPage.BackKeyPress -= ParentPage_BackKeyPress;
                    ParentPage.OrientationChanged -= ParentPage_OrientationChanged;
                }
                if (Container != null && Container._cmdClose != null)
                {
                    Container._cmdClose.Click -= ContainerClose_Click;
                }
            }
            catch (Exception) { }
            Popup.IsOpen = false;
            if (ParentPage.ApplicationBar != null)
            {
                ParentPage.ApplicationBar.IsVisible = ParentPageApplicationBarVisibleBeforePopup;
            }
        }

    }
}
