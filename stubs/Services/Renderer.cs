// Stand-in for the framework's template engine (ACL.TemplateEngine.Renderer): the e-mail template file is
// rendered by Handlebars.Net with the waiver entry as model; subject and title are the rendered <title>.
using System.Net;
using System.Text.RegularExpressions;
using HandlebarsDotNet;

namespace ACL.TemplateEngine;

public static class Renderer
{
	/// <summary>Renders the Handlebars template at <paramref name="path"/> with <paramref name="model"/>
	/// (Handlebars.Net reads the model's public fields and properties, e.g. {{FirstName}}, {{Info.FirstName}},
	/// only those the template names). body = the rendered HTML; subject = title = the text of its &lt;title&gt;
	/// (null when it has none or it is empty).</summary>
	public static void RenderEMailFromFile( string path, object model, out string subject, out string body, out string title )
	{
		var template = Handlebars.Create().Compile( File.ReadAllText( path ) );
		body = template( model );
		var match = Regex.Match( body, @"<title\b[^>]*>(.*?)</title\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline );
		var text = match.Success ? Regex.Replace( WebUtility.HtmlDecode( match.Groups[ 1 ].Value ), @"\s+", " " ).Trim() : "";
		subject = title = text.Length > 0 ? text : null;
	}
}
