using ACL.UI.React;
using static System.Linq.Enumerable;

namespace Waiver.UI;

/// <summary>
///  This class demonstrates passing key filter validation callbacks between client & server
/// </summary>
class KeyFilterExampleForClient
{
	const int ArrowDown = 0x28;	// key code for down arrow
	const int ArrowUp = 0x26;	// key code for up arrow

	static readonly JSFunc WantsArrowUpAndDown = KeyFilterFunction( ArrowUp, ArrowDown );

	private static JSFunc KeyFilterFunction( params int[] keyCodes ) {

		// Each key code becomes one case label, for example 0x26 becomes "case 0x26:".
		string caseStmts = string.Join("\r\n", keyCodes.Select( k => $"case 0x{k:X}:" ));

		// Line endings are normalised to \n, and then the case labels are put back with their
		// original \r\n separators.
		return new JSFunc( "\n" + $$"""
function ( keyCode, down )
{
    switch ( keyCode )
    {
{{caseStmts}}
        return true;
    }
    return false;
}
""".Replace( "\r\n", "\n" ).Replace( caseStmts.Replace( "\r\n", "\n" ), caseStmts ) );
	}
}
