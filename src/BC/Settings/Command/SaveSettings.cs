/*
 * Command telling the single Settings aggregate, addressed by SettingsID, to store settings.
 */
namespace Waiver.BC.Settings.Command
{
    using ACL.ES;

    public record SaveSettings ( ISettingsInfo Info ) : AggregateCommand<Settings>( Settings.SettingsID );
}
