// Stands in for the two web services vellaRen talks to, the Loyalty Engine (under loyalty/) and
// the Grid (under grid/), which cannot be had here. It keeps the data of data.json in memory and
// computes every answer from that data and from what earlier requests changed.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LoyaltyEngineStub
{
    public class StubServer : IDisposable
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
        private readonly HttpListener _listener = new HttpListener();
        private readonly JObject _loyalty;
        private readonly JObject _grid;

        /// <summary>
        /// Starts serving at prefix, for instance http://127.0.0.1:5080/, with the data of dataFile.
        /// </summary>
        public StubServer(string prefix, string dataFile)
        {
            var data = Parse(File.ReadAllText(dataFile));
            _loyalty = (JObject)data["LoyaltyEngine"];
            _grid = (JObject)data["Grid"];
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            Task.Run(ServeAsync);
        }

        private static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using (new StubServer(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")))
            {
                Console.WriteLine($"Loyalty Engine at {prefix}loyalty/, Grid at {prefix}grid/. Ctrl+C stops.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => _listener.Close();

        private static JObject Parse(string json) => JsonConvert.DeserializeObject<JObject>(json, Settings);

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string text;
            try
            {
                lock (_listener)
                {
                    text = JsonConvert.SerializeObject(Route(context.Request));
                }
                context.Response.ContentType = "application/json";
            }
            catch (Exception e)
            {
                // A request the data cannot answer is refused with its reason.
                context.Response.StatusCode = e is Failure failure ? failure.Status : 400;
                text = e.Message;
            }
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private JToken Route(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            var body = request.HasEntityBody ? Parse(new StreamReader(request.InputStream).ReadToEnd()) : null;
            var query = request.QueryString;
            if (path[0] == "loyalty")
            {
                var user = $"{_loyalty["User"]}:{_loyalty["Password"]}";
                if (request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user)))
                {
                    throw new Failure(401, "The user or password is not valid.");
                }
                return LoyaltyEngine(path.Skip(1).ToArray(), query, body);
            }
            if (path[0] == "grid")
            {
                if (request.Headers["AccessKey"] != (string)_grid["AccessKey"])
                {
                    throw new Failure(401, "The access key is not valid.");
                }
                return Grid(path.Skip(1).ToArray(), query, body);
            }
            throw new Failure(404, "Unknown service.");
        }

        private JToken LoyaltyEngine(string[] path, NameValueCollection query, JObject body)
        {
            var entities = (JObject)_loyalty["Entities"];
            var typeName = query["typeName"];
            if (Is(path, "SystemStatus", "Cache"))
            {
                return new JArray(_loyalty["CacheTypes"]
                    .Where(type => string.IsNullOrEmpty(typeName) || (string)type["TypeName"] == typeName)
                    .Select(type => new JObject((JObject)type) { ["NumEntities"] = entities[(string)type["TypeName"]].Count() }));
            }
            if (Is(path, "SystemStatus", "Cache", "SyncTotals"))
            {
                var ofType = string.IsNullOrEmpty(typeName) ? null : entities[typeName];
                if (ofType == null)
                {
                    throw new Failure(400, $"typeName '{typeName}' is not an entity type of the cache.");
                }
                int Count(string state) => ofType.Count(entity => (string)entity["SyncState"] == state);
                return new JObject { ["TotalEntities"] = ofType.Count(), ["TotalPending"] = Count("Pending"), ["TotalFailed"] = Count("Failed"), ["TotalDeleted"] = Count("Deleted") };
            }
            if (Is(path, "SystemStatus", "Cache", "Customers", null))
            {
                return Find(entities["Customer"], "Uid", path[3]);
            }
            if (Is(path, "Customers", null, null))
            {
                var reference = Find(entities["Customer"], "Uid", path[1]);
                if (path[2] == "Reference")
                {
                    return new JArray(reference);
                }
                if (!new[] { "Addresses", "Accounts", "Visits" }.Contains(path[2]))
                {
                    throw new Failure(400, $"Unknown customer resource '{path[2]}'.");
                }
                return _loyalty["CustomerRecords"][path[1]]?[path[2]] ?? new JArray();
            }
            var carts = _loyalty["Carts"];
            if (Is(path, "Carts"))
            {
                return Calculated(query["externalId"] != null ? Find(carts, "ExternalId", query["externalId"]) : Find(carts, "SourceExternalId", query["sourceExternalId"]));
            }
            if (Is(path, "Carts", null))
            {
                return Calculated(Find(carts, "Uid", path[1]));
            }
            if (Is(path, "Carts", null, "AddRuleExclusions") || Is(path, "Carts", null, "RemoveRuleExclusions"))
            {
                var stored = Find(carts, "Uid", path[1]);
                var exclusions = (JArray)stored["RuleExclusions"];
                foreach (var rule in body["Rules"])
                {
                    exclusions.Where(excluded => Same(excluded["Uid"], rule["Uid"])).ToList().ForEach(excluded => excluded.Remove());
                    if (path[2] == "AddRuleExclusions")
                    {
                        exclusions.Add(rule);
                    }
                }
                return Calculated(stored);
            }
            throw new Failure(404, "Unknown Loyalty Engine resource.");
        }

        private JToken Grid(string[] path, NameValueCollection query, JObject body)
        {
            if (Is(path, "ConnectorContextInfo"))
            {
                return _grid["Context"];
            }
            if (Is(path, "SalesTransactions"))
            {
                return Submit((JObject)body["Transaction"]);
            }
            if (path.Length < 2 || path[0] != "Customers")
            {
                throw new Failure(404, "Unknown Grid resource.");
            }
            var customer = Find(_grid["Customers"], "Uid", path[1]);
            if (Is(path, "Customers", null))
            {
                return customer;
            }
            if (Is(path, "Customers", null, "LoyaltyAccounts"))
            {
                return _grid["LoyaltyAccounts"][path[1]] ?? new JArray();
            }
            if (Is(path, "Customers", null, "FrequentBuyerProgramBalances"))
            {
                var balances = _grid["FrequentBuyerBalances"][path[1]] ?? new JArray();
                return new JArray(balances.Skip(int.Parse(query["skip"] ?? "0")).Take(int.Parse(query["take"] ?? "100")));
            }
            throw new Failure(404, "Unknown Grid resource.");
        }

        /// <summary>
        /// Stores the transaction and adds it to its customer's transaction count and total sales.
        /// </summary>
        private JToken Submit(JObject transaction)
        {
            var stored = (JArray)_grid["SalesTransactions"];
            if (!(transaction?["Lines"] is JArray lines) || lines.Count == 0)
            {
                throw new Failure(400, "A sales transaction needs at least one line.");
            }
            var externalId = (string)transaction["ExternalId"];
            if (stored.Any(t => (string)t["ExternalId"] == externalId))
            {
                throw new Failure(400, $"Sales transaction '{externalId}' was already submitted.");
            }
            var uid = Guid.NewGuid();
            transaction["Uid"] = uid;
            stored.Add(transaction);
            var total = transaction["Payments"].Sum(payment => (decimal)payment["Amount"]);
            var customerUid = (string)transaction["Customer"]?["Uid"];
            var customer = _grid["Customers"].FirstOrDefault(c => Same(c["Uid"], customerUid));
            if (customer != null)
            {
                customer["TransactionCount"] = (int)customer["TransactionCount"] + 1;
                customer["TotalSales"] = (decimal)customer["TotalSales"] + total;
            }
            return new JObject { ["Uid"] = uid, ["Message"] = $"Sales transaction '{externalId}' stored with {lines.Count} lines and payments of {total:0.00}." };
        }

        /// <summary>
        /// The cart with its applied discounts: the eligible ones whose rule is not excluded.
        /// </summary>
        private static JToken Calculated(JToken stored) => new JObject
        {
            ["Cart"] = stored["Cart"],
            ["LoyaltySummary"] = new JObject
            {
                ["AppliedDiscounts"] = new JArray(stored["EligibleDiscounts"].Where(d => !stored["RuleExclusions"].Any(r => Same(r["Uid"], d["RuleUid"])))),
                ["RuleExclusions"] = stored["RuleExclusions"],
            },
        };

        /// <summary>
        /// The item whose property (a carts list is searched in its carts) equals value; 404 when none.
        /// </summary>
        private static JToken Find(JToken items, string property, string value)
        {
            return items.FirstOrDefault(item => Same((item["Cart"] ?? item)[property], value)) ?? throw new Failure(404, $"No {property} '{value}'.");
        }

        private static bool Same(JToken a, object b) => string.Equals((string)a, b?.ToString(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Whether the path has the given segments; null matches any one segment.
        /// </summary>
        private static bool Is(string[] path, params string[] pattern) =>
            path.Length == pattern.Length && pattern.Select((segment, i) => segment == null || segment == path[i]).All(match => match);

        private class Failure : Exception
        {
            public Failure(int status, string message) : base(message)
            {
                Status = status;
            }

            public int Status { get; }
        }
    }
}
