/*
 * Checks GridConnector's text output and its sales submission against the per-test server.
 * GridService is called directly to read back customer records, and LoyaltyService fetches the
 * carts that are submitted. Lookups pass a RichTextBox that receives the raw JSON reply, and the
 * tests search it for specific fields. Submission tests read a calculated cart, change it where
 * needed and submit it. They confirm the effect through the customer's transaction count and total
 * sales; refusals surface as exceptions and not as text lines.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using lorlaVel.Connectors;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.LoyaltyEngine;
using Xunit;

namespace vellaRen.Tests
{
    public class GridConnectorTests : ServerTest
    {
        /// <summary>
        /// An access key other than the default drives the 401 path.
        /// </summary>
        private GridConnector Connector(string key = AccessKey) => new GridConnector(GridUrl, key);

        /// <summary>
        /// Each call makes its own HttpClient and reads the customer record whose totals submission
        /// changes.
        /// </summary>
        private Task<lorlaVel.Connectors.Grid.Customer> GridCustomer(Guid uid) => new GridService(new HttpClient(), GridUrl, AccessKey).CustomerResource.GetAsync(uid);

        /// <summary>
        /// Fetches a calculated cart, whose Cart part is what gets submitted.
        /// </summary>
        private Task<CalculatedCart> Cart(Guid uid) => new LoyaltyService(LoyaltyUrl, User, Password).CartResource.GetAsync(uid);

        [Fact]
        public void ShowsTheCustomerOrNotFound()
        {
            // The lookups take a RichTextBox control, so they run on the UI thread.
            OnUiThread(async () =>
            {
                var lines = await Connector().GetCustomerAsync(Maria, new RichTextBox());
                Assert.Equal("Customer found.", lines[0]);
                Assert.Equal("    Maria Lopez (Id:1001) - maria.lopez@example.com - Code:1001 ", lines[1]);
                Assert.Equal("       LC-100200300", lines[3]);
                Assert.Equal("    Revision: 7 - Ext.Id:CUST-1001 (verified=True)", lines[4]);
                Assert.Equal("             0fe279a9-0c15-4354-9cc3-4d732137e16f  Status: Active  Expiration: No Expiration", lines[15]);
                Assert.Equal("             Program Uid: dbeca255-9dba-4f28-bee5-1e1c547cfda5", lines.Last());
                // A customer with no loyalty cards gets no card section.
                Assert.DoesNotContain("    Loyalty Cards:", await Connector().GetCustomerAsync(Tom, new RichTextBox()));
                // Not found and a rejected key each produce a single line.
                Assert.Equal(new[] { "Customer not found." }, await Connector().GetCustomerAsync(Guid.NewGuid(), new RichTextBox()));
                Assert.Equal(new[] { "Method failed. Error Code: 401 - Message: The access key is not valid." }, await Connector("wrong").GetCustomerAsync(Maria, new RichTextBox()));
            });
        }

        [Fact]
        public void ShowsLoyaltyAccountBalances()
        {
            OnUiThread(async () =>
            {
                var response = new RichTextBox();
                var lines = await Connector().GetLoyaltyAccountBalancesAsync(Maria, response);
                // The first line reports the account count as transactions. Each account line
                // shows its name, its type in parentheses and its balance.
                Assert.Equal(new[] { "GetLoyaltyAccountsAsync returned 2 transactions.", "    Account: Points (Points) Balance: 1250 ", "    Account: Rewards Dollars (Currency) Balance: 15.00 " }, lines);
                // The RichTextBox holds the raw JSON, where the currency balance keeps two
                // decimals.
                Assert.Contains("\"Balance\":15.00", response.Text);
                // For an unknown customer the call fails with an ArgumentNullException, reported
                // as a general exception and not as not found.
                Assert.StartsWith("Method failed. General exception: System.ArgumentNullException", (await Connector().GetLoyaltyAccountBalancesAsync(Guid.NewGuid(), response)).Single());
            });
        }

        [Fact]
        public void ShowsFrequentBuyerBalances()
        {
            OnUiThread(async () =>
            {
                var response = new RichTextBox();
                var lines = await Connector().GetFrequentBuyerBalancesAsync(Maria, response);
                Assert.Equal("GetFrequentBuyerBalancesAsync returned 3 transactions.", lines[0]);
                Assert.Equal("    Program: Bagel Bonus (BAGEL) Balance: 3 ", lines[2]);
                Assert.Contains("\"RuleCode\":\"COOKIE\"", response.Text);
                // Calling the grid service directly with the arguments 1 and 1 narrows the result
                // to one program, BAGEL. BAGEL is also the second account line in the connector's
                // list above.
                var paged = await new GridService(new HttpClient(), GridUrl, AccessKey).CustomerResource.GetFrequentBuyerProgramBalancesAsync(Maria, 1, 1);
                Assert.Equal("BAGEL", paged.Single().RuleCode);
            });
        }

        [Fact]
        public void ShowsTheConnectorContext()
        {
            OnUiThread(async () =>
            {
                var response = new RichTextBox();
                var lines = await Connector().GetConnectorContextInfoAsync(response);
                // The title and key type come first, and the UTC offset line comes last.
                Assert.Equal(new[] { "Connector Context Info:", "  KeyType:  Device" }, lines.Take(2));
                Assert.Contains("  Store: f567cf8f-bd63-4ec2-903d-d44e5147fe1a (S001) ", lines);
                Assert.Equal("  Offset From UTC: -360 minutes", lines.Last());
                Assert.Contains("\"DeviceCode\":\"POS1\"", response.Text);
            });
        }

        [Fact]
        public async Task SubmitsTheCartAsASaleWithNumberedLinesAndItsTotal()
        {
            var cart = (await Cart(SaleCart)).Cart;
            var response = await Connector().SubmitSalesTransactionAsync(cart, "T-1", "CASH", "S001", "POS1");
            // After submission the lines' external ids read 7, 8, GIFT, 9, with the GIFT line
            // sitting between numbered ones.
            Assert.Equal(new[] { "7", "8", "GIFT", "9" }, cart.Lines.Select(l => l.ExternalId));
            Assert.Equal("Sales transaction 'T-1' stored with 4 lines and payments of 57.46.", response.Message);
            var maria = await GridCustomer(Maria);
            // After this sale, whose payments came to 57.46, the customer's transaction count and
            // total sales read 5 and 307.46.
            Assert.Equal((5, 307.46M), (maria.TransactionCount, maria.TotalSales));
        }

        [Fact]
        public async Task SubmitsACartThatLacksTaxDetailsShipmentsOrAccounts()
        {
            var sale = (await Cart(SaleCart)).Cart;
            sale.Lines[0].TaxDetails = null;
            sale.Shipments[0].TaxDetails = null;
            // Nulling the first line's and first shipment's tax details and the accounts list
            // still submits, but the payments become 66.02 and not 57.46.
            sale.Accounts = null;
            Assert.Equal("Sales transaction 'T-1' stored with 4 lines and payments of 66.02.", (await Connector().SubmitSalesTransactionAsync(sale, "T-1", "CASH", "S001", "POS1")).Message);
            var inStore = (await Cart(QuoteCart)).Cart;
            // A cart without shipments also submits, giving one line and payments of 84.80.
            inStore.Shipments = null;
            Assert.Equal("Sales transaction 'Q-1' stored with 1 lines and payments of 84.80.", (await Connector().SubmitSalesTransactionAsync(inStore, "Q-1", "CASH", "S001", "POS1")).Message);
        }

        [Fact]
        public async Task QuotesUseTheListPrice()
        {
            await Connector().SubmitSalesTransactionAsync((await Cart(QuoteCart)).Cart, "Q-1", "CASH", "S001", "POS1");
            // After the quote cart's single submission the customer's total sales read 84.80, the
            // same as that cart's payments above.
            Assert.Equal(84.80M, (await GridCustomer(Tom)).TotalSales);
        }

        [Fact]
        public async Task SubmitRefusesAMissingCartADuplicateAndAnEmptySale()
        {
            // A null cart throws a plain Exception whose message points to CalcCart or CommitCart.
            var missing = await Assert.ThrowsAsync<Exception>(() => Connector().SubmitSalesTransactionAsync(null, "T-1", "CASH", "S001", "POS1"));
            Assert.Equal("ERROR: Current Cart not set.  Call CalcCart or CommitCart", missing.Message);
            var cart = (await Cart(QuoteCart)).Cart;
            await Connector().SubmitSalesTransactionAsync(cart, "T-1", "CASH", "S001", "POS1");
            // Submitting the same transaction id a second time is refused by the server with a 400
            // ApiException.
            var duplicate = await Assert.ThrowsAsync<ApiException>(() => Connector().SubmitSalesTransactionAsync(cart, "T-1", "CASH", "S001", "POS1"));
            Assert.Equal((400, "Sales transaction 'T-1' was already submitted."), (duplicate.Code, duplicate.Message));
            cart.Lines.Clear();
            // A sale with no lines is refused with a 400, even under a new transaction id.
            Assert.Equal(400, (await Assert.ThrowsAsync<ApiException>(() => Connector().SubmitSalesTransactionAsync(cart, "T-2", "CASH", "S001", "POS1"))).Code);
            // After one accepted and two refused submissions, the customer's transaction count
            // reads 1.
            Assert.Equal(1, (await GridCustomer(Tom)).TransactionCount);
        }
    }
}
