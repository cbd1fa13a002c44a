// Stand-in for a print server (PrintServer.Server): Print drops the HTML document into the print spool
// folder (setting "printspool", one sub-folder per location); ConvertBytesToPdf turns the document's
// visible text into a real PDF, written with PdfPig and the DejaVu Sans TrueType font (umlauts work).
using System.Text;
using MimeKit.Text;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;
using Settings = ACL.UI.Manager.Application;

namespace PrintServer;

public static class Server
{
	public const string FontPath = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
	const double FontSize = 10, Leading = 14, Margin = 50;

	public static string SpoolFolder => Settings.ArgumentOrSetting( "printspool" ) is { Length: > 0 } s ? s : "printspool";

	/// <summary>Writes the HTML into the spool folder (a sub-folder per location) and returns the file's path.</summary>
	public static string Print( string fileName, byte[] html, string location = null )
	{
		var folder = string.IsNullOrWhiteSpace( location ) ? SpoolFolder : Path.Combine( SpoolFolder, SafeName( location ) );
		Directory.CreateDirectory( folder );
		var path = Path.Combine( folder, SafeName( fileName ) );
		var temp = path + ".part";                       // a spool reader never sees a half-written file
		File.WriteAllBytes( temp, html );
		File.Move( temp, path, overwrite: true );
		return path;
	}

	static string SafeName( string name )
	{
		var safe = string.Concat( Path.GetFileName( name.Trim() ).Select( c => Path.GetInvalidFileNameChars().Contains( c ) ? '_' : c ) );
		return safe is "" or "." or ".." ? "_" : safe;
	}

	/// <summary>A PDF (A4 pages, wrapped lines) of the visible text of the HTML document.</summary>
	public static byte[] ConvertBytesToPdf( string fileName, byte[] html )
	{
		if ( !File.Exists( FontPath ) ) throw new FileNotFoundException( "PDF font missing: install Debian's fonts-dejavu-core", FontPath );
		using var builder = new PdfDocumentBuilder();
		builder.DocumentInformation.Title = Path.GetFileNameWithoutExtension( fileName );
		var font = builder.AddTrueTypeFont( File.ReadAllBytes( FontPath ) );
		var page = builder.AddPage( PageSize.A4 );
		double width = page.PageSize.Width - 2 * Margin, top = page.PageSize.Height - Margin, y = top;

		var widths = new Dictionary<string, double>();
		double Width( string s )
		{
			if ( s.Length == 0 ) return 0;
			if ( widths.TryGetValue( s, out var w ) ) return w;
			var letters = page.MeasureText( s, FontSize, new PdfPoint( 0, 0 ), font );
			return widths[ s ] = letters.Count == 0 ? 0 : letters.Max( l => l.EndBaseLine.X );
		}
		var known = new Dictionary<Rune, bool>();             // characters the font lacks print as '?'
		string Printable( string s ) => string.Concat( s.EnumerateRunes().Select( r =>
		{
			if ( !known.TryGetValue( r, out var ok ) )
			{
				try { page.MeasureText( r.ToString(), FontSize, new PdfPoint( 0, 0 ), font ); ok = true; } catch { ok = false; }
				known[ r ] = ok;
			}
			return ok ? r.ToString() : "?";
		} ) );

		void Emit( string line )
		{
			if ( y - Leading < Margin ) { page = builder.AddPage( PageSize.A4 ); y = top; }
			y -= Leading;
			if ( line.Length > 0 ) page.AddText( line, FontSize, new PdfPoint( Margin, y ), font );
		}

		foreach ( var paragraph in ExtractText( html ) )
		{
			var line = "";
			foreach ( var word in Printable( paragraph ).Split( ' ' ) )
			{
				var candidate = line.Length == 0 ? word : line + " " + word;
				if ( Width( candidate ) <= width ) { line = candidate; continue; }
				if ( line.Length > 0 ) Emit( line );
				line = word;
				while ( Width( line ) > width )          // a word longer than the line is broken by characters
				{
					var n = line.Length - 1;
					while ( n > 1 && Width( line[ ..n ] ) > width ) n--;
					Emit( line[ ..n ] );
					line = line[ n.. ];
				}
			}
			Emit( line );
		}
		return builder.Build();
	}

