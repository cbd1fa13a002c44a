// Stand-in for the framework's UI session (ACL.UI.Manager.Session<T>): one browser's app, its
// language, state and content, handled one request at a time; and the sign-in service stand-in.
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using ACL.Net;
using ACL.Sys;
using ACL.UI.React;

namespace ACL.UI.Manager;

/// <summary>How the session was started: the query arguments, the request line, host name and ip.</summary>
public class SessionStartupInfo
{
	public IArguments Arguments;
	public string RequestLine;
	public HttpRequest Request;
	public string UserAgent;
}

/// <summary>The size of the browser window; the plain host gets none.</summary>
public class ResizeInfo
{
	public Rectangle Rect;
}

/// <summary>The part of a session that the host works with.</summary>
public abstract class SessionBase : IUIContext
{
	internal readonly string ID = Guid.NewGuid().ToString( "N" );
	internal readonly object Lock = new();
	internal readonly ConcurrentDictionary<string, object> Contents = new();
	internal readonly Dictionary<string, string> CustomStyleSheets = new();
	internal Dictionary<int, VNode> Nodes = new();
	internal Dictionary<(Type, object, string), object> ComponentStates = new();
	internal string Redirect;
	/// <summary>When a new rendering is due (UTC); null when none is.</summary>
	internal DateTime? RefreshDue;

	public SessionStartupInfo StartupInfo { get; }
	public bool UseThemes;
	public bool UsePrivateFonts;
	public string AppName;
	public ResizeInfo ResizeInformation { get; protected set; }

	private Languages _Language = Local.DefaultLanguage;
	/// <summary>The session's language; it is the current language while the session runs.</summary>
	public Languages Language
	{
		get => _Language;
		set => Local.CurrentLanguage = _Language = value;
	}

	public DateTimeParsePatterns.DateComponentOrder DateComponentOrder =>
		DateTimeParsePatterns.GetOrderForCulture( ( (LanguageInfo)Language )?.Culture ?? CultureInfo.CurrentCulture );

	protected SessionBase( SessionStartupInfo info ) { StartupInfo = info; }

	protected const float DefaultREMScaleFactor = 1f;
	protected virtual float GetREMPixel() => -DefaultREMScaleFactor;
	public virtual void OnPrepareHotReload() { }
	protected virtual CSS.Rule[] GetCSSRules() => [];
	protected abstract VNode Render();
	protected virtual void OnRunApp() { }

	internal void RunApp() => OnRunApp();
	internal VNode RenderApp() => Render();
	internal CSS.Rule[] CSSRules => GetCSSRules();

	/// <summary>Keeps content (IMimeContent, byte[] or text) and gives the URL that serves it.</summary>
	public string CacheObjectAndGetContentUrl( object content, bool persistent )
	{
		var key = Guid.NewGuid().ToString( "N" );
		Contents[ key ] = content;
		return $"{Application.ContentPrefix}{ID}/{key}";
	}

	/// <summary>The next response sends the browser to that URL.</summary>
	public void GotoUrl( string url ) => Redirect = url;

	/// <summary>Keeps the earliest due time of the refreshes asked for since the last rendering.</summary>
	public void RefreshIn( TimeSpan delay )
	{
		var due = DateTime.UtcNow + delay;
		if ( RefreshDue == null || due < RefreshDue ) RefreshDue = due;
	}

	public void RegisterCustomStyleSheet( string name, string css ) => CustomStyleSheets[ name ] = css;

	/// <summary>Runs code for this session: one at a time, with its language and context.</summary>
	public void Invoke( Action action )
	{
		lock ( Lock )
		{
			UIContext.Current = this;
			Local.CurrentLanguage = Language;
			action();
		}
	}
}

public abstract class Session<T> : SessionBase where T : Session<T>
{
	/// <summary>The session of the running request.</summary>
	public static T Instance => UIContext.Current as T;

	protected Session( SessionStartupInfo info ) : base( info ) { }
}

/// <summary>Stand-in for the sign-in service: it always refuses; the back end opens only with the loginKey setting.</summary>
public static class Authentication
{
	public static bool Login( SessionBase session ) => false;
}
