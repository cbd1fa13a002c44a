/*
 * Converts between text and bool values for property binding, with configurable words for true and
 * false. ConvertFromString tries the custom words without regard to case, then standard bool
 * parsing, and falls back to false; ConvertToString maps the two bool values back to those words.
 */
namespace Waiver.UI
{
using ACL.UI.React;

class BoolConverter : PropertyConverter
{
	public string TrueString = "true";

	public string FalseString = "false";

	/// <summary>
	/// A null argument keeps the matching default, "true" or "false".
	/// </summary>
	public BoolConverter(string trueString, string falseString)
	{
		if (trueString != null)
		{
			this.TrueString = trueString;
		}

		if (falseString != null)
		{
			this.FalseString = falseString;
		}
	}

	public override object ConvertFromString(string s)
	{
		if (string.Equals(s, this.TrueString, StringComparison.OrdinalIgnoreCase))
		{
			return true;
		}

		if (string.Equals(s, this.FalseString, StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		// For example, with TrueString "yes", the text "True" still yields true through
		// bool.TryParse. Unrecognised, empty or null text ends as false.
		if (bool.TryParse(s, out bool result))
		{
			return result;
		}

		return false;
	}

	public override string ConvertToString(object instance)
	{
		if (true.Equals(instance))
		{
			return this.TrueString;
		}

		if (false.Equals(instance))
		{
			return this.FalseString;
		}

		// Any value that is not a bool is written using its own ToString().
		return instance.ToString();
	}
}
}
