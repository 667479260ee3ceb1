using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using AllaRio.PhoneControls;
using AllaRio.Util;
using System.Xml.Serialization;

namespace ZalmeRen
{
	public partial class SettingsPivotPage : PhoneApplicationPage
	{
		public class Task : PageNavigationTask<SettingsPivotPage.Task>
		{
			public override Uri Uri
			{
				get { return new Uri("/SettingsPivotPage.xaml", UriKind.Relative); }
			}
		}

		public SettingsPivotPage()
		{
			InitializeComponent();
			Loaded += Page_Loaded;
			DataContext = App.ViewModel;
			this._txtAppSettingsVersion.DataContext = App.AppSettings;
		}

		void Page_Loaded(object sender, RoutedEventArgs e)
		{
			this._txtArticleCacheSize.Text = string.Format("space used: {0:n} kb", AppStorageHelper.GetNewsItemsStorageSize() / 1000.0);
			InitializeLiveTileOptions();
			InitializeColorOptions();
			this._cbxProfanityFilter.IsChecked = App.UserSettings.UseProfanityFilter;
			this._cbxUseLiveTileGroupAsStartPage.IsChecked = App.UserSettings.UseLiveTileGroupAsStartPage;
			this._cbxCategoryAudio.IsChecked = App.UserSettings.ShowCategoryAudio;
			this._cbxCategoryFavorites.IsChecked = App.UserSettings.ShowCategoryFavorites;
			this._cbxCategoryPopular.IsChecked = App.UserSettings.ShowCategoryPopular;
			this._cbxCategorySearch.IsChecked = App.UserSettings.ShowCategorySearch;
			this._cbxCategorySettings.IsChecked = App.UserSettings.ShowCategorySettings;
			this._cbxCategorySports.IsChecked = App.UserSettings.ShowCategorySports;
			this._cbxCategoryToday.IsChecked = App.UserSettings.ShowCategoryToday;
			this._cbxCategoryVideo.IsChecked = App.UserSettings.ShowCategoryVideo;

            if (App.AppSettings.ShowAds)
                {
                    App.AdManager.GenerateAndPlaceAdControl(this._pnlAds, App.AppSettings.ShowAds,
                       App.AppSettings.GetAdProvider((int)ApplicationPagesWithAds.SettingsPage),
                       App.AppSettings.AdPublisherIdList[(int)ApplicationPagesWithAds.SettingsPage],
                       App.AppSettings.AdSetIdList[(int)ApplicationPagesWithAds.SettingsPage],
                       new Uri("http://www.service.example/service/adservice.asmx"));
                }

		}

		private void InitializeLiveTileOptions()
		{
			ObservableCollection<LiveTileOption> liveTileOptions = new ObservableCollection<LiveTileOption>
			{
				new LiveTileOption { Group = NewsItemGroup.Uninitialized },
				new LiveTileOption { Group = NewsItemGroup.TodaysNews },
				new LiveTileOption { Group = NewsItemGroup.SportsNews },
				new LiveTileOption { Group = NewsItemGroup.VideoNews },
				new LiveTileOption { Group = NewsItemGroup.AudioNews },
				new LiveTileOption { Group = NewsItemGroup.NoLiveTileGroup }
			};
			// A second load finds the list from the first still set, which must go before its
			// items can be cleared.
			this._cmbLiveTileNewsItemGroup.ItemsSource = null;
			this._cmbLiveTileNewsItemGroup.Items.Clear();
			this._cmbLiveTileNewsItemGroup.ItemsSource = liveTileOptions;
			this._cmbLiveTileNewsItemGroup.SelectedItem = App.UserSettings.LiveTileOption;
			this._cmbLiveTileNewsItemGroup.SelectionChanged += _cmbLiveTileNewsItemGroup_SelectionChanged;
			ObservableCollection<LiveTileHeadlineModeOption> liveTileHeadlineModeOptions = new ObservableCollection<LiveTileHeadlineModeOption>
			{
				new LiveTileHeadlineModeOption { Mode = HeadlineMode.Latest },
				new LiveTileHeadlineModeOption { Mode = HeadlineMode.Random }
			};
			this._cmbLiveTileHeadlineMode.ItemsSource = null;
			this._cmbLiveTileHeadlineMode.Items.Clear();
			this._cmbLiveTileHeadlineMode.ItemsSource = liveTileHeadlineModeOptions;
			this._cmbLiveTileHeadlineMode.SelectedItem = App.UserSettings.LiveTileHeadlineModeOption;
			this._cmbLiveTileHeadlineMode.SelectionChanged += _cmbLiveTileHeadlineMode_SelectionChanged;
			this._cmbLiveTileHeadlineMode.Visibility = (App.UserSettings.LiveTileOption.Group == NewsItemGroup.Uninitialized || App.UserSettings.LiveTileOption.Group == NewsItemGroup.NoLiveTileGroup) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
		}

