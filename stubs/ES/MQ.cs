// Stand-in for the framework's message queue (ACL.MQ): the MessageBus that runs commands on their
// aggregates, stores the events and feeds the projections, and CommandAction (a command sent on click).
using ACL.ES;

namespace ACL.MQ;

/// <summary>Send(command): the aggregate named by the command's AggregateCommand&lt;T&gt; is rebuilt from
/// its stored events, its On(command) yields events (all of them before anything is stored, so an
/// exception stores nothing), each is stamped with the time, appended to the store and handed to every
/// projection. If a projection throws, the append is taken back and the exception passed on.
/// One command at a time (thread-safe).</summary>
public class MessageBus : IMessageBus
{
	readonly object Lock = new();
	Repository Repository;
	IReadOnlyList<object> Projections = Array.Empty<object>();

	internal void Connect( Repository repository, IReadOnlyList<object> projections )
	{
		lock ( Lock ) ( Repository, Projections ) = ( repository, projections );
	}

	public void Send( object command )
	{
		ArgumentNullException.ThrowIfNull( command );
		if ( command is not IAddressed target ) throw new ArgumentException( $"{command.GetType().Name} is not an AggregateCommand<T>" );
		lock ( Lock )
		{
			if ( Repository == null ) throw new InvalidOperationException( "the bus has no store (SubscriptionManager.Run not called)" );
			var aggregate = Repository.Load( target.AggregateType, target.AggregateKey );
			var on = Reflect.FindOn( target.AggregateType, command.GetType() )
			         ?? throw new InvalidOperationException( $"{target.AggregateType.Name} has no On({command.GetType().Name})" );
			var yielded = (IEnumerable<IInfrastructureEvent>)Reflect.Call( on, aggregate, command );
			var events = ( yielded ?? Enumerable.Empty<IInfrastructureEvent>() ).ToList();
			if ( events.Count == 0 ) return;
			var now = DateTimeOffset.Now;
			foreach ( var e in events ) e.Timestamp = now;
			Repository.Store.Append( events );
			try
			{
				foreach ( var e in events ) Dispatch( Projections, e );
			}
			catch
			{
				Repository.Store.Undo( events );
				throw;
			}
			Repository.Committed( aggregate, target.AggregateType, target.AggregateKey, events );
		}
	}

	/// <summary>Hands the event to each projection's best-fitting On(event), if it has one.</summary>
	internal static void Dispatch( IEnumerable<object> projections, IInfrastructureEvent e )
	{
		foreach ( var projection in projections )
			if ( Reflect.FindOn( projection.GetType(), e.GetType() ) is { } on ) Reflect.Call( on, projection, e );
	}
}

/// <summary>A command to be sent when the action is run (a button click): sends it on
/// Application.Bus, then calls onDone; an exception goes to onError, or is thrown on without one.</summary>
public class CommandAction
{
	readonly object Command;
	readonly Action<Exception> OnError;
	readonly Action OnDone;

	public CommandAction( object command, Action<Exception> onError, Action onDone )
	{
		Command = command;
		OnError = onError;
		OnDone = onDone;
	}

	public void Run()
	{
		try
		{
			( UI.Manager.Application.Bus ?? throw new InvalidOperationException( "Application.Bus is not set" ) ).Send( Command );
		}
		catch ( Exception e ) when ( OnError != null )
		{
			OnError( e );
			return;
		}
		OnDone?.Invoke();
	}
}
