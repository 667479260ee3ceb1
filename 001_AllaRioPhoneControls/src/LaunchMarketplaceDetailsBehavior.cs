using System;
namespace AllaRio.PhoneControls {
    /// <summary>
    /// Launches the marketplace detail page.
    /// </summary>
    public class LaunchMarketplaceDetailsBehavior : System.Windows.Interactivity.Behavior<System.Windows.Controls.Button> , System.ComponentModel.INotifyPropertyChanged {
        #region PropertyChanged

        /// <summary>
        /// Implements INotifyPropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Helper method to raise a property changed event
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion


        private string _appId;
        /// <summary>
        /// A wrapper class for Microsoft.Phone.Tasks.MarketplaceDetailTask. See http://msdn.microsoft.com/en-us/library/microsoft.phone.tasks.marketplacedetailtask(v=VS.92).aspx
        /// </summary>
        /// <remarks>
        /// <p>
        /// <b>A phone must have the Zune client installed for the detail page to load properly.</b>
        /// </p>
        /// <p>
        /// <b>ApplicationId should be set to the Full App Id not the Product Id.</b><br/>
        /// </p>
        /// </remarks>
        public string AppId {
            get { return _appId; }
            set {
                if (value != _appId) {
                    _appId = value;
                    NotifyPropertyChanged("AppId");
                }
            }
        }

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnAttached() {
            AssociatedObject.Click += AssociatedObject_Click;
            base.OnAttached();
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
        protected override void OnDetaching() {
            AssociatedObject.Click -= AssociatedObject_Click;
            base.OnDetaching();
        }

        private void AssociatedObject_Click(object sender, global::System.Windows.RoutedEventArgs e) {
            var button = AssociatedObject;
            if (button != null) {
                try {
                    var marketplaceDetailTask = new global::Microsoft.Phone.Tasks.MarketplaceDetailTask {
                        ContentType = global::Microsoft.Phone.Tasks.MarketplaceContentType.Applications,
                        ContentIdentifier = new Guid(this.AppId).ToString()
                    };
                    marketplaceDetailTask.Show();
                } catch (System.InvalidOperationException) {
                } catch (Exception ex) {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }
    }
}
