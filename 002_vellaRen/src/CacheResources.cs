using lorlaVel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using lorlaVel.Connectors;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.LoyaltyEngine;
using lorlaVel.Utilities;

namespace vellaRen
{
    // Cache status.
    public class EntityCacheStatus
    {
        /// <summary>
        /// Every property is private, so this type exposes nothing. The status methods read raw
        /// dictionaries instead.
        /// </summary>
        int BatchNumber { get; set; }
        int ChangeSetNumber { get; set; }
        Guid ClientUid { get; set; }
        int Failures { get; set; }
        bool IsLoaded { get; set; }
        string LastFailure { get; set; }
        int Loads { get; set; }
        long MaxRefreshTime { get; set; }
        long MaxReindexTime { get; set; }
        DateTime NextScheduledUpdate { get; set; }
        int NumEntities { get; set; }
        int RefreshChangesInterval { get; set; }
        Guid? SystemUid { get; set; }
        string TypeName { get; set; }
    }
    public class CachedEntity: EntityExternal
    {
        public string Code { get; set; }
        public long Revision { get; set; }
    }

    /// <summary>
    /// Each public method returns a list of text lines and never throws for a service failure. The
    /// error becomes the last line, after any lines already added.
    /// </summary>
    internal class CacheResources
    {
        LoyaltyService _service;

        private string _resource = "SystemStatus/Cache";

        public CacheResources(LoyaltyService service)
        {
            _service = service;
        }

        /// <summary>
        /// Get a list of strings that define the Cache Status
        /// There is one per EntityType loaded.  Note that some EntityTypes will not be loaded.
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="fShowDetail"></param>
        /// <returns></returns>
        public List<string> GetCacheStatus(string entityType=null, bool fShowDetail=true)
        {
            List<String> msg = new List<String>();

            try
            {
                string resource;
                if(string.IsNullOrEmpty(entityType))
                {
                    resource = _resource;
                }
                else
                {
                    // The type name is put into the query string as given, without encoding.
                    resource = $"{_resource}?typeName={entityType}";
                }

                RestRequest request = _service.BuildRequest(resource);
                // The async call is run synchronously, so the caller's thread waits until the
                // service replies.
                var response = AsyncHelper.RunSync(() => _service.Client
                                                               .GetAsync<IEnumerable<Dictionary<string, object>>>(request));

                msg.Add(String.Format($"Cache Status"));

                // The default order is by entity count, largest first. Detail mode replaces it
                // with an alphabetical order by type name.
                var caches = response.OrderByDescending(c => c["NumEntities"]);
                if(fShowDetail)
                {
                    // Sorting is deferred, so nothing is ordered until the loop below enumerates
                    // it.
                    caches = response.OrderBy(c => c["TypeName"]);
                }
                foreach (var cache in caches)
                {
                    if(fShowDetail)
                    {
                        msg.Add($"  {cache["TypeName"]}: ");
                        foreach (string key in cache.Keys)
                        {
                            msg.Add($"     {key}: {cache[key]} ");
                        }
                    }
                    else
                    {
                        // Show Abbreviated version
                        msg.Add($"  {cache["TypeName"]}: ");
                        // A response entry that lacks any of these keys makes the indexer throw.
                        // That is caught below, and only the lines added so far are kept.
                        msg.Add($"        IsLoaded: {cache["IsLoaded"]}  # Entities: {cache["NumEntities"]:n0} - Batch #: {cache["BatchNumber"]} ChangeSet: {cache["ChangeSetNumber"]}");
                    }
                }

                return msg;
            }
            catch(ApiException e) // from RestRequest
            {
                msg.Add($"Method failed. Error Code: {e.Code} - Message: {e.Message}");
            }
            catch(Exception e)
            {
                msg.Add($"Method failed. General exception: {e.Message}");
            }

            return msg;
        }

