/*
 * Converts date text to date text in a fixed output format. ConvertFromString parses with the
 * input formats via DateFormatConverter.ParseDateTime and reformats with the invariant culture.
 * ConvertFromFields builds the date from separate day, month and year texts. FillMask substitutes
 * values into the letter runs of a date mask.
 */
using System.Globalization;
using System.Text;
using ACL;
using ACL.Sys;
using ACL.UI.React;
using Waiver.BC;

using PatternInfo = ACL.Sys.DateTimeParsePatterns;

namespace  Waiver.UI;

public class DateTextFormatConverter : PropertyConverter
{
	public string[] InputFormats;
	public string OutputFormat;

	/// <summary>
	/// When false, text that does not parse yields null instead of DateTime.MinValue formatted as a
	/// date.
	/// </summary>
	public bool ShowNull = false;

	public DateTextFormatConverter(string[] inputFormats, string outputFormat)
	{
		// With no input formats given, the patterns are looked up by the output format.
		this.InputFormats = inputFormats is { Length: > 0 } ? inputFormats : PatternInfo.PatternsForShortDateFormat[outputFormat];
		this.OutputFormat = outputFormat;

	}

	public override object? ConvertFromString(string s)
	{
		var val = DateFormatConverter.ParseDateTime(s, this.InputFormats);
		// A failed parse shows up as DateTime.MinValue.
		if (val == DateTime.MinValue && !this.ShowNull)
		{
			return null;
		}
		if (!string.IsNullOrEmpty(this.OutputFormat))
		{
			return val.ToString(this.OutputFormat, CultureInfo.InvariantCulture);
		}
		return val.ToShortDateString();
	}

	private static char[] DateMaskParts = ['m', 'd', 'y'];

	/// <summary>
	/// Copies the mask, replacing each run of letters found in maskParts (case-insensitive) with
	/// the next value. For example, "dd.mm.yyyy" with "5", "3", "24" gives "5.3.24". With only "5"
	/// and "3" it stops at the year run and gives "5.3.".
	/// </summary>
	static string FillMask(string mask, char[] maskParts, params string[] vals)
	{
		var result = new StringBuilder();
		var fillPart = true;
		var valsEn = vals.AsEnumerable().GetEnumerator();
		foreach (var c in mask)
		{
			var cLower = Char.ToLowerInvariant(c);
			if (maskParts.Contains(cLower))
			{
				if (fillPart)
				{
					if (!valsEn.MoveNext())
					{
						break;
					}

					result.Append(valsEn.Current);
					fillPart = false;
				}
				continue;
			}
			result.Append(c);
			fillPart = true;
		}
		return result.ToString();
	}

	private static readonly string[] InvariantDateParseStrings = { "d/M/yy", "d/M/yyyy" };

	public object? ConvertFromFields(string? dayText, string? monthText, string? yearText)
	{
		var c = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// Sets the two-digit year window on a copy of the invariant culture (the shared one is
		// read-only), so "29" parses as 2029 and "30" as 1930.
		if (c.Calendar.TwoDigitYearMax != 2029)
		{
			c.Calendar.TwoDigitYearMax = 2029;
		}

		// For example, "5", "3", "24" form "5/3/24", which matches d/M/yy and becomes 2024. A null
		// day gives "/3/24", which fails, so the result is null.
		bool parsed = DateTime.TryParseExact($"{dayText}/{monthText}/{yearText}", InvariantDateParseStrings, c, DateTimeStyles.None, out DateTime val);
		if (!parsed)
		{
			return null;
		}

		return val.ToString(this.OutputFormat, CultureInfo.InvariantCulture);
	}
}
