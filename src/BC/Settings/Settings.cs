/*
 * Models one settings aggregate, addressed by the fixed SettingsID. A SaveSettings command is
 * checked through AssertNotDefault and AssertValidInfo before it yields a single SettingsSaved
 * event.
 */
using System.Collections.Generic;
using ACL.ES;
using ACL.MQ;

namespace Waiver.BC.Settings;

public class Settings : AggregateRoot<Settings>
{
	internal static AggregateID<Settings> SettingsID { get; } = new( Guid.Parse( "54985fd5-476a-4104-9daa-4f69a2f85ed5" ) );

	private IEnumerable<IInfrastructureEvent> On( Command.SaveSettings cmd )
	{
		cmd.ID.AssertNotDefault();
		cmd.ID.AssertValidInfo( cmd.Info );
		yield return new Event.SettingsSaved( cmd.ID, cmd.Info );
	}

	public override void Apply( IEvent @event )
	{
		if( @event is Event.SettingsSaved settingsSaved )
		{
		}
		else
		{
			// Any event type other than SettingsSaved throws here.
			throw new NotImplementedException();
		}
	}
}
