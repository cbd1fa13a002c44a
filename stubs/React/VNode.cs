// Stand-in for the framework's ACL.UI.React virtual DOM node: what the program builds each render
// and the host turns into HTML.
namespace ACL.UI.React;

public enum VNodeType { Node, Custom, Image, String, Div, Row, Col, Text, Button, Input, CheckBox, Fragment, Raw, Upload }

public enum FocusFlags { None, ScrollIntoView }

public class VNode
{
	public enum AutoCapitalization { None, Sentences, Words, Characters }
	public enum InputVariants { Text, Email, Number, Tel, Password }
	public enum FocusModes { Default, InputWriteMode }

	public VNodeType Type;
	public Style Style;
	public string CustomStyle;
	public string CustomTag;
	public string CustomAttributes;
	public VNode[] Children;
	/// <summary>The text of a text node, or the current value of an input.</summary>
	public string Text;
	/// <summary>An image's URL, a checkbox's state.</summary>
	public object Value;
	public object Key;
	public Action OnClick;
	public Func<object> OnContent;
	public Action<string> Setter;
	public Action<string> OnData;
	public Func<bool> OnFocusOut;
	public FocusModes FocusMode;
	public InputVariants InputVariant;
	public AutoCapitalization AutoCapitalize;
	public string Rule;
	public bool Notify;
	public NodeAnimation Animation;
	public JSFunc RegisterJS;
	public Func<string> RunJS;

	public VNode( VNodeType type ) { Type = type; }

	/// <summary>The node that holds an input's value: the first child of an input with its label.</summary>
	internal VNode InputElement => Type == VNodeType.Input && Children is { Length: > 0 } ? Children[ 0 ] : this;

	public VNode WithKey( object key ) { Key = key; return this; }
	public VNode WithAnimation( NodeAnimation animation ) { Animation = animation; return this; }
	public VNode WithOnFocusOut( Func<bool> onFocusOut ) { OnFocusOut = onFocusOut; return this; }
	public VNode WithOnData( Action<string> onData ) { OnData = onData; return this; }
	public VNode WithRegisterJS( JSFunc js ) { RegisterJS = js; return this; }
	public VNode WithRunJS( Func<string> js ) { RunJS = js; return this; }
	public VNode WithNotify() { InputElement.Notify = true; return this; }
	public VNode WithRule( string rule ) { InputElement.Rule = rule; return this; }
	public VNode WithAutoCapitalize( AutoCapitalization value ) { InputElement.AutoCapitalize = value; return this; }
	public VNode WithInputEmail() => WithVariant( InputVariants.Email );
	public VNode WithInputNumber() => WithVariant( InputVariants.Number );
	public VNode WithInputTel() => WithVariant( InputVariants.Tel );
	public VNode WithPassword() => WithVariant( InputVariants.Password );

	private VNode WithVariant( InputVariants variant )
	{
		InputElement.InputVariant = variant;
		return this;
	}
}

/// <summary>
/// A node rendered by a component whose state object lives on between renders; the host keeps
/// one state per component type, key and place in the tree.
/// </summary>
public class ComponentNode<T> : VNode, IComponentNode where T : new()
{
	private readonly Func<T, VNode> RenderState;

	public ComponentNode( Func<T, VNode> render, object key = null ) : base( VNodeType.Fragment )
	{
		RenderState = render;
		Key = key;
	}

	Type IComponentNode.StateType => typeof( T );
	object IComponentNode.NewState() => new T();
	VNode IComponentNode.Render( object state ) => RenderState( (T)state );
}

internal interface IComponentNode
{
	Type StateType { get; }
	object NewState();
	VNode Render( object state );
}

/// <summary>Animation hints of a node; the plain host renders no animation.</summary>
public class NodeAnimation
{
	public enum Modes { Default, ByRefPoint, AdoptStyle }

	public class Anchor
	{
		public Style Style;
		public object Container;
		public object RefPoint;
	}

	public Modes Mode;
	public Anchor Enter;
	public Anchor Leave;

	public NodeAnimation() { }
	public NodeAnimation( Style style ) { Enter = new Anchor { Style = style }; }
}

/// <summary>A piece of JavaScript sent to the browser.</summary>
public class JSFunc
{
	public readonly string Code;
	public JSFunc( string code ) { Code = code; }
}

/// <summary>Turns a value into the text of an input and back.</summary>
public abstract class PropertyConverter
{
	/// <summary>Returned by ConvertFromString for text that is not a valid value.</summary>
	public static readonly object Error = new();

	public abstract object ConvertFromString( string s );
	public virtual string ConvertToString( object instance ) => instance?.ToString();
}

/// <summary>Receives the files of an upload input.</summary>
public class FileUploadManager { }

/// <summary>Marks a builder that editors do not list.</summary>
[AttributeUsage( AttributeTargets.Method )]
public class HiddenAttribute : Attribute { }

/// <summary>Marks a builder whose arguments may be given in other orders.</summary>
[AttributeUsage( AttributeTargets.Method )]
public class PermutationAttribute : Attribute { }
