/*
 * Keeps at most one crash report in the application's isolated storage and hands it on later.
 * LogException replaces any earlier report with a text file. The file holds the handling location,
 * the exception type, message and stack, any inner exception, and the version and id values.
 * PreviousExceptionExists tests for that file, GetPreviousExceptionInfo reads it and deletes it,
 * and EmailPreviousException puts its text into a prefilled e-mail.
 * ShowUxToHandlePreviousException navigates to the page that asks the user whether to send it.
 * Every isolated storage access here catches and ignores its exceptions, so a failure to log, read
 * or delete never reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using AllaRio.Util;

namespace AllaRio.PhoneControls
{
	public class LittleWatson
	{
		#region private members
		/// <summary>
		/// One fixed name, so each new report overwrites the last and every method here reads or
		/// deletes the same file.
		/// </summary>
		private static string filename = "WatsonCrashLog.txt";
		#endregion

		#region public members
		public static void LogException(Exception ex, string appVersion, string userId, string sessionId, string description)
		{
			try
			{
				// The old report is deleted first, so a skipped or failed write leaves no report
				// rather than an older one.
				LittleWatson.SafeDeleteFile();

				//THIS DELIGHT IS FOR FACEBOOK
				if (ex.Message.Trim() == string.Empty && ex.StackTrace.IndexOf(".ring()") > -1)
					return;
				// An exception with neither message nor stack trace carries nothing to report, so
				// no file is written.
				if (ex.Message.Trim() == string.Empty && ex.StackTrace.Trim() == string.Empty)
					return;

				using (var store = IsolatedStorageFile.GetUserStoreForApplication())
				{
					using (TextWriter writer = new StreamWriter(store.CreateFile(LittleWatson.filename)))
					{
						writer.WriteLine("---------Handle Location---------");
						writer.WriteLine(description);
						writer.WriteLine("---------Message---------");
						writer.WriteLine(ex.GetType().ToString());
						writer.WriteLine(ex.Message);
						writer.WriteLine("---------Stack---------");
						writer.WriteLine(ex.StackTrace);
						if (ex.InnerException != null)
						{
							writer.WriteLine("---------Inner Exception Message---------");
							writer.WriteLine(ex.InnerException.Message);
							writer.WriteLine("---------Inner Exception Stack---------");
							writer.WriteLine(ex.InnerException.StackTrace);
						}

						writer.WriteLine("---------State Info---------");
						writer.WriteLine(string.Format("ver {0}", appVersion.SafeToString()));
						writer.WriteLine(string.Format("app id {0}", userId.SafeToString()));
						writer.WriteLine(string.Format("session id {0}", sessionId.SafeToString()));
					}
				}
			}
			catch (Exception ) { }
		}


		// Query if there is an isolated storage file that contains information about a previous program crash.
		public static bool PreviousExceptionExists()
		{
			try
			{
				using (var store = IsolatedStorageFile.GetUserStoreForApplication())
				{
					if (store.FileExists(LittleWatson.filename))
						return true;
				}
			}
			catch (Exception) { }
			return false;
		}

		public static void EmailPreviousException(string to, string appName)
		{
			// Reading also deletes the file, so a second call finds nothing and sends no mail.
			string mailMessage = GetPreviousExceptionInfo();

			if (mailMessage != null)
			{
				try
				{
					var emailComposeTask = new EmailComposeTask();
					emailComposeTask.To = to.SafeToString();
					emailComposeTask.Subject = string.Format("{0} auto-generated problem report", appName.SafeToString());
					emailComposeTask.Body = mailMessage;

					// The report is removed before the composer opens, so the same crash is not
					// offered again even if the user discards the mail.
					LittleWatson.SafeDeleteFile();
					emailComposeTask.Show();
				}
				catch (System.InvalidOperationException)
				{
					// A task launch is already in progress.
					// This can happen if the user presses the reset button multiple times 
					// before the launcher has a chance to start the e-mail application.
				}
			}
		}

		// Get information about the previous exception, then immediately delete it.
		public static string GetPreviousExceptionInfo()
		{
			string result = null;

			try
			{
				try
				{
					// Accessing IsolatedStorage can throw exceptions. Ignore them.
					using (var store = IsolatedStorageFile.GetUserStoreForApplication())
					{
						if (store.FileExists(LittleWatson.filename))
						{
							using (TextReader reader = new StreamReader(store.OpenFile(LittleWatson.filename, FileMode.Open, FileAccess.Read, FileShare.None)))
							{
								result = reader.ReadToEnd();
							}
							LittleWatson.SafeDeleteFile();
						}
					}
				}
				catch (Exception ) { }
			}
			finally
			{
				// The finally makes sure the report is gone even when opening or reading throws,
				// so an unreadable file is not offered again.
				LittleWatson.SafeDeleteFile();
			}

			// Null means no report existed or it could not be read.
			return result;
		}

		public static void SafeDeleteFile()
		{
			try
			{
				// Any exception from opening the store or deleting is swallowed, so callers use
				// this without first checking that the file exists.
				using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
					store.DeleteFile(LittleWatson.filename);
			}
			catch (Exception ) { }
		}

		// Navigate to the LittleWatsonPage.
		public static void ShowUxToHandlePreviousException(PhoneApplicationPage page, string emailTo, string appName)
		{
			string navTarget = @"/AllaRio.PhoneControls;component/LittleWatsonPage.xaml?{0}={1}&{2}={3}";
			// Values are URL-encoded so characters such as & or = in an address or name cannot
			// split the query string; the page reads them back under the same QueryStringKeys.
			string target = string.Format(navTarget
				, LittleWatsonPage.QueryStringKeys.EmailTo, HttpUtility.UrlEncode(emailTo.SafeToString())
				, LittleWatsonPage.QueryStringKeys.AppName, HttpUtility.UrlEncode(appName.SafeToString()));

			page.NavigationService.Navigate(new Uri(target, UriKind.Relative));
		}
		#endregion
	}
}
