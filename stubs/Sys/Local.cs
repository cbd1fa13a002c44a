// Stand-in for the framework's ACL.Sys localisation: Languages, LanguageInfo, Local (current language per
// async flow), LocalizableString with its extension methods, and the clock Time with a fixable "today".
using System.Collections;
using System.Globalization;

namespace ACL.Sys;

/// <summary>The languages the program knows; None (0) means "not set".</summary>
public enum Languages
{
	None = 0,
	German,
	English,
	French,
	Italian,
	Spanish,
	Dutch,
}

/// <summary>A language with its two-letter code and its (neutral) culture.</summary>
public sealed class LanguageInfo
{
	public string Code { get; }
	public Languages Language { get; }
	public CultureInfo Culture => CultureInfo.GetCultureInfo( Code );

	private LanguageInfo( string code, Languages language )
	{
		Code = code;
		Language = language;
	}

	private static readonly LanguageInfo[] All =
	{
		new( "de", Languages.German ), new( "en", Languages.English ), new( "fr", Languages.French ),
		new( "it", Languages.Italian ), new( "es", Languages.Spanish ), new( "nl", Languages.Dutch ),
	};

	/// <summary>
	/// The language for a code (case-insensitive); null for anything that is not one of de, en, fr, it,
	/// es, nl, so HTML tag names like th, hr or br are never languages. With skipUnknown (the default,
	/// for user input such as a query argument) surrounding blanks and a region part ("de-CH", "en_GB")
	/// are skipped; without it only the bare code is accepted (template tag names, stored codes).
	/// </summary>
	public static LanguageInfo FromCode( string code, bool skipUnknown = true )
	{
		if ( code == null ) return null;
		if ( skipUnknown )
		{
			code = code.Trim();
			var cut = code.IndexOfAny( new[] { '-', '_' } );
			if ( cut > 0 ) code = code[ ..cut ];
		}
		return All.FirstOrDefault( l => string.Equals( l.Code, code, StringComparison.OrdinalIgnoreCase ) );
	}

	/// <summary>The info of a language; null for Languages.None.</summary>
	public static LanguageInfo FromLanguage( Languages language ) => All.FirstOrDefault( l => l.Language == language );

	public static explicit operator Languages( LanguageInfo info ) => info?.Language ?? Languages.None;

	public static explicit operator LanguageInfo( Languages language ) => FromLanguage( language );

	public override string ToString() => Code;
}

/// <summary>The current language (kept per async flow, i.e. per request) and the default one.</summary>
public static class Local
{
	private static readonly AsyncLocal<Languages> Current = new();

	/// <summary>The language used where no current language was set; English unless changed.</summary>
	public static Languages DefaultLanguage { get; set; } = Languages.English;

	/// <summary>
	/// The language of the running request: set by the host at the start of each request; flows into
	/// tasks and threads started afterwards. Falls back to DefaultLanguage when not set (or set to None).
	/// </summary>
	public static Languages CurrentLanguage
	{
		get => Current.Value != Languages.None ? Current.Value : DefaultLanguage;
		set => Current.Value = value;
	}

	/// <summary>The culture of the current language (invariant when no language is known).</summary>
	internal static CultureInfo CurrentCulture => ( (LanguageInfo)CurrentLanguage )?.Culture ?? CultureInfo.InvariantCulture;

	/// <summary>Exact parse patterns (for InvariantCulture parsing) of the current culture's short date.</summary>
	public static string[] CurrentShortDateParsePatterns => DateTimeParsePatterns.PatternsFor( CurrentCulture.DateTimeFormat.ShortDatePattern );
}

/// <summary>A text in several languages, at most one value per language.</summary>
public class LocalizableString : IEnumerable<LocalizableString.LocalizedString>
{
	public class LocalizedString
	{
		public Languages Language { get; set; }
		public string Value { get; set; }

		public override string ToString() => Value;
	}

	internal readonly List<LocalizedString> Values = new();

	public IEnumerator<LocalizedString> GetEnumerator() => Values.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	/// <summary>The value of the current language, else of the default language, else the first one.</summary>
	public static implicit operator string( LocalizableString ls )
	{
		if ( ls == null || ls.Values.Count == 0 ) return null;
		return ls.GetValue( Local.CurrentLanguage ) ?? ls.GetValue( Local.DefaultLanguage ) ?? ls.Values[ 0 ].Value;
	}

	public override string ToString() => this;
}

public static class LocalizableStringExtension
{
	/// <summary>
	/// Sets (or with a null value removes) the value of one language and returns the string; on a null
	/// string a new one is made, so the result must be kept: <c>ls = ls.SetValue(lang, text)</c>.
	/// </summary>
	public static LocalizableString SetValue( this LocalizableString ls, Languages language, string value )
	{
		ls ??= new LocalizableString();
		var index = ls.Values.FindIndex( v => v.Language == language );
		if ( value == null )
		{
			if ( index >= 0 ) ls.Values.RemoveAt( index );
		}
		else if ( index >= 0 ) ls.Values[ index ].Value = value;
		else ls.Values.Add( new LocalizableString.LocalizedString { Language = language, Value = value } );
		return ls;
	}

	/// <summary>The value of exactly that language; null when the string has none (or is null).</summary>
	public static string GetValue( this LocalizableString ls, Languages language ) =>
		ls?.Values.FirstOrDefault( v => v.Language == language )?.Value;
}

/// <summary>The program's clock; "today" can be fixed (setting <c>today</c>, tests).</summary>
public static class Time
{
	private static long FixedDayTicks; // 0: not fixed

	/// <summary>Fixes today's date (the time of day keeps running); null undoes it.</summary>
	public static void SetToday( DateTime? day ) => Interlocked.Exchange( ref FixedDayTicks, day?.Date.Ticks ?? 0 );

	public static DateTime Now
	{
		get
		{
			var now = DateTime.Now;
			var day = Interlocked.Read( ref FixedDayTicks );
			return day == 0 ? now : new DateTime( day, DateTimeKind.Local ) + now.TimeOfDay;
		}
	}

	public static DateOnly Today => DateOnly.FromDateTime( Now );
}
