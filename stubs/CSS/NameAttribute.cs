// Stand-in for the framework's ACL.CSS.NameAttribute: fixes the CSS class name that DOM.RegisterStyles gives a Style field.
namespace ACL.CSS;

/// <summary>
/// On a static Style field: a non-null name is the class name to use as it stands; otherwise the
/// field name is used, prefixed with the declaring type's name when unique is true (the default
/// without this attribute) and plain when unique is false.
/// </summary>
[AttributeUsage( AttributeTargets.Field )]
public sealed class NameAttribute( string name, bool unique ) : Attribute
{
	public string Name { get; } = name;
	public bool Unique { get; } = unique;
}
