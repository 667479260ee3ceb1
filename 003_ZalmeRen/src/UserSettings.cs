/*
 * Keeps the application's preferences as key/value pairs in the application-wide isolated storage
 * settings and exposes each one as a typed property. Each getter calls GetValueOrDefault with a
 * key from SettingNames and a fallback from SettingDefaults. Each setter calls AddOrUpdateValue
 * and then Save at once, so every assignment writes the store out. The only shared state is the
 * store reference taken in the constructor. The CustomAccentColor setter also copies the chosen
 * colour into an application-level brush resource.
 */
namespace ZalmeRen {
    
    
    /// <summary>
    /// Each instance reads and writes the same application-wide settings dictionary, so values
    /// written through one instance are visible through any other.
    /// </summary>
    public class UserSettings {
        
        /// <summary>
        /// Set once in the constructor. If obtaining the settings threw there, the field stays null
        /// for the life of the instance.
        /// </summary>
        private System.IO.IsolatedStorage.IsolatedStorageSettings _isolatedStore;
        
        /// <summary>
        /// Exceptions from opening the settings are swallowed here, so construction itself does not
        /// fail.
        /// </summary>
        public UserSettings() {
            try {
                this._isolatedStore = System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings;
            }
            catch (System.Exception) {
            }
        }
        
        /// <summary>
        /// Returns true when the key was added or its value was replaced. It returns false when the
        /// stored value is the same object or when an unexpected exception occurs. The caller still
        /// has to call Save for the change to be persisted.
        /// </summary>
        public bool AddOrUpdateValue(string Key, object value) {
            bool valueChanged = false;
            try {
                // Reading the indexer first is what detects a missing key: the dictionary indexer
                // throws KeyNotFoundException rather than returning null, and that sends control
                // to the Add branch below.
                if (this._isolatedStore[Key] != value) {
                    this._isolatedStore[Key] = value;
                    valueChanged = true;
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException) {
                // This is the path for the first write of a key. For example, setting UserEmail to
                // "x" on a fresh install throws here, adds the pair and reports true.
                this._isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            catch (System.ArgumentException) {
                // An ArgumentException from the lookup is handled the same way as a missing key.
                // An exception raised by Add inside either catch block is not caught by the
                // general catch below and reaches the caller.
                this._isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            catch (System.Exception) {
            }
            // Stays false when the general catch swallowed an error, for example when
            // _isolatedStore is null after a failed constructor.
            return valueChanged;
        }
        
        /// <summary>
        /// Falls back to defaultValue only for a missing key or an ArgumentException. Any other
        /// exception reaches the caller.
        /// </summary>
        public valueType GetValueOrDefault<valueType>(string Key, valueType defaultValue) {
            try {
                // The stored object is unboxed or cast directly to the requested type. If the
                // stored value has a different type, this throws InvalidCastException, which is
                // not caught here.
                return (valueType)this._isolatedStore[Key];
            }
            catch (System.Collections.Generic.KeyNotFoundException) {
                return defaultValue;
            }
            catch (System.ArgumentException) {
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Persists the whole settings dictionary, not just the last key written. Every property
        /// setter calls this right after its write.
        /// </summary>
        public void Save() {
            this._isolatedStore.Save();
        }
        
        /// <summary>
        /// Every property below follows this pattern: the getter returns the stored value or the
        /// matching SettingDefaults entry, and the setter stores the value and saves immediately.
        /// </summary>
        public string UserEmail {
            get {
                return this.GetValueOrDefault<string>(SettingNames.UserEmail, SettingDefaults.UserEmail);
            }
            set {
                this.AddOrUpdateValue(SettingNames.UserEmail, value);
                this.Save();
            }
        }
        
        public string UserId {
            get {
                return this.GetValueOrDefault<string>(SettingNames.UserId, SettingDefaults.UserId);
            }
            set {
                this.AddOrUpdateValue(SettingNames.UserId, value);
                this.Save();
            }
        }
        
        public string FacebookAccessToken {
            get {
                return this.GetValueOrDefault<string>(SettingNames.FacebookAccessToken, SettingDefaults.FacebookAccessToken);
            }
            set {
                this.AddOrUpdateValue(SettingNames.FacebookAccessToken, value);
                this.Save();
            }
        }
        
        public string ServiceEndpointAddress {
            get {
                return this.GetValueOrDefault<string>(SettingNames.ServiceEndpointAddress, SettingDefaults.ServiceEndpointAddress);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ServiceEndpointAddress, value);
                this.Save();
            }
        }
        
        public bool FirstRunComplete {
            get {
                // Both conditions must hold. The stored flag must be true, and the stored email,
                // after trimming, must be non-empty. For example, a flag of true with an email of
                // "  " trims to "" and yields false. With nothing stored, the default email ""
                // also gives false.
                return this.GetValueOrDefault<bool>(SettingNames.FirstRunComplete, SettingDefaults.FirstRunComplete)
                    && !string.IsNullOrEmpty(this.UserEmail.Trim());
            }
            set {
                this.AddOrUpdateValue(SettingNames.FirstRunComplete, value);
                this.Save();
            }
        }
        
        public bool UseProfanityFilter {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.UseProfanityFilter, SettingDefaults.UseProfanityFilter);
            }
            set {
                this.AddOrUpdateValue(SettingNames.UseProfanityFilter, value);
                this.Save();
            }
        }
        
        public bool CheckForAppUpdates {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.CheckForAppUpdates, SettingDefaults.CheckForAppUpdates);
            }
            set {
                this.AddOrUpdateValue(SettingNames.CheckForAppUpdates, value);
                this.Save();
            }
        }
        
