/*
 * Shows a web page for the loyalty service in an embedded WebView2 browser and closes itself once
 * the navigation sequence suggests the user's work there is finished. The Load handler checks the
 * URL and starts the browser. The browser's initialization-completed event then navigates to the
 * URL. Each navigation runs a small state machine over the home URL and the last URL seen away
 * from home, and that machine decides when to close with OK. Every close is first deferred until
 * the browser profile's data has been cleared, and the form's dialog result is kept across that
 * wait.
 */
using lorlaVel;
using lorlaVel.Connectors.LoyaltyEngine;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace vellaRen
{
    public class AlertForm : Form
    {
        /// <summary>
        /// Holds the service that GetCartFromLoyaltyEngineAsync uses to look up the cart.
        /// </summary>
        private LoyaltyService _loyaltyService { get; set; }
        /// <summary>
        /// Lowercased URL of the last navigation that did not start with _url; non-null means the
        /// user has left the home page.
        /// </summary>
        private string _previousUrl = null;
        /// <summary>
        /// Stays null until the first navigation has been seen, after which it is always _url.
        /// </summary>
        private string _homeUrl = null;
        private string _url;
        /// <summary>
        /// Null until the first close is requested; once the task is complete, FormClosing lets the
        /// close through.
        /// </summary>
        private Task _clearingBrowsingData;
        private IContainer components;
        public string CartExternalId { get; set; }
        public string CartSourceExternalId { get; set; }
        public string CartUid { get; set; }
        /// <summary>
        /// Set only by GetCalculatedCartAsync, and it can be null if no id was set or no lookup
        /// found a cart.
        /// </summary>
        public CalculatedCart CalculatedCart { get; private set; }
        private WebView2 webView;
        public AlertForm(LoyaltyService service, string url)
        {
            _loyaltyService = service;
            _url = url;
            InitializeComponent();
        }
        private async Task InitializeWebView()
        {
            // These replace the designer's title "Rewards" and its client size once the form
            // loads.
            Text = "WebView2 Browser";
            Width = 1024;
            Height = 768;
            // Event handler for navigation
            webView.NavigationStarting += WebView_NavigationStarting;
            // The handlers are attached before the environment is created so that the
            // initialization-completed event, which performs the first navigation, is not missed.
            webView.CoreWebView2InitializationCompleted += CoreWebView2InitializationCompletedHandler;
            webView.KeyUp += WebView_KeyUp;
            // Create the environment and WebView
            await InitializeCoreWebView2Async(webView, Path.Combine("C:\\Temp", Assembly.GetExecutingAssembly().GetName().Name))
             .ConfigureAwait(true);
            // This runs after the await, so CoreWebView2 already exists here.
            webView.CoreWebView2.Settings.AreDevToolsEnabled = true;
        }
        private void CoreWebView2InitializationCompletedHandler(object sender, EventArgs e)
        {
            if (webView.CoreWebView2 != null)
            {
                // This is the only place the starting URL is loaded, so nothing appears until
                // initialization succeeds.
                webView.CoreWebView2.Navigate(_url);
            }
            else
            {
                MessageBox.Show("Failed to initialize WebView2...", "Rewards Counterpoint Connector", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        private void WebView_KeyUp(object sender, KeyEventArgs e)
        {
            if (Disposing || IsDisposed)
            {
                base.ProcessDialogKey(e.KeyData);
            }
            // Escape with no modifier keys pressed inside the page closes the dialog as Cancel.
            if (Control.ModifierKeys == Keys.None && e.KeyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            base.ProcessDialogKey(e.KeyData);
        }
        private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Navigations raised while the form is being torn down are ignored so that Close is
            // not called again.
            if (Disposing || IsDisposed) 
            {
                return;
            }
            try
            {
                // The URL is lowercased so that every prefix test below ignores case.
                var url = e.Uri.ToLower();
                if (url.Contains("about:blank"))
                {
                    return;
                }
                if (_homeUrl != null)
                {
                    if (url.StartsWith(_homeUrl.ToLower()))
                    {
                        //this is the second time we've been to our home page so the first was probably the login page. Backup one in case another login is required.
                        if (_previousUrl != null)
                        {
                            _homeUrl = _url;
                            _previousUrl = null;
                        }
                        else
                        {
                            DialogResult = DialogResult.OK;
                            Close();
                        }
                        return;
                    }
                    if (_previousUrl != null)
                    {
                        //we are no longer going to our home page, so assume the operation has been completed.
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }
                }
                if (!(url.StartsWith((_url ?? "").ToLower())))
                {
                    _previousUrl = url;
                }
                _homeUrl = _url;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error during navigation: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Runs the same state machine as WebView_NavigationStarting, for WinForms WebBrowser
        /// navigation events. Where that method closes directly, this one calls
        /// GetCalculatedCartAsync, which closes only once the cart can be fetched.
        /// </summary>
        private async void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (_homeUrl != null)
                {
                    if (e.Url.OriginalString.ToLower().StartsWith(_homeUrl.ToLower()))
                    {
                        //this is the second time we've been to our home page so the first was probably the login page. Backup one in case another login is required.
                        if (_previousUrl != null)
                        {
                            _homeUrl = _url;
                            _previousUrl = null;
                        }
                        else
                        {
                            await GetCalculatedCartAsync().ConfigureAwait(true);
                        }
                        return;
                    }
                    if (_previousUrl != null)
                    {
                        //we are no longer going to our home page, so assume the operation has been completed.
                        await GetCalculatedCartAsync().ConfigureAwait(true);
                        return;
                    }
                }
                // When _url is null, every navigation is recorded as a departure from home.
                if (_url == null || !(e.Url.OriginalString.ToLower().StartsWith(_url?.ToLower())))
                {
                    _previousUrl = e.Url.OriginalString.ToLower();
                }
                _homeUrl = _url;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        private async void AlertForm_Load(object sender, EventArgs e)
        {
            // The URL is checked before any browser is created, so an empty one fails during Load.
            if (string.IsNullOrEmpty(_url))
            {
                throw new lorlaVelException("No url provided.");
            }
            await InitializeWebView().ConfigureAwait(true);
        }
        /// <summary>
        /// On success it stores the cart, whatever it is, and closes with OK. Any exception is
        /// swallowed, so the form stays open and the next qualifying navigation tries again.
        /// </summary>
        private async Task GetCalculatedCartAsync()
        {
            try
            {
                var cart = await GetCartFromLoyaltyEngineAsync().ConfigureAwait(true);
                CalculatedCart = cart;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception)
            {
                //just eat the 404 until the cart is actually created
            }
        }
        /// <summary>
        /// The lookups run in the order Uid, external id, source external id. Each runs only if its
        /// id is not blank and no earlier lookup found a cart. With all three ids blank, the result
        /// is null without calling the service. new Guid throws FormatException for a CartUid that
        /// is not in GUID form.
        /// </summary>
        private async Task<CalculatedCart> GetCartFromLoyaltyEngineAsync()
        {
            CalculatedCart cart = null;

            //Always try by Uid first. 
            if (!string.IsNullOrWhiteSpace(CartUid))
            {
                cart = await _loyaltyService.CartResource.GetAsync(new Guid(CartUid))
                    .ConfigureAwait(true);
            }

            //If cart still null, try by external id
            if (!string.IsNullOrWhiteSpace(CartExternalId) && cart == null)
            {
                cart = await _loyaltyService.CartResource.GetByExternalIdAsync(CartExternalId)
                    .ConfigureAwait(true);
            }

            //If cart still null, try by source external id
            if (!string.IsNullOrWhiteSpace(CartSourceExternalId) && cart == null)
            {
                cart = await _loyaltyService.CartResource.GetBySourceExternalIdAsync(CartSourceExternalId)
                    .ConfigureAwait(true);
            }

            return cart;
        }
        private void Window_Unload(object sender, HtmlElementEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }
        /// <summary>
        /// Browsing data is cleared on every close so the next session starts without the previous
        /// login: the close waits for the clearing and then goes on with its result. A browser that
        /// never became ready has none.
        /// </summary>
        private async void AlertForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (webView.CoreWebView2 == null || _clearingBrowsingData?.IsCompleted == true)
            {
                return;
            }
            // A close asked for while the data is being cleared waits for the first one.
            e.Cancel = true;
            if (_clearingBrowsingData != null)
            {
                return;
            }
            // The result is captured before the await because cancelling a modal form's close
            // resets DialogResult to None.
            var result = DialogResult;
            _clearingBrowsingData = webView.CoreWebView2.Profile.ClearBrowsingDataAsync();
            await _clearingBrowsingData.ConfigureAwait(true);
            DialogResult = result;
            // This second Close re-enters FormClosing, and now finds the clearing task complete
            // and lets the form close.
            Close();
        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape at form level closes without setting DialogResult and reports the key as
            // handled; other keys get the default handling.
            if (Control.ModifierKeys == Keys.None && keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// An empty folder argument falls back to a folder named after the assembly under the
        /// user's temp path. The null browserExecutableFolder makes WebView2 use the installed
        /// runtime. EnsureCoreWebView2Async raises the initialization-completed event that starts
        /// navigation.
        /// </summary>
        public async Task InitializeCoreWebView2Async(WebView2 wv, string userDataFolder = null)
        {
            if (String.IsNullOrEmpty(userDataFolder))
            {
                userDataFolder = Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name);
            }
            var environment = await CoreWebView2Environment.CreateAsync(
                browserExecutableFolder: null,
                userDataFolder: userDataFolder,
                options: null).ConfigureAwait(true);
            await wv.EnsureCoreWebView2Async(environment).ConfigureAwait(true);
        }
        /// <summary>
        /// Disposes the designer's component container, if one was created, and then the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Besides building the layout, this wires up Load, which starts the browser, and
        /// FormClosing, which clears browsing data.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlertForm));
            this.webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.webView)).BeginInit();
            this.SuspendLayout();
            // 
            // webView
            // 
            this.webView.AllowExternalDrop = true;
            this.webView.CreationProperties = null;
            this.webView.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView.Location = new System.Drawing.Point(0, 0);
            this.webView.Name = "webView";
            this.webView.Size = new System.Drawing.Size(1015, 596);
            this.webView.TabIndex = 0;
            this.webView.ZoomFactor = 1D;
            // 
            // AlertForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(944, 681);
            this.Controls.Add(this.webView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AlertForm";
            this.Text = "Rewards";
            this.Load += new System.EventHandler(this.AlertForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AlertForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
