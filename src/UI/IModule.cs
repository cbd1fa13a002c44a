namespace Waiver.UI
{
    using ACL.UI.React;

    /// <summary>
    /// a module of the waiver ui
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// renders this module
        /// </summary>
        VNode Render();
    }
}
