/*
 * Keeps the latest warning limits, starting from WarningSettingsInfo.Default; a SettingsSaved
 * whose Info has another type leaves them unchanged.
 */
using ACL.ES;
using Waiver.BC.Settings.Event;

namespace Waiver.BC.Settings;

public class SettingsProjection : Projection<SettingsProjection>
{
	public WarningSettingsInfo Warning { get; private set; } = WarningSettingsInfo.Default;

	public void On( SettingsSaved @event )
	{
		if( @event.Info is WarningSettingsInfo info )
		{
			Warning = info;
		}
	}
}