		private void InitializeColorOptions()
		{
			ObservableCollection<ColorOption> colorOptions = new ObservableCollection<ColorOption> 
			{
				new ColorOption { UiName = "my phone accent color", IsResource=true, ColorValue="PhoneAccentColor" },
				new ColorOption { UiName = "magenta", ColorValue="#FFFF0097" },
				new ColorOption { UiName = "purple", ColorValue="#FFA200FF" },
				new ColorOption { UiName = "teal", ColorValue="#FF00ABA9" },
				new ColorOption { UiName = "lime", ColorValue="#FF8CBF26" },
				new ColorOption { UiName = "brown", ColorValue="#FFA05000" },
				new ColorOption { UiName = "pink", ColorValue="#FFE671B8" },
				new ColorOption { UiName = "orange", ColorValue="#FFF09609" },
				new ColorOption { UiName = "blue", ColorValue="#FF1BA1E2" },
				new ColorOption { UiName = "red", ColorValue="#FFE51400" },
				new ColorOption { UiName = "green", ColorValue="#FF339933" },
				new ColorOption { UiName = "white", ColorValue="#FFFFFFFF" },
				new ColorOption { UiName = "black", ColorValue="#FF000000" },
			};
			this._cmbAccentColor.DataContext = colorOptions;
			this._cmbAccentColor.SelectedItem = App.UserSettings.CustomAccentColor;
			this._cmbAccentColor.SelectionChanged += _cmbAccentColor_SelectionChanged;
		}

		void _cmbAccentColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ColorOption cmbAccentColorSelectedItem = null;
			if (e.AddedItems.Count == 1) cmbAccentColorSelectedItem = e.AddedItems[0] as ColorOption;

			if (cmbAccentColorSelectedItem != null)
			{
				App.UserSettings.CustomAccentColor = cmbAccentColorSelectedItem;
			}
		}

		void _cmbLiveTileNewsItemGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			LiveTileOption cmbLiveTileNewsItemGroupSelectedItem = null;
			if (e.AddedItems.Count == 1) cmbLiveTileNewsItemGroupSelectedItem = e.AddedItems[0] as LiveTileOption;

			if (cmbLiveTileNewsItemGroupSelectedItem != null)
			{
				App.UserSettings.LiveTileOption = cmbLiveTileNewsItemGroupSelectedItem;
				AllaRio.Util.Util.CreateTileSchedule(AllaRio.Util.RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.LiveTileProviderWithModeAndTracker, null, new string[] { App.UserSettings.LiveTileOption.Group.ToString(), App.UserSettings.LiveTileHeadlineModeOption.Mode.ToString(), App.ViewModel.UserId, App.ViewModel.ApplicationVersion }, null));

