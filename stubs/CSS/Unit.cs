// Stand-in for the framework's ACL.CSS.Unit: a CSS length ("1.6rem") with the arithmetic the styles use.
using System.Globalization;
using System.Text.RegularExpressions;

namespace ACL.CSS;

/// <summary>
/// A CSS length or other value; immutable. A number with a unit ("1.6rem", "50%", "0") computes
/// exactly; mixed units or non-numeric text ("auto") give a CSS calc() expression.
/// </summary>
public sealed partial class Unit
{
	readonly double Value;
	/// <summary>The unit ("rem", "px", "%", "" for none), or null when the value is not numeric.</summary>
	readonly string Name;
	readonly string Text;

	Unit( double value, string name ) { Value = value; Name = name ?? ""; }

	Unit( string text ) { Text = text; }

	bool IsNumber => Name != null;

	[GeneratedRegex( @"^\s*([+-]?(?:\d+\.?\d*|\.\d+))\s*([a-zA-Z%]*)\s*$" )]
	private static partial Regex Pattern();

	static Unit Parse( string text )
	{
		Match m = Pattern().Match( text ?? throw new ArgumentNullException( nameof( text ) ) );
		return m.Success
			? new Unit( double.Parse( m.Groups[ 1 ].Value, CultureInfo.InvariantCulture ), m.Groups[ 2 ].Value.ToLowerInvariant() )
			: new Unit( text.Trim() );
	}

	public static implicit operator Unit( string text ) => text == null ? null : Parse( text );

	public static implicit operator string( Unit unit ) => unit?.ToString();

	public override string ToString() => IsNumber ? Math.Round( Value, 6 ).ToString( "0.######", CultureInfo.InvariantCulture ) + Name : Text;

	/// <summary>The common unit of both, or null; a unitless 0 takes the other's unit.</summary>
	static string CommonUnit( Unit a, Unit b ) =>
		!a.IsNumber || !b.IsNumber ? null :
		a.Name == b.Name ? a.Name :
		a.Value == 0 && a.Name == "" ? b.Name :
		b.Value == 0 && b.Name == "" ? a.Name : null;

	/// <summary>The sum; a null side gives the other one.</summary>
	public static Unit operator +( Unit a, Unit b )
	{
		if ( a == null || b == null ) return a ?? b;
		string unit = CommonUnit( a, b );
		return unit != null ? new Unit( a.Value + b.Value, unit ) : new Unit( $"calc({a} + {b})" );
	}

	public static Unit operator *( Unit a, double factor ) =>
		a == null ? null : a.IsNumber ? new Unit( a.Value * factor, a.Name ) : new Unit( $"calc({a} * {factor.ToString( CultureInfo.InvariantCulture )})" );

	public static Unit operator *( double factor, Unit a ) => a * factor;

	public static Unit operator /( Unit a, double divisor ) =>
		a == null ? null : a.IsNumber ? new Unit( a.Value / divisor, a.Name ) : new Unit( $"calc({a} / {divisor.ToString( CultureInfo.InvariantCulture )})" );
}
