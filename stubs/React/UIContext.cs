// Stand-in for the framework's ACL.UI.React.UIContext: the session a piece of UI code runs for.
// The plain host answers each request with a whole page: its page asks whether a refresh is due;
// focus requests do nothing.
namespace ACL.UI.React;

/// <summary>Runs code for one session, one piece at a time (implemented by the host's sessions).</summary>
public interface IUIContext
{
	void Invoke( Action action );

	/// <summary>Records that a new rendering is due after the delay.</summary>
	void RefreshIn( TimeSpan delay );
}

public static class UIContext
{
	private static readonly AsyncLocal<IUIContext> _Current = new();

	/// <summary>The session whose request or timer is running; set by the host.</summary>
	public static IUIContext Current { get => _Current.Value; set => _Current.Value = value; }

	/// <summary>Asks for a new rendering; the page fetches it when it next asks the host.</summary>
	public static void Refresh() => RefreshIn( TimeSpan.Zero );

	/// <summary>Asks for a new rendering after a while; the page fetches it when it next asks the host after that.</summary>
	public static void RefreshIn( TimeSpan delay ) => Current?.RefreshIn( delay );

	/// <summary>Asks the browser to focus a node; the plain page keeps the browser's focus.</summary>
	public static void SetFocusTo( object target, FocusFlags flags = FocusFlags.None ) { }

	/// <summary>Wraps an action so that, run from another thread, it runs inside its session.</summary>
	public static Action GetThreadSafeAction( Action action )
	{
		var context = Current;
		return context == null ? action : () => context.Invoke( action );
	}

	public static Action<T> GetThreadSafeAction<T>( Action<T> action )
	{
		var context = Current;
		return context == null ? action : arg => context.Invoke( () => action( arg ) );
	}
}
