// Stand-in for the framework's host application (ACL.UI.Manager.Application): the settings from the
// command line, the bus, the request handlers and the HTTP loop.
using System.Globalization;
using ACL.ES;

namespace ACL.UI.Manager;

public static partial class Application
{
	private static readonly Dictionary<string, string> Settings = new( StringComparer.OrdinalIgnoreCase );

	/// <summary>The message bus that commands are sent on.</summary>
	public static IMessageBus Bus { get; set; }

	/// <summary>Reads <c>name=value</c> settings; a bare <c>name</c> is a flag.</summary>
	public static void Init( string[] args )
	{
		Settings.Clear();
		Handlers.Clear();
		foreach ( var arg in args )
		{
			var i = arg.IndexOf( '=' );
			if ( i < 0 ) Settings[ arg ] = "";
			else Settings[ arg[ ..i ] ] = arg[ ( i + 1 ).. ];
		}
	}

	public static string ArgumentOrSetting( string name ) => Settings.GetValueOrDefault( name );

	public static T ArgumentOrSetting<T>( string name, T defaultValue )
	{
		var value = ArgumentOrSetting( name );
		if ( string.IsNullOrEmpty( value ) ) return defaultValue;
		if ( typeof( T ) == typeof( DateTime ) )
			return (T)(object)DateTime.ParseExact( value, new[] { "yyyyMMdd", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None );
		return (T)Convert.ChangeType( value, typeof( T ), CultureInfo.InvariantCulture );
	}

	public static bool HasArgumentOrSetting( string name ) => Settings.ContainsKey( name );

	public static string TemplatePath => ArgumentOrSetting( "templatepath" ) ?? "templates";
}
