// Stand-in for the framework's web server (ACL.UI.Manager.Application): handlers by path prefix,
// and every other request a UI request. A GET starts the app anew in a new session; a POST (with
// the page's hidden session id) is an event: changed input values, canvas data, then the click.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using ACL.Net;
using ACL.Sys;
using ACL.UI.React;
using ACL.UI.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using HttpRequest = ACL.Net.HttpRequest;
using HttpResponse = ACL.Net.HttpResponse;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;

namespace ACL.UI.Manager;

public static partial class Application
{
	internal const string ContentPrefix = "/_content/";
	/// <summary>The page asks here, with its session id, whether a new rendering is due ("1" or "0").</summary>
	internal const string RefreshPrefix = "/_refresh/";
	private static readonly List<(string Prefix, Func<HttpHandlerArgs, bool> Handler)> Handlers = new();
	private static readonly ConcurrentDictionary<string, SessionBase> Sessions = new();

	/// <summary>Creates the program's session for a UI request.</summary>
	public static Func<SessionStartupInfo, SessionBase> SessionFactory { get; set; }

	public static void RegisterHandler( string prefix, Func<HttpHandlerArgs, bool> handler ) => Handlers.Add( ( prefix, handler ) );

	/// <summary>Serves HTTP on 127.0.0.1 at the port setting (default 8080) until the process ends.</summary>
	public static void Run( Func<SessionStartupInfo, SessionBase> sessionFactory )
	{
		SessionFactory = sessionFactory;
		var builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseKestrel( o => o.Listen( IPAddress.Loopback, ArgumentOrSetting( "port", 8080 ) ) );
		var app = builder.Build();
		app.Run( async context =>
		{
			var request = new HttpRequest
			{
				Method = context.Request.Method,
				Path = context.Request.Path.Value ?? "/",
				Parameters = context.Request.QueryString.Value?.TrimStart( '?' ) ?? "",
				FullRequestLine = context.Features.Get<IHttpRequestFeature>()?.RawTarget ?? context.Request.Path + context.Request.QueryString,
				RealHostName = context.Request.Host.Host,
				RealIP = context.Connection.RemoteIpAddress?.ToString(),
				UserAgent = context.Request.Headers.UserAgent,
			};
			if ( context.Request.HasFormContentType )
				foreach ( var field in await context.Request.ReadFormAsync() ) request.Form[ field.Key ] = field.Value.ToString();
			var response = Process( request );
			context.Response.StatusCode = response.StatusCode;
			context.Response.ContentType = response.ContentType;
			if ( response.Location != null ) context.Response.Headers.Location = response.Location;
			if ( response.Expires != null ) context.Response.Headers.CacheControl = "max-age=31536000";
			await context.Response.Body.WriteAsync( response.Body );
		} );
		Console.WriteLine( $"listening on http://127.0.0.1:{ArgumentOrSetting( "port", 8080 )}/" );
		app.Run();
	}

	/// <summary>Answers one request: content, a handler, or the UI.</summary>
	public static HttpResponse Process( HttpRequest request )
	{
		try
		{
			if ( request.Path.StartsWith( ContentPrefix ) ) return Content( request.Path[ ContentPrefix.Length.. ] );
			if ( request.Path.StartsWith( RefreshPrefix ) )
				return new HttpResponse( Sessions.TryGetValue( request.Path[ RefreshPrefix.Length.. ], out var s ) && s.RefreshDue <= DateTime.UtcNow ? "1" : "0" );
			foreach ( var (prefix, handler) in Handlers )
			{
				if ( !request.Path.StartsWith( prefix, StringComparison.OrdinalIgnoreCase ) ) continue;
				var args = new HttpHandlerArgs { Request = request };
				return handler( args ) && args.Response != null ? args.Response : NotFound();
			}
			return UIRequest( request );
		}
		catch ( Exception e ) when ( e is FileNotFoundException or DirectoryNotFoundException )
		{
			return NotFound();
		}
		catch ( Exception e )
		{
			return new HttpResponse( e.ToString() ) { Status = "HTTP/1.1 500 Internal Server Error" };
		}
	}

	private static HttpResponse NotFound() => new( "not found" ) { Status = "HTTP/1.1 404 Not Found" };

	private static HttpResponse Content( string rest )
	{
		var parts = rest.Split( '/' );
		if ( parts.Length < 2 || !Sessions.TryGetValue( parts[ 0 ], out var session ) || !session.Contents.TryGetValue( parts[ 1 ], out var content ) )
			return NotFound();
		return ContentResponse( content );
	}

	private static HttpResponse ContentResponse( object content ) => content switch
	{
		IMimeContent mime => new HttpResponse { Body = mime.GetBytes(), ContentType = mime.MimeType },
		byte[] bytes => new HttpResponse { Body = bytes, ContentType = "application/octet-stream" },
		_ => new HttpResponse( content?.ToString() ?? "" ) { ContentType = "text/html; charset=utf-8" },
	};

