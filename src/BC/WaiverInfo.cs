/*
 * Carries a waiver's form answers as a string-keyed dictionary of nullable strings. Commands and
 * events pass it along, and WaiverEntry.SetWaiverInfo parses it into typed fields.
 */
using ACL.ES;

namespace Waiver.BC;

public class WaiverInfo : Dictionary<string, string?>, ACL.ES.ITransferObject
{
	public WaiverInfo() { }
	/// <summary>
	/// Copies the given pairs; the dictionary constructor throws ArgumentException if a key appears
	/// twice.
	/// </summary>
	public WaiverInfo( IEnumerable<KeyValuePair<string, string?>> collection ) : base( collection ) { }

	// The info keys that the form prefills and WaiverEntry.SetWaiverInfo reads.
	public const string FirstName = nameof( FirstName ), LastName = nameof( LastName ), HomeEmail = nameof( HomeEmail ),
		StreetAddress = nameof( StreetAddress ), City = nameof( City ), State = nameof( State ), ZipCode = nameof( ZipCode ),
		Country = nameof( Country ), HomePhonenumber = nameof( HomePhonenumber ), BookingNumber = nameof( BookingNumber ),
		RefRadio = nameof( RefRadio ), TrialMembership = nameof( TrialMembership );
}
