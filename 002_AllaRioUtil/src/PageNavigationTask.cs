using System;
using System.Xml.Serialization;
using Microsoft.Phone.Controls;

namespace AllaRio.Util
{
    /// <summary>
    /// A task which carries the navigation for which page it is related to with it.
    /// </summary>
    /// <typeparam name="T">The type deriving from PageNavigationTask</typeparam>
    public abstract class PageNavigationTask<T> where T : PageNavigationTask<T>
    {
        /// <summary>
        /// T is the concrete task type, so Current returns that type without a cast at the call
        /// site. The current task is held in a static field, one per closed type T.
        /// </summary>
        private string _appName;
        [XmlIgnore]
        public abstract Uri Uri { get; }
        public string AppName { get { return _appName; } set { _appName = value; } }
        private static PageNavigationTask<T> _current;

        /// <summary>
        /// Gets the current Task from either the stored task-state or from state of page.
        /// </summary>
        [XmlIgnore]
        public static T Current { get { return (T)_current; } }

        /// <summary>
        /// Puts the current task in the page's state dictionary so it survives tombstoning.
        /// Whatever is stored there must be serializable, and Uri is marked to be skipped.
        /// </summary>
        public static void ToState(PhoneApplicationPage page)
        {
            page.State["PersistedPageTask"] = Current;
        }

        public static void RetrieveFromState(PhoneApplicationPage page)
        {
            _current = (T)page.State.GetValueOrDefault("PersistedPageTask", default(T));
        }

        /// <summary>
        /// Retrieves the current state.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static T GetState(PhoneApplicationPage page)
        {
            T task = Current;
            if (task == null)
            {
                RetrieveFromState(page);
                task = Current;
            }
            return task;
        }

        /// <summary>
        /// Sets the current task before navigating, so the target page can read it through
        /// GetState. A null page does nothing at all.
        /// </summary>
        public void Show(PhoneApplicationPage page)
        {
            if (page != null)
            {
                _current = this;
                page.NavigationService.Navigate(Uri);
            }
        }

        public void MakeCurrent()
        {
            _current = this;
        }
    }
}
