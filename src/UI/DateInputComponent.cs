/*
 * A date input bound to a DateOnly value. DateInput creates a component node that on each render
 * passes the props to SetProps and then renders the base fields. The text fields are rebuilt from
 * the value only when it differs from the stored one or on the first call. DateOnly.MinValue
 * stands for an empty or incomplete date both ways.
 */
using System;
using ACL;
using ACL.Sys;
using ACL.UI.React;
using Waiver.BC;
using Waiver.Model;
using DOM = ACL.UI.React.DOM;
using PatternInfo = ACL.Sys.DateTimeParsePatterns;

namespace Waiver.UI
{
	public class DateInputComponent : DateInputBaseComponent<DateOnly>
	{
		protected override void UpdateValue()
		{
			var val = this.GetDateFromFields();
			// Kept as the shown value, so the next render does not rebuild the fields from it.
			this._Val = val;
			this.Setter(val);
		}

		public static VNode DateInput(DateOnly val, Action<DateOnly> setter, string labelText, Style style, PatternInfo.DateComponentOrder fieldOrder) => new ComponentNode<DateInputComponent>(it =>
		{
			it.SetProps(val, setter, labelText, style, fieldOrder);
			return it.Render();
		});

		void SetProps(DateOnly val, Action<DateOnly> setter, string labelText, Style style, PatternInfo.DateComponentOrder fieldOrder)
		{
			// Setter is null only before the first call. FieldOrder is updated only in this
			// branch, together with the fields.
			if (val != this._Val || this.Setter == null)
			{
				this._Val = val;
				this.FieldOrder = fieldOrder;
				this.SetFieldsFromDate(this._Val);
			}
			this.Setter = setter;
			this._Style = style;
			this._LabelText = labelText;
		}

		void SetFieldsFromDate(DateOnly val)
		{
			// MinValue shows blank fields. Other values are zero-padded, e.g. day 5 becomes "05"
			// and year 987 becomes "0987".
			var empty = (val == DateOnly.MinValue);
			this._Day = empty ? null : val.Day.ToString("D2");
			this._Month = empty ? null : val.Month.ToString("D2");
			this._Year = empty ? null : val.Year.ToString("D4");
		}

		bool AnyEmpty => String.IsNullOrEmpty(this._Year) || string.IsNullOrEmpty(this._Month) || string.IsNullOrEmpty(this._Day);

		DateOnly GetDateFromFields()
		{
			if (!this.AnyEmpty)
			{
				try
				{
					int.TryParse(this._Day, out var day);
					int.TryParse(this._Month, out var month);
					int.TryParse(this._Year, out int year);
					// Years under 100 are placed in the century near the current year. For
					// example, "5" becomes 2005, and "99" becomes 2099 and then 1999 because 2099
					// is more than ten years ahead.
					if (year < 100)
					{
						year += 2000;
						if (year > Time.Now.Year + 10)
						{
							year -= 100;
						}
					}

					// Out-of-range parts, such as month 13 or a day of 0 left by a failed parse,
					// make the constructor throw. The catch below then turns this into
					// DateOnly.MinValue.
					return new DateOnly(year, month, day);
				}
				catch
				{
				}
			}

			return DateOnly.MinValue;
		}
	}
}
