// Stand-in for the framework's ACL.Sys date helpers: DateTimeParsePatterns (field order, separators,
// parse patterns per short-date format) and DateTimeConverter (dates typed with or without separators).
using System.Globalization;
using System.Text;

namespace ACL.Sys;

public static class DateTimeParsePatterns
{
	public enum DateComponentOrder
	{
		MDY,
		DMY,
		YMD,
	}

	/// <summary>The characters that separate day, month and year.</summary>
	public static readonly char[] Separators = { '.', '/', '-' };

	/// <summary>
	/// Parse patterns (for InvariantCulture) per short-date format: the format itself first, then its
	/// variants with one- or two-digit day and month and two- or four-digit year, then ISO yyyy-MM-dd.
	/// Holds the common formats and those of the program's languages; an unknown key throws.
	/// </summary>
	public static readonly IReadOnlyDictionary<string, string[]> PatternsForShortDateFormat = BuildKnown();

	private static Dictionary<string, string[]> BuildKnown()
	{
		var formats = new List<string>
		{
			"dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "d.M.yy",
			"dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy",
			"MM/dd/yyyy", "M/d/yyyy", "MM/dd/yy", "M/d/yy",
			"dd-MM-yyyy", "d-M-yyyy", "dd-MM-yy", "d-M-yy", "MM-dd-yyyy",
			"yyyy-MM-dd", "yyyy/MM/dd", "yyyy.MM.dd", "yyyy-M-d", "yyyy/M/d", "yyyy.M.d",
		};
		foreach ( var code in new[] { "de", "en", "fr", "it", "es", "nl", "de-CH", "de-AT", "en-GB", "en-US", "fr-CH", "it-CH", "nl-BE" } )
		{
			try { formats.Add( CultureInfo.GetCultureInfo( code ).DateTimeFormat.ShortDatePattern ); }
			catch ( CultureNotFoundException ) { }
		}
		var result = new Dictionary<string, string[]>();
		foreach ( var f in formats ) result.TryAdd( f, Variants( f ) );
		return result;
	}

	/// <summary>The parse patterns of any short-date format (from the table, or made the same way).</summary>
	public static string[] PatternsFor( string shortDateFormat ) =>
		PatternsForShortDateFormat.TryGetValue( shortDateFormat, out var p ) ? p : Variants( shortDateFormat );

	private static string[] Variants( string format )
	{
		var result = new List<string> { format };
		foreach ( var d in new[] { "dd", "d" } )
		foreach ( var m in new[] { "MM", "M" } )
		foreach ( var y in new[] { "yyyy", "yy" } )
		{
			var sb = new StringBuilder();
			for ( var i = 0; i < format.Length; )
			{
				var c = format[ i ];
				var run = 1;
				while ( i + run < format.Length && format[ i + run ] == c ) run++;
				sb.Append( c switch { 'd' when run <= 2 => d, 'M' when run <= 2 => m, 'y' => y, _ => format.Substring( i, run ) } );
				i += run;
			}
			result.Add( sb.ToString() );
		}
		result.Add( "yyyy-MM-dd" );
		return result.Distinct().ToArray();
	}

	/// <summary>The order of day, month and year in a pattern (letters d, M/m, y in any case); DMY if unclear.</summary>
	public static DateComponentOrder GetOrderForPattern( string pattern )
	{
		int Pos( char c )
		{
			var i = pattern?.IndexOf( c.ToString(), StringComparison.OrdinalIgnoreCase ) ?? -1;
			return i < 0 ? int.MaxValue : i;
		}
		int day = Pos( 'd' ), month = Pos( 'm' ), year = Pos( 'y' );
		if ( year < day && year < month ) return DateComponentOrder.YMD;
		if ( month < day ) return DateComponentOrder.MDY;
		return DateComponentOrder.DMY;
	}

	public static DateComponentOrder GetOrderForCulture( CultureInfo culture ) =>
		GetOrderForPattern( ( culture ?? CultureInfo.CurrentCulture ).DateTimeFormat.ShortDatePattern );
}

public static class DateTimeConverter
{
	/// <summary>
	/// Parses a date typed in the current language's field order, with separators ("24.12.25",
	/// "12/24/2025") or without ("241225", "24122025"); a missing year is this year, a missing month this
	/// month ("24" is the 24th of this month). Two-digit years follow the culture's century window.
	/// Throws FormatException for anything that is not such a date.
	/// </summary>
	public static DateTime ParseWithoutSeparator( string text )
	{
		var culture = Local.CurrentCulture;
		var order = DateTimeParsePatterns.GetOrderForCulture( culture );
		var parts = ( text ?? "" ).Split( DateTimeParsePatterns.Separators.Concat( new[] { ' ', ',' } ).ToArray(), StringSplitOptions.RemoveEmptyEntries );
		if ( parts.Length == 1 ) parts = SplitDigits( parts[ 0 ], order );
		if ( parts == null || parts.Length is 0 or > 3 || parts.Any( p => !p.All( char.IsAsciiDigit ) ) )
			throw new FormatException( $"not a date: '{text}'" );

		var today = Time.Today;
		int day, month = today.Month, year = today.Year;
		string yearText = null;
		switch ( parts.Length )
		{
			case 1:
				day = int.Parse( parts[ 0 ] );
				break;
			case 2:
				( day, month ) = order == DateTimeParsePatterns.DateComponentOrder.DMY
					? ( int.Parse( parts[ 0 ] ), int.Parse( parts[ 1 ] ) )
					: ( int.Parse( parts[ 1 ] ), int.Parse( parts[ 0 ] ) );
				break;
			default:
				(yearText, month, day) = order switch
				{
					DateTimeParsePatterns.DateComponentOrder.DMY => ( parts[ 2 ], int.Parse( parts[ 1 ] ), int.Parse( parts[ 0 ] ) ),
					DateTimeParsePatterns.DateComponentOrder.MDY => ( parts[ 2 ], int.Parse( parts[ 0 ] ), int.Parse( parts[ 1 ] ) ),
					_ => ( parts[ 0 ], int.Parse( parts[ 1 ] ), int.Parse( parts[ 2 ] ) ),
				};
				year = int.Parse( yearText );
				if ( yearText.Length <= 2 ) year = culture.Calendar.ToFourDigitYear( year );
				break;
		}
		if ( year is < 1 or > 9999 || month is < 1 or > 12 || day < 1 || day > DateTime.DaysInMonth( year, month ) )
			throw new FormatException( $"not a date: '{text}'" );
		return new DateTime( year, month, day );
	}

	/// <summary>Cuts a run of digits into day, month and year by length: 1-2, 4, 6 or 8 digits.</summary>
	private static string[] SplitDigits( string s, DateTimeParsePatterns.DateComponentOrder order )
	{
		if ( !s.All( char.IsAsciiDigit ) ) return null;
		var ymd = order == DateTimeParsePatterns.DateComponentOrder.YMD;
		return s.Length switch
		{
			<= 2 => new[] { s },
			4 => new[] { s[ ..2 ], s[ 2.. ] },
			6 => new[] { s[ ..2 ], s[ 2..4 ], s[ 4.. ] },
			8 when ymd => new[] { s[ ..4 ], s[ 4..6 ], s[ 6.. ] },
			8 => new[] { s[ ..2 ], s[ 2..4 ], s[ 4.. ] },
			_ => null,
		};
	}
}
