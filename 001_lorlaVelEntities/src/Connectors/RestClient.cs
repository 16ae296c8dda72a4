using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace lorlaVel.Connectors{
	/// <summary>
	/// Base of the connector entities that carry both a Uid and an ExternalId.
	/// </summary>
	public class EntityExternal{
		public Guid Uid { get; set; }

		public string ExternalId { get; set; }
	}

	/// <summary>
	/// An answer that is not a success: Code is the HTTP status and Message the server's text.
	/// </summary>
	public class ApiException : Exception{
		public ApiException( int code, string message ) : base( message ) {
			Code = code;
		}

		public int Code { get; }
	}

	public class RestRequest{
		/// <summary>
		/// The resource is a path relative to the base url, its query string kept.
		/// </summary>
		public RestRequest( string baseUrl, string resource ) {
			Uri = new Uri( new Uri( baseUrl.EndsWith( "/" ) ? baseUrl : baseUrl + "/" ), resource );
		}

		public Uri Uri { get; }

		public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
	}

	/// <summary>
	/// Sends requests as JSON through HttpClient and reads JSON answers.
	/// </summary>
	public class RestClient{
		private readonly HttpClient _httpClient;

		public RestClient( HttpClient httpClient ) {
			_httpClient = httpClient;
		}

		/// <summary>
		/// A GET answered 404 gives default(T), which callers report as not found.
		/// </summary>
		public Task<T> GetAsync<T>( RestRequest request ) => SendAsync<T>( HttpMethod.Get, request, null );

		public Task<T> PostAsync<T>( RestRequest request, object body ) => SendAsync<T>( HttpMethod.Post, request, body );

		private async Task<T> SendAsync<T>( HttpMethod method, RestRequest request, object body ) {
			using var message = new HttpRequestMessage( method, request.Uri );
			foreach ( var header in request.Headers ) {
				message.Headers.Add( header.Key, header.Value );
			}
			if ( body != null ) {
				message.Content = new StringContent( JsonConvert.SerializeObject( body ), Encoding.UTF8, "application/json" );
			}
			using var response = await _httpClient.SendAsync( message ).ConfigureAwait( false );
			var text = await response.Content.ReadAsStringAsync().ConfigureAwait( false );
			if ( method == HttpMethod.Get && response.StatusCode == HttpStatusCode.NotFound ) {
				return default;
			}
			if ( !response.IsSuccessStatusCode ) {
				throw new ApiException( (int) response.StatusCode, text );
			}
			return JsonConvert.DeserializeObject<T>( text );
		}
	}
}
