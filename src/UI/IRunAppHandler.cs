/*
 * Declares a single parameterless action that runs the application.
 */
namespace Waiver.UI
{
    public interface IRunAppHandler
    {
        void RunApp();
    }
}
