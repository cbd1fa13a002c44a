// Stand-in for the framework's ACL.CSS Declaration, Rule and IncludeCode: CSS rules that render as CSS text.
using System.Text;
using ACL.UI.React;

namespace ACL.CSS;

/// <summary>One CSS declaration, "property:value".</summary>
public class Declaration
{
	public readonly string Property;
	public readonly string Value;

	public Declaration( string property, string value ) { Property = property; Value = value; }

	public override string ToString() => $"{Property}:{Value}";
}

/// <summary>
/// A CSS rule: a selector (text, a Style, or none) and its items: declarations, nested rules
/// ("&amp;" in a nested selector stands for the parent selector, otherwise the nested selector is a
/// descendant), selector-less rules and Styles used as mixins. ToString gives the CSS text of the
/// rule and all rules nested in it, one "selector{declarations}" line each.
/// </summary>
public class Rule
{
	/// <summary>The selector text, or null when the selector is a Style or there is none.</summary>
	public readonly string Selector;
	/// <summary>The Style whose class names form the selector, or null.</summary>
	public readonly Style Style;
	/// <summary>Declaration, Rule or Style items, in the given order.</summary>
	public readonly IReadOnlyList<object> Items;

	/// <summary>Top-level rules by class name, to look up Styles used as mixins (set by DOM.GetRulesOfType).</summary>
	internal Dictionary<string, List<Rule>> Definitions;
	internal static Dictionary<string, List<Rule>> LastDefinitions;

	internal Rule( string selector, Style style, IEnumerable<object> items )
	{
		Selector = selector;
		Style = style;
		var list = new List<object>();
		foreach ( object item in items ?? [] )
			Add( list, item );
		Items = list;
	}

	static void Add( List<object> list, object item )
	{
		switch ( item ) {
			case null: break;
			case Declaration or Rule or UI.React.Style: list.Add( item ); break;
			case IEnumerable<object> many: foreach ( object o in many ) Add( list, o ); break;
			default: throw new ArgumentException( $"A CSS rule cannot hold a {item.GetType().Name}." );
		}
	}

	/// <summary>The selector as written: ".a.b" for a Style with class names "a b".</summary>
	internal string OwnSelector => Style?.Name != null ? "." + string.Join( ".", Style.Name.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) ) : Selector;

	public override string ToString()
	{
		var sb = new StringBuilder();
		Write( sb, null, Definitions ?? LastDefinitions, [] );
		return sb.ToString();
	}

	internal virtual void Write( StringBuilder sb, string[] parents, Dictionary<string, List<Rule>> defs, HashSet<string> expanding )
	{
		string own = OwnSelector;
		string[] selectors = own == null ? parents : Combine( parents, own );
		var declarations = new List<Declaration>();
		var nested = new List<Rule>();
		Collect( Items, declarations, nested, defs, expanding );
		if ( declarations.Count > 0 && selectors is { Length: > 0 } )
			sb.Append( string.Join( ", ", selectors ) ).Append( '{' ).Append( string.Join( ";", declarations ) ).Append( "}\n" );
		foreach ( Rule rule in nested )
			rule.Write( sb, selectors, defs, expanding );
	}

	/// <summary>Sorts items into declarations and nested rules; selector-less rules and Styles are mixed in.</summary>
	static void Collect( IEnumerable<object> items, List<Declaration> declarations, List<Rule> nested, Dictionary<string, List<Rule>> defs, HashSet<string> expanding )
	{
		foreach ( object item in items ) {
			switch ( item ) {
				case Declaration d:
					if ( d.Value != null ) declarations.Add( d );
					break;
				case Rule r when r.OwnSelector == null && r is not IncludeCode:
					Collect( r.Items, declarations, nested, defs, expanding );
					break;
				case Rule r:
					nested.Add( r );
					break;
				case UI.React.Style s when s.Name != null && defs != null && defs.TryGetValue( s.Name, out var definitions ) && expanding.Add( s.Name ):
					foreach ( Rule definition in definitions )
						Collect( definition.Items, declarations, nested, defs, expanding );
					expanding.Remove( s.Name );
					break;
			}
		}
	}

	/// <summary>Every parent with every part of the selector list: "&amp;" is the parent, else a descendant.</summary>
	static string[] Combine( string[] parents, string selector )
	{
		var parts = SplitList( selector );
		if ( parents is not { Length: > 0 } )
			return parts.Select( p => p.Replace( "&", "" ).Trim() ).Where( p => p.Length > 0 ).ToArray();
		return parents.SelectMany( parent => parts.Select( p => p.Contains( '&' ) ? p.Replace( "&", parent ) : parent + " " + p ) ).ToArray();
	}

	/// <summary>Splits a selector list at its top-level commas (not inside brackets).</summary>
	static List<string> SplitList( string selector )
	{
		var parts = new List<string>();
		int depth = 0, start = 0;
		for ( int i = 0; i <= selector.Length; i++ ) {
			char c = i < selector.Length ? selector[ i ] : ',';
			if ( c is '(' or '[' ) depth++;
			else if ( c is ')' or ']' ) depth--;
			else if ( c == ',' && depth <= 0 ) {
				string part = selector[ start..i ].Trim();
				if ( part.Length > 0 ) parts.Add( part );
				start = i + 1;
			}
		}
		return parts;
	}
}

/// <summary>A rule holding raw CSS text, written out as it stands.</summary>
public class IncludeCode : Rule
{
	public readonly string Code;

	public IncludeCode( string code ) : base( null, null, null ) { Code = code; }

	public override string ToString() => Code ?? "";

	internal override void Write( StringBuilder sb, string[] parents, Dictionary<string, List<Rule>> defs, HashSet<string> expanding ) =>
		sb.Append( Code ).Append( Code?.EndsWith( '\n' ) == false ? "\n" : "" );
}
