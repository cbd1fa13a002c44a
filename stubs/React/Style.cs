// Stand-in for the framework's ACL.UI.React.Style: a set of CSS class names that a node carries.
namespace ACL.UI.React;

public class Style
{
	/// <summary>The class names, separated by spaces.</summary>
	public string Name;

	public Style() { }

	public Style( string name ) { Name = name; }

	/// <summary>Joins the class names of both; a null side gives the other one.</summary>
	public static Style operator &( Style a, Style b ) =>
		a?.Name == null ? b : b?.Name == null ? a : new Style( a.Name + " " + b.Name );

	public override string ToString() => Name;
}
