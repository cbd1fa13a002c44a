/*
 * Drives the kiosk through Page from the welcome page to submit: a half-filled page is refused
 * with its empty input marked Missing, a full submit stores one waiver, and Cancel asks before
 * quitting. FillAndSubmit and the Signature sample are also used by HelperTests and HostJobTests.
 */
using ACL.ES;
using Waiver.BC;

namespace Waiver.Tests;

public class KioskTests
{
	/// <summary>
	/// A 300 by 100 pad with one black stroke of four timed points.
	/// </summary>
	public const string Signature = """{"width":300,"height":100,"pointgroups":[{"color":"black","points":[{"time":1,"x":10,"y":10},{"time":5,"x":20,"y":20},{"time":9,"x":30,"y":15},{"time":12,"x":40,"y":25}]}]}""";

	/// <summary>Fills the template's pages from the first one and submits.</summary>
	public static Page FillAndSubmit( Page page, string email = "ann@example.com" )
	{
		// The date of birth takes three inputs in month, day and year order.
		page.Click( "Next", page.Fill( ( "First name", [ "Ann" ] ), ( "Last name", [ "Lee" ] ), ( "Date of birth", [ "05", "17", "1990" ] ), ( "E-mail", [ email ] ) ) );
		page.Click( "Male" );
		page.Click( "Next", page.Fill( ( "Weight (kg)", [ "80" ] ), ( "Height (cm)", [ "180" ] ), ( "Emergency contact (name)", [ "Bob" ] ), ( "Emergency contact phone", [ "123" ] ) ) );
		// "No" answers the yes/no question on the second page.
		page.Click( "No" );
		page.Click( "Next" );
		// Every canvas on the page is submitted with the same signature.
		return page.Click( "Submit", page.Canvases.ToDictionary( c => c, _ => Signature ) );
	}

	[Fact]
	public void WelcomeLanguagePagesRefusedIncompleteThenSubmitStoresTheWaiver()
	{
		TestHost.Start();
		var page = new Page( "/" );
		// The entry page shows the German greeting, and "Welcome" leads to the form with English
		// labels.
		Assert.Contains( "Willkommen", page.Text );
		page.Click( "Welcome" );
		Assert.Contains( "First name", page.Text );

		// With only the first name filled, the page is not left.
		page.Click( "Next", page.Fill( ( "First name", [ "Ann" ] ) ) );
		Assert.Contains( "First name", page.Text );
		// The empty required input is marked with the Missing class.
		Assert.Contains( "class=\"DefaultStyles-Input DefaultStyles-Empty Missing\"", page.Html );

		FillAndSubmit( page );
		Assert.Contains( "Thank you", page.Text );
		var entry = Assert.Single( Projection<WaiverProjection>.Instance );
		// 80 kg and 180 cm from the form are stored on the entry.
		Assert.Equal( ( "Ann Lee", "ann@example.com", 80, 180 ), ( entry.FullName, entry.EMail, entry.Weight.kg, entry.Height.cm ) );
		Assert.NotNull( entry.Info[ "Signature" ] );
	}

	[Fact]
	public void CancelOnTheFirstPageAsksBeforeQuitting()
	{
		TestHost.Start();
		var page = new Page( "/" ).Click( "Welcome" ).Click( "Cancel" );
		Assert.Contains( "Do you really want to quit?", page.Text );
		page.Click( "Yes" );
		// Confirming goes back to the entry page.
		Assert.Contains( "Click here to register", page.Text );
	}
}
