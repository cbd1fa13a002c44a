using System;using System.Collections;using System.IO;using System.Text;using System.Text.RegularExpressions;using System.Globalization;using System.Threading;using System.Web;using System.Diagnostics;using System.Collections.Specialized;using System.ComponentModel;using ACL.UI.React;using Newtonsoft.Json;
using AngleSharp.Io;namespace Waiver.UI
{
    /// <summary>
    /// Adds no members of its own, so every style behaviour comes from ACL.UI.React.Style.
    /// </summary>
    public class IconStyle:ACL.UI.React.Style
    {
        /// <summary>
        /// Empty constructor only runs the base constructor; keeps a public parameterless
        /// constructor available.
        /// </summary>
        public IconStyle()
        {
        }

    }


}
