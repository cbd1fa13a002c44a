namespace Waiver.BC.Settings
{
    using ACL.ES;

    /// <summary>
    /// One kind of settings stored in the Settings aggregate; checks itself before it is saved.
    /// </summary>
    public interface ISettingsInfo : ITransferObject
    {
        void AssertValidInfo<T> ( AggregateID<T> id );
    }

    public static class SettingsInfoExtensions
    {
        public static void AssertValidInfo<T> ( this AggregateID<T> id, ISettingsInfo info ) => info.AssertValidInfo( id );
    }
}
