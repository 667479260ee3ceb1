/*
 * Persists app state in isolated storage. Settings and the view model go through the base
 * StorageHelper's generic Load and Save under fixed file names, while each NewsItem is cached as
 * its own XML file in the article cache folder. A cache file name is the item's URL, lowercased
 * and passed through Util.GenerateValidFilename, so load, save and delete reach the same file only
 * when given the same URL. The cache methods catch every exception: loading then returns null,
 * saving and deleting do nothing, and the size query returns whatever it has summed so far.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

using AllaRio.Util;
using AllaRio.Util.Data;

using AllaRio.PhoneControls;

namespace ZalmeRen
{
    public class AppStorageHelper : StorageHelper
    {
        public static AppSettings LoadAppSettings(AppSettings defaultSettings)
        {
            return StorageHelper.Load<AppSettings>(defaultSettings, CommonConstants.AppSettingsFilename);
        }

        public static void SaveAppSettings(AppSettings model)
        {
            StorageHelper.Save<AppSettings>(model, CommonConstants.AppSettingsFilename);
        }

        public static ViewModel LoadViewModel()
        { 
            ViewModel viewModel = StorageHelper.Load<ViewModel>(new ViewModel(), CommonConstants.ViewModelFilename);
            // All six section loading states are reset together; if neither flag is set, the
            // loaded states are returned unchanged.
            if( viewModel.MainPageDataLoading || viewModel.NetworkFailure )  //in case rebooted midway or lost connection midway
            {
                viewModel.TodaysNewsLoadingState = DataLoadingState.Uninitialized;
                viewModel.SportsNewsLoadingState =  DataLoadingState.Uninitialized;
                viewModel.VideoNewsLoadingState = DataLoadingState.Uninitialized;
                viewModel.SearchNewsLoadingState = DataLoadingState.Uninitialized;
                viewModel.AudioNewsLoadingState = DataLoadingState.Uninitialized;
                viewModel.OpinionNewsLoadingState = DataLoadingState.Uninitialized;
            }
            return viewModel;
        }

        public static void SaveViewModel(ViewModel model)
        {
            StorageHelper.Save<ViewModel>(model, CommonConstants.ViewModelFilename);
        }

        public static NewsItem LoadNewsItem(string urlId) 
        {
            // Returns null when the file is absent or when anything throws, such as a null urlId,
            // a read failure or XML that does not deserialize. The empty NewsItem created here is
            // never returned, because every path replaces it.
            NewsItem item = new NewsItem();
            TextReader reader = null;
            try
            {
                //actual name is generated name from raw url, lowercased then filenameified
                string filename = string.Format("{0}\\{1}", CommonConstants.ArticleCacheFoldername, Util.GenerateValidFilename( urlId.ToLower() ));

                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
                if (storageFile.FileExists(filename))
                {
                    IsolatedStorageFileStream stream = storageFile.OpenFile(filename, FileMode.Open);
                    // Closing or disposing the reader also closes the underlying stream. The
                    // finally block disposes the reader again when deserialization throws before
                    // Close is reached.
                    reader = new StreamReader(stream);
                    XmlSerializer serializer = new XmlSerializer(typeof(NewsItem));
                    item = (NewsItem)serializer.Deserialize(reader);
                    reader.Close();
                }
                else
                {
                    item = null;
                }
            }
            catch (Exception)
            {
                item = null;
            }
            finally
            {
                if (null != reader)
                {
                    reader.Dispose();
                }
            }
            return item;
        }

        public static void SaveNewsItem(NewsItem item) //All NewsItems are named according to their unique RawArticleUrl
        {
            TextWriter writer = null;
            try
            {
                //actual name is generated name from raw url, lowercased then filenameified
                string filename = string.Format("{0}\\{1}", CommonConstants.ArticleCacheFoldername, Util.GenerateValidFilename( item.RawArticleUrl.ToLower() ));

                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
                // The cache folder is created on the first save, before OpenFile tries to create a
                // file inside it.
                if (!storageFile.DirectoryExists(CommonConstants.ArticleCacheFoldername))
                {
                    storageFile.CreateDirectory(CommonConstants.ArticleCacheFoldername);
                }

                // FileMode.Create replaces any existing file, so saving an item whose lowercased
                // URL is already cached overwrites the earlier copy. URLs that differ only in
                // letter case share one file.
                IsolatedStorageFileStream stream = storageFile.OpenFile(filename, FileMode.Create);
                writer = new StreamWriter(stream);
                XmlSerializer serializer = new XmlSerializer(typeof(NewsItem));
                serializer.Serialize(writer, item);
                writer.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != writer)
                {
                    writer.Dispose();
                }
            }
        }

        public static void DeleteNewsItem(string urlId)
        {
            try
            {
                // Uses the same name derivation as LoadNewsItem. A missing file, or any exception,
                // leaves storage unchanged and reports nothing.
                string filename = string.Format("{0}\\{1}", CommonConstants.ArticleCacheFoldername, Util.GenerateValidFilename( urlId.ToLower() ));

                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
                if (storageFile.FileExists(filename))
                {
                    storageFile.DeleteFile(filename);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void DeleteAllNewsItems()
        {
            try
            {
                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();
                // GetFileNames returns bare names, so the folder prefix is added back before each
                // delete. Subfolders are left alone, and an exception ends the loop and leaves the
                // remaining files in place.
                string[] filenames = storageFile.GetFileNames(string.Format("{0}\\*", CommonConstants.ArticleCacheFoldername));

                foreach (string filename in filenames)
                {
                    storageFile.DeleteFile(string.Format("{0}\\{1}", CommonConstants.ArticleCacheFoldername, filename));
                }
            }
            catch (Exception)
            {
            }
        }

        public static double GetNewsItemsStorageSize()
        {
            double itemsSize = 0;
            try
            {
                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication();

                // Adds up the files' lengths in bytes. If the folder is absent, the call either
                // yields no names or throws, and either way the result is 0. A failure partway
                // through returns the total of the files read so far.
                string[] filenames = storageFile.GetFileNames(string.Format("{0}\\*", CommonConstants.ArticleCacheFoldername));

                foreach (string filename in filenames)
                {
                    using( IsolatedStorageFileStream stream = storageFile.OpenFile(string.Format("{0}\\{1}", CommonConstants.ArticleCacheFoldername, filename), FileMode.Open) )
                    {
                        itemsSize += stream.Length;
                    }
                }
            }
            catch (Exception)
            {
            }
            return itemsSize;
        }
     }
}
