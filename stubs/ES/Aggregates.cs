// Stand-in for the framework's event-sourcing building blocks (ACL.ES): aggregate IDs, aggregate roots,
// commands and events, the transfer-object marker and the ToTimeZone time helper.
using System.Reflection;

namespace ACL.ES;

/// <summary>Marker for data objects carried inside commands and events (stored as JSON).</summary>
public interface ITransferObject { }

/// <summary>An event; the bus stamps its time when it is stored.</summary>
public interface IEvent
{
	DateTimeOffset Timestamp { get; set; }
}

/// <summary>An event yielded by an aggregate's On(command) and kept in the store.</summary>
public interface IInfrastructureEvent : IEvent { }

/// <summary>The typed ID of one aggregate; default (empty guid) means "no ID".</summary>
public readonly record struct AggregateID<T>( Guid ID )
{
	public static AggregateID<T> Create() => new( Guid.NewGuid() );

	public void AssertNotDefault()
	{
		if ( ID == Guid.Empty ) throw new ArgumentException( $"missing ID of {typeof( T ).Name}" );
	}

	public override string ToString() => ID.ToString();
}

/// <summary>A command addressed to the aggregate T with the given ID.</summary>
public abstract record AggregateCommand<T>( AggregateID<T> ID ) : IAddressed
{
	Type IAddressed.AggregateType => typeof( T );
	Guid IAddressed.AggregateKey => ID.ID;
}

/// <summary>An event of the aggregate T with the given ID.</summary>
public abstract record AggregateEvent<T>( AggregateID<T> ID ) : IInfrastructureEvent, IAddressed
{
	public DateTimeOffset Timestamp { get; set; }
	Type IAddressed.AggregateType => typeof( T );
	Guid IAddressed.AggregateKey => ID.ID;
}

/// <summary>Base of an aggregate: rebuilt from its stored events through Apply; handles commands in
/// private <c>IEnumerable&lt;IInfrastructureEvent&gt; On(Command)</c> methods found by the bus.</summary>
public abstract class AggregateRoot<T> : IAggregate where T : AggregateRoot<T>
{
	public abstract void Apply( IEvent @event );
}

public static class TimeZoneExtensions
{
	/// <summary>The same instant in the local time zone.</summary>
	public static DateTimeOffset ToTimeZone( this DateTimeOffset time ) => time.ToLocalTime();
}

internal interface IAddressed
{
	Type AggregateType { get; }
	Guid AggregateKey { get; }
}

internal interface IAggregate
{
	void Apply( IEvent @event );
}

internal static class Reflect
{
	/// <summary>T of the first base class <paramref name="generic"/>&lt;T&gt; of type, or null.</summary>
	public static Type GenericArgOf( Type type, Type generic )
	{
		for ( var t = type; t != null; t = t.BaseType )
			if ( t.IsGenericType && t.GetGenericTypeDefinition() == generic ) return t.GetGenericArguments()[ 0 ];
		return null;
	}

	static readonly Dictionary<(Type, Type), MethodInfo> OnCache = new();

	/// <summary>The instance method On (any visibility, also inherited) whose one parameter fits argType
	/// most closely, or null.</summary>
	public static MethodInfo FindOn( Type owner, Type argType )
	{
		lock ( OnCache )
		{
			if ( OnCache.TryGetValue( ( owner, argType ), out var found ) ) return found;
			MethodInfo best = null;
			for ( var t = owner; t != null; t = t.BaseType )
				foreach ( var m in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if ( m.Name != "On" || m.IsGenericMethodDefinition || m.GetParameters() is not [ var p ] || !p.ParameterType.IsAssignableFrom( argType ) ) continue;
					if ( best == null || best.GetParameters()[ 0 ].ParameterType.IsAssignableFrom( p.ParameterType ) && best.GetParameters()[ 0 ].ParameterType != p.ParameterType ) best = m;
				}
			return OnCache[ ( owner, argType ) ] = best;
		}
	}

	/// <summary>Invokes and rethrows the method's own exception, not the reflection wrapper.</summary>
	public static object Call( MethodInfo method, object target, object arg )
	{
		try { return method.Invoke( target, new[] { arg } ); }
		catch ( TargetInvocationException e ) when ( e.InnerException != null )
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
			throw;
		}
	}
}
