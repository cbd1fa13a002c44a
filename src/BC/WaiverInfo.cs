using ACL.ES;

namespace Waiver.BC;

/// <summary>
/// Free-form field names mapped to values; readers treat a missing key and a null value the same.
/// </summary>
public class WaiverInfo : Dictionary<string, string?>, ACL.ES.ITransferObject
{
	public WaiverInfo() { }
	public WaiverInfo( IEnumerable<KeyValuePair<string, string?>> collection ) : base( collection ) { }
}
