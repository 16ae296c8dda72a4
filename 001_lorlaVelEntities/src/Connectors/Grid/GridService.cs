/*
 * Wraps the Grid's REST calls. GridService keeps the base url and the default access key, and owns
 * a RestClient over the caller's HttpClient. The customer and sales transaction resources keep a
 * reference back to it. Each of their calls turns a resource path into a request through
 * BuildRequest, then sends a GET or POST through Client. Answers are JSON deserialized into the
 * plain classes below; a GET answered 404 yields null instead of throwing, and any other
 * non-success status throws ApiException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using lorlaVel.Connectors.Grid.Sales;

namespace lorlaVel.Connectors.Grid{
	/// <summary>
	/// Client of the Grid at url; every request carries an access key in the AccessKey header.
	/// </summary>
	public class GridService{
		private readonly string _url;
		private readonly string _accessKey;

		public GridService( HttpClient httpClient, string url, string accessKey ) {
			_url = url;
			_accessKey = accessKey;
			Client = new RestClient( httpClient );
			CustomerResource = new CustomerResource( this );
			SalesTransactionResource = new SalesTransactionResource( this );
		}

		internal RestClient Client { get; }

		public CustomerResource CustomerResource { get; }

		public SalesTransactionResource SalesTransactionResource { get; }

		/// <summary>
		/// The context of the calling access key: its connector, store, device and customer.
		/// </summary>
		public Task<ConnectorContextInfo> GetConnectorContextInfoAsync() => Client.GetAsync<ConnectorContextInfo>( BuildRequest( "ConnectorContextInfo" ) );

		/// <summary>
		/// The request carries the given access key, or the service's own when none is given.
		/// </summary>
		internal RestRequest BuildRequest( string resource, string accessKey = null ) {
			var request = new RestRequest( _url, resource );
			// The indexer sets rather than adds, so exactly one AccessKey header goes out; a null
			// key falls back to the one given at construction.
			request.Headers["AccessKey"] = accessKey ?? _accessKey;
			return request;
		}
	}

	public class CustomerResource{
		private readonly GridService _service;

		public CustomerResource( GridService service ) {
			_service = service;
		}

		/// <summary>
		/// The uid is written in its default hyphenated form, and the path is resolved beneath the
		/// base url, which RestRequest gives a trailing slash.
		/// </summary>
		public Task<Customer> GetAsync( Guid customerUid ) => _service.Client.GetAsync<Customer>( _service.BuildRequest( $"Customers/{customerUid}" ) );

		public Task<List<LoyaltyAccountBalance>> GetLoyaltyAccountsAsync( Guid customerUid ) => _service.Client.GetAsync<List<LoyaltyAccountBalance>>( _service.BuildRequest( $"Customers/{customerUid}/LoyaltyAccounts" ) );

		/// <summary>
		/// skip 20 and take 10 give the query ?skip=20&amp;take=10, so paging is left to the Grid.
		/// </summary>
		public Task<List<FrequentBuyerProgramBalance>> GetFrequentBuyerProgramBalancesAsync( Guid customerUid, int skip, int take ) => _service.Client.GetAsync<List<FrequentBuyerProgramBalance>>( _service.BuildRequest( $"Customers/{customerUid}/FrequentBuyerProgramBalances?skip={skip}&take={take}" ) );
	}

	public class LoyaltyAccountBalance{
		public LoyaltyAccountClass LoyaltyAccountClass { get; set; }

		public decimal Balance { get; set; }
	}

	public class LoyaltyAccountClass{
		public string Name { get; set; }

		public string Type { get; set; }
	}

	public class FrequentBuyerProgramBalance{
		public string RuleName { get; set; }

		public string RuleCode { get; set; }

		public decimal Quantity { get; set; }
	}

	public class ConnectorContextInfo{
		public string KeyType { get; set; }

		public string LoginDomain { get; set; }

		public Guid ConnectorUid { get; set; }

		public string ConnectorName { get; set; }

		public Guid ConnectorInstanceUid { get; set; }

		public Guid ApplicationSystemUid { get; set; }

		public Guid OrgUnitUid { get; set; }

		public Guid StoreUid { get; set; }

		public string StoreCode { get; set; }

		public Guid DeviceUid { get; set; }

		public string DeviceCode { get; set; }

		public Guid CustomerUid { get; set; }

		public int OffsetMinutesFromUtc { get; set; }
	}
}
