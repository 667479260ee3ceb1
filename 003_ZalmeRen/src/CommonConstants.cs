namespace ZalmeRen
{
    /// <summary>
    /// Names of the files and the folder the app keeps in isolated storage, and the address that
    /// feedback mail goes to. Changing a file name orphans what is already stored under the old one.
    /// </summary>
    public class CommonConstants
    {
        public const string AppSettingsFilename = "AppSettings.xml";
        public const string ViewModelFilename = "ViewModel.xml";
        public const string ArticleCacheFoldername = "ArticleCache";
        public const string EmailDefaultToAddress = "feedback@appmaker.example";
    }
}
