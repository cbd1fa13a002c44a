/*
 * Renders caller-supplied content and, while the component's Visible flag is set, a popup with a
 * message and No/Yes buttons instead. The content callback receives the state's Hide action; No
 * only hides, and Yes hides and then runs okAction.
 */
using ACL.UI.React;
using Waiver.UI;

namespace Waiver.UI;

public class ConfirmPopupComponent
{
	internal bool Visible;

	void Hide()
	{
		Visible = false;
	}

	public static VNode Render(Func<Action, VNode> content, string text, Action okAction)
	{
		return new ComponentNode<ConfirmPopupComponent>(state =>
		{
			if (!state.Visible)
			{
				return content(state.Hide);
			}
			return DOM.Div(Styles.Container
				, DOM.Div(Styles.Popup
					, DOM.Text(text)
					, DOM.Button(T.No, state.Hide)
					, DOM.Button(T.Yes, () =>
					{
						// Hide runs before okAction, so the popup is already dismissed even if
						// okAction throws.
						state.Hide();
						okAction();
					}))
			);
		});
	}

	/// <summary>
	/// The static constructor passes this class to RegisterStyles on first use, which is where
	/// these style fields get their values.
	/// </summary>
	public sealed class Styles
	{
		public static Style Container;
		public static Style Popup;
		public static Style YesButton;
		public static Style NoButton;

		static Styles()
		{
			ACL.CSS.DOM.RegisterStyles<Styles>(null);
		}
	}
}
