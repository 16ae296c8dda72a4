using System;
using System.Linq;
using System.Text.Json.Serialization;
using lorlaVel.Extensions;
using JetBrains.Annotations;

namespace lorlaVel.Entities.Customers{
	public class Address : IEquatable<Address>{

		private AddressParts _addressParts;

		/// <summary>
		///     Line 1 of primary address
		/// </summary>
		public string Address1 { get; set; }

		/// <summary>
		///     Line 2 of primary address
		/// </summary>
		public string Address2 { get; set; }

		/// <summary>
		///     City of primary address
		/// </summary>
		public string City { get; set; }

		/// <summary>
		///     State/Locality (Province) of primary address
		/// </summary>
		public string State { get; set; }

		/// <summary>
		///     Postal code for primary address
		/// </summary>
		public string PostalCode { get; set; }

		/// <summary>
		///     Country of primary address
		/// </summary>
		public string Country { get; set; }

		/// <summary>
		/// ??= parses once, on the first read of IsEven, HouseNumber or Street, and keeps the
		/// result, so a later change to Address1 is not seen by these members.
		/// </summary>
		AddressParts AddressParts => _addressParts ??= new AddressParts( CleanAddressLine( Address1 ) );

		/// <summary>
		/// Parameterless constructor lets System.Text.Json create the object and then fill each
		/// property through its setter.
		/// </summary>
		[JsonConstructor]
		public Address() { }

		public Address( string address1, string address2, string city, string state, string postalCode, string country ) {
			Address1 = address1;
			Address2 = address2;
			City = city;
			State = state;
			PostalCode = postalCode;
			Country = country;
		}

		/// <summary>
		/// Copies the six lines only; the copy's parts cache starts empty and is parsed again from
		/// its own Address1.
		/// </summary>
		public static Address CreateFrom( Address address ) => new( address.Address1, address.Address2, address.City, address.State, address.PostalCode, address.Country );

		/// <summary>
		/// Compares field by field with ordinal, case-sensitive string equality, so "Main St" and
		/// "main st" differ and a null line equals only another null line.
		/// </summary>
		public bool Equals( Address other ) {
			if ( ReferenceEquals( null, other ) ) {
				return false;
			}
			if ( ReferenceEquals( this, other ) ) {
				return true;
			}
			return string.Equals( Address1, other.Address1 )
			       && string.Equals( Address2, other.Address2 )
			       && string.Equals( City, other.City )
			       && string.Equals( State, other.State )
			       && string.Equals( PostalCode, other.PostalCode )
			       && string.Equals( Country, other.Country );
		}

		public override bool Equals( object obj ) {
			if ( ReferenceEquals( null, obj ) ) {
				return false;
			}
			if ( ReferenceEquals( this, obj ) ) {
				return true;
			}
			// Requires the exact same runtime type, so an instance of a derived type never equals
			// a plain Address.
			return obj.GetType() == GetType() && Equals( (Address) obj );
		}

		/// <summary>
		/// Combines the same six fields that Equals uses, multiplying by 397 and XOR-ing, with a
		/// null line counted as 0; unchecked lets the multiply wrap on overflow.
		/// </summary>
		public override int GetHashCode() {
			unchecked {
				var hashCode = Address1 != null ? Address1.GetHashCode() : 0;
				hashCode = ( hashCode * 397 ) ^ ( Address2 != null ? Address2.GetHashCode() : 0 );
				hashCode = ( hashCode * 397 ) ^ ( City != null ? City.GetHashCode() : 0 );
				hashCode = ( hashCode * 397 ) ^ ( State != null ? State.GetHashCode() : 0 );
				hashCode = ( hashCode * 397 ) ^ ( PostalCode != null ? PostalCode.GetHashCode() : 0 );
				hashCode = ( hashCode * 397 ) ^ ( Country != null ? Country.GetHashCode() : 0 );
				return hashCode;
			}
		}

		/// <summary>
		/// The static object.Equals handles null on either side before it calls the overridden
		/// Equals.
		/// </summary>
		public static bool operator ==( Address left, Address right ) => Equals( left, right );

		public static bool operator !=( Address left, Address right ) => !Equals( left, right );

		/// <summary>
		/// Both bounds are inclusive, and all three values go through AsInt, e.g. PostalCode
		/// "12345-6789" becomes "12345", which lies inside "12000" to "12999".
		/// </summary>
		public bool PostalCodeInRange( string low, string high ) {
			var zip = CleanPostalCode( PostalCode ).AsInt();
			return low.AsInt() <= zip && zip <= high.AsInt();
		}

		/// <summary>
		/// Prefixes are tried in array order with a case-insensitive match, and the first match
		/// wins.
		/// </summary>
		static readonly string[] PostOfficeBoxStrings = { @"PO BOX", @"P O BOX", @"P.O. BOX", @"P.O BOX", @"POST OFFICE BOX" };

		public bool IsEven => this.AddressParts.IsEven;

		public string HouseNumber => this.AddressParts.HouseNumber;

		public string Street => this.AddressParts.Street;

		/// <summary>
		/// Null or empty input gives "", and a line with no box prefix comes back trimmed, e.g.
		/// "p.o. box 42" matches "P.O. BOX" and becomes "PO Box 42".
		/// </summary>
		static string CleanAddressLine( [CanBeNull] string addressLine ) {
			if ( string.IsNullOrEmpty( addressLine ) ) {
				return "";
			}

			addressLine = addressLine.CollapseWhitespace() // collapse white space
			                         .Trim();
			var foundPOBoxString =
				PostOfficeBoxStrings.FirstOrDefault( s => addressLine.StartsWith( s, StringComparison.OrdinalIgnoreCase ) );
			if ( foundPOBoxString is null ) {
				return addressLine;
			}
			return "PO Box " + addressLine.Substring( foundPOBoxString.Length )
			                              .TrimStart();
		}

		[CanBeNull]
		static string CleanPostalCode( [CanBeNull] string postalCode ) {
			if ( string.IsNullOrEmpty( postalCode ) ) {
				return "";
			}

			postalCode = postalCode.Trim();
			// Keeps at most the first five characters, so "12345-6789" becomes "12345" and "1234"
			// stays as is.
			return postalCode.Length > 5 ? postalCode.Substring( 0, 5 ) : postalCode;
		}

		/// <summary>
		/// Single-line, slash-separated form of all six lines; a null line prints as an empty
		/// segment.
		/// </summary>
		public string Trace() => $"{Address1} / {Address2} / {City} / {State} / {PostalCode} / {Country}";

		/// <summary>
		/// Checks run in this order and throw on the first null; Address2 is optional, and empty
		/// strings pass because only null is tested.
		/// </summary>
		public void Validate() {
			if ( Address1 == null ) {
				throw new MissingDataException( nameof( Address1 ), "Line1 is required on address." );
			}
			if ( City == null ) {
				throw new MissingDataException( nameof( City ), "City is required on address" );
			}
			if ( State == null ) {
				throw new MissingDataException( nameof( State ), "State is required on address." );
			}
			if ( PostalCode == null ) {
				throw new MissingDataException( nameof( PostalCode ), "PostalCode is required on address" );
			}
			if ( Country == null ) {
				throw new MissingDataException( nameof( Country ), "Country is required on address." );
			}
		}

		public override string ToString() => $"{Address1}\n{Address2}\n{City}\n{State}\n{PostalCode}\n{Country}";
	}
}
