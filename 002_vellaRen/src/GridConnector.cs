/*
 * Turns a loyalty-engine cart into a Grid sales transaction and submits it, and reads customer
 * data, loyalty account balances, connector context and frequent buyer balances from the Grid. A
 * single GridService built in the constructor serves every call, and the access key is also kept
 * because the sales submission takes it as an argument. On the submit path,
 * SubmitSalesTransactionAsync rejects a null cart and CreateSalesTransFromCart copies the cart,
 * numbers its lines, sums a payable total and adds one payment before the command is sent. The
 * query methods turn results and errors into lines of text instead of throwing. Three of them also
 * replace a RichTextBox's text with the raw result as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using lorlaVel;
using lorlaVel.Connectors;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.Grid.Sales;
using lorlaVel.Commands;
using lorlaVel.Connectors.LoyaltyEngine;
using System.Collections;
using System.Windows.Forms;

namespace vellaRen
{
	/// <summary>
	///A simple Connector for Grid Entities like Customers and Sales.
	///This Connector designed for demonstration purpose and error checking/handling is really minimal.
	///</summary>
	public class GridConnector
	{
        /// <summary>
        /// Created once in the constructor; every Grid call in this class goes through this
        /// instance.
        /// </summary>
        private GridService _gridService;
        /// <summary>
        /// Passed explicitly to the sales submission call, in addition to being given to the
        /// service at construction.
        /// </summary>
        private string _accessKey = null;

        #region Constructors
        public GridConnector(string gridServiceUrl, string accessKey)
        {
            _accessKey = accessKey;

            // The service gets its own new HttpClient, so each connector instance owns a separate
            // client.
            _gridService = new GridService(new HttpClient(), gridServiceUrl, accessKey);
        }

        #endregion

        #region SubmitSalesTransaction

        /// <summary>
        /// Builds the transaction in a fixed order: header fields, customer, lines, shipments,
        /// accounts, then a total from the mapped collections, then one payment. It also writes
        /// generated ExternalId values back into the caller's cart lines, so the cart is modified
        /// as a side effect.
        /// </summary>
        private SalesTransaction CreateSalesTransFromCart(lorlaVel.Connectors.LoyaltyEngine.Cart cart, string transExternalId, string tenderCode, string storeCode, string deviceCode)
        {
            SalesTransaction transaction = new SalesTransaction();
            transaction.ExternalId = transExternalId;
            transaction.CartExternalId = cart.ExternalId;
            transaction.CartSourceExternalId = cart.SourceExternalId;
            transaction.CartUid = cart.Uid;
            transaction.ReferenceNumber = cart.ReferenceNumber;

            transaction.StoreCode = storeCode;
            transaction.DeviceCode = deviceCode;

            transaction.Created = cart.Created;
            transaction.CreatedLocal = cart.CreatedLocal;
            transaction.CashierCode = cart.CashierCode;
            transaction.ChannelCode = cart.ChannelCode;
            transaction.Title = cart.Title;
            transaction.Comment = cart.Comment;

            //Check to 1 decimal precision as a simple way to test if it was set. the Discount defaults to 0.0000m.
            if (cart.Discount != 0.0m)
            {
                // The order discount is added only for a non-zero cart discount and never carries
                // a reason code; a zero discount leaves OrderDiscount unset.
                transaction.OrderDiscount = new AppliedDiscount()
                {
                    Amount = cart.Discount,
                    ReasonCode = null,
                };
            }
        
            //Customer
            if (cart.Customer != null)
            {
                // Contact fields are copied as they are. The address fields are copied only when
                // the cart customer has an Address; otherwise they keep their defaults.
                transaction.Customer = new lorlaVel.Connectors.Grid.Customer()
                {
                    Uid = cart.Customer.Uid,
                    ExternalId = cart.Customer.ExternalId,
                    EmailAddress = cart.Customer.EmailAddress,
                    MobilePhone = cart.Customer.MobilePhone,
                    FirstName = cart.Customer.FirstName,
                    LastName = cart.Customer.LastName,
                    CompanyName = cart.Customer.CompanyName
                };
                if (cart.Customer.Address != null)
                {
                    transaction.Customer.Address1 = cart.Customer.Address.Address1;
                    transaction.Customer.Address2 = cart.Customer.Address.Address2;
                    transaction.Customer.City = cart.Customer.Address.City;
                    transaction.Customer.PostalCode = cart.Customer.Address.PostalCode;
                    transaction.Customer.State = cart.Customer.Address.State;
                    transaction.Customer.Country = cart.Customer.Address.Country;
                }
            }

            //Lines
            transaction.Lines = new List<SalesTransLine>();
            // Holds the highest numeric line ExternalId found, then serves as the counter for new
            // ids.
            int number = 0;

            //pre-assign cart lines with ExternalId values.  Look for the highest Numbr used already.
            foreach (var cartLine in cart.Lines)
            {
                int lineExternalId;
                // Ids that do not parse as integers are skipped, and values of zero or below never
                // raise the maximum. For example, ids "3", "", "abc", "" give a maximum of 3. The
                // two blank ids then become "4" and "5", and "abc" stays as it is.
                if (int.TryParse(cartLine.ExternalId, out lineExternalId))
                {
                    if (lineExternalId > number)
                        number = lineExternalId;
                }
            }
            //Add external ids for those with empty values, starting after the max (or 0).
            foreach (var cartLine in cart.Lines)
            {
                if (string.IsNullOrWhiteSpace(cartLine.ExternalId))
                {
                    // Pre-increment means numbering starts one past the maximum, or at 1 when no
                    // positive numeric id exists. Because the id is written back to the cart, a
                    // second call on the same cart parses these ids and assigns no new ones.
                    cartLine.ExternalId = (++number).ToString();
                }
            }

            foreach (var cartLine in cart.Lines)
            {
                var line = new SalesTransLine();
                // The Grid line number is the line's ExternalId string, which the earlier loops
                // have filled in for every blank id.
                line.Number = cartLine.ExternalId;
                line.ShipmentNumber = cartLine.ShipmentNumber;

                // Quote carts are priced at the line Price, and every other status at SalePrice.
                // That price is also the one the payment total uses.
                line.Price = cart.Status == CartStatus.Quote ? cartLine.Price : cartLine.SalePrice;
                line.Quantity = cartLine.Quantity;
                line.Discount = cartLine.Discount;
                line.DiscountReasonCode = cartLine.DiscountReasonCode;
                line.OrderDiscount = cartLine.OrderDiscount;
                line.ProductCode = cartLine.ProductCode;
                line.ProductExternalId = cartLine.ProductExternalId;
                line.ProductName = cartLine.ProductName;
                line.CategoryCode = cartLine.CategoryCode;
                line.CategoryExternalId = cartLine.CategoryExternalId;
                line.Comment = cartLine.Comment;
                line.DepartmentCode = cartLine.DepartmentCode;
                line.DepartmentExternalId = cartLine.DepartmentExternalId;

                //TaxDetails
                if (cartLine.TaxDetails != null)
                {
                    // Tax details are copied entry by entry into the Grid tax type. A cart line
                    // with null TaxDetails leaves the transaction line's list null.
                    line.TaxDetails = new List<lorlaVel.Connectors.Grid.Sales.TaxDetail>();
                    foreach (var lineTaxDetail in cartLine.TaxDetails)
                    {
                        lorlaVel.Connectors.Grid.Sales.TaxDetail detail = new lorlaVel.Connectors.Grid.Sales.TaxDetail();
                        detail.Amount = lineTaxDetail.Amount;
                        detail.Rate = lineTaxDetail.Rate;
                        detail.Code = lineTaxDetail.Code;

                        line.TaxDetails.Add(detail);
                    }
                }

                transaction.Lines.Add(line);
            }


            //Shipments
            if (cart.Shipments != null)
            {
                // The shipment list is created only when the cart has one, so a cart with null
                // Shipments leaves transaction.Shipments null.
                transaction.Shipments = new List<SalesTransShipment>();
                foreach (var cartShipment in cart.Shipments)
                {
                    var shipment = new SalesTransShipment();
                    shipment.Charge = cartShipment.Charge;
                    shipment.Discount = cartShipment.Discount;

                    //TaxDetails
                    if (cartShipment.TaxDetails != null)
                    {
                        shipment.TaxDetails = new List<lorlaVel.Connectors.Grid.Sales.TaxDetail>();
                        foreach (var shipTaxDetail in cartShipment.TaxDetails)
                        {
                            lorlaVel.Connectors.Grid.Sales.TaxDetail detail = new lorlaVel.Connectors.Grid.Sales.TaxDetail();
                            detail.Amount = shipTaxDetail.Amount;
                            detail.Rate = shipTaxDetail.Rate;
                            detail.Code = shipTaxDetail.Code;

                            shipment.TaxDetails.Add(detail);
                        }
                    }

                    transaction.Shipments.Add(shipment);
                }
            }


            //Accounts
            if (cart.Accounts != null)
            {
                // Account entries keep their own amounts, which the payment total adds as they
                // are.
                transaction.Accounts = new List<SalesTransAccount>();

                foreach (var cartAccount in cart.Accounts)
                {
                    var account = new SalesTransAccount();
                    account.Code = cartAccount.Code;
                    account.Amount = cartAccount.Amount;
                    account.ExternalId = cartAccount.ExternalId;

                    transaction.Accounts.Add(account);
                }
            }



            //Calculate Payment Total So Far but is from camrt, but should be total that client will pay

            decimal currentTotal = 0.0000m;
            //Look for additional totals
            foreach (var line in transaction.Lines)
            {
                // Line discount is taken per unit and the line's order discount once per line.
                // Example: Price 10, Discount 1, Quantity 3, OrderDiscount 2 gives (10 - 1) * 3 -
                // 2 = 25, and the line's tax amounts are added after that. A null discount counts
                // as zero.
                currentTotal += ((line.Price - (line.Discount ?? 0.0000m)) * line.Quantity) - (line.OrderDiscount ?? 0.0000m);
                // TaxDetails is only assigned when the cart line had tax details; a line without
                // them adds no tax.
                foreach (var lineTaxDetail in line.TaxDetails ?? Enumerable.Empty<lorlaVel.Connectors.Grid.Sales.TaxDetail>())
                {
                    currentTotal += lineTaxDetail.Amount;
                }
            }
            // Shipments is only created when cart.Shipments is not null; a cart without one adds
            // no shipment charges.
            foreach (var shipment in transaction.Shipments ?? Enumerable.Empty<SalesTransShipment>())
            {
                // Each shipment adds its charge minus its discount, with a null discount counting
                // as zero, and then its own tax amounts.
                currentTotal += (shipment.Charge - (shipment.Discount ?? 0.0000m));
                foreach (var shipTaxDetail in shipment.TaxDetails ?? Enumerable.Empty<lorlaVel.Connectors.Grid.Sales.TaxDetail>())
                {
                    currentTotal += shipTaxDetail.Amount;
                }
            }
            foreach (var account in transaction.Accounts ?? Enumerable.Empty<SalesTransAccount>())
            {
                // Account amounts are added with their sign, so a negative amount lowers the
                // payment.
                currentTotal += account.Amount;
            }

            //setup payment for entire amount

            //Payments
            transaction.Payments = new List<SalesTransPayment>();

            // One payment covers the whole computed total and uses the tender code passed in by
            // the caller.
            var payment = new SalesTransPayment();
            payment.TenderCode = tenderCode;
            payment.TransactionCode = "1234567890";
            payment.PaymentToken = "xyzToken1234";
            payment.Amount = currentTotal;
            transaction.Payments.Add(payment);

            return transaction;
        }


		/// 	
	    /// Method that calls SalesTransactionResource.SubmitSalesTransaction method of the Grid with a
	    /// sales transaction created from the cart.
		/// 	
	    public async Task<CommandResponse> SubmitSalesTransactionAsync(lorlaVel.Connectors.LoyaltyEngine.Cart currentCart, string transExternalId, string tenderCode, string storeCode, string deviceCode)
	    {
            // Fails before any mapping, so nothing is built or sent without a cart.
            if (currentCart == null)
            {
                throw new Exception("ERROR: Current Cart not set.  Call CalcCart or CommitCart");
            }

            //get the trans object from the cart
            var trans = CreateSalesTransFromCart(currentCart, transExternalId, tenderCode, storeCode, deviceCode);

            // The command carries only the mapped transaction; the access key goes with the call
            // itself.
            var submitCmd = new SubmitSalesTransCommand()
		    {
                Transaction = trans,
		    };

		    // Exceptions from the submission are not caught here and reach the caller. The
		    // response is returned unchanged.
		    var submitResponse = await _gridService.SalesTransactionResource.SubmitSalesTransactionAsync(_accessKey, submitCmd);
            return submitResponse;
        }


        #endregion

        #region Customers
        
		/// 	
	    /// Method that adds a customer and its data to the message list.  Called by GetCustomerAsync.
		/// 	
        private void ShowGridCustomerData(lorlaVel.Connectors.Grid.Customer customer, IList<string> msg)
        {
			// Appends to the caller's list in a fixed section order: header, cards, revision and
			// flags, accounts, groups, clubs, programs.
			msg.Add(string.Format("Customer found."));
			// The {0} to {4} placeholders map, in order, to first name, last name, Id, email
			// address and Code.
			msg.Add(string.Format("    {0} {1} (Id:{2}) - {3} - Code:{4} ", customer.FirstName, customer.LastName, customer.Id, customer.EmailAddress, customer.Code));

			//show loyalty card ids for this customer
			if (customer.LoyaltyCardNumbers.Count() > 0)
			{
				msg.Add("    Loyalty Cards:");
				// The cards header and entries are written only when the customer has at least one
				// card number.
				foreach (var loyaltyCard in customer.LoyaltyCardNumbers)
				{
					msg.Add("       " + loyaltyCard);
				}
			}

			// A null Verified value is shown as false.
			msg.Add(string.Format("    Revision: {0} - Ext.Id:{1} (verified={2})", customer.Revision, customer.ExternalId, customer.Verified.GetValueOrDefault()));
			msg.Add(string.Format("               Accruals Disabled: {0}, Redemptions Disabled: {1}", customer.LoyaltyAccrualDisabled, customer.LoyaltyRedemptionDisabled));
			// The :C format shows TotalSales as currency using the current culture.
			msg.Add(string.Format("               Transaction Count: {0}, Total Sales: {1:C}", customer.TransactionCount, customer.TotalSales));

			//Show loyalty accounts.
			msg.Add("       Loyalty Accounts:");
			// Unlike the cards section, this header and the later section headers are written even
			// when their collections are empty.
			foreach (var laUid in customer.LoyaltyAccountUids)
			{
				msg.Add(string.Format("         {0}", laUid));
			}

			msg.Add(string.Format("  "));
			msg.Add(string.Format("       SubscriberGroup Memberships:"));
			foreach (var group in customer.GroupMembershipUids)
			{
				msg.Add(string.Format("             Group Uid: {0}", group));
			}

			msg.Add(string.Format("       Club Memberships:"));
			foreach (var club in customer.ClubMemberships)
			{
                // A club with an expiration date shows it as a short date in the current culture;
                // otherwise it shows "No Expiration".
                msg.Add(string.Format("             {0}  Status: {1}  Expiration: {2}", club.ClubUid, club.Status, club.ExpirationDate.HasValue ? club.ExpirationDate.Value.ToShortDateString() : "No Expiration"));
			}

			msg.Add(string.Format("       Loyalty Program Memberships:"));
			foreach (var programUid in customer.ProgramMembershipUids)
			{
                msg.Add(string.Format("             Program Uid: {0}", programUid));
			}

		}
        /// 	
        /// Method that calls CustomerResource.Get method of the Grid to get customer and the data associated with that customer.
        /// 	
        public async Task<IList<string>> GetCustomerAsync(Guid customerUid, RichTextBox tbResponse)
        {
            // The result is declared outside the try so that failures only add a message to the
            // list.
            lorlaVel.Connectors.Grid.Customer customer = null;
            var msg = new List<string>();

            try
            {
                // A null result is reported as "Customer not found." rather than as an error.
                customer = await _gridService.CustomerResource.GetAsync(customerUid);
                if (customer != null)
                {
                    ShowGridCustomerData(customer, msg);
                }
                else
                {
                    msg.Add(string.Format($"Customer not found."));
                }
            }
            catch (ApiException ex)
            {
                // API errors report their code and message. The general handler below reports the
                // whole exception text, including its stack trace.
                msg.Add(string.Format("Method failed. Error Code: {0} - Message: {1}", ex.Code, ex.Message));
            }
            catch (Exception ex)
            {
                msg.Add(string.Format("Method failed. General exception: {0}", ex.ToString()));
            }

            return msg;
        }


        /// 	
        /// Method that calls CustomerResource.GetLoyaltyAccounts method of the Grid to get the customer's loyalty account balances.
        /// 	
        public async Task<IList<string>> GetLoyaltyAccountBalancesAsync(Guid customerUid, RichTextBox tbResponse)
        {
            var msg = new List<string>();

            try
            {
                // Each balance becomes one message line, and the whole result is then shown as
                // JSON in the text box.
                var accountBalances = await _gridService.CustomerResource.GetLoyaltyAccountsAsync(customerUid);
                msg.Add(string.Format("GetLoyaltyAccountsAsync returned {0} transactions.", accountBalances.Count()));
                foreach (var balance in accountBalances)
                {
                    // A balance without a class shows an empty name and type.
                    msg.Add(string.Format($"    Account: {balance.LoyaltyAccountClass?.Name} ({balance.LoyaltyAccountClass?.Type}) Balance: {balance.Balance} "));

                }
                if (accountBalances != null)
                {
                    // Replaces any earlier contents of the text box rather than appending.
                    tbResponse.Text = JsonConvert.SerializeObject(accountBalances);
                }

            }
            catch (ApiException ex)
            {
                // Any failure leaves the text box unchanged and adds one failure line after the
                // lines already written.
                msg.Add(string.Format("Method failed. Error Code: {0} - Message: {1}", ex.Code, ex.Message));
            }
            catch (Exception ex)
            {
                msg.Add(string.Format("Method failed. General exception: {0}", ex.ToString()));
            }

            return msg;
        }

        /// 
        /// Method that returns information about the calling app, including customerUid.
        /// 
        public async Task<IList<string>> GetConnectorContextInfoAsync(RichTextBox tbResponse)
        {
            var msg = new List<string>();

            try
            {
                // The context describes the calling connector's key and identifiers as the Grid
                // resolves them.
                var ctx = await _gridService.GetConnectorContextInfoAsync();
                msg.Add(string.Format($"Connector Context Info:"));
                msg.Add("  KeyType:  " + ctx.KeyType.ToString());
                msg.Add("  LoginDomain: " + ctx.LoginDomain + "  ");
                msg.Add(string.Format($"  Connector: {ctx.ConnectorUid} ({ctx.ConnectorName}) "));
                msg.Add(string.Format($"  Connector Instance: {ctx.ConnectorInstanceUid} "));
                msg.Add(string.Format($"  Application System: {ctx.ApplicationSystemUid}  "));
                msg.Add(string.Format($"  OrgUnit: {ctx.OrgUnitUid}  "));
                msg.Add(string.Format($"  Store: {ctx.StoreUid} ({ctx.StoreCode}) "));
                msg.Add(string.Format($"  Device: {ctx.DeviceUid} ({ctx.DeviceCode}) "));
                msg.Add(string.Format($"  Customer: {ctx.CustomerUid}  "));
                // Shows the offset from UTC as a whole number of minutes, as the service reports
                // it.
                msg.Add(string.Format($"  Offset From UTC: {ctx.OffsetMinutesFromUtc} minutes"));
                if (ctx != null)
                {
                    // As with the other queries, the text box receives the raw object as JSON,
                    // while the list holds the readable summary.
                    tbResponse.Text = JsonConvert.SerializeObject(ctx);
                }
            }
            catch (ApiException ex)
            {
                msg.Add(string.Format("Method failed. Error Code: {0} - Message: {1}", ex.Code, ex.Message));
            }
            catch (Exception ex)
            {
                // This handler reports the exception in the same full form as the other methods
                // but with a different prefix.
                msg.Add(string.Format($"Method Failed. Exception: {ex.ToString()}"));
            }

            return msg;
        }


        #endregion

        #region Frequent Buyer Programs

        /// 	
        /// Method that calls CustomerResource.GetFrequentBuyerProgramBalances method of the Grid to get customer frequent buyer balances.
        /// 	
        public async Task<IList<string>> GetFrequentBuyerBalancesAsync(Guid customerUid, RichTextBox tbResponse)
        {
            var msg = new List<string>();

            try
            {
                //NOTE - using 500 result set size for demo purposes.
                var freqProgBalances = await _gridService.CustomerResource.GetFrequentBuyerProgramBalancesAsync(customerUid, 0, 500);
                // The request passes 0 and 500 to the service, so only what that one call returns
                // is counted and listed.
                msg.Add(string.Format("GetFrequentBuyerBalancesAsync returned {0} transactions.", freqProgBalances.Count()));
                foreach (var balance in freqProgBalances)
                {
                    // Each program line shows the rule name and code, with the quantity held as
                    // the balance.
                    msg.Add(string.Format($"    Program: {balance.RuleName} ({balance.RuleCode}) Balance: {balance.Quantity} "));

                }
                if (freqProgBalances != null)
                {
                    // Written only after every balance line has been added, so a failure while
                    // formatting leaves the text box as it was.
                    tbResponse.Text = JsonConvert.SerializeObject(freqProgBalances);
                }

            }
            catch (ApiException ex)
            {
                msg.Add(string.Format("Method failed. Error Code: {0} - Message: {1}", ex.Code, ex.Message));
            }
            catch (Exception ex)
            {
                msg.Add(string.Format("Method failed. General exception: {0}", ex.ToString()));
            }


            // The list is always returned, holding either the result lines or a failure line.
            return msg;
        }

        #endregion
    }
}
