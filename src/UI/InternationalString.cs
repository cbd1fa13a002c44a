using ACL.Sys;
using ACL.UI.React;

namespace Waiver.UI;

/// <summary>
/// A text with one translation per language tag; the fallback text stands in for a missing one.
/// The upper-case fields are filled by TemplateLoader.GetLabelForField through reflection.
/// </summary>
public class InternationalString
{
	private readonly string Fallback;
	private string DE, EN, FR, IT, ES, NL;

	public InternationalString( string fallback, string de = null, string en = null )
	{
		Fallback = fallback;
		DE = de;
		EN = en;
	}

	public string GetText( Languages language ) => language switch
	{
		Languages.German => DE,
		Languages.English => EN,
		Languages.French => FR,
		Languages.Italian => IT,
		Languages.Spanish => ES,
		Languages.Dutch => NL,
		_ => null
	} ?? Fallback;

	public override string ToString() => GetText( ACL.Sys.Local.CurrentLanguage );

	public static implicit operator string( InternationalString text ) => text?.ToString();

	public static explicit operator VNode( InternationalString text ) => text == null ? null : DOM.Text( text.ToString() );
}
