/*
 * Connects to the Loyalty Engine. The service builds its own HttpClient carrying a Basic
 * authorization header, wraps it in a RestClient, and hands itself to CartResource. CartResource
 * reads carts by uid, external id or source external id and posts rule exclusion commands,
 * building each request from the base url through BuildRequest. A GET answered 404 comes back as a
 * null CalculatedCart.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace lorlaVel.Connectors.LoyaltyEngine{
	public interface ILoyaltyService{
		CartResource CartResource { get; }
	}

	/// <summary>
	/// Client of the Loyalty Engine at url; every request carries user and password as HTTP Basic
	/// authentication.
	/// </summary>
	public class LoyaltyService : ILoyaltyService{
		private readonly string _url;

		public LoyaltyService( string url, string user, string password ) {
			_url = url;
			var httpClient = new HttpClient();
			// The header value is the base64 of the UTF-8 bytes of the user, a colon and the
			// password, set once as a default so every request sends it.
			httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue( "Basic", Convert.ToBase64String( Encoding.UTF8.GetBytes( $"{user}:{password}" ) ) );
			Client = new RestClient( httpClient );
			CartResource = new CartResource( this );
		}

		public RestClient Client { get; }

		public CartResource CartResource { get; }

		public RestRequest BuildRequest( string resource ) => new( _url, resource );
	}

	public class CartResource{
		private readonly LoyaltyService _service;

		public CartResource( LoyaltyService service ) {
			_service = service;
		}

		public Task<CalculatedCart> GetAsync( Guid uid ) => GetCartAsync( $"Carts/{uid}" );

		/// <summary>
		/// EscapeDataString keeps characters such as an ampersand or a space in the id from
		/// breaking the query string.
		/// </summary>
		public Task<CalculatedCart> GetByExternalIdAsync( string externalId ) => GetCartAsync( $"Carts?externalId={Uri.EscapeDataString( externalId )}" );

		public Task<CalculatedCart> GetBySourceExternalIdAsync( string sourceExternalId ) => GetCartAsync( $"Carts?sourceExternalId={Uri.EscapeDataString( sourceExternalId )}" );

		/// <summary>
		/// Answers the cart as calculated after the change.
		/// </summary>
		public Task<CalculatedCart> AddRuleExclusionsAsync( AddRuleExclusionsCommand command ) => _service.Client.PostAsync<CalculatedCart>( _service.BuildRequest( $"Carts/{command.CartUid}/AddRuleExclusions" ), command );

		public Task<CalculatedCart> RemoveRuleExclusionAsync( RemoveRuleExclusionsCommand command ) => _service.Client.PostAsync<CalculatedCart>( _service.BuildRequest( $"Carts/{command.CartUid}/RemoveRuleExclusions" ), command );

		private Task<CalculatedCart> GetCartAsync( string resource ) => _service.Client.GetAsync<CalculatedCart>( _service.BuildRequest( resource ) );
	}

	public class EntitySyncTotals{
		public int TotalEntities { get; set; }

		public int TotalPending { get; set; }

		public int TotalFailed { get; set; }

		public int TotalDeleted { get; set; }
	}
}
