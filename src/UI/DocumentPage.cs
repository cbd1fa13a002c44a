/*
 * Wraps one document page: its fields, entry and exit flags, and a render delegate built from raw
 * HTML or passed in directly. Render puts the delegate's output in a div with a half-rem right
 * margin.
 */
using ACL.UI.React;
using System;
using System.Linq;
using Waiver.Model;
using static ACL.UI.React.DOM;

namespace Waiver.UI
{
  public class DocumentPage
  {
    public DocumentField[] Fields;
    public Func<VNode> RenderFunc;
    public bool IsEntryPage;
    public bool IsExitPage;
    /// <summary>
    /// True when at least one field is both in use and missing; Fields must be set first.
    /// </summary>
    public bool SomethingInUseMissing => Fields.Any(f => f.InUse && f.Missing);

    public DocumentPage(string html)
    {
      RenderFunc = () => HtmlNode(html);     
    }

    public DocumentPage(Func<VNode> render)
    {
      RenderFunc = render;
    }

    public VNode Render()
    {      
      return Div(Styles.MarginRightHalfRem, RenderFunc());            
    }
  }
}
