/*
 * Page that offers to e-mail a stored crash report. It takes the recipient and app name from its
 * query string. If no report exists when it loads, it shows a done panel instead of the prompt. OK
 * hands the report to LittleWatson for mailing, while Cancel and the hardware back key both
 * discard it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using AllaRio.Util;
using System.ComponentModel;

namespace AllaRio.PhoneControls
{
	public partial class LittleWatsonPage : PhoneApplicationPage
	{
		#region properties
		string _emailTo;
		public string EmailTo
		{
			get { return this._emailTo; }
			set
			{
				if (value != this._emailTo)
					this._emailTo = value;
			}
		}

		string _appName;
		public string AppName
		{
			get { return this._appName; }
			set
			{
				if (value != this._appName)
					this._appName = value;
			}
		}
		#endregion

		public class QueryStringKeys
		{
			public const string EmailTo = "to";
			public const string AppName = "app";
		}

		//ctor
		public LittleWatsonPage()
		{
			InitializeComponent();

			this.Loaded += new System.Windows.RoutedEventHandler(LittleWatsonPage_Loaded);
			this.BackKeyPress += new EventHandler<CancelEventArgs>(LittleWatsonPage_BackKeyPress);
		}

		void LittleWatsonPage_BackKeyPress(object sender, CancelEventArgs e)
		{
			// Leaving by the back key counts as declining, so the report is dropped and not
			// offered again.
			LittleWatson.SafeDeleteFile();
		}

		#region event handlers
		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);

			// These keys match the ones LittleWatson.ShowUxToHandlePreviousException writes into
			// the navigation URI.
			this.EmailTo = this.NavigationContext.SafeGetQueryStringValue(QueryStringKeys.EmailTo, null);
			this.AppName = this.NavigationContext.SafeGetQueryStringValue(QueryStringKeys.AppName, null);
		}

		void LittleWatsonPage_Loaded(object sender, RoutedEventArgs e)
		{
			// With no stored report there is nothing to send, so the prompt panel is hidden and
			// the done panel shown.
			if (!LittleWatson.PreviousExceptionExists())
			{
				this._pnlError.Visibility = System.Windows.Visibility.Collapsed;
				this._pnlDone.Visibility = System.Windows.Visibility.Visible;
			}
		}

		private void _cmdOK_Click(object sender, RoutedEventArgs e)
		{
			// Both buttons are disabled first so repeated taps cannot launch the e-mail task
			// twice.
			this._cmdOK.IsEnabled = false;
			this._cmdCancel.IsEnabled = false;

			LittleWatson.EmailPreviousException(this.EmailTo, this.AppName);
			LittleWatson.SafeDeleteFile();
		}

		private void _cmdCancel_Click(object sender, RoutedEventArgs e)
		{
			LittleWatson.SafeDeleteFile();
			this.NavigationService.GoBack();
		}
		#endregion

	}
}
