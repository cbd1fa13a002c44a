/*
 * Event recording that settings info was saved for the Settings aggregate.
 */
namespace Waiver.BC.Settings.Event
{
    using ACL;
    using ACL.ES;

    public record SettingsSaved ( AggregateID<Settings> ID,
                                  ISettingsInfo         Info ) : AggregateEvent<Settings>(ID);
}
