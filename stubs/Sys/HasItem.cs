// Stand-in for the framework's HasItem extension. It lives in System.Linq (next to Any) because its caller
// (src/Model/Util/MailHelper.cs) imports only System.* namespaces.
namespace System.Linq;

public static class EnumerableHasItemExtension
{
	/// <summary>True when the sequence is not null and has at least one item.</summary>
	public static bool HasItem<T>( this IEnumerable<T> items ) => items != null && items.Any();
}
