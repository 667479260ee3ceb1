/*
 * Persists the list of poll ids the user has already answered in the application's isolated
 * storage settings. Reads go through a typed getter that falls back to a default, and writes go
 * through a setter that stores the value and then saves immediately.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace AllaRio.PhoneControls
{
    public class PollSettings
    {
        public class SettingNames
        {
            public const string CompletedPolls = "CompletedPolls";
        }

        public class SettingDefaults
        {
            /// <summary>
            /// This one static instance is returned whenever no value is stored, so the vote
            /// handler copies it into a new list before adding to it.
            /// </summary>
            public static List<string> CompletedPolls = new List<string>();
        }

        private IsolatedStorageSettings _isolatedStore;

        public PollSettings()
        {
            _isolatedStore = IsolatedStorageSettings.ApplicationSettings;
        }

        private bool AddOrUpdateValue( string Key, Object value )
        {
            // The != test on object is a reference comparison, so a new list instance counts as
            // changed even when its contents match. A missing key makes the settings indexer throw
            // KeyNotFoundException, and that catch adds the key instead.
            bool valueChanged = false;

            // If the key exists
            try
            {
                // If the key exists, retrieve the value.
                if ( _isolatedStore[Key] != value )
                {
                    // If the value has changed
                    // Store the new value
                    _isolatedStore[Key] = value;
                    valueChanged = true;
                }
            }
            catch ( KeyNotFoundException )
            {
                // Otherwise, create the key.
                _isolatedStore.Add( Key, value );
                valueChanged = true;
            }
            catch ( ArgumentException )
            {
                _isolatedStore.Add( Key, value );
                valueChanged = true;
            }
            catch ( Exception )
            {

            }

            return valueChanged;
        }

        /// <summary>
        /// Returns the stored value cast to valueType, or defaultValue when the key is missing.
        /// </summary>
        private valueType GetValueOrDefault<valueType>( string Key, valueType defaultValue )
        {
            try
            {
                return (valueType)_isolatedStore[Key];
            }
            catch ( KeyNotFoundException )
            {
                return defaultValue;
            }
            catch ( ArgumentException )
            {
                return defaultValue;
            }
        }

        private void Save()
        {
            _isolatedStore.Save();
        }

        public List<string> CompletedPolls
        {
            get
            {
                return GetValueOrDefault<List<string>>( SettingNames.CompletedPolls, SettingDefaults.CompletedPolls );
            }
            set
            {
                AddOrUpdateValue( SettingNames.CompletedPolls, value );
                // Saving after every assignment writes the list to storage at once.
                Save();
            }
        }
    }
}
