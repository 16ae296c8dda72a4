/*
 * Checks the text lines that CacheResources builds from a LoyaltyService pointed at the server
 * that ServerTest starts for each test. The tests cover detailed and abbreviated cache status,
 * customer cache and resource data, and sync totals. Each call builds a fresh CacheResources
 * through Resources, so no state carries between calls. A wrong password or an unreachable port
 * shows how a failed request collapses into a "Method failed." line. Only the abbreviated status
 * runs on the UI thread through OnUiThread; the rest call straight from the test thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using lorlaVel.Connectors.LoyaltyEngine;
using Xunit;

namespace vellaRen.Tests
{
    public class CacheResourcesTests : ServerTest
    {
        /// <summary>
        /// Password defaults to the harness's valid one, and any other string drives the 401 path.
        /// </summary>
        private CacheResources Resources(string password = Password) => new CacheResources(new LoyaltyService(LoyaltyUrl, User, password));

        [Fact]
        public void CacheStatusInDetailListsEveryFieldOfEachTypeByName()
        {
            var lines = Resources().GetCacheStatus();
            Assert.Equal("Cache Status", lines[0]);
            // Entity-type headers are the lines indented exactly two spaces and field lines start
            // with three or more, so this filter keeps only the headers. It shows the detailed
            // view lists them in name order.
            Assert.Equal(new[] { "  Customer: ", "  Product: ", "  Promotion: ", "  Store: " }, lines.Where(l => l.StartsWith("  ") && !l.StartsWith("   ")));
            Assert.Equal("  Customer: ", lines[1]);
            Assert.Contains("     NumEntities: 3 ", lines);
            Assert.Contains("     LastFailure: Timeout reading batch 2 ", lines);
        }

        [Fact]
        public void AbbreviatedCacheStatusIsByEntityCountLargestFirst()
        {
            OnUiThread(() =>
            {
                var lines = Resources().GetCacheStatus(null, false);
                // In the abbreviated view each type gives one header and one summary line after
                // the title, so the odd indexes are the headers. Here Store comes before
                // Promotion, so the order follows entity count and not name.
                Assert.Equal(new[] { "  Customer: ", "  Product: ", "  Store: ", "  Promotion: " }, lines.Where((l, i) => i % 2 == 1));
                Assert.Equal("        IsLoaded: True  # Entities: 3 - Batch #: 5 ChangeSet: 42", lines[2]);
                // Passing a type name narrows the output to the title plus that type's header and
                // summary line.
                Assert.Equal(new[] { "Cache Status", "  Product: ", "        IsLoaded: True  # Entities: 2 - Batch #: 3 ChangeSet: 18" }, Resources().GetCacheStatus("Product", false));
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void FailedRequestsEndAsTheMethodFailedLine()
        {
            // A rejected login yields only the error line, with no title before it.
            Assert.Equal(new[] { "Method failed. Error Code: 401 - Message: The user or password is not valid." }, Resources("wrong").GetCacheStatus());
            // Port 1 is not the server's port, so the request fails without any HTTP status and
            // the line reports a general exception.
            var unreachable = new CacheResources(new LoyaltyService("http://127.0.0.1:1/", User, Password)).GetCustomerCache(Maria);
            Assert.StartsWith("Method failed. General exception: ", unreachable.Single());
        }

        [Fact]
        public void CustomerCacheShowsTheReferenceEntityOrTheNotFoundLine()
        {
            var lines = Resources().GetCustomerCache(Maria);
            Assert.Equal("Customer Reference Entity:", lines[0]);
            Assert.Contains("  ExternalId: CUST-1001 ", lines);
            // An entity's block ends with a two-space separator line.
            Assert.Equal("  ", lines.Last());
            var unknown = Guid.NewGuid();
            Assert.Equal(new[] { $"Customer Reference Entity not found.  Uid={unknown}" }, Resources().GetCustomerCache(unknown));
        }

        [Fact]
        public void CustomerDataShowsEachRecordOfTheKind()
        {
            var lines = Resources().GetCustomerResourceCacheData(Maria, "Addresses");
            Assert.Equal("Customer Addresses Data", lines[0]);
            Assert.Equal(new[] { "  Type: Home ", "  Type: Work " }, lines.Where(l => l.StartsWith("  Type")));
            // Two address records give two separator lines, one closing each record.
            Assert.Equal(2, lines.Count(l => l == "  "));
            Assert.Contains("  Code: 1002 ", Resources().GetCustomerResourceCacheData(Tom, "Reference"));
            // Failures are checked as the last line. The Orders kind comes back as a 400, while an
            // unknown uid ends in a general exception.
            Assert.StartsWith("Method failed. Error Code: 400", Resources().GetCustomerResourceCacheData(Maria, "Orders").Last());
            Assert.StartsWith("Method failed. General exception:", Resources().GetCustomerResourceCacheData(Guid.NewGuid(), "Visits").Last());
        }

        [Fact]
        public async Task SyncTotalsCountTheTypesEntitiesBySyncState()
        {
            var lines = await Resources().GetEntitySyncTotals("Customer");
            // The output is a title and then the counts for total, pending, failed and deleted,
            // here 3, 1, 0 and 1, padded so the values line up.
            Assert.Equal(new[] { "Customer Entity Sync Totals", "    Total Entities: 3", "    Total Pending:  1", "    Total Failed:   0", "    Total Deleted:  1" }, lines);
            // The server rejects an empty type name with a 400 whose message begins with the
            // parameter name.
            Assert.StartsWith("Method failed. Error Code: 400 - Message: typeName", (await Resources().GetEntitySyncTotals("")).Single());
        }
    }
}
