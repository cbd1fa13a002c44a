// Stand-in for the framework's ACL.CSS.DOM: builds CSS rules, registers Style class names, collects rule sets.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using ACL.CSS.Color;
using ACL.UI.React;
using Newtonsoft.Json;

namespace ACL.CSS;

public static class DOM
{
	/// <summary>A rule for the selector text; items are declarations, nested rules, mixin rules and Styles.</summary>
	public static Rule Def( string selector, params object[] items ) => new( selector, null, items );

	/// <summary>A rule for the class name(s) of the Style.</summary>
	public static Rule Def( Style selector, params object[] items ) => new( null, selector, items );

	/// <summary>A rule without selector, to be mixed into other rules.</summary>
	public static Rule Def( params object[] items ) => new( null, null, items );

	public static Rule[] RuleSet( params Rule[] rules ) => rules.Where( r => r != null ).ToArray();

	/// <summary>
	/// Gives every static Style field declared by T an instance with its class name: prefix (default:
	/// the declaring type's name with its outer types, e.g. "TabViewComponent-Styles") + "-" + field
	/// name, unless a [Name] attribute says otherwise.
	/// </summary>
	public static void RegisterStyles<T>( string prefix = null )
	{
		prefix ??= TypePrefix( typeof( T ) );
		foreach ( FieldInfo field in typeof( T ).GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
			if ( !typeof( Style ).IsAssignableFrom( field.FieldType ) || field.IsInitOnly || field.IsLiteral )
				continue;
			var attribute = field.GetCustomAttribute<NameAttribute>();
			var style = (Style)field.GetValue( null ) ?? (Style)Activator.CreateInstance( field.FieldType );
			style.Name ??= attribute?.Name ?? (attribute?.Unique ?? true ? prefix + "-" + field.Name : field.Name);
			field.SetValue( null, style );
		}
	}

	static string TypePrefix( Type type )
	{
		string name = type.Name.Split( '`' )[ 0 ];
		return type.DeclaringType == null ? name : TypePrefix( type.DeclaringType ) + "-" + name;
	}

	/// <summary>
	/// All rules of the object's Rule[] properties (any visibility, base classes first, in declaration
	/// order). Styles used as mixins in these rules take the declarations of the rules defined for them here.
	/// </summary>
	public static Rule[] GetRulesOfType( object obj )
	{
		var types = new List<Type>();
		for ( Type t = obj.GetType(); t != null && t != typeof( object ); t = t.BaseType )
			types.Insert( 0, t );
		Rule[] rules = types
			.SelectMany( t => t.GetProperties( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
				.OrderBy( p => p.MetadataToken ) )
			.Where( p => p.PropertyType == typeof( Rule[] ) && p.GetIndexParameters().Length == 0 && p.GetMethod != null )
			.SelectMany( p => (Rule[])p.GetValue( obj ) ?? [] )
			.Where( r => r != null )
			.ToArray();
		var definitions = rules.Where( r => r.Style?.Name != null )
			.GroupBy( r => r.Style.Name )
			.ToDictionary( g => g.Key, g => g.ToList() );
		foreach ( Rule rule in rules )
			rule.Definitions = definitions;
		Rule.LastDefinitions = definitions;
		return rules;
	}

	// Custom settings: the object's public string, Rgba and Unit fields, kept as JSON in customstyles/<name>.json.

	static string SettingsFile( string name ) => Path.Combine( Environment.CurrentDirectory, "customstyles",
		string.Concat( name.Select( c => Path.GetInvalidFileNameChars().Contains( c ) ? '_' : c ) ) + ".json" );

	static IEnumerable<FieldInfo> SettingFields( object settings ) =>
		settings.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public )
			.Where( f => f.FieldType == typeof( string ) || f.FieldType == typeof( Rgba ) || f.FieldType == typeof( Unit ) );

	/// <summary>Sets the settings' fields from the values stored under the name; false when nothing is stored.</summary>
	public static bool LoadCustomSettings( object settings, string name )
	{
		if ( name == null || !File.Exists( SettingsFile( name ) ) )
			return false;
		var values = JsonConvert.DeserializeObject<Dictionary<string, string>>( File.ReadAllText( SettingsFile( name ) ) );
		if ( values == null )
			return false;
		foreach ( FieldInfo field in SettingFields( settings ) )
			if ( values.TryGetValue( field.Name, out string text ) )
				field.SetValue( settings, field.FieldType == typeof( Rgba ) ? (Rgba)text : field.FieldType == typeof( Unit ) ? (Unit)text : text );
		return true;
	}

	/// <summary>Stores the settings' field values under the name; an existing store is kept unless overwrite.</summary>
	public static void SaveCustomSettings( object settings, string name, bool overwrite )
	{
		if ( name == null || (!overwrite && File.Exists( SettingsFile( name ) )) )
			return;
		Directory.CreateDirectory( Path.GetDirectoryName( SettingsFile( name ) ) );
		var values = SettingFields( settings ).ToDictionary( f => f.Name, f => f.GetValue( settings )?.ToString() );
		File.WriteAllText( SettingsFile( name ), JsonConvert.SerializeObject( values, Formatting.Indented ) );
	}

