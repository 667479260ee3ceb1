using Microsoft.Phone.Shell;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace AllaRio.Util
{
  /// <summary>
  /// Defines a class that contains a number of general-purpose methods (somewhat reminiscent of the
  /// VisualBasic namespace
  /// </summary>
  public static class Util
  {
    /// <summary>
    /// Returns true if the light theme is enabled (false if the dark theme)
    /// </summary>
    public static bool LightThemeEnabled
    {
      // Relies on the PhoneLightThemeVisibility resource that the platform places in application
      // resources.
      get { return ((Visibility)Application.Current.Resources["PhoneLightThemeVisibility"] == Visibility.Visible); }
    }
    
    /// <summary>
    /// Tests to see if the call is being made by the UI thread
    /// </summary>
    /// <param name="callingLocation"></param>
    /// <returns></returns>
    public static bool IsOnUiThread(string callingLocation)
    {
      bool isUiThread = false;
      try
      {
        callingLocation = ConvertEx.SafeToString(callingLocation);
        // Any exception raised while checking dispatcher access is swallowed, and the result is
        // reported as not on the UI thread.
        if (Deployment.Current.Dispatcher.CheckAccess())
        {
          isUiThread = true;
        }
      }
      catch
      {
      }

      return isUiThread;
    }
    
    /// <summary>
    /// Generates a valid Windows Phone file name
    /// </summary>
    /// <param name="proposedFilename">The proposed filename</param>
    /// <returns>A file name that will be valid for Windows Phone</returns>
    public static string GenerateValidFilename(string proposedFilename)
    {
      // Lower-casing comes first so this lowercase-only class keeps letters. For example, "My
      // File-1.xml" gives "myfile1xml"; the dot and any non-ASCII letters are removed, and a null
      // input throws.
      Regex stripInvalidFilenameChars = new Regex(@"[^a-z0-9]", RegexOptions.Singleline);
      string strippedFilename = stripInvalidFilenameChars.Replace(proposedFilename.ToLower(), string.Empty);
      return strippedFilename;
    }

    /// <summary>
    /// Create a tile schedule with the supplied URL
    /// </summary>
    /// <param name="tileUrl">Absolute uri to the remote image</param>
    public static void CreateTileSchedule(string tileUrl)
    {
      // Periodic notifications require the URI to be given as an absolute URI.
      var tileSchedule = new ShellTileSchedule()
      {
        Interval = UpdateInterval.EveryHour,
        Recurrence = UpdateRecurrence.Interval,
        RemoteImageUri = new Uri(tileUrl)
      };
      // Starts an hourly, repeating tile update. new Uri throws for a relative or malformed URL.
      tileSchedule.Start();
    }

    /// <summary>
    /// Searching starts at the parent, not the element itself, and stops at the first parent that
    /// is not a FrameworkElement. If nothing matches, the result is default(T).
    /// </summary>
    public static T FindParentOfType<T>(this FrameworkElement element)
    {
      FrameworkElement parentAsElement = VisualTreeHelper.GetParent(element) as FrameworkElement;
      while(null != parentAsElement)
      {
        if(parentAsElement is T)
        {
          // The cast goes through object because T is unconstrained.
          return (T)(object)parentAsElement;
        }
        else
          parentAsElement = VisualTreeHelper.GetParent(parentAsElement) as FrameworkElement;
      }

      return default(T);
    }
    
    public static DateTime StartTiming()
    {
      return DateTime.Now;
    }
    
    public static TimeSpan StopTiming(DateTime startTime, bool printOutput, string description)
    {
      TimeSpan timeToProcess = DateTime.Now - startTime;
      return timeToProcess;
    }
  }
}
