// Stand-in for the framework's ACL.UI.React.DOM: the builders of the virtual DOM.
using System.Collections;
using System.Globalization;
using ACL.MQ;

namespace ACL.UI.React;

public static class DOM
{
	public static VNode Div( params object[] children ) => Box( VNodeType.Div, null, null, children );
	public static VNode Div( Style style, params object[] children ) => Box( VNodeType.Div, style, null, children );
	public static VNode Div( Style style, Action onClick, params object[] children ) => Box( VNodeType.Div, style, onClick, children );
	public static VNode Row( params object[] children ) => Box( VNodeType.Row, null, null, children );
	public static VNode Row( Style style, params object[] children ) => Box( VNodeType.Row, style, null, children );
	public static VNode Row( Style style, Action onClick, params object[] children ) => Box( VNodeType.Row, style, onClick, children );
	public static VNode Col( params object[] children ) => Box( VNodeType.Col, null, null, children );
	public static VNode Col( Style style, params object[] children ) => Box( VNodeType.Col, style, null, children );
	public static VNode Col( Style style, Action onClick, params object[] children ) => Box( VNodeType.Col, style, onClick, children );

	public static VNode Fragment( IEnumerable<VNode> children ) => Box( VNodeType.Fragment, null, null, children );
	public static VNode Fragment( params VNode[] children ) => Box( VNodeType.Fragment, null, null, children );

	private static VNode Box( VNodeType type, Style style, Action onClick, IEnumerable children ) =>
		new( type ) { Style = style, OnClick = onClick, Children = Flatten( children ).ToArray() };

	private static IEnumerable<VNode> Flatten( IEnumerable children )
	{
		if ( children == null ) yield break;
		foreach ( var child in children )
		{
			if ( child is VNode node ) yield return node;
			else if ( child is IEnumerable list and not string )
				foreach ( var n in Flatten( list ) ) yield return n;
		}
	}

	public static VNode Text( string text ) => Text( text, null, null );
	public static VNode Text( string text, Action onClick ) => Text( text, null, onClick );
	public static VNode Text( string text, Style style, Action onClick = null ) =>
		new( VNodeType.Text ) { Text = text, Style = style, OnClick = onClick };

	/// <summary>A value shown as plain text.</summary>
	public static VNode RawText( string text ) => Text( text );

	public static VNode Button( string text, Action onClick ) => Button( text, null, onClick );
	public static VNode Button( string text, Style style, Action onClick ) =>
		new( VNodeType.Button ) { Text = text, Style = style, OnClick = onClick };
	/// <summary>A button that runs the command action its function gives when clicked.</summary>
	public static VNode Button( string text, Style style, Func<CommandAction> action ) => Button( text, style, () => action().Run() );

	/// <summary>A bare input element.</summary>
	public static VNode Input( string val, Action<string> setter ) => new( VNodeType.String ) { Text = val, Setter = setter };
	public static VNode Input( decimal val, Action<decimal> setter ) =>
		Input( val.ToString( CultureInfo.CurrentCulture ), s => { if ( decimal.TryParse( s, out var d ) ) setter( d ); } );
	public static VNode Input( DateTime val, Action<DateTime> setter ) =>
		Input( val == default ? null : val.ToShortDateString(), s => { if ( DateTime.TryParse( s, out var d ) ) setter( d ); } );

	/// <summary>An input element with its label as the second child.</summary>
	public static VNode Input( VNode input, Style style, string labelText, string errorText = null ) =>
		new( VNodeType.Input ) { Style = style, Children = new[] { input, new VNode( VNodeType.Text ) { Text = labelText }, errorText == null ? null : Text( errorText ) } };
	public static VNode Input( string val, Action<string> setter, Style style, string labelText = null, string errorText = null ) =>
		Input( Input( val, setter ), style, labelText, errorText );
	public static VNode Input( int val, Action<int> setter, Style style, string labelText = null, string errorText = null ) =>
		Input( val.ToString( CultureInfo.InvariantCulture ), s => { if ( int.TryParse( s, out var i ) ) setter( i ); }, style, labelText, errorText ).WithInputNumber();

	/// <summary>A checkbox with its label; a click toggles it.</summary>
	public static VNode CheckBox( bool isChecked, Action<bool> setter, Style style, string labelText ) =>
		new( VNodeType.CheckBox ) { Value = isChecked, Style = style, Text = labelText, OnClick = () => setter( !isChecked ) };

	public static VNode RawCode( string html ) => new( VNodeType.Raw ) { Text = html };
	public static VNode HtmlNode( string html ) => new( VNodeType.Raw ) { Text = html };

	public static VNode Upload( FileUploadManager manager, Style style, string labelText = null ) =>
		new( VNodeType.Upload ) { Style = style, Text = labelText, Value = manager };
}
