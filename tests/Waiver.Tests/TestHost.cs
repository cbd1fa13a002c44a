using System.Net;
using System.Text.RegularExpressions;
using ACL.Net;
using ACL.UI.Manager;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Waiver.Tests;

/// <summary>
/// Starts the program as Program.Init does, on a copy of the shipped templates and a new store
/// folder, and drives its pages the way a browser posts them.
/// </summary>
public static class TestHost
{
	/// <summary>The copy of templates/ (the template root is read once per process); dz1/ is a location.</summary>
	public static readonly string Templates = CopyTemplates();
	public static string Dir;

	static string CopyTemplates( [System.Runtime.CompilerServices.CallerFilePath] string sourceFile = "" )
	{
		var source = Path.GetFullPath( Path.Combine( Path.GetDirectoryName( sourceFile ), "../../templates" ) );
		var target = Path.Combine( Path.GetTempPath(), "waiver-tests-" + Guid.NewGuid().ToString( "N" ), "templates" );
		foreach ( var dir in new[] { target, Path.Combine( target, "dz1" ) } )
		{
			Directory.CreateDirectory( dir );
			foreach ( var file in Directory.GetFiles( source ) ) File.Copy( file, Path.Combine( dir, Path.GetFileName( file ) ) );
		}
		return target;
	}

	/// <summary>Starts the program with a new store and the given extra settings.</summary>
	public static void Start( params string[] settings )
	{
		Dir = Path.Combine( Path.GetDirectoryName( Templates ), Guid.NewGuid().ToString( "N" ) );
		Program.Init( [ $"templatepath={Templates}", "defaulttemplate=Tandem", "loginKey=secret", $"store={Dir}/store",
			$"printspool={Dir}/spool", $"mailpickup={Dir}/mail", $"photopath={Dir}/photos", .. settings ] );
	}

	public static HttpResponse Request( string url, string host = "localhost", Dictionary<string, string> form = null )
	{
		var q = url.IndexOf( '?' );
		return Application.Process( new HttpRequest
		{
			Method = form == null ? "GET" : "POST",
			Path = WebUtility.UrlDecode( q < 0 ? url : url[ ..q ] ),
			Parameters = q < 0 ? "" : url[ ( q + 1 ).. ],
			FullRequestLine = url,
			RealHostName = host,
			RealIP = "127.0.0.1",
			Form = form ?? new(),
		} );
	}
}

/// <summary>One browser page of the program: its inputs, clickable nodes and text.</summary>
public class Page
{
	public HttpResponse Response;
	public string Html;
	readonly string Url, Host;
	string Sid;

	public Page( string url = "/", string host = "localhost" )
	{
		Url = url;
		Host = host;
		Load( TestHost.Request( url, host ) );
	}

	void Load( HttpResponse response )
	{
		Response = response;
		Html = response.Text;
		if ( Regex.Match( Html, "name=\"sid\" value=\"([^\"]+)\"" ) is { Success: true } m ) Sid = m.Groups[ 1 ].Value;
	}

	/// <summary>The visible text, without tags, styles and scripts.</summary>
	public string Text => WebUtility.HtmlDecode( Regex.Replace( Regex.Replace( Html, "<style>.*?</style>|<script>.*?</script>", "", RegexOptions.Singleline ), "<[^>]+>", " " ) );

	/// <summary>The inputs in page order: (field name, value, label).</summary>
	public List<(string Name, string Value, string Label)> Inputs =>
		Regex.Matches( Html, "<input type=\"\\w+\" name=\"(v\\d+)\" value=\"([^\"]*)\"[^>]*/>(?:<label for=\"n\\d+\">([^<]*)</label>)?" )
			.Select( m => ( m.Groups[ 1 ].Value, WebUtility.HtmlDecode( m.Groups[ 2 ].Value ), WebUtility.HtmlDecode( m.Groups[ 3 ].Value ) ) ).ToList();

	/// <summary>Form values for inputs by label; a label with several values fills the inputs that follow it.</summary>
	public Dictionary<string, string> Fill( params (string Label, string[] Values)[] fields )
	{
		var inputs = Inputs;
		var values = new Dictionary<string, string>();
		foreach ( var (label, vals) in fields )
		{
			var i = inputs.FindIndex( x => x.Label == label );
			Assert.True( i >= 0, "no input " + label );
			for ( int j = 0; j < vals.Length; j++ ) values[ inputs[ i + j ].Name ] = vals[ j ];
		}
		return values;
	}

	/// <summary>The clickable node whose own text contains the text, else the first whose first text does.</summary>
	public string ClickID( string text ) =>
		new[] { "data-click=\"(\\d+)\"[^>]*>([^<]*)", "data-click=\"(\\d+)\"[^>]*>(?:<[^>]*>)*([^<]*)" }
			.Select( p => Regex.Matches( Html, p ).FirstOrDefault( m => WebUtility.HtmlDecode( m.Groups[ 2 ].Value ).Contains( text ) )?.Groups[ 1 ].Value )
			.FirstOrDefault( id => id != null ) ?? throw new Exception( "nothing to click: " + text );

	/// <summary>Posts the values and custom data, then the click on that text.</summary>
	public Page Click( string text, Dictionary<string, string> values = null ) => Post( values, ClickID( text ) );

	public Page Post( Dictionary<string, string> values, string click = null )
	{
		var form = new Dictionary<string, string>( values ?? new() ) { [ "sid" ] = Sid };
		if ( click != null ) form[ "click" ] = click;
		Load( TestHost.Request( Url, Host, form ) );
		return this;
	}

	/// <summary>The names of the hidden fields of the canvases (signature pads) on the page.</summary>
	public string[] Canvases => Regex.Matches( Html, "name=\"(d\\d+)\"" ).Select( m => m.Groups[ 1 ].Value ).ToArray();
}
