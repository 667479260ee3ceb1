/*
 * Downloads a URI as a string by starting an HttpWebRequest, then reports the outcome through
 * DownloadStringCompleted. The handler gets either the body text or the exception that stopped the
 * download. Headers set before the call go out with the request. The caller's user state is stored
 * on the instance and returned in the event args.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace AllaRio.Util
{
    /// <summary>
    /// The WebClientEx class eases downloading strings over the web by exposing more readily accessible event
    /// handling, UserState and HttpWebResponse properties.
    /// </summary>
    public class WebClientEx
    {
        private WebHeaderCollection _headers = new WebHeaderCollection();
        private HttpWebRequest _webRequest;
        private object _userState;

        public WebHeaderCollection Headers
        {
            get
            {
                return _headers;
            }
            set
            {
                _headers = value;
            }
        }

        public event EventHandler<DownloadResultEventArgs> DownloadStringCompleted;

        public void DownloadStringAsync(Uri uri)
        {
            DownloadStringAsync(uri, null);
        }

        public void DownloadStringAsync(Uri uri, object userState)
        {
            // Each instance makes at most one request, because _webRequest is never cleared. A
            // second call on the same instance throws.
            if (_webRequest != null)
                throw new InvalidOperationException();

            _userState = userState;

            _webRequest = WebRequest.CreateHttp(uri);

            // Copies each header by name onto the request before it is sent.
            foreach (var key in Headers)
            {
                _webRequest.Headers[key.ToString()] = Headers[key.ToString()];
            }

            // The response is handled in GetResponseCallback. No async state is passed because the
            // user state is already kept in _userState.
            _webRequest.BeginGetResponse(GetResponseCallback, null);
        }

        private void GetResponseCallback(IAsyncResult asyncResult)
        {
            // Set only while the success handler runs. It lets the catch tell a failed download
            // apart from an exception thrown by the handler itself.
            bool callbackInvoked = false;
            try
            {
                using (var response = _webRequest.EndGetResponse(asyncResult))
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            // The whole body is read as UTF-8, whatever charset the response
                            // declares.
                            var resultString = reader.ReadToEnd();

                            if (DownloadStringCompleted != null)
                            {
                                var result = new DownloadResultEventArgs
                                    {
                                        Headers = response.Headers,
                                        Result = resultString,
                                        UserState = _userState,
                                        Exception = null
                                    };

                                // An exception from the handler reaches the catch with this flag
                                // still true. It is then wrapped in an InvalidOperationException
                                // and thrown, not reported to the handler as a failure.
                                callbackInvoked = true;
                                DownloadStringCompleted(this, result);
                                callbackInvoked = false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // When no handler is subscribed, a failed download is also wrapped and rethrown.
                if (DownloadStringCompleted != null && !callbackInvoked)
                {
                    // Failure args carry only the exception and user state. Result and Headers
                    // stay null.
                    var result = new DownloadResultEventArgs
                        {
                            Exception = e,
                            UserState = _userState
                        };

                    DownloadStringCompleted(this, result);
                }
                else
                {
                    throw new InvalidOperationException("Nobody caught an exception from the callback.", e);
                }
            }
        }
    }

    /// <summary>
    /// A null Exception marks a successful download whose Result holds the body.
    /// </summary>
    public class DownloadResultEventArgs : EventArgs
    {
        public Exception Exception
        {
            get;
            set;
        }

        public object UserState
        {
            get;
            set;
        }

        public WebHeaderCollection Headers
        {
            get;
            set;
        }

        public string Result
        {
            get;
            set;
        }
    }
}
