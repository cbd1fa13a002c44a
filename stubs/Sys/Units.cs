// Stand-in for the framework's ACL.Units: a weight and a height, each a decimal value with its unit.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ACL.Units;

[JsonConverter( typeof( StringEnumConverter ) )]
public enum WeightUnit
{
	Kilogram,
	/// <summary>The pound (lb).</summary>
	LibraCarat,
}

[JsonConverter( typeof( StringEnumConverter ) )]
public enum HeightUnit
{
	Meter,
	/// <summary>The inch (in), exactly 0.0254 m.</summary>
	InnerInch,
}

/// <summary>A weight; in JSON {"value":80.0,"unit":"Kilogram"}.</summary>
[JsonObject( NamingStrategyType = typeof( CamelCaseNamingStrategy ) )]
public sealed record Weight( decimal Value, WeightUnit Unit = WeightUnit.Kilogram )
{
	public override string ToString() => $"{Value} {( Unit == WeightUnit.Kilogram ? "kg" : "lb" )}";
}

/// <summary>A height; in JSON {"value":1.8,"unit":"Meter"}.</summary>
[JsonObject( NamingStrategyType = typeof( CamelCaseNamingStrategy ) )]
public sealed record Height( decimal Value, HeightUnit Unit = HeightUnit.Meter )
{
	private static decimal MetresPer( HeightUnit unit ) => unit switch
	{
		HeightUnit.Meter => 1m,
		HeightUnit.InnerInch => 0.0254m,
		_ => throw new ArgumentOutOfRangeException( nameof( unit ), unit, null ),
	};

	/// <summary>The same height in another unit (exact decimal arithmetic).</summary>
	public Height ConvertUnit( HeightUnit unit ) =>
		unit == Unit ? this : new Height( Value * MetresPer( Unit ) / MetresPer( unit ) / 1.000000000000000000000000000m, unit ); // the last division drops trailing zeros

	public override string ToString() => $"{Value} {( Unit == HeightUnit.Meter ? "m" : "in" )}";
}