				this._cmbLiveTileHeadlineMode.Visibility = (cmbLiveTileNewsItemGroupSelectedItem.Group == NewsItemGroup.Uninitialized || cmbLiveTileNewsItemGroupSelectedItem.Group == NewsItemGroup.NoLiveTileGroup) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			}
		}

		void _cmbLiveTileHeadlineMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			LiveTileHeadlineModeOption cmbLiveTileHeadlineModeSelectedItem = null;
			if (e.AddedItems.Count == 1) cmbLiveTileHeadlineModeSelectedItem = e.AddedItems[0] as LiveTileHeadlineModeOption;

			if (cmbLiveTileHeadlineModeSelectedItem != null)
			{
				App.UserSettings.LiveTileHeadlineModeOption = cmbLiveTileHeadlineModeSelectedItem;
				AllaRio.Util.Util.CreateTileSchedule(AllaRio.Util.RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.LiveTileProviderWithModeAndTracker, null, new string[] { App.UserSettings.LiveTileOption.Group.ToString(), App.UserSettings.LiveTileHeadlineModeOption.Mode.ToString(), App.ViewModel.UserId, App.ViewModel.ApplicationVersion }, null));
			}
		}

		private void _cmdClearArticleCache_Click(object sender, RoutedEventArgs e)
		{
			AppStorageHelper.DeleteAllNewsItems();
			this._txtArticleCacheSize.Text = string.Format("space used: {0:n} kb", AppStorageHelper.GetNewsItemsStorageSize() / 1000.0);
		}

		private void ProfanityFilter_Checked(object sender, RoutedEventArgs e)
		{
				App.UserSettings.UseProfanityFilter = ConvertEx.SafeToBoolean(this._cbxProfanityFilter.IsChecked);
				NaiveProfanityFilter.Current.IsEnabled = App.UserSettings.UseProfanityFilter;
		}

		private void StartPage_Checked(object sender, RoutedEventArgs e)
		{
				App.UserSettings.UseLiveTileGroupAsStartPage = ConvertEx.SafeToBoolean(this._cbxUseLiveTileGroupAsStartPage.IsChecked);
		}

		private void ShowCategory_Checked(object sender, RoutedEventArgs e)
		{
			if (sender == this._cbxCategoryAudio)
			{
					App.UserSettings.ShowCategoryAudio = ConvertEx.SafeToBoolean(this._cbxCategoryAudio.IsChecked);
			}
			else if (sender == this._cbxCategoryFavorites)
			{
					App.UserSettings.ShowCategoryFavorites = ConvertEx.SafeToBoolean(this._cbxCategoryFavorites.IsChecked);
			}
			else if (sender == this._cbxCategoryPopular)
			{
					App.UserSettings.ShowCategoryPopular = ConvertEx.SafeToBoolean(this._cbxCategoryPopular.IsChecked);
			}
			else if (sender == this._cbxCategorySearch)
			{
					App.UserSettings.ShowCategorySearch = ConvertEx.SafeToBoolean(this._cbxCategorySearch.IsChecked);
			}
			else if (sender == this._cbxCategorySettings)
			{
			}
			else if (sender == this._cbxCategorySports)
			{
					App.UserSettings.ShowCategorySports = ConvertEx.SafeToBoolean(this._cbxCategorySports.IsChecked);
			}
			else if (sender == this._cbxCategoryToday)
			{
			}
			else if (sender == this._cbxCategoryVideo)
			{
					App.UserSettings.ShowCategoryVideo = ConvertEx.SafeToBoolean(this._cbxCategoryVideo.IsChecked);
			}
		}
	}

	public class LiveTileOption : INotifyPropertyChanged
	{
		NewsItemGroup _group = NewsItemGroup.TodaysNews;
		public NewsItemGroup Group { get { return _group; } set { if (value != _group) { _group = value; NotifyPropertyChanged("Group"); NotifyPropertyChanged("Description"); } } }

		[XmlIgnore]
		public string Description
		{
			get
			{
				string result = string.Empty;
				switch (this.Group)
				{
					case NewsItemGroup.AudioNews: result = "radio-news headline"; break;
					case NewsItemGroup.SportsNews: result = "sports headline"; break;
					case NewsItemGroup.VideoNews: result = "video headline"; break;
					case NewsItemGroup.NoLiveTileGroup: result = "disable live tile"; break;
					case NewsItemGroup.Uninitialized: result = "number of new headlines today"; break;
					case NewsItemGroup.TodaysNews:
					default: result = "breaking news headline"; break;
				}
				return result;
			}
		}

		public override bool Equals(object obj)
		{
			LiveTileOption other = obj as LiveTileOption;
			return other != null && this.Group.Equals(other.Group);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(String propertyName) { var e = PropertyChanged; if (e != null) e(this, new PropertyChangedEventArgs(propertyName)); }
	}

	public class LiveTileHeadlineModeOption : INotifyPropertyChanged
	{
		HeadlineMode _mode = HeadlineMode.Latest;
		public HeadlineMode Mode { get { return _mode; } set { if (value != _mode) { _mode = value; NotifyPropertyChanged("Mode"); NotifyPropertyChanged("Description"); } } }

		[XmlIgnore]
		public string Description
		{
			get
			{
				string result = string.Empty;
				switch (this.Mode)
				{
					case HeadlineMode.Random: result = "random"; break;
					case HeadlineMode.Latest:
					case HeadlineMode.Uninitialized:
					default: result = "latest"; break;
				}
				return result;
			}
		}
		public override bool Equals(object obj)
		{
			LiveTileHeadlineModeOption other = obj as LiveTileHeadlineModeOption;
			return other != null && this.Mode.Equals(other.Mode);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(String propertyName) { var e = PropertyChanged; if (e != null) e(this, new PropertyChangedEventArgs(propertyName)); }
	}

	public class ColorOption : INotifyPropertyChanged
	{
		string _uiName = string.Empty;
		bool _isResource = false;
		string _colorValue = string.Empty;

		public bool IsResource
		{
			get
			{
				return _isResource;
			}
			set
			{
				if (value != _isResource)
				{
					_isResource = value;
					NotifyPropertyChanged("IsResource");
				}
			}
		}

		public string UiName
		{
			get
			{
				return _uiName;
			}
			set
			{
				if (value != _uiName)
				{
					_uiName = value;
					NotifyPropertyChanged("UiName");
				}
			}
		}

		public string ColorValue
		{
			get
			{
				return _colorValue;
			}
			set
			{
				if (value != _colorValue)
				{
					_colorValue = value;
					NotifyPropertyChanged("ColorValue");
				}
			}
		}

		[XmlIgnore]
		public string BrushColor
		{
			get
			{
				try
				{
					if (!string.IsNullOrEmpty(this.ColorValue))
					{
						if (!this.IsResource) return ColorValue;
						else return Application.Current.Resources[ColorValue].ToString();
					}
					else { throw new InvalidOperationException("Cannot use this property if ColorValue is null or empty."); }
				}
				catch (Exception)
				{
					App.ViewModel.LogUsageToService("ex-sett-accent", "fell back to default color");
					return Application.Current.Resources["PhoneAccentColor"].ToString();
				}
			}
		}

		public override bool Equals(object obj)
		{
			ColorOption other = obj as ColorOption;
			return other != null && this.BrushColor.Equals(other.BrushColor);
		}

		/// <summary>
		/// Occurs when property value changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notify UI of property changes.
		/// </summary>
		/// <param name="propertyName"></param>
		private void NotifyPropertyChanged(String propertyName) { var e = PropertyChanged; if (e != null) e(this, new PropertyChangedEventArgs(propertyName)); }
	}
}
