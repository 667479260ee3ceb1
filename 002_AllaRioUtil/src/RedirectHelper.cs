namespace AllaRio.Util
{
	/// <summary>
	/// Ids are five-digit strings that the redirect page resolves; the same id must not be reused
	/// for a different target.
	/// </summary>
	public class RedirectId
	{
		public class Onion
		{
			public const string AppUpdatesRssFeed = "00014";
			public const string OnionHomePage = "00015";
			public const string OnionVideoPage = "00019";
			public const string OnionOpinionPage = "00020";
			public const string OnionAudioFeed = "00021";
			public const string AppSettingsFile = "00022";
			public const string OnionDailyPage = "00023";
			public const string OnionSportsPage = "00024";
			public const string CalriVexOnionHomePage = "00025";
			public const string AppSettingsFileDebug = "00026";
			public const string OnionAudioPage = "00027";
			public const string OnionVideoPage2 = "00028";
			public const string AppInstallUrl = "00030";
			public const string OnionSearchPageNumbered = "00031";
			public const string OnionAdImage480x80 = "00032";
			public const string LiveTileProviderWithModeAndTracker = "00037";
			public const string ZalmeRenOfficialLogoJpg = "00053";
		}

		public class Twss
		{
			public const string TwssHomePage = "00040";
			public const string AppUpdatesRssFeed = "00041";
			public const string AppInstallUrl = "00042";
			public const string LiveTileProvider = "00043";
			public const string TwssJokeViewerPage = "00047";
		}

		public class AzDealTracker
		{
			public const string AzDealTrackerHomePage = "00001";
			public const string WP7MarketplaceFeedback = "00002";
			public const string PayPalDonate = "00003";
			public const string AmazonItemUrl = "00004";
			public const string AmazonSearchResultsMobile = "00005";
			public const string GoldBoxRss = "00006";
			public const string AmazonItemReviewUrl = "00007";
			public const string AmazonHomePage = "00008";
			public const string AzDealTrackerDataRefreshPage = "00010";
			public const string AzDealTrackerZuneMarketplaceDownload = "00011";
			public const string AppUpdatesRssFeed = "00012";
			public const string NeweggItemUrl = "00044";
			public const string NeweggSearchResultsMobile = "00045";
			public const string LiveTileScheduleProvider = "00046";
			public const string AmazonSpecificReviewUrl = "00052";
		}
	}

	/// <summary>
	/// Builds redirect links on the shared base url, which can be changed through BaseRedirectUrl
	/// for every caller of Current.
	/// </summary>
	public class RedirectHelper
	{
		private string _baseRedirectUrl = "http://www.redirect.example/r.aspx";
		private static RedirectHelper _current = new RedirectHelper();

		public static RedirectHelper Current
		{
			get
			{
				if (_current == null)
					_current = new RedirectHelper();
				return _current;
			}
		}

		/// <summary>
		/// The base url of the redirect page.
		/// </summary>
		public string BaseRedirectUrl
		{
			get { return _baseRedirectUrl; }
			set { if (value != _baseRedirectUrl) { _baseRedirectUrl = value; } }
		}

		/// <summary>
		/// Gets the url where to redirect the user to.
		/// </summary>
		/// <param name="rId">Redirect Id</param>
		/// <param name="rC">Redirect code or target which may be null.</param>
		/// <param name="rVs">Redirect variable strings which can either be null or an array where some/one value
		/// might be null.</param>
		/// <param name="cVs">(cookie values) same as rVs</param>
		/// <returns>Url to the redirect choose.</returns>
		public string GetRedirectUrl(string rId, string rC = null, string[] rVs = null, string[] cVs = null)
		{
			// Arguments are appended without escaping, so callers must pass values that are
			// already encoded for a query string.
			System.Text.StringBuilder urlBuilder = new System.Text.StringBuilder(BaseRedirectUrl);

			// rId
			urlBuilder.Append(string.Format("?rId={0}", rId));

			// rC is only appended when given.
			if (rC != null)
			{
				urlBuilder.Append(string.Format("&rC={0}", rC));
			}

			// rV's just get appended.
			if (rVs != null)
			{
				// A null entry is skipped but its index is still used, so positions stay stable:
				// for { "a", null, "c" } the result is "&rV0=a&rV2=c".
				for (int i = 0; i < rVs.Length; i++)
				{
					if (rVs[i] != null)
					{
						urlBuilder.Append(string.Format("&rV{0}={1}", i.ToString(), rVs[i]));
					}
				}
			}

			// cV's just get appended.
			if (cVs != null)
			{
				for (int i = 0; i < cVs.Length; i++)
				{
					if (cVs[i] != null)
					{
						urlBuilder.Append(string.Format("&cV{0}={1}", i.ToString(), cVs[i]));
					}
				}
			}

			return urlBuilder.ToString();
		}
	}
}
