// Stand-in for the framework's event store (ACL.ES): IStore, the JSON file store and StoreHelper that
// prepares the store folder. Events are kept in stored order as JSON lines with their type names.
using Newtonsoft.Json;

namespace ACL.ES;

/// <summary>An append-only store of the aggregates' events.</summary>
public interface IStore
{
	/// <summary>All events in stored order.</summary>
	IReadOnlyList<IInfrastructureEvent> ReadAll();
	/// <summary>The events of one aggregate in stored order.</summary>
	IReadOnlyList<IInfrastructureEvent> Read( Type aggregateType, Guid id );
	void Append( IReadOnlyList<IInfrastructureEvent> events );
	/// <summary>Takes back the events of the last Append (their handling failed).</summary>
	void Undo( IReadOnlyList<IInfrastructureEvent> events );
}

/// <summary>Keeps the events in <c>events.jsonl</c> in the store folder, one JSON object a line with
/// the .NET type names, so interface-typed values come back as what they were.</summary>
public class JSONFileStore : IStore
{
	static readonly JsonSerializerSettings Json = new()
	{
		TypeNameHandling = TypeNameHandling.Auto,
		TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
		DateParseHandling = DateParseHandling.None,
		Formatting = Formatting.None,
	};

	readonly string File;
	readonly HashSet<Type> AggregateTypes;
	readonly List<IInfrastructureEvent> All = new();
	readonly Dictionary<(Type, Guid), List<IInfrastructureEvent>> ByAggregate = new();
	readonly object Lock = new();

	public JSONFileStore( string dir, IEnumerable<Type> aggregateTypes )
	{
		Directory.CreateDirectory( dir );
		File = Path.Combine( dir, "events.jsonl" );
		AggregateTypes = aggregateTypes.ToHashSet();
		if ( !System.IO.File.Exists( File ) ) return;
		var lineNo = 0;
		foreach ( var line in System.IO.File.ReadLines( File ) )
		{
			lineNo++;
			if ( string.IsNullOrWhiteSpace( line ) ) continue;
			var e = JsonConvert.DeserializeObject<IInfrastructureEvent>( line, Json )
			        ?? throw new InvalidDataException( $"{File}:{lineNo}: no event" );
			Index( e );
		}
	}

	static (Type, Guid) Key( IInfrastructureEvent e ) => e is IAddressed a
		? ( a.AggregateType, a.AggregateKey )
		: throw new ArgumentException( $"{e.GetType().Name} is not an AggregateEvent<T>" );

	void Index( IInfrastructureEvent e )
	{
		var key = Key( e );
		if ( !ByAggregate.TryGetValue( key, out var list ) ) ByAggregate[ key ] = list = new();
		list.Add( e );
		All.Add( e );
	}

	public IReadOnlyList<IInfrastructureEvent> ReadAll()
	{
		lock ( Lock ) return All.ToArray();
	}

	public IReadOnlyList<IInfrastructureEvent> Read( Type aggregateType, Guid id )
	{
		lock ( Lock ) return ByAggregate.TryGetValue( ( aggregateType, id ), out var list ) ? list.ToArray() : Array.Empty<IInfrastructureEvent>();
	}

	public void Append( IReadOnlyList<IInfrastructureEvent> events )
	{
		foreach ( var e in events )
			if ( !AggregateTypes.Contains( Key( e ).Item1 ) ) throw new ArgumentException( $"{e.GetType().Name}: aggregate {Key( e ).Item1.Name} is not one of the store's" );
		var bytes = System.Text.Encoding.UTF8.GetBytes( string.Concat( events.Select( e => JsonConvert.SerializeObject( e, typeof( IInfrastructureEvent ), Json ) + "\n" ) ) );
		lock ( Lock )
		{
			using ( var f = new FileStream( File, FileMode.Append, FileAccess.Write ) )
			{
				LastAppendStart = f.Position;
				f.Write( bytes );
			}
			LastAppended = events;
			foreach ( var e in events ) Index( e );
		}
	}

	long LastAppendStart;
	IReadOnlyList<IInfrastructureEvent> LastAppended;

	public void Undo( IReadOnlyList<IInfrastructureEvent> events )
	{
		lock ( Lock )
		{
			if ( !ReferenceEquals( events, LastAppended ) ) throw new InvalidOperationException( "only the last Append can be taken back" );
			LastAppended = null;
			using ( var f = new FileStream( File, FileMode.Open, FileAccess.Write ) ) f.SetLength( LastAppendStart );
			foreach ( var e in events )
			{
				All.RemoveAt( All.LastIndexOf( e ) );
				var list = ByAggregate[ Key( e ) ];
				list.RemoveAt( list.LastIndexOf( e ) );
			}
		}
	}
}

public static class StoreHelper
{
	/// <summary>Prepares the store folder (under the local application data folder when underAppData,
	/// else relative to the current folder), emptied when deleteExisting, and picks the aggregate types
	/// (subclasses of AggregateRoot&lt;T&gt;) out of types.</summary>
	public static (string Dir, Type[] AggregateTypes) InitStore( string path, bool underAppData, bool deleteExisting, IEnumerable<Type> types )
	{
		var dir = Path.GetFullPath( underAppData ? Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), path ) : path );
		if ( deleteExisting && Directory.Exists( dir ) ) Directory.Delete( dir, true );
		Directory.CreateDirectory( dir );
		var aggregates = types.Where( t => t.IsClass && !t.IsAbstract && Reflect.GenericArgOf( t, typeof( AggregateRoot<> ) ) != null ).ToArray();
		return ( dir, aggregates );
	}
}