        public LiveTileOption LiveTileOption {
            get {
                return this.GetValueOrDefault<LiveTileOption>(SettingNames.LiveTileOption, SettingDefaults.LiveTileOption);
            }
            set {
                this.AddOrUpdateValue(SettingNames.LiveTileOption, value);
                this.Save();
            }
        }
        
        public LiveTileHeadlineModeOption LiveTileHeadlineModeOption {
            get {
                return this.GetValueOrDefault<LiveTileHeadlineModeOption>(SettingNames.LiveTileHeadlineModeOption, SettingDefaults.LiveTileHeadlineModeOption);
            }
            set {
                this.AddOrUpdateValue(SettingNames.LiveTileHeadlineModeOption, value);
                this.Save();
            }
        }
        
        /// <summary>
        /// With no stored value, this reads DateTime.MinValue from SettingDefaults, so callers can
        /// compare against MinValue to tell that no date has been recorded.
        /// </summary>
        public System.DateTime FirstRunDate {
            get {
                return this.GetValueOrDefault<System.DateTime>(SettingNames.FirstRunDate, SettingDefaults.FirstRunDate);
            }
            set {
                this.AddOrUpdateValue(SettingNames.FirstRunDate, value);
                this.Save();
            }
        }
        
        /// <summary>
        /// A fresh install reads 1 here before anything has been written, not 0.
        /// </summary>
        public int AppRunCount {
            get {
                return this.GetValueOrDefault<int>(SettingNames.AppRunCount, SettingDefaults.AppRunCount);
            }
            set {
                this.AddOrUpdateValue(SettingNames.AppRunCount, value);
                this.Save();
            }
        }
        
