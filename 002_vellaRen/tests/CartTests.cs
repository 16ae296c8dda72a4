/*
 * Exercises LoyaltyService's cart resource and the ExcludePromotions dialog against the per-test
 * server, then checks AlertForm's embedded browser dialog. The cart tests read a calculated cart
 * and drive the dialog's checked lists and buttons on the shared UI thread. They then fetch the
 * cart again, so each exclusion or inclusion is observed in the server's stored cart. The
 * AlertForm tests subclass the form to reach its WebView2 control and its dialog-key handling.
 * They steer navigation from Shown handlers to see when the dialog closes and with which result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using lorlaVel.Connectors.LoyaltyEngine;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace vellaRen.Tests
{
    public class CartTests : ServerTest
    {
        private LoyaltyService Service() => new LoyaltyService(LoyaltyUrl, User, Password);

        /// <summary>
        /// Reads the codes of the discounts applied in the cart's loyalty summary, in the order the
        /// server returns them. The tests compare whole arrays, so that order matters.
        /// </summary>
        private static string[] Codes(CalculatedCart cart) => cart.LoyaltySummary.AppliedDiscounts.Select(d => d.Code).ToArray();

        [Fact]
        public async Task GetsTheCalculatedCartByEachId()
        {
            var carts = Service().CartResource;
            var cart = await carts.GetAsync(SaleCart);
            Assert.Equal("CART-2001", cart.Cart.ExternalId);
            Assert.Equal(CartStatus.Open, cart.Cart.Status);
            Assert.Equal("Main Street", cart.Cart.Customer.Address.Street);
            // Three discounts apply before any exclusion, and the later tests compare against this
            // same list.
            Assert.Equal(new[] { "SPRING", "MEMBER", "COOKIE4" }, Codes(cart));
            // Lookups by external id and by source external id both lead to the quote cart's uid.
            Assert.Equal(QuoteCart, (await carts.GetByExternalIdAsync("QUOTE-3001")).Cart.Uid);
            Assert.Equal(QuoteCart, (await carts.GetBySourceExternalIdAsync("WEB-3001")).Cart.Uid);
            // A customer uid matches no cart, so the lookup returns null and does not throw.
            Assert.Null(await carts.GetAsync(Tom));
        }

        [Fact]
        public void ExcludeAndIncludeChangeTheServersCart()
        {
            var service = Service();
            // The dialog is created, shown and clicked on the UI thread, so the whole sequence
            // runs inside OnUiThread.
            OnUiThread(async () =>
            {
                using (var dialog = new ExcludePromotions(service) { CurrentCart = await service.CartResource.GetAsync(SaleCart) })
                {
                    dialog.Show();
                    // Item 0 of the current list is the Spring Sale promotion, as the item texts
                    // in PromotionButtonsFollowTheCheckedItems show.
                    Find<CheckedListBox>(dialog, "currentPromos").SetItemChecked(0, true);
                    Find<Button>(dialog, "bExclude").PerformClick();
                    // Until polls DialogResult every 10 ms while the UI thread keeps pumping, so
                    // the click's async work can run to the end.
                    await Until(() => dialog.DialogResult == DialogResult.OK);
                }
                // The cart is read back from the server, so the assertions check the stored state
                // and not the dialog's copy.
                var excluded = await service.CartResource.GetAsync(SaleCart);
                Assert.Equal(new[] { "MEMBER", "COOKIE4" }, Codes(excluded));
                // The excluded rule is recorded by its name in RuleExclusions, and its code drops
                // out of the applied discounts.
                Assert.Equal("Spring Sale", excluded.LoyaltySummary.RuleExclusions.Single().Name);
                // The second dialog starts from the excluded cart, so its excluded list holds the
                // one rule to include again.
                using (var dialog = new ExcludePromotions(service) { CurrentCart = excluded })
                {
                    dialog.Show();
                    Find<CheckedListBox>(dialog, "excludedPromos").SetItemChecked(0, true);
                    Find<Button>(dialog, "bInclude").PerformClick();
                    await Until(() => dialog.DialogResult == DialogResult.OK);
                }
                var included = await service.CartResource.GetAsync(SaleCart);
                Assert.Equal(new[] { "SPRING", "MEMBER", "COOKIE4" }, Codes(included));
                // Including the rule again empties RuleExclusions and brings back the original
                // three codes in their order.
                Assert.Empty(included.LoyaltySummary.RuleExclusions);
            });
        }

        [Fact]
        public void PromotionButtonsFollowTheCheckedItems()
        {
            var service = Service();
            OnUiThread(async () =>
            {
                using (var dialog = new ExcludePromotions(service) { CurrentCart = await service.CartResource.GetAsync(SaleCart) })
                {
                    dialog.Show();
                    var current = Find<CheckedListBox>(dialog, "currentPromos");
                    Button exclude = Find<Button>(dialog, "bExclude"), all = Find<Button>(dialog, "bSelectAllCurrent"), none = Find<Button>(dialog, "bSelectNoneCurrent");
                    // Named promotions show as name plus code in parentheses, while the third item
                    // shows only its code.
                    Assert.Equal(new[] { "Spring Sale (SPRING)", "Member Bonus (MEMBER)", "COOKIE4" }, current.Items.Cast<object>().Select(current.GetItemText));
                    // With nothing checked only select-all is enabled; exclude and select-none
                    // wait for a checked item.
                    Assert.Equal((false, true, false), (exclude.Enabled, all.Enabled, none.Enabled));
                    // The excluded list starts empty, so its select-all stays disabled.
                    Assert.False(Find<Button>(dialog, "bSelectAllExclude").Enabled);
                    current.SetItemChecked(1, true);
                    // One checked item is enough to enable all three buttons.
                    Assert.Equal((true, true, true), (exclude.Enabled, all.Enabled, none.Enabled));
                    all.PerformClick();
                    Assert.Equal(3, current.CheckedItems.Count);
                    // Once every item is checked, select-all turns off.
                    Assert.Equal((true, false, true), (exclude.Enabled, all.Enabled, none.Enabled));
                    none.PerformClick();
                    Assert.Equal((false, true, false), (exclude.Enabled, all.Enabled, none.Enabled));
                    // Exclude is forced on with nothing checked. The click still closes with OK,
                    // and the count of three codes below shows the server's cart is unchanged.
                    exclude.Enabled = true;
                    exclude.PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                Assert.Equal(3, Codes(await service.CartResource.GetAsync(SaleCart)).Length);
            });
        }
    }

    public class AlertFormTests : ServerTest
    {
        /// <summary>
        /// Exposes the form's one WebView2 child and its Escape handling. It can also install a
        /// synchronization context on the window thread before the form's load handlers run.
        /// </summary>
        private class RewardsDialog : AlertForm
        {
            public RewardsDialog(string url) : base(null, url) { }

            /// <summary>
            /// Single throws if the form holds no WebView2 or more than one.
            /// </summary>
            public WebView2 Browser => Controls.OfType<WebView2>().Single();

            /// <summary>
            /// ProcessDialogKey is protected, so this wrapper lets tests press Escape through the
            /// form's own key handling.
            /// </summary>
            public void PressEscape() => ProcessDialogKey(Keys.Escape);

            /// <summary>
            /// The window thread takes this context on at Load, where the form's handlers begin.
            /// </summary>
            public SynchronizationContext Context { get; set; }

            protected override void OnLoad(EventArgs e)
            {
                // With no Context set, the thread keeps the context it already has.
                if (Context != null)
                {
                    SynchronizationContext.SetSynchronizationContext(Context);
                }
                base.OnLoad(e);
            }
        }

        /// <summary>
        /// This is the dialog's start address. Navigating back to it, with or without a query, is
        /// what the tests expect to close the dialog.
        /// </summary>
        private const string Start = "http://127.0.0.1/rewards/start";

        [Fact]
        public void ReturningToTheStartAddressClosesWithOkAndClearsBrowsingData()
        {
            OnUiThread(() =>
            {
                var dialog = new RewardsDialog(Start);
                WebView2 browser = null;
                string[] historyAtClose = null;
                // History is captured as the form closes, because the check runs after ShowDialog
                // has returned.
                dialog.FormClosed += (s, e) => historyAtClose = browser.CoreWebView2.Profile.History.ToArray();
                dialog.Shown += (s, e) =>
                {
                    browser = dialog.Browser;
                    // When the dialog is first shown, the history holds only the start address.
                    Assert.Equal(new[] { Start }, browser.CoreWebView2.Profile.History);
                    browser.CoreWebView2.Navigate("about:blank");
                    // Returning to the start address after leaving it, here with a query string,
                    // is expected to end the dialog with OK.
                    browser.CoreWebView2.Navigate(Start + "?done=1");
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.True(browser.CoreWebView2.Settings.AreDevToolsEnabled);
                // History is empty at FormClosed, so browsing data was cleared before that handler
                // ran.
                Assert.Empty(historyAtClose);
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void ADetourKeepsTheDialogOpenUntilTheNextReturnAndEscapeCancels()
        {
            OnUiThread(() =>
            {
                var dialog = new RewardsDialog(Start);
                dialog.Shown += (s, e) =>
                {
                    dialog.Browser.CoreWebView2.Navigate("http://127.0.0.1/login");
                    dialog.Browser.CoreWebView2.Navigate(Start);
                    // Right after the navigation back from the detour the dialog is still visible.
                    // The test then navigates to the start again and expects OK.
                    Assert.True(dialog.Visible);
                    dialog.Browser.CoreWebView2.Navigate(Start);
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                // Leaving for two other addresses without coming back still ends with OK.
                var leaving = new RewardsDialog(Start);
                leaving.Shown += (s, e) =>
                {
                    leaving.Browser.CoreWebView2.Navigate("http://127.0.0.1/login");
                    leaving.Browser.CoreWebView2.Navigate("http://127.0.0.1/account");
                };
                Assert.Equal(DialogResult.OK, leaving.ShowDialog());
                var escaped = new RewardsDialog(Start);
                escaped.Shown += (s, e) => escaped.PressEscape();
                // Escape ends the dialog with Cancel.
                Assert.Equal(DialogResult.Cancel, escaped.ShowDialog());
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Posts to the window thread's context and keeps the message of what the posted work throws:
        /// an async void handler's failure is posted there.
        /// </summary>
        private class FailureRecorder : SynchronizationContext
        {
            /// <summary>
            /// Current is captured at construction, so the recorder must be built on the UI thread
            /// to forward posts there.
            /// </summary>
            public SynchronizationContext Ui { get; } = Current;

            public List<string> Failures { get; } = new List<string>();

            /// <summary>
            /// Each posted callback is wrapped, so an exception it throws is recorded here and does
            /// not propagate to the UI context.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Ui.Post(s =>
            {
                try
                {
                    d(s);
                }
                catch (Exception e)
                {
                    Failures.Add(e.Message);
                }
            }, state);
        }

        [Fact]
        public void ClosingWithNoBrowserReadyFailsOnlyForTheMissingAddress()
        {
            OnUiThread(async () =>
            {
                var recorder = new FailureRecorder();
                // The empty url and the recorder context route the form's async failures from Load
                // into Failures.
                var dialog = new RewardsDialog("") { Context = recorder };
                dialog.Shown += (s, e) => dialog.PressEscape();
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                // The delay lets the posted continuations run before Failures is read.
                await Task.Delay(100);
                // Restores the UI thread's own context, so later work on this shared thread no
                // longer goes through the recorder.
                SynchronizationContext.SetSynchronizationContext(recorder.Ui);
                // Exactly one failure is expected, the empty-address one; closing with Escape adds
                // none.
                Assert.Equal(new[] { "No url provided." }, recorder.Failures);
            });
        }
    }
}
