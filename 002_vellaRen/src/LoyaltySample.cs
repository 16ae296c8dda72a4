/*
 * A Windows Forms window for trying the Loyalty Engine and Grid calls by hand. Inputs and buttons
 * are laid out in code by AddInput and AddButton. Each button reads the text boxes and hands the
 * resulting lines to ShowMessages, which replaces the list's contents. The cart read by Get Cart
 * is kept in _currentCart; it is what the Exclude Promotions dialog edits and Submit Sale sends,
 * and after either dialog closes with OK it is read again if there is one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using lorlaVel.Connectors;
using lorlaVel.Connectors.LoyaltyEngine;
using Newtonsoft.Json;

namespace vellaRen
{
    /// <summary>
    /// Main window: bound to the Loyalty Engine at the url given on the command line, with a button
    /// for each call of the cache resources, the cart, the promotions and rewards dialogs and the
    /// Grid connector. The lines a call returns are shown in the list.
    /// </summary>
    public class LoyaltySample : Form
    {
        /// <summary>
        /// One service, and so one HttpClient, serves the window's whole life; the cache resources
        /// share it.
        /// </summary>
        private LoyaltyService _service;
        private CacheResources _cacheResources;
        /// <summary>
        /// A read that finds no cart sets this to null; a read that throws leaves the previous cart
        /// in place.
        /// </summary>
        private CalculatedCart _currentCart;
        /// <summary>
        /// _inputs and _buttons count the controls placed so far and choose the next slot.
        /// </summary>
        private int _inputs;
        private int _buttons;
        private TextBox tbEntityType;
        private CheckBox cbDetail;
        private TextBox tbCustomerUid;
        private ComboBox cbResource;
        private TextBox tbCartUid;
        private TextBox tbRewardsUrl;
        private TextBox tbGridUrl;
        private TextBox tbAccessKey;
        private TextBox tbTransactionId;
        private TextBox tbTenderCode;
        private TextBox tbStoreCode;
        private TextBox tbDeviceCode;
        private ListBox lbMessages;
        private RichTextBox tbResponse;

        public LoyaltySample(string url, string authUser, string authPassword)
        {
            _service = new LoyaltyService(url, authUser, authPassword);
            _cacheResources = new CacheResources(_service);
            InitializeComponent();
        }

        /// <summary>
        /// A new connector is built on each use from the current url and key, so edits to either
        /// box apply to the next call.
        /// </summary>
        private GridConnector Grid => new GridConnector(tbGridUrl.Text, tbAccessKey.Text);

        private void ShowMessages(IEnumerable<string> msg)
        {
            lbMessages.Items.Clear();
            // ToArray<object> is needed because ListBox.Items.AddRange takes an object array.
            lbMessages.Items.AddRange(msg.ToArray<object>());
        }

        private void ShowFailure(Exception e)
        {
            // An ApiException shows its HTTP status and the server's text; any other exception
            // shows only its message.
            ShowMessages(new[] { e is ApiException api ? $"Method failed. Error Code: {api.Code} - Message: {api.Message}" : $"Method failed. General exception: {e.Message}" });
        }

        private bool ReadUid(TextBox box, out Guid uid)
        {
            // On a bad uid the message replaces the list and the caller does nothing further.
            if (Guid.TryParse(box.Text, out uid))
            {
                return true;
            }
            ShowMessages(new[] { $"Not a valid uid: '{box.Text}'" });
            return false;
        }

        private void bCacheStatus_Click(object sender, EventArgs e)
        {
            ShowMessages(_cacheResources.GetCacheStatus(tbEntityType.Text, cbDetail.Checked));
        }

        private void bCustomerCache_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCustomerUid, out var uid))
            {
                ShowMessages(_cacheResources.GetCustomerCache(uid));
            }
        }

        private void bCustomerData_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCustomerUid, out var uid))
            {
                ShowMessages(_cacheResources.GetCustomerResourceCacheData(uid, cbResource.Text));
            }
        }

        /// <summary>
        /// The await resumes on the UI thread, so the list is updated from it.
        /// </summary>
        private async void bSyncTotals_Click(object sender, EventArgs e)
        {
            ShowMessages(await _cacheResources.GetEntitySyncTotals(tbEntityType.Text));
        }

        private async void bGetCart_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCartUid, out var uid))
            {
                await ReadCartAsync(uid);
            }
        }

        /// <summary>
        /// Reads the cart from the Loyalty Engine, keeps it as the current cart and shows it.
        /// </summary>
        private async Task ReadCartAsync(Guid cartUid)
        {
            try
            {
                _currentCart = await _service.CartResource.GetAsync(cartUid);
                // RestClient turns a 404 on a GET into null, which is reported here as not found.
                if (_currentCart == null)
                {
                    ShowMessages(new[] { $"Cart not found.  Uid={cartUid}" });
                    return;
                }
                var cart = _currentCart.Cart;
                var msg = new List<string> { $"Cart {cart.Uid} ({cart.Status}) - {cart.Lines.Count} lines" };
                msg.AddRange(_currentCart.LoyaltySummary.AppliedDiscounts.Select(d => $"    Discount: {d.Name} ({d.Code})"));
                msg.AddRange(_currentCart.LoyaltySummary.RuleExclusions.Select(r => $"    Excluded: {r.Name} ({r.Code})"));
                ShowMessages(msg);
                tbResponse.Text = JsonConvert.SerializeObject(_currentCart, Formatting.Indented);
            }
            catch (Exception ex)
            {
                ShowFailure(ex);
            }
        }

        private async void bExcludePromotions_Click(object sender, EventArgs e)
        {
            if (_currentCart == null)
            {
                ShowMessages(new[] { "Get a cart first." });
                return;
            }
            // The dialog gets the current cart and the same service, and is disposed once the
            // handler is done with it.
            using (var dialog = new ExcludePromotions(_service) { CurrentCart = _currentCart })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Re-reading after OK shows the discounts and exclusions as they now stand.
                    await ReadCartAsync(_currentCart.Cart.Uid);
                }
            }
        }

        private async void bRewards_Click(object sender, EventArgs e)
        {
            using (var dialog = new AlertForm(_service, tbRewardsUrl.Text))
            {
                // Without a loaded cart there is nothing to refresh, so OK only closes the dialog.
                if (dialog.ShowDialog(this) == DialogResult.OK && _currentCart != null)
                {
                    await ReadCartAsync(_currentCart.Cart.Uid);
                }
            }
        }

        private async void bGridCustomer_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCustomerUid, out var uid))
            {
                ShowMessages(await Grid.GetCustomerAsync(uid, tbResponse));
            }
        }

        private async void bAccountBalances_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCustomerUid, out var uid))
            {
                ShowMessages(await Grid.GetLoyaltyAccountBalancesAsync(uid, tbResponse));
            }
        }

        private async void bFrequentBuyer_Click(object sender, EventArgs e)
        {
            if (ReadUid(tbCustomerUid, out var uid))
            {
                ShowMessages(await Grid.GetFrequentBuyerBalancesAsync(uid, tbResponse));
            }
        }

        private async void bContextInfo_Click(object sender, EventArgs e)
        {
            ShowMessages(await Grid.GetConnectorContextInfoAsync(tbResponse));
        }

        private async void bSubmitSale_Click(object sender, EventArgs e)
        {
            try
            {
                // With no cart read, null is passed for the cart.
                var response = await Grid.SubmitSalesTransactionAsync(_currentCart?.Cart, tbTransactionId.Text, tbTenderCode.Text, tbStoreCode.Text, tbDeviceCode.Text);
                ShowMessages(new[] { $"Sales transaction submitted: {response.Uid}", $"    {response.Message}" });
                tbResponse.Text = JsonConvert.SerializeObject(response, Formatting.Indented);
            }
            catch (Exception ex)
            {
                ShowFailure(ex);
            }
        }

        /// <summary>
        /// Places a labelled input in the next row of the left column; it is named after its label.
        /// </summary>
        private T AddInput<T>(T input, string label) where T : Control
        {
            // Rows are 26 pixels apart starting at 12: the third input (index 2) sits at 64 with
            // its label 3 lower at 67, and the twelfth ends at 298, above the list at 330.
            int top = 12 + 26 * _inputs++;
            this.Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), Size = new Size(90, 20) });
            // "Customer Uid" is named CustomerUid.
            input.Name = label.Replace(" ", "");
            input.Location = new Point(105, top);
            input.Size = new Size(260, 20);
            this.Controls.Add(input);
            return input;
        }

        /// <summary>
        /// Places a button in the next slot of the two button columns, named "b" and its text.
        /// </summary>
        private void AddButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, Name = "b" + text.Replace(" ", ""), Size = new Size(130, 23) };
            // Even slots go in the column at 380 and odd ones at 520, two per row: slot 4 sits at
            // (380, 64) and slot 5 at (520, 64), and the twelve buttons fill six rows.
            button.Location = new Point(380 + 140 * (_buttons % 2), 12 + 26 * (_buttons++ / 2));
            button.Click += click;
            this.Controls.Add(button);
        }

        /// <summary>
        /// Builds the window in code. The order of the calls fixes each control's row or slot, so
        /// inserting one shifts all that follow it. Resource starts on Reference and Detail starts
        /// checked. Layout is suspended until everything is added.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.tbEntityType = AddInput(new TextBox(), "Entity Type");
            this.cbDetail = AddInput(new CheckBox { Checked = true }, "Detail");
            this.tbCustomerUid = AddInput(new TextBox(), "Customer Uid");
            this.cbResource = AddInput(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "Resource");
            this.cbResource.Items.AddRange(new object[] { "Reference", "Addresses", "Accounts", "Visits" });
            this.cbResource.SelectedIndex = 0;
            this.tbCartUid = AddInput(new TextBox(), "Cart Uid");
            this.tbRewardsUrl = AddInput(new TextBox(), "Rewards Url");
            this.tbGridUrl = AddInput(new TextBox(), "Grid Url");
            this.tbAccessKey = AddInput(new TextBox(), "Access Key");
            this.tbTransactionId = AddInput(new TextBox(), "Transaction Id");
            this.tbTenderCode = AddInput(new TextBox(), "Tender Code");
            this.tbStoreCode = AddInput(new TextBox(), "Store Code");
            this.tbDeviceCode = AddInput(new TextBox(), "Device Code");
            AddButton("Cache Status", this.bCacheStatus_Click);
            AddButton("Customer Cache", this.bCustomerCache_Click);
            AddButton("Customer Data", this.bCustomerData_Click);
            AddButton("Sync Totals", this.bSyncTotals_Click);
            AddButton("Get Cart", this.bGetCart_Click);
            AddButton("Exclude Promotions", this.bExcludePromotions_Click);
            AddButton("Rewards", this.bRewards_Click);
            AddButton("Grid Customer", this.bGridCustomer_Click);
            AddButton("Account Balances", this.bAccountBalances_Click);
            AddButton("Frequent Buyer", this.bFrequentBuyer_Click);
            AddButton("Context Info", this.bContextInfo_Click);
            AddButton("Submit Sale", this.bSubmitSale_Click);
            // 
            // lbMessages
            // 
            this.lbMessages = new ListBox { Name = "lbMessages", HorizontalScrollbar = true };
            this.lbMessages.Location = new System.Drawing.Point(12, 330);
            this.lbMessages.Size = new System.Drawing.Size(776, 238);
            this.Controls.Add(this.lbMessages);
            // 
            // tbResponse
            // 
            this.tbResponse = new RichTextBox { Name = "tbResponse" };
            this.tbResponse.Location = new System.Drawing.Point(12, 574);
            this.tbResponse.Size = new System.Drawing.Size(776, 140);
            this.Controls.Add(this.tbResponse);
            // 
            // LoyaltySample
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 726);
            this.Name = "LoyaltySample";
            this.Text = "Loyalty Sample";
            this.ResumeLayout(false);
        }
    }
}
