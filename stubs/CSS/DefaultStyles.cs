// Stand-in for the framework's ACL.UI.React.DefaultStyles: the framework's own Style classes, base of the program's Styles.
namespace ACL.UI.React;

/// <summary>
/// Style classes of the framework's own nodes, shared by every style sheet derived from this one;
/// DOM.RegisterStyles names them "DefaultStyles-&lt;field&gt;". The renderer puts them on its nodes.
/// </summary>
public class DefaultStyles
{
	static DefaultStyles() { ACL.CSS.DOM.RegisterStyles<DefaultStyles>(); }

	/// <summary>A clickable text shown as a button.</summary>
	public static Style Button;

	/// <summary>The container of an input field (input or textarea, then its label).</summary>
	public static Style Input;
	/// <summary>On an input container whose field holds no value.</summary>
	public static Style Empty;
	/// <summary>On the input that has the focus.</summary>
	public static Style Focus;
	/// <summary>On an element that contains the focused input.</summary>
	public static Style FocusWithin;
	/// <summary>On an element focused by keyboard navigation.</summary>
	public static Style FocusKeyboard;

	/// <summary>A checkbox node, with Checked while it is set.</summary>
	public static Style Checkbox;
	public static Style Checked;

	/// <summary>Classes of an animated node while it enters, moves and leaves.</summary>
	public static Style AnimateEnter;
	public static Style AnimateEnterActive;
	public static Style AnimateMoveActive;
	public static Style AnimateLeaveActive;
	public static Style AnimateLeaveTo;
}
