/*
 * Declares the file name prefix for waivers and the model enums for waiver status and gender. In
 * the gender enum, None is the first and default member, before Male, Female and Other.
 */
namespace Waiver.Model
{
    using StandardException = ACL.Sys.StandardException;
    using IO = System.IO;
    using Drawing = System.Drawing;

    using ACL;
    using AngleSharp;
    using AngleSharp.Dom;
    using ACL.Sys;
    using ACL.Units;
    using AngleSharp.Html.Parser;

    public static class WaiverStore
    {
        public const string WaiverFilePrefix = "waiver-";
    }

    public enum WaiverStatus
    {
        New,
        Printed,
        Deleted,
        Signed,
    }

    public enum Gender
    {
        None,
        Male,
        Female,
        Other,
    }
}
