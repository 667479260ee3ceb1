// Reaching into a running app for the library pages it does not open itself: each start of the app
// loads the parts in a load context of its own, so a task the page reads must be the app's own copy.
using System;
using System.Linq;
using System.Runtime.Loader;

namespace ZalmeRen.Tests
{
    internal static class AppTypes
    {
        /// <summary>A new object of the named type, from the app's own load context.</summary>
        public static dynamic New(AppRun app, string typeName)
        {
            var context = AssemblyLoadContext.GetLoadContext(app.Phone.Read(() => app.Phone.Page.GetType().Assembly));
            return Activator.CreateInstance(context.Assemblies.Select(a => a.GetType(typeName)).First(t => t != null));
        }

        /// <summary>Shows a page navigation task from the current page, as its callers do, and gives the screen.</summary>
        public static string Show(AppRun app, dynamic task)
        {
            app.Phone.Read(() => { task.Show(app.Phone.Page); return 0; });
            return app.Do("screen");
        }
    }
}
