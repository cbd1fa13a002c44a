/*
 * Runs one UI session in either back-end mode, when a "login" argument is present, or front-end
 * mode otherwise. Back-end access needs the argument to match a configured non-empty loginKey, or
 * a later successful Authentication.Login. OnRunApp creates the FormModule lazily and runs it. In
 * front-end mode it drops the module when the request line changes. CSS rules are cached
 * statically per mode and cleared on hot reload.
 */
using System.Net.Http;
using System.Diagnostics;

using Newtonsoft.Json.Linq;

using ACL.UI.React;
using ACL.UI.Manager;

namespace Waiver.UI;

public class Session : ACL.UI.Manager.Session<Session>
{
	private FormModule Module;
	private readonly bool IsBackend;
	public bool Authenticated = false;

	private static ACL.CSS.Rule[] _FrontendCSSRules, _BackendCSSRules;
	private string PreviousRequestLine = null;

	public static void DebugState( string v )
	{
	}

	public Session( SessionStartupInfo info ) : base( info )
	{
		UseThemes = false;
		UsePrivateFonts = true;

		string loginKey = info.Arguments[ "login" ];

		IsBackend = (loginKey != null);

		if ( IsBackend ) {
			string key = ACL.UI.Manager.Application.ArgumentOrSetting( "loginKey" ) ?? string.Empty;

			// Without a loginKey argument or setting (or with an empty one) no key opens the back end.
			Authenticated = (key != string.Empty && loginKey == key);

			Trace.WriteLine( $"authentication:{Authenticated}" );
		}

		AppName = "Waiver";

		if ( !IsBackend )
			DebugState( "start ip:" + info.Request.RealIP + " ua:" + info.UserAgent );
	}

	/// <summary>
	/// The width is clamped to at least 320 and at most 640, or at most the width itself when the
	/// window is tall. For example, 1000x600 gives -20, 400x800 gives -12.5, and a tall 200-wide
	/// window is raised to 320 and then capped back to 200, giving -6.25.
	/// </summary>
	protected override float GetREMPixel()
	{
		if ( IsBackend || ResizeInformation == null )
			return -DefaultREMScaleFactor;
		
		var rect = ResizeInformation.Rect;

		int width = rect.Width;
		int max = 640;

		// deal with monitors
		if ( width * 3 / 4 < rect.Height ) {
			max = width;
		}


		if ( width < 320 ) width = 320;
		if ( width > max ) width = max;

		// turn into a font scale factor (alternative approach would say margins etc. should be a certain % of the page width)
		return -width / 32f;
	}

	public override void OnPrepareHotReload()
	{
		base.OnPrepareHotReload();

		_BackendCSSRules = null;
		_FrontendCSSRules = null;
	}

	protected override ACL.CSS.Rule[] GetCSSRules() => IsBackend ? 
			(_BackendCSSRules ??= new Styles( null, true, false ).GetRules()) : 
			(_FrontendCSSRules ??= new Styles( null, true, true).GetRules( ));

	protected override VNode Render()
	{
		return Module?.Render();
	}

	protected override void OnRunApp()
	{
		if ( StartupInfo?.Arguments[ "clearcsscache" ] != null )
			_FrontendCSSRules = null;

		string requestLine = StartupInfo.RequestLine;

		// Only front-end sessions discard their module on a new request line, so the next module
		// is built from the new arguments.
		if ( PreviousRequestLine != requestLine && (!IsBackend) && Module != null ) {

			DebugState( $"kill module for new requestline {requestLine} other than {PreviousRequestLine}" );

			Module?.Kill();
			Module = null;
		}

		PreviousRequestLine = requestLine;

		if ( IsBackend ) {
			// Login is retried on every run until it succeeds, and no module is created before
			// then.
			if ( !Authenticated ) {
				Authenticated = Authentication.Login( this );

				if ( !Authenticated )
					return;
			}

		}

		if ( Module == null )
			Module = new FormModule( this, IsBackend, StartupInfo.Arguments );

		Module.OnRunApp();

		base.OnRunApp();
	}

	public override string ToString()
	{
		return StartupInfo?.RequestLine??base.ToString();
	}
}
