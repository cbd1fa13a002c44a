/*
 * Holds warning thresholds: minimum age and maximum weight in kilograms and pounds, defaulting to
 * 18, 105 and 180.
 */
namespace Waiver.BC.Settings
{
    using ACL.ES;

    public record WarningSettingsInfo
            (
                int AgeMin,
                int WeightMaxKg,
                int WeightMaxLb
            ) : ISettingsInfo
    {
        public static WarningSettingsInfo Default { get; } = new(
                18,
                105,
                180);

        public void AssertValidInfo<T> ( AggregateID<T> id )
        {
        }
    }
}
