// Stand-in for the framework's event-sourcing runtime (ACL.ES): the bus interface, the repository that
// rebuilds aggregates from the store, projections and the SubscriptionManager that starts them.
using System.Collections;

namespace ACL.ES;

/// <summary>Sends commands to their aggregates (see ACL.MQ.MessageBus).</summary>
public interface IMessageBus
{
	void Send( object command );
}

/// <summary>A read model fed with every stored event through its <c>On(Event)</c> methods (any
/// visibility); <see cref="Instance"/> is the one live instance, made by SubscriptionManager.Run.</summary>
public abstract class Projection<T> where T : Projection<T>
{
	public static T Instance { get; internal set; }
}

/// <summary>Rebuilds aggregates from the store's events; with cacheAggregates the rebuilt aggregates are
/// kept in memory and brought up to date with each new event instead of being replayed again.</summary>
public class Repository
{
	internal readonly IStore Store;
	readonly Dictionary<(Type, Guid), IAggregate> Cache;

	public Repository( IStore store, bool cacheAggregates )
	{
		Store = store;
		Cache = cacheAggregates ? new() : null;
	}

	internal IAggregate Load( Type aggregateType, Guid id )
	{
		if ( Cache != null && Cache.TryGetValue( ( aggregateType, id ), out var cached ) ) return cached;
		var aggregate = (IAggregate)Activator.CreateInstance( aggregateType, true );
		foreach ( var e in Store.Read( aggregateType, id ) ) aggregate.Apply( e );
		if ( Cache != null ) Cache[ ( aggregateType, id ) ] = aggregate;
		return aggregate;
	}

	/// <summary>Called after the events are stored and handled.</summary>
	internal void Committed( IAggregate aggregate, Type aggregateType, Guid id, IEnumerable<IInfrastructureEvent> events )
	{
		if ( Cache == null ) return;
		foreach ( var e in events ) aggregate.Apply( e );
		Cache[ ( aggregateType, id ) ] = aggregate;
	}
}

/// <summary>Connects the bus to the repository and starts the projections.</summary>
public class SubscriptionManager
{
	readonly Repository Repository;
	readonly MQ.MessageBus Bus;

	public SubscriptionManager( Repository repository, MQ.MessageBus bus )
	{
		Repository = repository;
		Bus = bus;
	}

	/// <summary>Makes a fresh instance of each projection (subclass of Projection&lt;T&gt;) in types, sets
	/// it as Projection&lt;T&gt;.Instance, replays the stored events into it in stored order and
	/// subscribes it to the bus's new events.</summary>
	public void Run( IStore store, IEnumerable<Type> types )
	{
		var projections = new List<object>();
		foreach ( var type in types )
		{
			if ( !type.IsClass || type.IsAbstract || type.ContainsGenericParameters ) continue;
			var self = Reflect.GenericArgOf( type, typeof( Projection<> ) );
			if ( self == null ) continue;
			var projection = Activator.CreateInstance( type, true );
			typeof( Projection<> ).MakeGenericType( self ).GetProperty( "Instance" ).SetValue( null, projection );
			projections.Add( projection );
		}
		foreach ( var e in store.ReadAll() ) MQ.MessageBus.Dispatch( projections, e );
		Bus.Connect( Repository, projections );
	}
}
