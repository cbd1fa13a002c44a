namespace Waiver.BC.Settings.Command
{
    using ACL.ES;
    using Waiver.BC.Settings;

    public record SaveSettings ( ISettingsInfo Info ) : AggregateCommand<Settings>;
}