        /// <summary>
        /// Show the cached data for the specific customer
        /// </summary>
        /// <param name="customerUid"></param>
        /// <returns></returns>
        public List<string> GetCustomerCache(Guid customerUid)
        {
            List<String> msg = new List<String>();

            try
            {
                // The customer lookup is under the cache status resource, so it reads the engine's
                // cached copy.
                string resource = $"{_resource}/Customers/{customerUid}";
                RestRequest request = _service.BuildRequest(resource);
                var response = AsyncHelper.RunSync(() => _service.Client
                                                               .GetAsync<Dictionary<string, object>>(request));

                // A null response is reported as "not found". A failed request reaches the catch
                // blocks instead.
                if(response==null)
                {
                    msg.Add($"Customer Reference Entity not found.  Uid={customerUid}");
                }
                else
                {
                    msg.Add(String.Format($"Customer Reference Entity:"));
                    ShowEntityData(response, msg);
                }
                return msg;
            }
            catch(ApiException e) // from RestRequest
            {
                msg.Add($"Method failed. Error Code: {e.Code} - Message: {e.Message}");
            }
            catch(Exception e)
            {
                msg.Add($"Method failed. General exception: {e.Message}");
            }

            return msg;
        }

        /// <summary>
        /// Gets the specified resource for the specified Customer
        /// </summary>
        /// <param name="customerUid"></param>
        /// <param name="resource">Reference, Addresses, Accounts, Visits</param>
        public List<string> GetCustomerResourceCacheData(Guid customerUid, string resource)
        {
            List<String> msg = new List<String>();

            try
            {
                // The path does not use the cache status prefix. The resource segment is inserted
                // unchecked, and the documented values are Reference, Addresses, Accounts and
                // Visits.
                RestRequest request = _service.BuildRequest($"Customers/{customerUid}/{resource}");
                var response = AsyncHelper.RunSync(() => _service.Client
                                                               .GetAsync<IEnumerable<Dictionary<string, object>>>(request));
                msg.Add($"Customer {resource} Data");
                // A null response raises an exception here, which ends up as a "General exception"
                // line.
                foreach(var entity in response)
                {
                    ShowEntityData(entity, msg);
                }

                return msg;
            }
            catch(ApiException e) // from RestRequest
            {
                msg.Add($"Method failed. Error Code: {e.Code} - Message: {e.Message}");
            }
            catch(Exception e)
            {
                msg.Add($"Method failed. General exception: {e.Message}");
            }

            return msg;
        }

        /// <summary>
        /// Display the entity as a set of message rows (one per property/key)
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="msg"></param>
        private void ShowEntityData(Dictionary<string, object> entity, List<string> msg)
        {
            // These entities can have many different keys.  Just display them all
            foreach (string key in entity.Keys)
            {
                msg.Add($"  {key}: {entity[key]} ");
            }
            // The blank line separates entities when several are shown in a row.
            msg.Add(String.Format($"  "));

        }

        /// <summary>
        /// Get the number of Entity based on the SyncState flag
        /// Entities can be in the list, but in a non-sync state
        /// Pending means it will be sent the next time the Entity Cache Sync runs
        /// Failed means that we will not send it next time.  Requires manual intervention
        /// Primarily used to tell if their is data to sync or not 
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public async Task<IList<string>> GetEntitySyncTotals(string entityType)
        {
            List<String> msg = new List<String>();

            try
            {
                // A null or empty type name still adds the parameter, with an empty value.
                string resource = $"{_resource}/SyncTotals?typeName={entityType}";
                RestRequest request = _service.BuildRequest(resource);
                var response = await _service.Client.GetAsync<EntitySyncTotals>(request);

                msg.Add($"{entityType} Entity Sync Totals");
                msg.Add($"    Total Entities: {response.TotalEntities}");
                msg.Add($"    Total Pending:  {response.TotalPending}");
                msg.Add($"    Total Failed:   {response.TotalFailed}");
                msg.Add($"    Total Deleted:  {response.TotalDeleted}");
            }
            catch(ApiException e) // from RestRequest
            {
                msg.Add($"Method failed. Error Code: {e.Code} - Message: {e.Message}");
            }
            catch(Exception e)
            {
                msg.Add($"Method failed. General exception: {e.Message}");
            }

            return msg;
        }
    }
}
