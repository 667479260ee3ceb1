using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace AllaRio.Util
{
  /// <summary>
  /// Helper class to simplify loading and saving objects to disk
  /// </summary>
  public class StorageHelper
  {
    /// <summary>
    /// Loads an object from Windows Phone isolated storage
    /// </summary>
    /// <typeparam name="T">The type of object being loaded</typeparam>
    /// <param name="defaultObject">The object to return if there is no object in storage</param>
    /// <param name="filename">The file to load the object from</param>
    /// <returns>The object loaded - or the defaultObject</returns>
    protected static T Load<T>(T defaultObject, string filename)
    {
      // A null or empty filename skips loading and returns default(T), not defaultObject.
      T result = default(T);
      
      // Sanity
      if (!string.IsNullOrEmpty(filename))
      {
        TextReader textReader = null;
        try
        {
          IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication();
          // A missing file leaves the result as default, which the finally block replaces with
          // defaultObject.
          if (storeFile.FileExists(filename))
          {
            IsolatedStorageFileStream storageStream = storeFile.OpenFile(filename, FileMode.Open);
            textReader = new StreamReader(storageStream);
            var xs = new XmlSerializer(typeof(T));
            result = (T)xs.Deserialize(textReader);
            textReader.Close();
          }
        }
        catch(Exception)
        {
          // Corrupt XML or an I/O error is swallowed and treated like a missing file.
          result = default(T);
        }
        finally
        {
          if(null != textReader)
            textReader.Dispose();
            
          // For value types this comparison never matches, so they get default(T) instead of
          // defaultObject.
          if(null == result)
            result = defaultObject;
        }
      }

      return result;
    }

    /// <summary>
    /// Saves an object to Windows Phone isolated storage
    /// </summary>
    /// <typeparam name="T">The type of object to save</typeparam>
    /// <param name="objectToSave">The result object</param>
    /// <param name="filename">The file to save them in</param>
    protected static void Save<T>(T objectToSave, string filename)
    {
      TextWriter   textWriter = null;
      try
      {
        IsolatedStorageFile storeFile = IsolatedStorageFile.GetUserStoreForApplication();
        // The object is written to a temporary file, which takes the file's place only once it is
        // whole, so a failed save leaves the last saved copy as it was.
        IsolatedStorageFileStream storageStream = storeFile.OpenFile(filename + ".tmp", FileMode.Create);
        textWriter   = new StreamWriter(storageStream);
        var xs = new XmlSerializer(typeof(T));
        xs.Serialize(textWriter, objectToSave);
        textWriter.Close();
        if (storeFile.FileExists(filename))
          storeFile.DeleteFile(filename);
        storeFile.MoveFile(filename + ".tmp", filename);
      }
      catch(Exception)
      {}
      finally
      {
        if(null != textWriter)
          textWriter.Dispose();
      }
    }
  }
}
