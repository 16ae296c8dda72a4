using System.Text.RegularExpressions;

namespace lorlaVel.Extensions{
	public static class StringExtensions{
		/// <summary>
		/// Each run of white space becomes one space.
		/// </summary>
		public static string CollapseWhitespace( this string text ) => Regex.Replace( text, @"\s+", " " );

		/// <summary>
		/// The number in the text; null, empty or non-numeric text gives 0.
		/// </summary>
		public static int AsInt( this string text ) => int.TryParse( text, out var number ) ? number : 0;
	}
}
