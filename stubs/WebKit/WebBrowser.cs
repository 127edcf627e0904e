// Stand-in for a browser engine (a renderer, which can't be had here): the mono-webkit assembly
// that Mono's WebBrowser control loads when MONO_BROWSER_ENGINE=webkit. It draws nothing. Go
// fetches the address, following redirects, and reports the final address through LoadCommited,
// from which WebBrowser raises Navigated.
using System;
using System.Net;
using System.Threading;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

#pragma warning disable 0067 // the engine raises only the events that the program uses

namespace Mono.WebKit
{
    /// <summary>
    /// Only LoadCommited is raised here, once the response for the final address after redirects
    /// has come; a real engine also raises LoadStarted, ProgressChanged and LoadFinished as a page
    /// loads, and it renders the page.
    /// </summary>
    public class WebBrowser : IWebBrowser, INavigation
    {
        private SynchronizationContext control;

        public bool Load(IntPtr handle, int width, int height)
        {
            // Called on the control's thread, whose context the events are raised on.
            control = SynchronizationContext.Current ?? new SynchronizationContext();
            return true;
        }

        public void Go(string url)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Proxy = null;
                    using (WebResponse response = request.GetResponse())
                    {
                        string address = response.ResponseUri.ToString();
                        control.Post(posted => LoadCommited?.Invoke(this, new LoadCommitedEventArgs(address)), null);
                    }
                }
                catch (WebException)
                {
                    // A page that can't be had is not reported; the user closes the form.
                }
            });
        }

        public void Go(string url, LoadFlags flags)
        {
            Go(url);
        }

        public bool Initialized
        {
            get { return control != null; }
        }

        /// <summary>
        /// No page content is built: Window and Document are always null here, where a real engine
        /// gives them for a loaded page.
        /// </summary>
        public IWindow Window
        {
            get { return null; }
        }

        public IDocument Document
        {
            get { return null; }
        }

        public bool Offline { get; set; }

        public INavigation Navigation
        {
            get { return this; }
        }

        /// <summary>
        /// No history is kept, so going back or forward stays off even after several Go calls.
        /// </summary>
        public bool CanGoBack
        {
            get { return false; }
        }

        public bool CanGoForward
        {
            get { return false; }
        }

        public int HistoryCount
        {
            get { return 0; }
        }

        public bool Back()
        {
            return false;
        }

        public bool Forward()
        {
            return false;
        }

        public void Home() { }
        public void Reload() { }
        public void Reload(ReloadOption option) { }
        public void Stop() { }
        public void Go(int index) { }
        public void Go(int index, bool relative) { }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] html) { }
        public void Render(string html) { }
        public void Render(string html, string uri, string contentType) { }
        public void ExecuteScript(string script) { }

        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
    }
}
