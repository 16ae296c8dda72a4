// Stand-in for the WebView2 browser control (Microsoft.Web.WebView2), whose native loader exists
// for Windows only. It renders no page: it shows the current address in a box, navigates to an
// address typed there and confirmed with Enter, and raises the navigation events a host reacts to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control, ISupportInitialize
    {
        private readonly TextBox _address = new TextBox { Dock = DockStyle.Top };

        public WebView2()
        {
            Controls.Add(_address);
            _address.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter && CoreWebView2 != null)
                {
                    CoreWebView2.Navigate(_address.Text);
                }
            };
        }

        public bool AllowExternalDrop { get; set; }
        public object CreationProperties { get; set; }
        public Color DefaultBackgroundColor { get => BackColor; set => BackColor = value; }
        public double ZoomFactor { get; set; }
        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler CoreWebView2InitializationCompleted;

        public void BeginInit() { }
        public void EndInit() { }

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment)
        {
            CoreWebView2 = new CoreWebView2(this);
            CoreWebView2InitializationCompleted?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        internal void OnNavigationStarting(string uri)
        {
            _address.Text = uri;
            NavigationStarting?.Invoke(this, new CoreWebView2NavigationStartingEventArgs(uri));
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 _control;

        internal CoreWebView2(WinForms.WebView2 control)
        {
            _control = control;
        }

        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public CoreWebView2Profile Profile { get; } = new CoreWebView2Profile();

        public void Navigate(string uri)
        {
            Profile.History.Add(uri);
            _control.OnNavigationStarting(uri);
        }
    }

    public class CoreWebView2Settings
    {
        public bool AreDevToolsEnabled { get; set; }
    }

    /// <summary>
    /// History holds the addresses navigated to, the browsing data that ClearBrowsingDataAsync clears.
    /// </summary>
    public class CoreWebView2Profile
    {
        public List<string> History { get; } = new List<string>();

        /// <summary>
        /// Completes later, as the real control's clearing does.
        /// </summary>
        public async Task ClearBrowsingDataAsync()
        {
            await Task.Yield();
            History.Clear();
        }
    }

    public class CoreWebView2Environment
    {
        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder, string userDataFolder, CoreWebView2EnvironmentOptions options)
        {
            return Task.FromResult(new CoreWebView2Environment());
        }
    }

    public class CoreWebView2EnvironmentOptions
    {
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }
}
