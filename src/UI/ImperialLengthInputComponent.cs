/*
 * Stores a length as a whole number of inches and edits it as separate feet and inches text.
 * ImperialLengthConverter splits a total into feet and inches, parses "feet'inches" strings and
 * formats them back. ImperialLengthInputComponent calls SetProps with the current value before
 * each Render. Render draws two telephone-style inputs around a separator. Each edit re-parses
 * both fields and reports a new total only when both parse as integers. The string Render overload
 * wraps the integer one, parsing on the way in and formatting on the way out.
 */
using System;
using ACL.UI.React;

using static ACL.UI.React.DOM;

using static System.Linq.Enumerable;

namespace Waiver.UI;

/// <summary>
/// Converts between a single inch measurement and a number of feet and inches
/// </summary>
public class ImperialLengthConverter
{
	private const int InchesPerFeet = 12;

	/// <summary>
	/// Integer division and remainder split a total, e.g. 70 inches gives 5 feet and 10 inches,
	/// which Format writes as "5'10".
	/// </summary>
	public static int FeetPart( int inches ) => inches / InchesPerFeet;
	public static int InchesPart( int inches ) => inches % InchesPerFeet;

	public static int Inches( int feet, int inches ) => (feet * InchesPerFeet) + inches;

	public static int ParseFeetAndInches( string feetInches )
	{
		if ( feetInches == null )
			return 0;

		// Any of the four separators splits the text, so "5'10" and "5-10" both give 70, while "5'
		// 10" yields three pieces and returns 0, as do null and unparsable text.
		string[] pieces = feetInches.Split( '\'', '/', '-', ' ' );

		if ( pieces.Length != 2 )
			return 0;

		return ParseInches( pieces[ 0 ], pieces[ 1 ] ) ?? 0;
	}

	public static int? ParseInches( string feet, string inches ) => (int.TryParse( feet, out int f ) && int.TryParse( inches, out int i ))
			? ((f * InchesPerFeet) + i)
			: null;

	public static string Format( int val ) => $"{FeetPart( val )}'{InchesPart( val )}";
}

/// <summary>
/// Renders an input component that allows editing of a value in feet and inches
/// </summary>
public class ImperialLengthInputComponent
{
	private string _Feet;
	private string _Inches;

	// length of longest value this allows
	private const int MaxLenFeet = 1;
	private const int MaxLenInches = 2;
	private const string Separator = "'";

	private int _Val = 0;
	private string _LabelText;

	private Action<int> Setter;
	private ACL.UI.React.Style Style;

	public sealed class Styles
	{
		static Styles()
		{
			ACL.CSS.DOM.RegisterStyles<Styles>();
		}

		public static Style Container;
		public static Style Empty;

		public static Style Feet;
		public static Style Inches;
		public static Style Separator;
	}

	/// <summary>
	/// While either field is blank or non-numeric the setter is not called, so the last reported
	/// value stays in place during partial edits.
	/// </summary>
	private void UpdateValue( )
	{
		try
		{
			int? val = ImperialLengthConverter.ParseInches( _Feet, _Inches );

			if ( val != null )
				Setter( val.Value );
		}
		catch { }
	}

	public string Feet { get => _Feet; set { _Feet = value; UpdateValue( ); } }
	public string Inches { get => _Inches; set { _Inches = value; UpdateValue( ); } }

	public static VNode Render( string val, Action<string> setter, string labelText, Style style = null) => Render(
		ImperialLengthConverter.ParseFeetAndInches( val ),
		x => setter( ImperialLengthConverter.Format( x ) ),
		labelText, style);

	public static VNode Render( int val, Action<int> setter, string labelText, Style style ) =>
		new ComponentNode<ImperialLengthInputComponent>(
			state => state.SetProps( val, setter, labelText, style ).Render( ) );

	public ImperialLengthInputComponent SetProps( int val, Action<int> setter, string labelText, Style style ) 
	{
		// Field text is rebuilt only when the incoming value differs from the last one seen, so
		// re-renders with an unchanged value do not overwrite what the user is typing; a value of
		// 0 shows both fields blank.
		if ( val != _Val ) {
			_Val = val;
			_Feet = ((val == 0) ? string.Empty : ImperialLengthConverter.FeetPart( val ).ToString( ));
			_Inches = ((val == 0) ? string.Empty : ImperialLengthConverter.InchesPart( val ).ToString( ));
		}

		_LabelText = labelText;

		Setter = setter;
		Style = style;

		return this;
	}

	private bool AllEmpty => string.IsNullOrEmpty( _Feet ) && string.IsNullOrEmpty( _Inches );

	private VNode Render( ) => Row( Styles.Container & ( AllEmpty ? Styles.Empty : null ), 
		TelWithMaxLen(Input( Feet, s => Feet = s, Styles.Feet & Style, _LabelText ), MaxLenFeet),
		Text( Separator, Styles.Separator & Style ),
		TelWithMaxLen(Input( Inches, s => Inches = s, Styles.Inches & Style ), MaxLenInches)
		);

	/// <summary>
	/// Marks the input as a telephone field and attaches a JSON rule limiting its length: one
	/// character for feet and two for inches.
	/// </summary>
	public static VNode TelWithMaxLen(VNode input, int maxLen) =>
		input.WithInputTel( ).WithRule( $$$"""{ "maxlen":{{{maxLen}}} }""" );
}
