// Stand-in for the framework's web server types (ACL.Net): a request, its response and the
// arguments of a handler.
using System.Net;
using System.Text;

namespace ACL.Net;

public class ProtocolRequest
{
	/// <summary>The request target as sent: path and query, e.g. "/api?version=1".</summary>
	public string FullRequestLine;
	public string RealHostName;
	public string RealIP;
}

public class HttpRequest : ProtocolRequest
{
	public string Method = "GET";
	/// <summary>The decoded path, without the query.</summary>
	public string Path = "/";
	/// <summary>The query as sent, without "?".</summary>
	public string Parameters = "";
	public string UserAgent;
	/// <summary>The posted form fields.</summary>
	public Dictionary<string, string> Form = new();

	public string FileName => System.IO.Path.GetFileName( Path );

	/// <summary>The query argument of that name (names case-insensitive), or null.</summary>
	public string this[ string name ] => Arguments.Parse( Parameters )[ name ];
}

public class HttpResponse
{
	public static readonly DateTime ExpiresUnlimited = DateTime.MaxValue;

	public string Status = "HTTP/1.1 200 OK";
	public string ContentType = "text/plain; charset=utf-8";
	public byte[] Body = [];
	public DateTime? Expires;
	/// <summary>Where a redirect sends the browser.</summary>
	public string Location;

	public HttpResponse() { }

	public HttpResponse( string content ) { Body = Encoding.UTF8.GetBytes( content ); }

	/// <summary>The code of the status line, e.g. 500 for "HTTP/1.1 500 Internal Server Error".</summary>
	public int StatusCode => int.TryParse( Status?.Split( ' ', StringSplitOptions.RemoveEmptyEntries ).ElementAtOrDefault( 1 ), out var code ) ? code : 200;

	public string Text => Encoding.UTF8.GetString( Body );

	public void AddMimeContent( HttpRequest request, IMimeContent content )
	{
		Body = content.GetBytes();
		ContentType = content.MimeType;
	}
}

/// <summary>What a handler gets: the request, and the response it sets when it takes the request.</summary>
public class HttpHandlerArgs
{
	public HttpRequest Request;
	public HttpResponse Response;
}

public interface IArguments
{
	/// <summary>The value of that argument (names case-insensitive), "" for a bare name, or null.</summary>
	string this[ string name ] { get; }
}

public class Arguments : IArguments
{
	private readonly Dictionary<string, string> Values = new( StringComparer.OrdinalIgnoreCase );

	public string this[ string name ] => name == null ? null : Values.GetValueOrDefault( name );

	/// <summary>Reads a query string such as "a=1&amp;b" (a leading "?" is allowed).</summary>
	public static Arguments Parse( string query )
	{
		var args = new Arguments();
		foreach ( var part in ( query ?? "" ).TrimStart( '?' ).Split( '&', StringSplitOptions.RemoveEmptyEntries ) )
		{
			var i = part.IndexOf( '=' );
			var name = WebUtility.UrlDecode( i < 0 ? part : part[ ..i ] );
			args.Values.TryAdd( name, i < 0 ? "" : WebUtility.UrlDecode( part[ ( i + 1 ).. ] ) );
		}
		return args;
	}
}
