/*
 * Pairs string keys with object values in an observable collection, so XAML can bind to them like
 * a dictionary. Every lookup walks the list from the front and stops at the first match. Keys are
 * not kept unique, so a repeated key is never found past its first entry.
 */
using System;
using System.Collections.ObjectModel;

namespace AllaRio.Util
{
	public class SimpleKeyValue
	{
		public string Key { get; set; }
		public object Value { get; set; }

		public SimpleKeyValue()
		{
		}

		public SimpleKeyValue(string key, object value)
		{
			Key = key;
			Value = value;
		}
	}

	/// <summary>
	/// This class is mostly for simulating a dictionary type object for databinding from XAML.
	/// </summary>
	public class NameValueList : ObservableCollection<SimpleKeyValue>
	{
		public void Add(string key, object value)
		{
			Add(new SimpleKeyValue() { Key = key, Value = value });
		}

		public bool Contains(string key)
		{
			foreach (SimpleKeyValue item in this)
			{
				if (item.Key.Equals(key))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Throws KeyNotFoundException when no key matches, unlike IndexOfKey, which returns -1.
		/// </summary>
		public SimpleKeyValue this[string key]
		{
			get
			{
				foreach (SimpleKeyValue item in this)
				{
					if (item.Key.Equals(key))
					{
						return item;
					}
				}

				throw new System.Collections.Generic.KeyNotFoundException(string.Format("The given key - '{0}' - is not present in the collection.", key));
			}
		}

		public int IndexOfKey(string key)
		{
			foreach (SimpleKeyValue item in this)
			{
				if (item.Key.Equals(key))
				{
					return this.IndexOf(item);
				}
			}

			return -1;
		}

		/// <summary>
		/// Items whose Value is null are skipped, so searching for null always returns -1.
		/// </summary>
		public int IndexOfValue(object value)
		{
			foreach (SimpleKeyValue item in this)
			{
				if (item.Value != null
					&& item.Value.Equals(value))
				{
					return this.IndexOf(item);
				}
			}

			return -1;
		}
	}
}
