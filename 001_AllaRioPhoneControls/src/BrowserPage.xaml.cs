/*
 * Defines a browser page reached through a nested Task navigation object, which carries an initial
 * URL and the page's XAML location. The page's own InitialUrl reads and writes that value through
 * the task returned by Task.GetState for this page, so the page keeps no copy of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using AllaRio.Util;

namespace AllaRio.PhoneControls
{
    public partial class BrowserPage : PhoneApplicationPage
    {
        /// <summary>
        /// Navigation object for this page; its Uri is the relative component path of
        /// BrowserPage.xaml inside the AllaRio.PhoneControls assembly.
        /// </summary>
        public class Task : PageNavigationTask<Task>
        {
            private string _initialUrl;

            public string InitialUrl
            {
                get
                {
                    return _initialUrl;
                }
                set
                {
                    _initialUrl = value;
                }
            }

            public override Uri Uri
            {
                get
                {
                    const string xaml = "/AllaRio.PhoneControls;component/BrowserPage.xaml";
                    return new Uri(xaml, UriKind.Relative);
                }
            }
        }

        #region 

        /// <summary>
        /// With no task for this page the getter yields null and the setter drops the value, so a
        /// URL set before a task exists is lost.
        /// </summary>
        public string InitialUrl
        {
            get
            {
                Task task = Task.GetState(this);
                if (task == null)
                {
                    return null;
                }
                return task.InitialUrl;
            }
            set
            {
                Task task = Task.GetState(this);
                if (task != null)
                {
                    task.InitialUrl = value;
                }
            }
        }
        #endregion

        public BrowserPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Task task = Task.GetState(this);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }
    }
}
