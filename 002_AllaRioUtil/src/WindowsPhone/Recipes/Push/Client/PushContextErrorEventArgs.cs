/*
 * Event data holding one exception, set in the constructor and read-only outside this class.
 */
using System;

namespace WindowsPhone.Recipes.Push.Client
{
    public class PushContextErrorEventArgs : EventArgs
    {
        public Exception Exception {
            get;
            private set;
        }

        public PushContextErrorEventArgs(Exception exception)
        {
            this.Exception = exception;
        }
    }
}
