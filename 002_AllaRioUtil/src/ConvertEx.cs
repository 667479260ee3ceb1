using System;
using System.Globalization;

namespace AllaRio.Util
{
  /// <summary>
  /// A class to isolate/wrap Convert.xxxxx type casting methods
  /// </summary>
  public static class ConvertEx
  {
    /// <summary>
    /// Determines if an input can be converted to a number
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>True if the object is a number or numeric string</returns>
    public static bool IsNumeric(object o)
    {
      // Only FormatException is caught, so a null input or an out-of-range number throws to the
      // caller.
      try
      {
        // NumberStyles.Any with the current culture accepts currency symbols, group separators,
        // parentheses and exponents, so "(1,000)" counts as numeric.
        double.Parse(o.ToString(), NumberStyles.Any);
        return true;
      }
      catch (FormatException)
      {
        return false;
      }
    }

    /// <summary>
    /// Safely returns a boolean value for a string
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>True/False. Returns false on exception.</returns>
    public static bool SafeToBoolean(this object o)
    {
      try
      {
        // bool.Parse takes "true" or "false" in any case. Anything else, including null, falls
        // back to the integer check, so "1" and 1 give true and "2" gives false.
        return bool.Parse(o.ToString());
      }
      catch (Exception)
      {
        if (1 == SafeToInt32(o))
          return true;

        return false;
      }
    }

    /// <summary>
    /// Safely returns a double value for a string
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>The object as a double. Returns 0.0 on exception</returns>
    public static double SafeToDouble(object o)
    {
      try
      {
        return double.Parse(o.ToString(), NumberStyles.Any);
      }
      catch (Exception)
      {
        return 0.0;
      }
    }

    /// <summary>
    /// Safely returns an integer value for a string
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>The object as an integer. Returns 0 on exception</returns>
    public static int SafeToInt32(object o)
    {
      try
      {
        // A fresh NumberFormatInfo makes string parsing independent of the current culture.
        // Strings with a decimal part, such as "1.5", and values outside the int range return 0.
        // Floating-point values are rounded to even, so 2.5 gives 2.
        return Convert.ToInt32(o, new NumberFormatInfo());
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// Safely returns an integer value for a string
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>The object as an integer. Returns 0 on exception</returns>
    public static long SafeToInt64(object o)
    {
      try
      {
        // Same rules as SafeToInt32, applied to the long range.
        return Convert.ToInt64(o, new NumberFormatInfo());
      }
      catch (Exception)
      {
        return 0;
      }
    }

    /// <summary>
    /// Safely returns a string value for an object
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>The object as a string - string.empty on exception</returns>
    public static string SafeToString(this object o)
    {
      try
      {
        // Convert.ToString returns an empty string for null.
        return Convert.ToString(o);
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Converts an object to a string and replaces xml special characters
    /// </summary>
    /// <param name="o">The input object</param>
    /// <returns>The object as a replacement string</returns>
    public static string SafeToXmlContent(object o)
    {
      try
      {
        // A null input throws here, and the catch returns an empty string.
        string converted = o.ToString();
        // The ampersand must be escaped first; otherwise the "&" in the entities added after it
        // would be escaped again. For example, "a<b&c" gives "a&lt;b&amp;c".
        converted = converted.Replace("&", "&amp;");
        converted = converted.Replace("\"", "&quot;");
        converted = converted.Replace("'", "&apos;");
        converted = converted.Replace("<", "&lt;");
        converted = converted.Replace(">", "&gt;");

        return converted;
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Replaces characters that the html decoding in Windows Phone doesn't handle - such as â€™ instead of '
    /// </summary>
    /// <param name="html">The input object string</param>
    /// <returns>The converted string</returns>
    public static string SafeToStringFromHtml(string html)
    {
      // A null input becomes an empty string before the replacements run.
      string converted = SafeToString(html);
      converted = converted.Replace("’", "'");
      converted = converted.Replace("â€™", "'");
      converted = converted.Replace("Â", " ");
      return converted;
    }
  }
}
