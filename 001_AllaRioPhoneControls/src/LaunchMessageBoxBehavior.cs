using System;
namespace AllaRio.PhoneControls {
    /// <summary>
    /// Shows a MessageBox with an optional caption and message.
    /// </summary>
    public class LaunchMessageBoxBehavior : System.Windows.Interactivity.Behavior<System.Windows.Controls.Button> , System.ComponentModel.INotifyPropertyChanged {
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


        private string _message;
        /// <summary>
        /// Text to display in the body of the MessageBox. 
        /// </summary>
        public string Message {
            get { return _message; }
            set {
                if (value != _message) {
                    _message = value;

                    NotifyPropertyChanged("Message");
                }
            }
        }

        private string _caption;
        /// <summary>
        /// Text to display on the title of the MessageBox. 
        /// </summary>
        public string Caption {
            get { return _caption; }
            set {
                if (value != _caption) {
                    _caption = value;

                    NotifyPropertyChanged("Caption");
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
                    global::System.Windows.MessageBox.Show(this.Message, this.Caption, global::System.Windows.MessageBoxButton.OK);
                } catch (Exception ex) {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }

    }
}
