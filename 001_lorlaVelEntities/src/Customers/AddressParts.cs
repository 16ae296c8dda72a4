using System.Linq;

namespace lorlaVel.Entities.Customers{
	/// <summary>
	/// Splits a cleaned address line into its house number and street. The house number is the
	/// first word when it begins with a digit, so "PO Box 12" has none and is all street.
	/// </summary>
	public class AddressParts{
		public AddressParts( string cleanedLine ) {
			var space = cleanedLine.IndexOf( ' ' );
			var first = space < 0 ? cleanedLine : cleanedLine.Substring( 0, space );
			if ( first.Length > 0 && char.IsDigit( first[0] ) ) {
				HouseNumber = first;
				Street = space < 0 ? "" : cleanedLine.Substring( space + 1 );
			}
			else {
				HouseNumber = "";
				Street = cleanedLine;
			}
			// "12B" is even by its leading digits 12; no house number is not even.
			var digits = new string( HouseNumber.TakeWhile( char.IsDigit ).ToArray() );
			IsEven = digits.Length > 0 && ( digits[digits.Length - 1] - '0' ) % 2 == 0;
		}

		public string HouseNumber { get; }

		public string Street { get; }

		public bool IsEven { get; }
	}
}
