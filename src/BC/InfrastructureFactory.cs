/*
 * Wires up a file-backed event store and a message bus from every type in this assembly.
 * StoreHelper.InitStore picks the folder ("waiver" unless a path is given) and the aggregate
 * types. A SubscriptionManager over a repository on that store is then run against the bus.
 */
using ACL.ES;
using ACL.MQ;

namespace Waiver.BC;

public class InfrastructureFactory
{
	public static (IMessageBus Bus, IStore Store) InitBusAndStore( string? path = null, bool deleteExisting = false )
	{
		var agg = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
		var (dir, aggType) = StoreHelper.InitStore( path ?? "waiver", false, deleteExisting, agg );
		var store = new JSONFileStore( dir, aggType );
		var bus = new MessageBus();
		new SubscriptionManager( new Repository( store, false ), bus ).Run( store, agg );
		return ( bus, store );
	}
}
