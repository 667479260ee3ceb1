/*
 * Shows an advertisement fetched from a SOAP ad service. The constructor points a client at the
 * given endpoint and subscribes to its completion event, LoadRemoteAd starts an asynchronous
 * request, and the completion handler parses the returned XAML string into a UserControl that
 * becomes this control's content. Until a request succeeds, the control keeps whatever content it
 * already had.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AllaRio.PhoneControls.AdService;
using System.ServiceModel;
using System.Xml.Serialization;

namespace AllaRio.PhoneControls
{
    public class ServerBasedAdControl : UserControl, INotifyPropertyChanged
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

        private AdServiceSoapClient _svc;
        [XmlIgnore]
        public AdServiceSoapClient AdService
        {
            get{return _svc;}
            private set
            {
                _svc = value;
            }
        }
        
        public ServerBasedAdControl(Uri serviceEndpoint)
        {
            // If building the client fails, the exception is swallowed and AdService may stay
            // null, in which case LoadRemoteAd does nothing.
            try
            {
                this.AdService = new AdServiceSoapClient();
                this.AdService.ChannelFactory.Endpoint.Address = new EndpointAddress(serviceEndpoint);
                this.AdService.GetAdCompleted += new EventHandler<GetAdCompletedEventArgs>(AdService_GetAdCompleted);
            }
            catch (Exception)
            {

            }
        }


        public void LoadRemoteAd()
        {
            if (this.AdService != null)
                this.AdService.GetAdAsync(-1);
        }

        private void AdService_GetAdCompleted(object sender, GetAdCompletedEventArgs e)
        {
            // Only a call without an error replaces the content; the result must be XAML whose
            // root is a UserControl, otherwise the parse or cast throws and the catch leaves the
            // old content.
            if (e.Error == null) // show ad
            {
                try
                {
                    var control = (UserControl)XamlReader.Load(e.Result);
                    this.Content = control;
                }
                catch (Exception)
                {
                    // markup that does not load as a user control shows no ad
                }
            }
        }
    }
}
