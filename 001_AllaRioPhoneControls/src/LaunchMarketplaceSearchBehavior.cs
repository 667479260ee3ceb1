/*
 * Turns a button into a launcher for the phone Marketplace search: while the behavior is attached,
 * each click opens a MarketplaceSearchTask seeded with SearchTerm. SearchTerm raises
 * PropertyChanged only when its value actually changes, so it can be bound.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Tasks;

namespace AllaRio.PhoneControls
{
    public class LaunchMarketplaceSearchBehavior : Behavior<Button>, INotifyPropertyChanged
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

        private string _searchTerm;
        public string SearchTerm
        {
            get { return _searchTerm; }
            set
            {
                if (value != _searchTerm)
                {
                    _searchTerm = value;
                    NotifyPropertyChanged("SearchTerm");
                }
            }
        }


        /// <summary>
        /// The click handler is added in OnAttached and removed in OnDetaching, so clicks stop
        /// launching the search once the behavior is detached.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.Click += new RoutedEventHandler(AssociatedObject_Click);
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.Click -= new RoutedEventHandler(AssociatedObject_Click);
            base.OnDetaching();
        }

        void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            var b = AssociatedObject;
            if(b != null)
            {
                // Any exception from creating or showing the task, InvalidOperationException
                // included, is swallowed, so a failed launch leaves the click with no effect
                // instead of ending the app.
                try
                {
                    var task = new MarketplaceSearchTask();
                    task.SearchTerms = SearchTerm;
                    task.Show();
                }
                catch (InvalidOperationException)
                {}
                catch (Exception)
                {}
            }
        }
        
    }
}