	static readonly HashSet<string> Hidden = new( StringComparer.OrdinalIgnoreCase ) { "head", "script", "style", "title", "template", "noscript", "svg", "select" };
	static readonly HashSet<string> Blocks = new( StringComparer.OrdinalIgnoreCase )
	{
		"address", "article", "aside", "blockquote", "body", "br", "caption", "dd", "div", "dl", "dt", "fieldset", "figcaption", "figure", "footer",
		"form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "html", "legend", "li", "main", "nav", "ol", "p", "pre", "section", "table",
		"tbody", "tfoot", "thead", "tr", "ul",
	};

	/// <summary>The visible text of an HTML document as paragraphs (whitespace collapsed, script/style skipped;
	/// input values, checkbox states and the selected option shown).</summary>
	public static List<string> ExtractText( byte[] html )
	{
		var paragraphs = new List<string>();
		var current = new StringBuilder();
		void Break()
		{
			var text = current.ToString().Trim();
			current.Clear();
			if ( text.Length > 0 ) paragraphs.Add( text );
		}
		void Add( string text )
		{
			foreach ( var c in text )
				if ( !char.IsWhiteSpace( c ) ) current.Append( c );
				else if ( current.Length > 0 && current[ ^1 ] != ' ' ) current.Append( ' ' );
		}

		using var reader = new StreamReader( new MemoryStream( html ), Encoding.UTF8, detectEncodingFromByteOrderMarks: true );
		var tokenizer = new HtmlTokenizer( reader ) { DecodeCharacterReferences = true };
		var hidden = new Stack<string>();                   // open elements whose content is not shown
		bool inSelectedOption = false;
		while ( tokenizer.ReadNextToken( out var token ) )
		{
			if ( token is HtmlDataToken data && token.Kind is HtmlTokenKind.Data or HtmlTokenKind.CData )
			{
				if ( hidden.Count == 0 || inSelectedOption && hidden.Count == 1 && hidden.Peek() == "select" ) Add( data.Data );
				continue;
			}
			if ( token is not HtmlTagToken tag ) continue;
			var name = tag.Name.ToLowerInvariant();
			string Attr( string a ) => tag.Attributes.FirstOrDefault( x => string.Equals( x.Name, a, StringComparison.OrdinalIgnoreCase ) )?.Value;
			bool Has( string a ) => tag.Attributes.Any( x => string.Equals( x.Name, a, StringComparison.OrdinalIgnoreCase ) );
			if ( tag.IsEndTag )
			{
				if ( hidden.Count > 0 && hidden.Peek() == name ) hidden.Pop();
				if ( name == "option" ) inSelectedOption = false;
				if ( name is "td" or "th" ) Add( " " );
				if ( Blocks.Contains( name ) ) Break();
				continue;
			}
			if ( Blocks.Contains( name ) ) Break();
			if ( hidden.Count > 0 && hidden.Peek() != "select" )
			{
				if ( name == hidden.Peek() && !tag.IsEmptyElement ) hidden.Push( name );   // nested same-name element
				continue;
			}
			if ( Hidden.Contains( name ) && !tag.IsEmptyElement ) { hidden.Push( name ); continue; }
			if ( name == "option" ) inSelectedOption = Has( "selected" );
			else if ( name == "img" && Attr( "alt" ) is { Length: > 0 } alt ) Add( alt );
			else if ( name == "input" )
			{
				var type = ( Attr( "type" ) ?? "text" ).ToLowerInvariant();
				if ( type is "checkbox" or "radio" ) { Add( Has( "checked" ) ? "☒" : "☐" ); Add( " " ); }
				else if ( type is not ( "hidden" or "password" or "file" or "image" ) && Attr( "value" ) is { Length: > 0 } value ) { Add( value ); Add( " " ); }
			}
		}
		Break();
		return paragraphs;
	}
}
