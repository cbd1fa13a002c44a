/*
 * Renders a row of clickable tab headers above a content area showing the active view function.
 * Each render replaces the tab list but keeps the first activeContent received, so a click's
 * choice survives re-renders. Clicking a tab makes its first window active and then calls its
 * OnSelect. A tab shows as active when any of its windows is the active function, and only the
 * active tab carries the animated marker div.
 */
using ACL.CSS;
using ACL.UI.React;
using static ACL.UI.React.DOM;

namespace Waiver.UI;

public class TabViewComponent
{
    private IEnumerable<TabItem>  Tabs;
    /// <summary>
    /// Compared by delegate equality against each tab's windows to decide which tab is active.
    /// </summary>
    private Func<VNode>? ActiveContent { get; set; }

    public class TabItem
    {
        public string                   Text    { get; set; }
        public Func<bool>?              Visible { get; set; }
        public Action?                  OnSelect;
        public IEnumerable<Func<VNode>> Windows { get; set; }
        public object                   Key     { get; set; }

        public TabItem( string text, Func<bool> visible, Action onSelect, params Func<VNode>[] windows )
        {
            SetProps( text, visible, onSelect, windows );
        }

        public TabItem( string text, Func<bool> visible, Action onSelect, IEnumerable<Func<VNode>> windows )
        {
            SetProps( text, visible, onSelect, windows );
        }

        private void SetProps( string text, Func<bool> visible, Action onSelect, IEnumerable<Func<VNode>> windows )
        {
            Text     = text;
            Visible  = visible;
            OnSelect = onSelect;
            Windows  = windows;
        }

        public TabItem WithKey( object key )
        {
            Key = key;
            return this;
        }
    }

    public static VNode Render( Func<VNode> activeContent, IEnumerable<TabItem> tabs,
        object? key = null ) =>
        new
            ComponentNode<TabViewComponent>( state =>
            {
                state.Tabs        = tabs;
                // Only fills an empty value, so activeContent acts as the initial selection and
                // later clicks are not overwritten.
                state.ActiveContent ??= activeContent;
                return state.Render();
            }, key );

    private readonly object TabMarkerRef = new();

    public class Styles
    {
        public static Style Container;
        public static Style Tabs;
        public static Style Content;
        public static Style Tab;
        public static Style Active;
        public static Style Inactive;
        public static Style TabMarker;

        /// <summary>
        /// Registers this class's static Style fields with ACL.CSS.DOM on first use of Styles.
        /// </summary>
        static Styles() { ACL.CSS.DOM.RegisterStyles<Styles>(); }
    }
    
    private static readonly NodeAnimation Animated = new( null ) { Mode = NodeAnimation.Modes.AdoptStyle };

    private VNode Render() =>
        Div( Styles.Container, 
            Div( Styles.Tabs, Tabs.Select( RenderTabItem ) ), 
            Div( Styles.Content, ActiveContent?.Invoke() ) 
        );

    private VNode? RenderTabItem( TabItem item )
    {
        // A null Visible means the tab is shown; returning null drops the header from the row.
        if ( !( item.Visible?.Invoke() ?? true ) ) return null;
        var isActive = item.Windows.Any( t => t == ActiveContent );
        return Div( Styles.Tab & ( isActive ? Styles.Active : Styles.Inactive ), 
            () => Activate( item ),
            Text( item.Text ),
            isActive ? Div( Styles.TabMarker ).WithKey( this ).WithAnimation( Animated ) : null
        ).WithKey( item.Key );
    }

    private void Activate( TabItem item )
    {
        // A tab with no windows sets null and the content area renders empty.
        ActiveContent = item.Windows.FirstOrDefault();
        item.OnSelect?.Invoke();
    }
}
