// Stand-ins for the outside libraries the project uses: System.Windows.Interactivity's Behavior<T>
// (attached to an element, it runs OnAttached/OnDetaching), the Facebook SDK (a sign-in service:
// not rebuilt; it builds a login url, reads the OAuth redirect, and a post succeeds only with a
// token its sign-in gave out in this run), the two ad SDKs' AdControls (they show nothing) and the
// chart control (it holds its data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    public abstract class Behavior : DependencyObject, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Any DependencyObject is accepted, and a second Attach simply replaces the first owner.
        /// System.Windows.Interactivity throws InvalidOperationException when the object is not of
        /// the behavior's AssociatedType or is already attached. Here a wrong type only shows
        /// later, when the cast in Behavior&lt;T&gt; fails.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    /// <summary>The behaviors attached to one element: adding one attaches it.</summary>
    public class BehaviorCollection : System.Collections.ObjectModel.Collection<Behavior>
    {
        private readonly DependencyObject _owner;

        internal BehaviorCollection(DependencyObject owner) { _owner = owner; }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), null);

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
                obj.SetValue(BehaviorsProperty, behaviors = new BehaviorCollection(obj));
            return behaviors;
        }
    }
}

namespace Facebook
{
    public class FacebookApiException : Exception
    {
        public FacebookApiException(string message) : base(message) { }
    }

    public class FacebookOAuthException : FacebookApiException
    {
        public FacebookOAuthException(string message) : base(message) { }
    }

    public class FacebookAsyncResult
    {
        internal FacebookAsyncResult(object result, Exception error, object asyncState)
        {
            Result = result;
            Error = error;
            AsyncState = asyncState;
        }
        public object Result { get; private set; }
        public Exception Error { get; private set; }
        public object AsyncState { get; private set; }
    }

    public delegate void FacebookAsyncCallback(FacebookAsyncResult asyncResult);

    public class FacebookClient
    {
        /// <summary>The tokens the sign-in stand-in gave out in this run.</summary>
        internal static readonly HashSet<string> IssuedTokens = new HashSet<string>();

        public FacebookClient() { }
        public FacebookClient(string accessToken) { AccessToken = accessToken; }

        public string AccessToken { get; set; }

        /// <summary>Completes on another thread through the callback; without a token from the sign-in, with an OAuth error.</summary>
        public void PostAsync(string path, IDictionary<string, object> parameters, FacebookAsyncCallback callback)
        {
            string token = AccessToken;
            ThreadPool.QueueUserWorkItem(o =>
            {
                bool signedIn;
                lock (IssuedTokens)
                    signedIn = token != null && IssuedTokens.Contains(token);
                if (signedIn)
                    PhoneStandIn.Host.Report("facebook post: " + path + " | " + string.Join(" | ", parameters.Where(p => !(p.Value is IDictionary)).Select(p => p.Key + "=" + p.Value)));
                callback(signedIn
                    ? new FacebookAsyncResult(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString("N") } }, null, null)
                    : new FacebookAsyncResult(null, new FacebookOAuthException("(OAuthException) An active access token must be used."), null));
            });
        }
    }

    public class FacebookOAuthClient
    {
        public const string RedirectUri = "https://www.facebook.com/connect/login_success.html";

        public string ClientId { get; set; }

        public Uri GetLoginUrl(IDictionary<string, object> parameters)
        {
            var query = new Dictionary<string, object>(parameters);
            query["client_id"] = ClientId;
            query["redirect_uri"] = RedirectUri;
            return new Uri("https://www.facebook.com/dialog/oauth?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(Convert.ToString(p.Value)))));
        }
    }

    public class FacebookOAuthResult
    {
        public string AccessToken { get; private set; }
        public string Error { get; private set; }
        public string ErrorDescription { get; private set; }
        public bool IsSuccess { get { return AccessToken != null; } }

        /// <summary>Reads the sign-in's redirect: "#access_token=..." on success, "?error=..&error_description=.." on refusal.</summary>
        public static bool TryParse(Uri uri, out FacebookOAuthResult result)
        {
            result = null;
            if (uri == null || !uri.IsAbsoluteUri || !uri.GetLeftPart(UriPartial.Path).Equals(FacebookOAuthClient.RedirectUri, StringComparison.OrdinalIgnoreCase))
                return false;
            var values = (uri.Query.TrimStart('?') + "&" + uri.Fragment.TrimStart('#')).Split('&')
                .Where(p => p.Contains("=")).ToDictionary(p => p.Substring(0, p.IndexOf('=')), p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1).Replace('+', ' ')));
            result = new FacebookOAuthResult();
            string value;
            if (values.TryGetValue("access_token", out value) && value.Length > 0)
            {
                result.AccessToken = value;
                lock (FacebookClient.IssuedTokens)
                    FacebookClient.IssuedTokens.Add(value);
                return true;
            }
            if (!values.TryGetValue("error", out value))
                return false;
            result.Error = value;
            values.TryGetValue("error_description", out value);
            result.ErrorDescription = value ?? result.Error;
            return true;
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    public enum AdModel { Contextual }

    public class AdControl : Control
    {
        public AdControl() { }
        /// <summary>
        /// The ad model is ignored, and no ad is ever fetched or shown.
        /// </summary>
        public AdControl(string applicationId, string adUnitId, AdModel adModel, bool isAutoRefreshEnabled)
        {
            ApplicationId = applicationId;
            AdUnitId = adUnitId;
            RotationEnabled = isAutoRefreshEnabled;
        }

        public static bool TestMode { get; set; }
        public string ApplicationId { get; set; }
        public string AdUnitId { get; set; }
        public bool RotationEnabled { get; set; }
        /// <summary>
        /// Does nothing here. The advertising SDK's control asks its service for a new ad.
        /// </summary>
        public void RequestNextAd() { }
    }
}

namespace AdDuplex
{
    public class AdControl : Control
    {
        public string AppId { get; set; }
    }
}

namespace AmCharts.Windows.QuickCharts
{
    [ContentProperty("Graphs")]
    public class SerialChart : Control
    {
        public SerialChart() { Graphs = new List<SerialGraph>(); }
        public IEnumerable DataSource { get; set; }
        public string CategoryValueMemberPath { get; set; }
        public List<SerialGraph> Graphs { get; private set; }
    }

    public class SerialGraph : Control
    {
        public string ValueMemberPath { get; set; }
        public string Title { get; set; }
    }

    public class ColumnGraph : SerialGraph
    {
    }
}
