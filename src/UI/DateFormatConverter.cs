/*
 * Parses text into DateTime and formats DateTime back to text for property binding. ParseDateTime
 * first tries the exact input formats with the invariant culture and then a culture-dependent
 * general parse. DateTextFormatConverter reuses ParseDateTime.
 */
using System;
using System.Globalization;
using ACL;
using ACL.Sys;
using ACL.UI.React;
using Waiver.BC;

using PatternInfo = ACL.Sys.DateTimeParsePatterns;

namespace Waiver.UI
{
	class DateFormatConverter : PropertyConverter
	{
		public string[] InputFormats;
		public string OutputFormat;

		public DateFormatConverter(string[] inputFormats, string outputFormat)
		{
			// A null or empty format list falls back to the current short-date parse patterns.
			this.InputFormats = inputFormats is { Length: > 0 } ? inputFormats : ACL.Sys.Local.CurrentShortDateParsePatterns;
			this.OutputFormat = outputFormat;
		}

		public override object ConvertFromString(string s)
		{
			return ParseDateTime(s, this.InputFormats);
		}

		public static DateTime ParseDateTime(string s, string[] inputFormats)
		{
			if (!DateTime.TryParseExact(s, inputFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
			{
				// If this parse also fails, result is left at default(DateTime), i.e.
				// DateTime.MinValue, which callers use as the "no date" marker.
				DateTime.TryParse(s, out result);
			}

			return result;
		}

		public override string ConvertToString(object instance)
		{
			// The cast requires a boxed DateTime and throws for any other value.
			var dt = (DateTime)instance;
			if (!string.IsNullOrWhiteSpace(this.OutputFormat))
			{
				return dt.ToString(this.OutputFormat);
			}

			return dt.ToShortDateString();
		}
	}
}
