/*
 * Defines IconStyle as a Style subclass that adds nothing of its own.
 */
namespace Waiver.UI
{
    public class IconStyle:ACL.UI.React.Style
    {
        /// <summary>
        /// Runs only the base class's parameterless constructor.
        /// </summary>
        public IconStyle()
        {
        }

    }


}