	private static HttpResponse UIRequest( HttpRequest request )
	{
		bool isEvent = request.Method == "POST" && request.Form.TryGetValue( "sid", out var sid ) && Sessions.ContainsKey( sid );
		SessionBase session;
		if ( isEvent ) session = Sessions[ request.Form[ "sid" ] ];
		else
		{
			var info = new SessionStartupInfo
			{
				Arguments = Arguments.Parse( request.Parameters ),
				RequestLine = request.FullRequestLine,
				Request = request,
				UserAgent = request.UserAgent,
			};
			UIContext.Current = null;
			Local.CurrentLanguage = Local.DefaultLanguage;
			session = SessionFactory( info );
			Sessions[ session.ID ] = session;
		}
		HttpResponse response = null;
		session.Invoke( () =>
		{
			if ( isEvent ) response = ApplyEvent( session, request.Form );
			else session.RunApp();
			response ??= session.Redirect != null ? Redirect( session ) : Page( session, request );
		} );
		return response;
	}

	private static HttpResponse Redirect( SessionBase session )
	{
		var response = new HttpResponse( "" ) { Status = "HTTP/1.1 303 See Other", Location = session.Redirect };
		session.Redirect = null;
		return response;
	}

	/// <summary>Applies the posted values of changed inputs, then canvas data, then the click.</summary>
	private static HttpResponse ApplyEvent( SessionBase session, Dictionary<string, string> form )
	{
		VNode Node( string id ) => int.TryParse( id, out var i ) ? session.Nodes.GetValueOrDefault( i ) : null;
		foreach ( var (name, value) in form )
			if ( name.StartsWith( 'v' ) && Node( name[ 1.. ] ) is { Setter: not null } input && value != ( input.Text ?? "" ) )
				input.Setter( value );
		foreach ( var (name, value) in form )
			if ( name.StartsWith( 'd' ) && !string.IsNullOrEmpty( value ) && Node( name[ 1.. ] ) is { OnData: not null } canvas )
				canvas.OnData( value );
		if ( form.TryGetValue( "click", out var click ) && Node( click ) is { } clicked )
		{
			if ( clicked.OnContent != null ) return ContentResponse( clicked.OnContent() );
			clicked.OnClick?.Invoke();
		}
		return null;
	}

	// Focus and Empty follow the browser's focus and typing; a due refresh posts the form with no
	// click (typed values are kept), unless an input has the focus.
	private static readonly string PageScript = $$"""
		function SendCustomDataForElement(el, data) { document.getElementsByName('d' + el.id.substring(1))[0].value = JSON.stringify(data); }
		document.addEventListener('click', function (e) {
		  var n = e.target.closest('[data-click]'); if (!n) return;
		  e.preventDefault(); var f = document.forms[0]; f.elements['click'].value = n.dataset.click; f.submit();
		});
		document.addEventListener('change', function (e) { if (e.target.dataset.notify) document.forms[0].submit(); });
		document.addEventListener('focusin', function (e) { if (e.target.tagName == 'INPUT') e.target.classList.add('{{DefaultStyles.Focus}}'); });
		document.addEventListener('focusout', function (e) { e.target.classList.remove('{{DefaultStyles.Focus}}'); });
		document.addEventListener('input', function (e) {
		  var c = e.target.parentNode.classList; if (c.contains('{{DefaultStyles.Input}}')) c.toggle('{{DefaultStyles.Empty}}', !e.target.value);
		});
		setInterval(function () {
		  var f = document.forms[0];
		  fetch('{{RefreshPrefix}}' + f.elements['sid'].value).then(function (r) { return r.text(); }).then(function (due) {
		    if (due == '1' && !document.activeElement.matches('input, textarea')) f.submit();
		  });
		}, 1500);
		""";

	private static HttpResponse Page( SessionBase session, HttpRequest request )
	{
		session.RefreshDue = null;
		var renderer = new HtmlRenderer( true, session.ComponentStates );
		renderer.Render( session.RenderApp() );
		session.Nodes = renderer.Nodes;
		session.ComponentStates = renderer.States;
		var css = new StringBuilder( HTMLAdapter.html_defaultcss );
		foreach ( var rule in session.CSSRules ?? [] ) css.Append( rule );
		foreach ( var sheet in session.CustomStyleSheets.Values ) css.AppendLine( sheet );
		var html = new StringBuilder( "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\" /><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\" />" );
		html.Append( $"<title>{WebUtility.HtmlEncode( session.AppName )}</title>\n<style>\n{css}</style></head>\n<body id=\"{HTMLAdapter.DefaultAppContainerID}\">" );
		html.Append( $"<form method=\"post\" action=\"{WebUtility.HtmlEncode( session.StartupInfo.RequestLine )}\"><input type=\"hidden\" name=\"sid\" value=\"{session.ID}\" /><input type=\"hidden\" name=\"click\" value=\"\" />" );
		html.Append( renderer ).Append( "</form>\n" );
		foreach ( var js in renderer.RegisteredJS ) html.Append( "<script>" ).Append( js.Code ).Append( "</script>\n" );
		html.Append( "<script>" ).Append( PageScript ).Append( string.Join( "\n", renderer.Scripts ) ).Append( "</script></body></html>" );
		return new HttpResponse( html.ToString() ) { ContentType = "text/html; charset=utf-8" };
	}
}
