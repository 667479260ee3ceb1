using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace AllaRio.Util
{
  public static class ExtensionMethods
  {
		/// <summary>
		/// GetFields also returns the instance field that holds the underlying value; the type test
		/// keeps only the enum's own members.
		/// </summary>
		public static string[] GetNames(this Type enumType)
		{
			System.Reflection.FieldInfo[] fields = enumType.GetFields();
			List<string> names = new List<string>();
			foreach (System.Reflection.FieldInfo fieldInfo in fields)
			{
				if (fieldInfo.FieldType.FullName.Equals(enumType.FullName))
				{
					names.Add(fieldInfo.Name);
				}
			}

			return names.ToArray();
		}

		public static void Sort<TSource, TKey>(this Collection<TSource> source, Func<TSource, TKey> keySelector)
		{
			// The sorted list is built before Clear, so an exception in keySelector leaves the
			// collection unchanged. OrderBy is stable, so equal keys keep their order.
			var resultColl = source.OrderBy(keySelector).ToList();
			// Clear and re-adding happen in place, so bindings to an observable collection see a
			// reset followed by one add per item.
			source.Clear();
			foreach (TSource item in resultColl)
			{
				source.Add(item);
			}
		}

		public static void SortDesc<TSource, TKey>(this Collection<TSource> source, Func<TSource, TKey> keySelector)
		{
			// Built before Clear for the same reason as Sort; equal keys keep their original
			// order.
			var resultColl = source.OrderByDescending(keySelector).ToList();
			source.Clear();
			foreach (TSource item in resultColl)
			{
				source.Add(item);
			}
		}

    /// <summary>
    /// Returns the value for the provided key in the QueryString
    /// </summary>
    /// <param name="key">The QueryString Key</param>
    /// <param name="defaultValue">Default value to return if key can't be found</param>
    /// <returns>Value if key was found, else default value</returns>
    public static string SafeGetQueryStringValue(this NavigationContext context, string key, string defaultValue)
    {
      string value = defaultValue;

      try
      {
        // An empty value counts as absent. Any failure, including a null context, returns
        // defaultValue.
        value = (context.QueryString.ContainsKey(key) && context.QueryString[key].Length > 0) ? HttpUtility.UrlDecode(context.QueryString[key]) : defaultValue;
      }
      catch
      {
        value = defaultValue;
      }

      return value;
    }

    /// <summary>
    /// Returns the value for the provided key in the QueryString
    /// </summary>
    /// <param name="key">The QueryString Key</param>
    /// <param name="defaultValue">Default value to return if key can't be found</param>
    /// <returns>Value if key was found, else default value</returns>
    public static TEnum SafeGetEnumQueryStringValue<TEnum>(this NavigationContext context, string key, TEnum defaultValue)
    {
      TEnum value = defaultValue;

      // If TEnum is not an enum type, defaultValue is always returned.
      if (typeof(TEnum).IsEnum)
      {
        try
        {
          // Parsing ignores case and also accepts numeric strings, so "7" gives (TEnum)7 even when
          // no member has that value. Unknown names fall back to defaultValue.
          value = (context.QueryString.ContainsKey(key) && context.QueryString[key].Length > 0) ? (TEnum)Enum.Parse(typeof(TEnum), HttpUtility.UrlDecode(context.QueryString[key]), true) : defaultValue;
        }
        catch
        {
          value = defaultValue;
        }
      }

      return value;
    }

    public static void PreserveState(this PhoneApplicationPage page, string name, object value)
    {
      try
      {
        if (page.State.ContainsKey(name))
        {
          page.State.Remove(name);
        }

        // Any exception is swallowed, so the value may go unstored without notice.
        page.State[name] = value;
      }
      catch (Exception)
      {
      }
    }

    public static T RestoreState<T>(this PhoneApplicationPage page, string name, T defaultValue)
    {
      try
      {
        if (page.State.ContainsKey(name))
        {
          // A stored value of another type, or a null stored for a value type, throws on the cast
          // and gives defaultValue.
          return (T)page.State[name];
        }
      }
      catch (Exception)
      {
      }

      return defaultValue;
    }

    public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
      TValue value;
      // TryGetValue still throws for a null key on the standard Dictionary.
      return dictionary.TryGetValue(key, out value) ? value : defaultValue;
    }
  }
}
