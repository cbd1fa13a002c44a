// Stand-in for the framework's HTML adapter (ACL.UI.Web.HTMLAdapter): the page's container id and
// the base CSS of the host's HTML.
namespace ACL.UI.Web;

public static class HTMLAdapter
{
	public const string DefaultAppContainerID = "app";

	/// <summary>The base CSS for the host's HTML: rows and columns of the virtual DOM, the window's height.</summary>
	public const string html_defaultcss =
		".row{display:flex;flex-direction:row;flex-wrap:wrap;align-items:center}\n.col{display:flex;flex-direction:column}\n" +
		"[data-click]{cursor:pointer}\n.WinHeight{height:100vh}\n" +
		".checkbox{display:inline-block;margin:0.3rem}\n";
}
