/*
 * Checks a loyalty sample window and two payment request types. One test builds the window from
 * the URL, user and password that ServerTest supplies, types an entity type, clicks the cache
 * status button and reads the message list. The other tests send a card redeem request through
 * DataContractSerializer and back, and record which property names a card capture request reports
 * as changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using vellaRen.PaymentEngine;
using Xunit;

namespace vellaRen.Tests
{
    public class LoyaltySampleTests : ServerTest
    {
        [Fact]
        public void StartsWithItsThreeArgumentsAndShowsTheCacheStatus()
        {
            OnUiThread(() =>
            {
                using (var window = new LoyaltySample(LoyaltyUrl, User, Password))
                {
                    window.Show();
                    Find<TextBox>(window, "EntityType").Text = "Store";
                    Find<Button>(window, "bCacheStatus").PerformClick();
                    var messages = Find<ListBox>(window, "lbMessages").Items.Cast<string>();
                    // Take(3) checks only the header, the Store line and its TypeName line. Later
                    // lines in the list are not compared.
                    Assert.Equal(new[] { "Cache Status", "  Store: ", "     TypeName: Store " }, messages.Take(3));
                }
                return Task.CompletedTask;
            });
        }
    }

    public class PaymentEngineTests
    {
        [Fact]
        public void CardRequestsRoundTripThroughTheirDataContract()
        {
            var request = new CardRedeemRequest { Amount = 12.5M, CardNumber = "6001", Swiped = true, TransactionUid = System.Guid.NewGuid() };
            var serializer = new DataContractSerializer(typeof(CardRedeemRequest));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, request);
            Assert.Contains("http://schema.loyalty.example/3.5", System.Text.Encoding.UTF8.GetString(stream.ToArray()));
            // WriteObject leaves the stream at its end, so the stream is rewound before ReadObject
            // can read the written XML.
            stream.Position = 0;
            var copy = (CardRedeemRequest)serializer.ReadObject(stream);
            Assert.Equal((12.5M, "6001", true, request.TransactionUid), (copy.Amount, copy.CardNumber, copy.Swiped, copy.TransactionUid));
        }

        [Fact]
        public void PropertyChangedIsRaisedOnlyOnAChange()
        {
            var request = new CardCaptureRequest { Amount = 5M, TransactionCode = "A" };
            var changed = new List<string>();
            request.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            // These first two assignments repeat the initializer values, so they must not raise
            // PropertyChanged. Only the two later changes are expected, in that order, and going
            // from "A" to null counts as a change.
            request.Amount = 5M;
            request.TransactionCode = "A";
            request.Amount = 6M;
            request.TransactionCode = null;
            Assert.Equal(new[] { "Amount", "TransactionCode" }, changed);
        }
    }
}