        public bool PromptForMarketplaceReviewComplete {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.PromptForMarketplaceReviewComplete, SettingDefaults.PromptForMarketplaceReviewComplete);
            }
            set {
                this.AddOrUpdateValue(SettingNames.PromptForMarketplaceReviewComplete, value);
                this.Save();
            }
        }
        
        /// <summary>
        /// Unlike the other setters, this one also updates a shared brush resource before saving.
        /// If that step throws, Save is not reached and the new value stays unsaved in the
        /// in-memory dictionary.
        /// </summary>
        public ColorOption CustomAccentColor {
            get {
                return this.GetValueOrDefault<ColorOption>(SettingNames.CustomAccentColor, SettingDefaults.CustomAccentColor);
            }
            set {
                this.AddOrUpdateValue(SettingNames.CustomAccentColor, value);
                // The brush is looked up in the application resources on each assignment. If the
                // resource is missing or is not a SolidColorBrush, only the stored setting
                // changes.
                System.Windows.Media.SolidColorBrush accentBrush = System.Windows.Application.Current.Resources["CustomAccentBrush"] as System.Windows.Media.SolidColorBrush;
                if (accentBrush != null) {
                    // Builds a one-element XAML fragment whose Background attribute is the
                    // BrushColor string. Parsing it lets the XAML loader convert that string into
                    // a brush, which avoids parsing the colour text by hand.
                    string canvasXaml = string.Format("<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Background=\"{0}\"/>", value.BrushColor);
                    System.Windows.Controls.Canvas canvas = (System.Windows.Controls.Canvas)System.Windows.Markup.XamlReader.Load(canvasXaml);
                    // The existing brush object is changed in place rather than replaced in the
                    // resources, so anything already using CustomAccentBrush picks up the new
                    // colour.
                    accentBrush.Color = ((System.Windows.Media.SolidColorBrush)canvas.Background).Color;
                }
                this.Save();
            }
        }
        
        public bool UseLiveTileGroupAsStartPage {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.UseLiveTileGroupAsStartPage, SettingDefaults.UseLiveTileGroupAsStartPage);
            }
            set {
                this.AddOrUpdateValue(SettingNames.UseLiveTileGroupAsStartPage, value);
                this.Save();
            }
        }
        
        public bool ShowBackgroundDownloadMessage {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowBackgroundDownloadMessage, SettingDefaults.ShowBackgroundDownloadMessage);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowBackgroundDownloadMessage, value);
                this.Save();
            }
        }
        
        public int BackgroundDownloadMessageShownCount {
            get {
                return this.GetValueOrDefault<int>(SettingNames.BackgroundDownloadMessageShownCount, SettingDefaults.BackgroundDownloadMessageShownCount);
            }
            set {
                this.AddOrUpdateValue(SettingNames.BackgroundDownloadMessageShownCount, value);
                this.Save();
            }
        }
        
        public bool ShowCategoryToday {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategoryToday, SettingDefaults.ShowCategoryToday);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategoryToday, value);
                this.Save();
            }
        }
        
        public bool ShowCategoryVideo {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategoryVideo, SettingDefaults.ShowCategoryVideo);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategoryVideo, value);
                this.Save();
            }
        }
        
        public bool ShowCategoryAudio {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategoryAudio, SettingDefaults.ShowCategoryAudio);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategoryAudio, value);
                this.Save();
            }
        }
        
        public bool ShowCategorySports {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategorySports, SettingDefaults.ShowCategorySports);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategorySports, value);
                this.Save();
            }
        }
        
        public bool ShowCategorySettings {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategorySettings, SettingDefaults.ShowCategorySettings);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategorySettings, value);
                this.Save();
            }
        }
        
        public bool ShowCategorySearch {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategorySearch, SettingDefaults.ShowCategorySearch);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategorySearch, value);
                this.Save();
            }
        }
        
        public bool ShowCategoryPopular {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategoryPopular, SettingDefaults.ShowCategoryPopular);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategoryPopular, value);
                this.Save();
            }
        }
        
        public bool ShowCategoryFavorites {
            get {
                return this.GetValueOrDefault<bool>(SettingNames.ShowCategoryFavorites, SettingDefaults.ShowCategoryFavorites);
            }
            set {
                this.AddOrUpdateValue(SettingNames.ShowCategoryFavorites, value);
                this.Save();
            }
        }
        
        /// <summary>
        /// These strings are the persisted dictionary keys. Changing a value here makes previously
        /// saved data under the old key unreachable, and readers then fall back to the defaults.
        /// </summary>
        public class SettingNames {
            public const string UserEmail = "UserEmail";
            public const string UserId = "UserId";
            public const string FirstRunComplete = "FirstRunComplete";
            public const string ServiceEndpointAddress = "ServiceEndpointAddress";
            public const string CheckForAppUpdates = "CheckForAppUpdates";
            public const string FacebookAccessToken = "FacebookAccessToken";
            public const string LiveTileOption = "LiveTileOption";
            public const string LiveTileHeadlineModeOption = "LiveTileHeadlineModeOption";
            public const string FirstRunDate = "FirstRunDate";
            public const string AppRunCount = "AppRunCount";
            /// <summary>
            /// The persisted key text differs from the constant's name. Existing stored values are
            /// found only under this exact string, so the two names must not be made to match by
            /// editing the value.
            /// </summary>
            public const string PromptForMarketplaceReviewComplete = "PromptForFeedbackComplete";
            public const string CustomAccentColor = "CustomAccentColor";
            public const string UseProfanityFilter = "UseProfanityFilter";
            public const string UseLiveTileGroupAsStartPage = "UseLiveTileGroupAsStartPage";
            public const string ShowBackgroundDownloadMessage = "ShowBackgroundDownloadMessage";
            public const string BackgroundDownloadMessageShownCount = "BackgroundDownloadMessageShownCount";
            public const string ShowCategoryToday = "ShowCategoryToday";
            public const string ShowCategoryVideo = "ShowCategoryVideo";
            public const string ShowCategoryAudio = "ShowCategoryAudio";
            public const string ShowCategorySports = "ShowCategorySports";
            public const string ShowCategorySettings = "ShowCategorySettings";
            public const string ShowCategoryPopular = "ShowCategoryPopular";
            public const string ShowCategorySearch = "ShowCategorySearch";
            public const string ShowCategoryFavorites = "ShowCategoryFavorites";
        }
        
        /// <summary>
        /// Fallback values returned by the getters when a key has never been written. Simple values
        /// are compile-time constants. Object and DateTime defaults must be static readonly fields
        /// because C# constants cannot hold them.
        /// </summary>
        public class SettingDefaults {
            public const string UserEmail = "";
            public const string UserId = "";
            public const bool FirstRunComplete = false;
            public const string ServiceEndpointAddress = "http://feeds.example/onion/OnionService.asmx";
            public const bool CheckForAppUpdates = true;
            public const string FacebookAccessToken = "";
            /// <summary>
            /// This is the value returned before any run count has been stored.
            /// </summary>
            public const int AppRunCount = 1;
            public const bool PromptForMarketplaceReviewComplete = false;
            public const bool UseProfanityFilter = true;
            public const bool UseLiveTileGroupAsStartPage = true;
            public const bool ShowBackgroundDownloadMessage = true;
            public const int BackgroundDownloadMessageShownCount = 0;
            public const bool ShowCategoryToday = true;
            public const bool ShowCategoryVideo = true;
            public const bool ShowCategoryAudio = true;
            public const bool ShowCategorySports = true;
            public const bool ShowCategorySettings = true;
            public const bool ShowCategoryPopular = true;
            public const bool ShowCategorySearch = true;
            public const bool ShowCategoryFavorites = true;
            
            /// <summary>
            /// The same instance is passed as the fallback on every read of a missing
            /// LiveTileOption key.
            /// </summary>
            public static readonly LiveTileOption LiveTileOption = new LiveTileOption() { Group = NewsItemGroup.TodaysNews };
            
            public static readonly LiveTileHeadlineModeOption LiveTileHeadlineModeOption = new LiveTileHeadlineModeOption() { Mode = HeadlineMode.Random };
            
            /// <summary>
            /// MinValue serves as the marker for a first-run date that has not been set yet.
            /// </summary>
            public static readonly System.DateTime FirstRunDate = System.DateTime.MinValue;
            
            /// <summary>
            /// The default accent refers to a resource by name through IsResource and ColorValue
            /// rather than giving a literal colour.
            /// </summary>
            public static readonly ColorOption CustomAccentColor = new ColorOption() { UiName = "my phone accent color", IsResource = true, ColorValue = "PhoneAccentColor" };
        }
    }
}
