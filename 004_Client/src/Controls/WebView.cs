namespace Client.Controls
{
    using System;
    using System.Runtime.InteropServices;
    using Gtk;

    /// <summary>
    /// A web page in a GTK widget, over WebKitGTK (libwebkit2gtk-4.1).
    /// </summary>
    public class WebView : Widget
    {
        private const string WebKitLibrary = "libwebkit2gtk-4.1.so.0";
        private const string GObjectLibrary = "libgobject-2.0.so.0";

        /// <summary>
        /// Kept in a field so the native side never calls a collected delegate.
        /// </summary>
        private readonly NativeDecidePolicyHandler decidePolicy;

        public WebView(nint webView, IntPtr view) : base(view)
        {
            this.decidePolicy = this.OnDecidePolicy;
            g_signal_connect_data(webView, "decide-policy", Marshal.GetFunctionPointerForDelegate(this.decidePolicy), IntPtr.Zero, IntPtr.Zero, 0);
        }

        public delegate bool DecidePolicyHandler(IntPtr view, IntPtr decision, WebKitPolicyDecisionType type);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool NativeDecidePolicyHandler(IntPtr view, IntPtr decision, WebKitPolicyDecisionType type, IntPtr userData);

        /// <summary>
        /// The kinds of decision WebKit asks for (WebKitPolicyDecisionType).
        /// </summary>
        public enum WebKitPolicyDecisionType
        {
            NavigationAction,
            NewWindowAction,
            Response,
        }

        /// <summary>
        /// Raised when WebKit asks whether to follow a link, open a window or take a response. A
        /// handler that returns true has dealt with it; WebKit then does nothing more.
        /// </summary>
        public event DecidePolicyHandler OnDecidePolicyHandler;

        /// <summary>
        /// Creates a WebKit web view and returns its handle.
        /// </summary>
        public static nint NewWebView() => webkit_web_view_new();

        /// <summary>
        /// The GTK widget of a web view made by <see cref="NewWebView"/>: the web view is itself
        /// a widget.
        /// </summary>
        public static IntPtr webview_get_view(nint webView) => webView;

        public void Open(string url) => webkit_web_view_load_uri(this.Handle, url);

        public void LoadHtml(string html) => webkit_web_view_load_html(this.Handle, html, null);

        /// <summary>
        /// The address a navigation decision is about; null for any other decision.
        /// </summary>
        public string GetDecisionUri(IntPtr decision)
        {
            var action = webkit_navigation_policy_decision_get_navigation_action(decision);
            if (action == IntPtr.Zero)
            {
                return null;
            }

            var request = webkit_navigation_action_get_request(action);
            return request == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(webkit_uri_request_get_uri(request));
        }

        private bool OnDecidePolicy(IntPtr view, IntPtr decision, WebKitPolicyDecisionType type, IntPtr userData)
        {
            var handlers = this.OnDecidePolicyHandler;
            if (handlers == null)
            {
                return false;
            }

            var handled = false;
            foreach (DecidePolicyHandler handler in handlers.GetInvocationList())
            {
                handled |= handler(view, decision, type);
            }

            if (handled)
            {
                webkit_policy_decision_ignore(decision);
            }

            return handled;
        }

        [DllImport(WebKitLibrary)]
        private static extern IntPtr webkit_web_view_new();

        [DllImport(WebKitLibrary)]
        private static extern void webkit_web_view_load_uri(IntPtr webView, [MarshalAs(UnmanagedType.LPUTF8Str)] string uri);

        [DllImport(WebKitLibrary)]
        private static extern void webkit_web_view_load_html(IntPtr webView, [MarshalAs(UnmanagedType.LPUTF8Str)] string content, [MarshalAs(UnmanagedType.LPUTF8Str)] string baseUri);

        [DllImport(WebKitLibrary)]
        private static extern IntPtr webkit_navigation_policy_decision_get_navigation_action(IntPtr decision);

        [DllImport(WebKitLibrary)]
        private static extern IntPtr webkit_navigation_action_get_request(IntPtr action);

        [DllImport(WebKitLibrary)]
        private static extern IntPtr webkit_uri_request_get_uri(IntPtr request);

        [DllImport(WebKitLibrary)]
        private static extern void webkit_policy_decision_ignore(IntPtr decision);

        [DllImport(GObjectLibrary)]
        private static extern ulong g_signal_connect_data(IntPtr instance, [MarshalAs(UnmanagedType.LPUTF8Str)] string signal, IntPtr handler, IntPtr data, IntPtr destroyData, int flags);
    }
}