	// One function per CSS property: the member name in kebab case, "_" giving a leading "-".

	static Declaration Property( string value, [CallerMemberName] string member = null )
	{
		var name = new StringBuilder();
		foreach ( char c in member ) {
			if ( c == '_' ) name.Append( '-' );
			else if ( char.IsUpper( c ) ) name.Append( name.Length > 0 && name[ ^1 ] != '-' ? "-" : "" ).Append( char.ToLowerInvariant( c ) );
			else name.Append( c );
		}
		return new Declaration( name.ToString(), value );
	}

	/// <summary>box-shadow from its parts (offsets, blur, colour), or one whole value.</summary>
	public static Declaration BoxShadow( params string[] parts ) => new( "box-shadow", string.Join( " ", parts.Where( p => p != null ) ) );

	public static Declaration _WebkitOverflowScrolling( string value ) => Property( value );
	public static Declaration AlignContent( string value ) => Property( value );
	public static Declaration AlignItems( string value ) => Property( value );
	public static Declaration Background( string value ) => Property( value );
	public static Declaration BackgroundColor( string value ) => Property( value );
	public static Declaration BackgroundImage( string value ) => Property( value );
	public static Declaration BackgroundRepeat( string value ) => Property( value );
	public static Declaration BackgroundSize( string value ) => Property( value );
	public static Declaration Border( string value ) => Property( value );
	public static Declaration BorderBottom( string value ) => Property( value );
	public static Declaration BorderBottomColor( string value ) => Property( value );
	public static Declaration BorderColor( string value ) => Property( value );
	public static Declaration BorderLeft( string value ) => Property( value );
	public static Declaration BorderRadius( string value ) => Property( value );
	public static Declaration Bottom( string value ) => Property( value );
	public static Declaration BoxSizing( string value ) => Property( value );
	public static Declaration Clip( string value ) => Property( value );
	public static Declaration Color( string value ) => Property( value );
	public static Declaration Content( string value ) => Property( value );
	public static Declaration Cursor( string value ) => Property( value );
	public static Declaration Direction( string value ) => Property( value );
	public static Declaration Display( string value ) => Property( value );
	public static Declaration Flex( string value ) => Property( value );
	public static Declaration FlexBasis( string value ) => Property( value );
	public static Declaration FlexDirection( string value ) => Property( value );
	public static Declaration FlexGrow( string value ) => Property( value );
	public static Declaration FlexShrink( string value ) => Property( value );
	public static Declaration FlexWrap( string value ) => Property( value );
	public static Declaration Float( string value ) => Property( value );
	public static Declaration FontFamily( string value ) => Property( value );
	public static Declaration FontSize( string value ) => Property( value );
	public static Declaration FontStyle( string value ) => Property( value );
	public static Declaration FontWeight( string value ) => Property( value );
	public static Declaration Height( string value ) => Property( value );
	public static Declaration Left( string value ) => Property( value );
	public static Declaration LineHeight( string value ) => Property( value );
	public static Declaration Margin( string value ) => Property( value );
	public static Declaration MarginBottom( string value ) => Property( value );
	public static Declaration MarginLeft( string value ) => Property( value );
	public static Declaration MarginRight( string value ) => Property( value );
	public static Declaration MarginTop( string value ) => Property( value );
	public static Declaration MaxHeight( string value ) => Property( value );
	public static Declaration MinHeight( string value ) => Property( value );
	public static Declaration Opacity( string value ) => Property( value );
	public static Declaration Outline( string value ) => Property( value );
	public static Declaration Overflow( string value ) => Property( value );
	public static Declaration OverflowX( string value ) => Property( value );
	public static Declaration OverflowY( string value ) => Property( value );
	public static Declaration Padding( string value ) => Property( value );
	public static Declaration PaddingBottom( string value ) => Property( value );
	public static Declaration PaddingLeft( string value ) => Property( value );
	public static Declaration PaddingRight( string value ) => Property( value );
	public static Declaration PaddingTop( string value ) => Property( value );
	public static Declaration PointerEvents( string value ) => Property( value );
	public static Declaration Position( string value ) => Property( value );
	public static Declaration Right( string value ) => Property( value );
	public static Declaration TextAlign( string value ) => Property( value );
	public static Declaration TextOverflow( string value ) => Property( value );
	public static Declaration TextTransform( string value ) => Property( value );
	public static Declaration Top( string value ) => Property( value );
	public static Declaration Transform( string value ) => Property( value );
	public static Declaration TransformOrigin( string value ) => Property( value );
	public static Declaration Transition( string value ) => Property( value );
	public static Declaration VerticalAlign( string value ) => Property( value );
	public static Declaration Visibility( string value ) => Property( value );
	public static Declaration WhiteSpace( string value ) => Property( value );
	public static Declaration Width( string value ) => Property( value );
	public static Declaration ZIndex( string value ) => Property( value );
}
