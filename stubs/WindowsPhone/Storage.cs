// Stand-in for the phone's isolated storage (System.IO.IsolatedStorage): one folder per app on
// this machine, chosen by the phone program or a test (Root), with "\" as the folder separator as
// on the phone. IsolatedStorageSettings.ApplicationSettings keeps its values in a file in it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Every path goes through Full, which turns "\" into "/" and maps it under Root, throwing
    /// IsolatedStorageException for one that resolves outside. ApplicationSettings builds a fresh
    /// settings object from the settings file whenever Root or the running Application has changed
    /// since the last read. Save writes each non-null value as XML with its type's
    /// assembly-qualified name, which Load hands to Application.GetAppType to deserialize it.
    /// </summary>
    public class IsolatedStorageException : Exception
    {
        public IsolatedStorageException(string message) : base(message) { }
    }

    public sealed class IsolatedStorageFile : IDisposable
    {
        private static string _root = Path.Combine(Path.GetTempPath(), "phone-isolated-storage");

        /// <summary>The app's folder on this machine (set by the phone program or a test).</summary>
        public static string Root
        {
            get { return _root; }
            set { _root = value; }
        }

        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            Directory.CreateDirectory(_root);
            return new IsolatedStorageFile();
        }

        private static string Full(string path)
        {
            string relative = (path ?? string.Empty).Replace('\\', '/').TrimStart('/');
            string full = Path.GetFullPath(Path.Combine(_root, relative));
            if (!full.StartsWith(Path.GetFullPath(_root)))
                throw new IsolatedStorageException("Path outside the store: " + path);
            return full;
        }

        public bool FileExists(string path) { return File.Exists(Full(path)); }
        public bool DirectoryExists(string path) { return Directory.Exists(Full(path)); }
        public void CreateDirectory(string dir) { Directory.CreateDirectory(Full(dir)); }
        public void DeleteFile(string file) { File.Delete(Full(file)); }
        public void MoveFile(string source, string destination) { File.Move(Full(source), Full(destination)); }

        /// <summary>A pattern such as "ArticleCache\*" lists the names in that folder.</summary>
        public string[] GetFileNames(string searchPattern)
        {
            string folder, pattern;
            Split(searchPattern, out folder, out pattern);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).Select(Path.GetFileName).ToArray() : new string[0];
        }

        private static void Split(string searchPattern, out string folder, out string pattern)
        {
            string p = searchPattern.Replace('\\', '/');
            int slash = p.LastIndexOf('/');
            folder = Full(slash < 0 ? string.Empty : p.Substring(0, slash));
            pattern = slash < 0 ? p : p.Substring(slash + 1);
            if (pattern.Length == 0)
                pattern = "*";
        }

        public IsolatedStorageFileStream CreateFile(string path) { return OpenFile(path, FileMode.Create, FileAccess.ReadWrite); }
        /// <summary>
        /// For FileMode.Open this stub opens the file read-only, unlike .NET's isolated storage,
        /// whose OpenFile(path, mode) opens it with ReadWrite access, so a write to such a stream
        /// fails here.
        /// </summary>
        public IsolatedStorageFileStream OpenFile(string path, FileMode mode) { return OpenFile(path, mode, mode == FileMode.Open ? FileAccess.Read : FileAccess.ReadWrite); }
        /// <summary>
        /// Files opened here let other openers read them, whereas .NET's isolated storage opens
        /// them with FileShare.None by default.
        /// </summary>
        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access) { return OpenFile(path, mode, access, FileShare.Read); }

        public IsolatedStorageFileStream OpenFile(string path, FileMode mode, FileAccess access, FileShare share)
        {
            try
            {
                return new IsolatedStorageFileStream(Full(path), mode, access, share);
            }
            catch (DirectoryNotFoundException e)
            {
                throw new IsolatedStorageException(e.Message);
            }
        }

        public void Dispose() { }
    }

    public class IsolatedStorageFileStream : FileStream
    {
        internal IsolatedStorageFileStream(string path, FileMode mode, FileAccess access, FileShare share) : base(path, mode, access, share) { }
    }

    /// <summary>The app's settings, kept in a file in the store (serialized with their types).</summary>
    public sealed class IsolatedStorageSettings : IDictionary<string, object>
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings _settings;
        private static string _settingsRoot;
        private static object _settingsApp;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                // Read anew for each start of an app, as a new process would.
                if (_settings == null || _settingsRoot != IsolatedStorageFile.Root || _settingsApp != System.Windows.Application.Current)
                {
                    _settingsRoot = IsolatedStorageFile.Root;
                    _settingsApp = System.Windows.Application.Current;
                    _settings = new IsolatedStorageSettings();
                    _settings.Load();
                }
                return _settings;
            }
        }

        private void Load()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName))
                return;
            try
            {
                using (var stream = store.OpenFile(FileName, FileMode.Open))
                using (var reader = XmlReader.Create(stream))
                {
                    reader.ReadStartElement("Settings");
                    while (reader.IsStartElement("Setting"))
                    {
                        string key = reader.GetAttribute("Key");
                        Type type = System.Windows.Application.GetAppType(reader.GetAttribute("Type"));
                        reader.ReadStartElement("Setting");
                        _values[key] = new DataContractSerializer(type).ReadObject(reader);
                        reader.ReadEndElement();
                    }
                }
            }
            catch (Exception)
            {
                _values.Clear();
            }
        }

        /// <summary>
        /// On the phone, settings are also written when the app closes; this stub writes them only
        /// when Save is called, so a value set without Save is lost once ApplicationSettings is
        /// read anew.
        /// </summary>
        public void Save()
        {
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            using (var stream = store.OpenFile(FileName, FileMode.Create))
            using (var writer = XmlWriter.Create(stream))
            {
                writer.WriteStartElement("Settings");
                foreach (var pair in _values.Where(p => p.Value != null))
                {
                    writer.WriteStartElement("Setting");
                    writer.WriteAttributeString("Key", pair.Key);
                    writer.WriteAttributeString("Type", pair.Value.GetType().AssemblyQualifiedName);
                    new DataContractSerializer(pair.Value.GetType()).WriteObject(writer, pair.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public void Add(string key, object value) { _values.Add(key, value); }
        public bool Contains(string key) { return _values.ContainsKey(key); }
        public bool ContainsKey(string key) { return _values.ContainsKey(key); }
        public bool Remove(string key) { return _values.Remove(key); }
        public void Clear() { _values.Clear(); }
        public bool TryGetValue(string key, out object value) { return _values.TryGetValue(key, out value); }
        public bool TryGetValue<T>(string key, out T value)
        {
            object o;
            bool found = _values.TryGetValue(key, out o) && o is T;
            value = found ? (T)o : default(T);
            return found;
        }
        public int Count { get { return _values.Count; } }
        public ICollection<string> Keys { get { return _values.Keys; } }
        public ICollection<object> Values { get { return _values.Values; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(KeyValuePair<string, object> item) { _values.Add(item.Key, item.Value); }
        public bool Contains(KeyValuePair<string, object> item) { return _values.Contains(item); }
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, arrayIndex); }
        public bool Remove(KeyValuePair<string, object> item) { return _values.Remove(item.Key); }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return _values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _values.GetEnumerator(); }
    }
}
