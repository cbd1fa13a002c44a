// Stand-in for the framework's HTML output (ACL.UI.React / ACL.UI.Web): turns the virtual DOM into
// plain HTML, for the host's pages and for whole static pages (PageBuilder, used for printing).
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace ACL.UI.React;

internal class HtmlRenderer
{
	private readonly StringBuilder Html = new();
	private readonly bool Interactive;
	private readonly Dictionary<(Type, object, string), object> OldStates;
	public readonly Dictionary<(Type, object, string), object> States = new();
	public readonly Dictionary<int, VNode> Nodes = new();
	public readonly List<JSFunc> RegisteredJS = new();
	public readonly List<string> Scripts = new();
	private int NextID;
	private static readonly ConditionalWeakTable<object, string> LastJS = new();

	public HtmlRenderer( bool interactive, Dictionary<(Type, object, string), object> oldStates = null )
	{
		Interactive = interactive;
		OldStates = oldStates ?? new();
	}

	public override string ToString() => Html.ToString();

	private static string Enc( string s ) => WebUtility.HtmlEncode( s ?? "" );

	public void Render( VNode node, string path = "0" )
	{
		if ( node == null ) return;
		if ( node is IComponentNode component )
		{
			// State per component type, and its key, or else its place in the tree.
			var id = ( component.StateType, node.Key, node.Key == null ? path : null );
			if ( !States.TryGetValue( id, out var state ) && !OldStates.TryGetValue( id, out state ) ) state = component.NewState();
			States[ id ] = state;
			Render( component.Render( state ), path + "c" );
			return;
		}
		int nodeID = ++NextID;
		Nodes[ nodeID ] = node;
		string Attrs( string baseClass = null )
		{
			var cls = string.Join( " ", new[] { baseClass, node.Style?.Name }.Where( c => !string.IsNullOrEmpty( c ) ) );
			var sb = new StringBuilder( $" id=\"n{nodeID}\"" );
			if ( cls != "" ) sb.Append( $" class=\"{Enc( cls )}\"" );
			if ( node.CustomStyle != null ) sb.Append( $" style=\"{Enc( node.CustomStyle )}\"" );
			if ( Interactive && ( node.OnClick != null || node.OnContent != null ) ) sb.Append( $" data-click=\"{nodeID}\"" );
			return sb.ToString();
		}
		void Children()
		{
			for ( int i = 0; i < ( node.Children?.Length ?? 0 ); i++ ) Render( node.Children[ i ], path + "." + i );
		}
		switch ( node.Type )
		{
		case VNodeType.Fragment:
			Children();
			break;
		case VNodeType.Div:
		case VNodeType.Row:
		case VNodeType.Col:
			Html.Append( $"<div{Attrs( node.Type == VNodeType.Row ? "row" : node.Type == VNodeType.Col ? "col" : null )}>" );
			Children();
			Html.Append( "</div>" );
			break;
		case VNodeType.Text:
			Html.Append( $"<span{Attrs()}>{Enc( node.Text )}</span>" );
			break;
		case VNodeType.Button:
			Html.Append( $"<button type=\"button\"{Attrs()}>{Enc( node.Text )}</button>" );
			break;
		case VNodeType.String:
			var type = node.InputVariant.ToString().ToLowerInvariant();
			Html.Append( $"<input type=\"{type}\" name=\"v{nodeID}\" value=\"{Enc( node.Text )}\"{Attrs()}" );
			if ( node.Notify ) Html.Append( " data-notify=\"1\"" );
			if ( node.Rule != null ) Html.Append( $" data-rule=\"{Enc( node.Rule )}\"" );
			Html.Append( " />" );
			break;
		case VNodeType.Input:
			Html.Append( $"<div{Attrs( ( DefaultStyles.Input & ( string.IsNullOrEmpty( node.InputElement.Text ) ? DefaultStyles.Empty : null ) ).Name )}>" );
			Render( node.Children?.ElementAtOrDefault( 0 ), path + ".0" );
			if ( node.Children?.ElementAtOrDefault( 1 ) is { } label ) Html.Append( $"<label for=\"n{NextID}\">{Enc( label.Text )}</label>" );
			Render( node.Children?.ElementAtOrDefault( 2 ), path + ".2" );
			Html.Append( "</div>" );
			break;
		case VNodeType.CheckBox:
			var isChecked = node.Value is true;
			Html.Append( $"<label{Attrs( isChecked ? "checkbox checked" : "checkbox" )}><input type=\"checkbox\" tabindex=\"-1\"{( isChecked ? " checked" : "" )} /> {Enc( node.Text )}</label>" );
			break;
		case VNodeType.Raw:
			Html.Append( node.Text );
			break;
		case VNodeType.Image:
			Html.Append( $"<img src=\"{Enc( node.Value as string )}\"{Attrs()} />" );
			break;
		case VNodeType.Upload:
			Html.Append( $"<label{Attrs()}>{Enc( node.Text )}</label>" );
			break;
		default:
			var tag = node.CustomTag ?? "div";
			Html.Append( $"<{tag}{Attrs()}{( node.CustomAttributes != null ? " " + node.CustomAttributes : "" )}>" );
			Children();
			Html.Append( $"</{tag}>" );
			if ( node.OnData != null && Interactive ) Html.Append( $"<input type=\"hidden\" name=\"d{nodeID}\" />" );
			if ( node.RegisterJS != null && !RegisteredJS.Contains( node.RegisterJS ) ) RegisteredJS.Add( node.RegisterJS );
			// Every response is a new page, so a canvas whose component gives no new script gets its last one again.
			var js = node.RunJS?.Invoke();
			if ( js != null ) LastJS.AddOrUpdate( node.RunJS.Target ?? node, js );
			else if ( node.RunJS?.Target != null ) LastJS.TryGetValue( node.RunJS.Target, out js );
			if ( js != null ) Scripts.Add( $"({js})(document.getElementById('n{nodeID}'));" );
			break;
		}
	}
}

/// <summary>A whole static HTML page of a virtual DOM, rendered like the host's pages.</summary>
public class PageBuilder
{
	private readonly VNode Root;
	private readonly CSS.Rule[] CSS;
	private readonly string Title;
	private readonly string HeadLinks;

	public PageBuilder( VNode root, CSS.Rule[] css, string title, string headLinks )
	{
		Root = root;
		CSS = css;
		Title = title;
		HeadLinks = headLinks;
	}

	public string Build()
	{
		var renderer = new HtmlRenderer( false );
		renderer.Render( Root );
		return $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\" /><title>{WebUtility.HtmlEncode( Title ?? "" )}</title>{HeadLinks}\n" +
		       $"<style>\n{string.Concat( CSS?.Select( r => r.ToString() ) ?? [] )}</style></head>\n<body>{renderer}</body></html>";
	}
}
