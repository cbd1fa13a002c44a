/*
 * Shows a date through a caller's getter and setter. Collapsed, it is a clickable long date.
 * Clicking expands it into a short-date text input and buttons for the previous day, today and the
 * next day. Losing focus collapses it again.
 */
using ACL.Sys;
using ACL.UI.React;
using System;
using static ACL.UI.React.DOM;


namespace Waiver.UI
{
  internal class TodaySelectorWidget
  {
    public TodaySelectorWidget(Func<DateTime> getDate, Action<DateTime> setDate)
    {
      GetDate = getDate;
      SetDate = setDate;
    }

    public Func<DateTime> GetDate { get; }
    public Action<DateTime> SetDate { get; }

    public bool Active = false;

    private void Expand()
    {
      Active = true;
    }

    private bool Collapse()
    {
      Active = false;
      return true;
    }

    public static VNode Input(string val, Action<DateTime> setter, Style style = null)
    {
      return new VNode(VNodeType.String)
      {
        Text = val,
        Setter = s => setter(DateTimeConverter.ParseWithoutSeparator(s)),
        Style = style,
        FocusMode = VNode.FocusModes.InputWriteMode
      };
    }

    public VNode Render()
    {
      // Read once per render, so both arrow buttons step one day from the date currently shown.
      var date = GetDate();

      return Div(Styles.TodaySelectorWidget,
        Active
        ? 
          Col(
              Input(date.ToShortDateString(), SetDate),
              Row(
                Text("< ", () => SetDate(date.AddDays(-1))),
                Text(T.Today, () => SetDate(Time.Now.Date)),
                Text(" >", () => SetDate(date.AddDays(1)))
              )
            )
        : Text(date.ToLongDateString(), Expand)
      ).WithOnFocusOut(Collapse);      
    }
  }
}
