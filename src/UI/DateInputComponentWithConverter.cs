/*
 * A date input whose bound value is date text in the converter's OutputFormat. When the value or
 * converter changes, SetProps formats the value, splits it at the known separator characters and
 * assigns the parts to day, month and year in the order of the first input format. It also takes
 * the separators to show from OutputFormat. UpdateValue joins the three fields through
 * ConvertFromFields and hands the resulting string, or null if it does not parse, to Setter.
 * Because UpdateValue does not update _Val, a new value coming back from the parent differs from
 * _Val and rebuilds the fields in SetProps.
 */
using System;
using System.Linq;
using ACL.Sys;
using ACL.UI.React;
using Waiver.BC;
using Waiver.Model;
using DOM = ACL.UI.React.DOM;
using PatternInfo = ACL.Sys.DateTimeParsePatterns;

namespace Waiver.UI
{
	public class DateInputComponentWithConverter : DateInputBaseComponent<string?>
	{
		DateTextFormatConverter? _Converter;

		public static VNode Render(string val, Action<string> setter, string labelText, DateTextFormatConverter converter) => new ComponentNode<DateInputComponentWithConverter>(it =>
		{
			it.SetProps(val, setter, labelText, converter);
			return it.Render();
		});

		public void SetProps(string val, Action<string> setter, string labelText, DateTextFormatConverter converter)
		{
			if (val != this._Val || converter != this._Converter)
			{
				this._Converter = converter;
				this._Val = val;
				
				var textVal = this._Converter.ConvertToString(val);

				// The field order comes from the first input format only.
				var pattern = this._Converter.InputFormats.First();
				this.FieldOrder = PatternInfo.GetOrderForPattern(pattern);

				if (textVal != null)
				{
					var parts = textVal.Split(PatternInfo.Separators);
					// Positions missing from the split text read as null. For example, "12/2024"
					// under DMY gives day "12", month "2024" and year null.
					string? PartVal(int index)
					{
						if (index >= parts.Length)
						{
							return null;
						}
						return parts[index];
					}
					switch (this.FieldOrder)
					{
						case PatternInfo.DateComponentOrder.DMY:
						{
							this._Day = PartVal(0);
							this._Month = PartVal(1);
							this._Year = PartVal(2);
							break;
						}
						case PatternInfo.DateComponentOrder.MDY:
						{
							this._Month = PartVal(0);
							this._Day = PartVal(1);
							this._Year = PartVal(2);
							break;
						}
						case PatternInfo.DateComponentOrder.YMD:
						{
                            this._Year = PartVal(0);
                            this._Month = PartVal(1);
                            this._Day = PartVal(2);
                            break;
                        }
						// For an unknown order the fields keep their previous text.
						default:
							break;
					}
				}

				// Each character of OutputFormat found in PatternInfo.Separators becomes a
				// one-character string, in order. With a single separator character, _Separator2
				// is null.
				string[] separators = this._Converter.OutputFormat.Where(c=>PatternInfo.Separators.Contains(c)).Select(s=>s.ToString()).ToArray();
				string? Separator(int index) => (index >= separators.Length ? null : separators[index]);

				this._Separator1 = Separator(0);
				this._Separator2 = Separator(1);
			}
			this._LabelText = labelText;
			this.Setter = setter;
		}

		protected override void UpdateValue()
		{
			try
			{
				// While the fields do not form a valid date, ConvertFromFields returns null, and
				// Setter receives null. If an exception is thrown, it is swallowed and Setter is
				// not called.
				var val = this._Converter!.ConvertFromFields(this._Day, this._Month, this._Year);

				this.Setter((string)val);
			}
			catch
			{
			}
		}
	}
}
