// Stand-in for the framework's ACL.Sys utilities: Cache, JsonHelper, FileTools, IO, DelayFileSystemWatcher,
// Latebound, HTMLEncoding, StandardException, and the HasItem extension (in System.Linq, see there).
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace ACL.Sys;

/// <summary>Values computed once per key by the factory and kept; safe to use from several threads.</summary>
public class Cache<K, V>
{
	private readonly Func<K, V> Factory;
	private readonly ConcurrentDictionary<K, Lazy<V>> Values = new();

	public Cache( Func<K, V> factory ) => Factory = factory ?? throw new ArgumentNullException( nameof( factory ) );

	/// <summary>The cached value; the factory runs once per key (a factory that throws is tried again next time).</summary>
	public V this[ K key ]
	{
		get
		{
			var lazy = Values.GetOrAdd( key, k => new Lazy<V>( () => Factory( k ), LazyThreadSafetyMode.ExecutionAndPublication ) );
			try { return lazy.Value; }
			catch
			{
				Values.TryRemove( new KeyValuePair<K, Lazy<V>>( key, lazy ) );
				throw;
			}
		}
	}
}

public static class JsonHelper
{
	/// <summary>Reads a JSON file into a T (Newtonsoft, default settings).</summary>
	public static T Load<T>( string path ) => JsonConvert.DeserializeObject<T>( File.ReadAllText( path ) );
}

public static class FileTools
{
	/// <summary>The path of <paramref name="path"/> relative to the folder <paramref name="root"/>.</summary>
	public static string GetRelativePath( string root, string path ) =>
		Path.GetRelativePath( Path.GetFullPath( root ), Path.GetFullPath( path ) );
}

public static class IO
{
	/// <summary>
	/// The text of an embedded resource by its logical name (or, failing that, the one resource whose name
	/// ends in "." + name); null when the assembly has no such resource.
	/// </summary>
	public static string GetResourceString( Assembly assembly, string resourceName )
	{
		var name = assembly.GetManifestResourceNames().FirstOrDefault( n => n == resourceName )
			?? assembly.GetManifestResourceNames().SingleOrDefault( n => n.EndsWith( "." + resourceName, StringComparison.Ordinal ) );
		if ( name == null ) return null;
		using var stream = assembly.GetManifestResourceStream( name );
		if ( stream == null ) return null;
		using var reader = new StreamReader( stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: true );
		return reader.ReadToEnd();
	}
}

/// <summary>
/// Watches one file and calls DelayedAction once after its changes settle (no further change for
/// <see cref="Delay"/>), so an editor's several writes give one call.
/// </summary>
public class DelayFileSystemWatcher : IDisposable
{
	public Action DelayedAction { get; set; }
	public TimeSpan Delay { get; set; } = TimeSpan.FromMilliseconds( 300 );

	private readonly FileSystemWatcher Watcher;
	private readonly Timer Timer;

	public DelayFileSystemWatcher( string filePath )
	{
		var full = Path.GetFullPath( filePath );
		Timer = new Timer( _ => Fire() );
		Watcher = new FileSystemWatcher( Path.GetDirectoryName( full )!, Path.GetFileName( full ) )
		{
			NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName | NotifyFilters.CreationTime,
		};
		FileSystemEventHandler changed = ( _, _ ) => Timer.Change( Delay, Timeout.InfiniteTimeSpan );
		Watcher.Changed += changed;
		Watcher.Created += changed;
		Watcher.Deleted += changed;
		Watcher.Renamed += ( _, _ ) => Timer.Change( Delay, Timeout.InfiniteTimeSpan );
		Watcher.EnableRaisingEvents = true;
	}

	private void Fire()
	{
		try { DelayedAction?.Invoke(); }
		catch ( Exception e ) { System.Diagnostics.Trace.WriteLine( "DelayFileSystemWatcher: " + e ); }
	}

	public void Dispose()
	{
		Watcher.Dispose();
		Timer.Dispose();
	}
}

/// <summary>Reads and writes a field or property by name (any visibility, also inherited ones).</summary>
public static class Latebound
{
	private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static object GetValue( object obj, string name ) => Find( obj, name ) switch
	{
		FieldInfo f => f.GetValue( obj ),
		PropertyInfo p => p.GetValue( obj ),
		_ => null,
	};

	public static void SetValue( object obj, string name, object value )
	{
		switch ( Find( obj, name ) )
		{
			case FieldInfo f: f.SetValue( obj, value ); break;
			case PropertyInfo p: p.SetValue( obj, value ); break;
		}
	}

	private static MemberInfo Find( object obj, string name )
	{
		ArgumentNullException.ThrowIfNull( obj );
		for ( var t = obj.GetType(); t != null; t = t.BaseType )
		{
			if ( t.GetField( name, Flags ) is { } f ) return f;
			if ( t.GetProperty( name, Flags ) is { } p && p.GetIndexParameters().Length == 0 ) return p;
		}
		throw new MissingMemberException( obj.GetType().FullName, name );
	}
}

public static class HTMLEncoding
{
	/// <summary>HTML text with markup characters escaped and every non-ASCII character as a numeric entity.</summary>
	public static string String2UnicodeHTML( string text )
	{
		if ( string.IsNullOrEmpty( text ) ) return text ?? "";
		var sb = new StringBuilder( text.Length + 16 );
		foreach ( var rune in text.EnumerateRunes() )
		{
			switch ( rune.Value )
			{
				case '&': sb.Append( "&amp;" ); break;
				case '<': sb.Append( "&lt;" ); break;
				case '>': sb.Append( "&gt;" ); break;
				case '"': sb.Append( "&quot;" ); break;
				case '\'': sb.Append( "&#39;" ); break;
				case < 128: sb.Append( (char)rune.Value ); break;
				default: sb.Append( "&#" ).Append( rune.Value ).Append( ';' ); break;
			}
		}
		return sb.ToString();
	}
}

/// <summary>The framework's general exception for expected failures (with a message for the user or log).</summary>
public class StandardException : Exception
{
	public StandardException() { }
	public StandardException( string message ) : base( message ) { }
	public StandardException( string message, Exception innerException ) : base( message, innerException ) { }
}
