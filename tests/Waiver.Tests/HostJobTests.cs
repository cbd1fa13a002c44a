/*
 * Drives the web side end to end through TestHost: forms prefilled from the query, the return URL,
 * the back end behind the login key with its cards, warnings, search, actions and settings, the
 * JSON API, serving template files, per-host locations and template watching. Waivers are created
 * by sending SubmitWaiver on Application.Bus and read back through WaiverProjection and
 * SettingsProjection. Each test starts the host again, some with a configuration string such as
 * "loginKey=", "locationBaseDomain=…" or "watch", and those that pin Time.SetToday reset it in
 * finally.
 */
using System.Text.RegularExpressions;
using ACL.Sys;
using ACL.UI.Manager;
using Newtonsoft.Json.Linq;
using Waiver.BC;
using Waiver.BC.Settings;
using Waiver.Model;

namespace Waiver.Tests;

/// <summary>The web jobs through the program's own classes on the host stand-in.</summary>
public class HostJobTests
{
	/// <summary>Stores a Tandem waiver as the kiosk's submit does; extra fields as name=value.</summary>
	static ES.AggregateID<BC.Waiver> Submit( string first, string last, string reservation, params string[] fields )
	{
		// Each call creates a new aggregate, so every submit stores a separate waiver.
		var id = ES.AggregateID<BC.Waiver>.Create();
		var info = new WaiverInfo { [ "Template" ] = "Tandem", [ "FirstName" ] = first, [ "LastName" ] = last, [ "ReservationDate" ] = reservation };
		// Each extra is split at its first '=', so "Weight=120 kg" sets Weight to "120 kg"; every
		// extra must contain '='.
		foreach ( var f in fields ) info[ f[ ..f.IndexOf( '=' ) ] ] = f[ ( f.IndexOf( '=' ) + 1 ).. ];
		Application.Bus.Send( new BC.Command.SubmitWaiver( id, info ) );
		return id;
	}

	static WaiverStatus StatusOf( ES.AggregateID<BC.Waiver> id ) => ES.Projection<WaiverProjection>.Instance[ id ].Status;

	/// <summary>The page's text with runs of white space as one blank.</summary>
	static string Flat( Page page ) => Regex.Replace( page.Text, @"\s+", " " );

	/// <summary>The text of the card of that name: date, warnings, up to its "..." button.</summary>
	static string Card( Page page, string name ) => Regex.Match( Flat( page ), Regex.Escape( name ) + "(.*?)\\.\\.\\." ) is { Success: true } m ? m.Groups[ 1 ].Value : null;

	/// <summary>
	/// First throws when no input has that label.
	/// </summary>
	static string Value( Page page, string label ) => page.Inputs.First( i => i.Label == label ).Value;

	/// <summary>
	/// The response body must be a JSON object whose "data" member is an array.
	/// </summary>
	static JArray Api( string url, string host = "localhost" ) => (JArray)JObject.Parse( TestHost.Request( url, host ).Text )[ "data" ];

	/// <summary>
	/// The names are sorted so that comparisons do not depend on the order the API returns.
	/// </summary>
	static string[] Names( JArray data ) => data.Select( w => (string)w[ "firstName" ] ).Order().ToArray();

	[Fact]
	public void PrefilledStartOpensTheFormWithTheQueryValues()
	{
		TestHost.Start();
		// The reservation date arrives compact as yyyyMMdd and is shown as 20.12.2026.
		var page = new Page( "/?firstname=Ann&lastname=Lee&email=ann@example.com&reservationdate=20261220&language=en&phone=123" );
		Assert.Equal( ( "Ann", "Lee", "ann@example.com", "123" ), ( Value( page, "First name" ), Value( page, "Last name" ), Value( page, "E-mail" ), Value( page, "Phone" ) ) );
		Assert.Contains( "Jump date: 20.12.2026", Flat( page ) );

		// A single name parameter is split at the blank into first and last name.
		page = new Page( "/?name=Ann%20Lee" );
		Assert.Equal( ( "Ann", "Lee" ), ( Value( page, "First name" ), Value( page, "Last name" ) ) );
	}

	[Fact]
	public void ReturnUrlSendsTheBrowserThereWhenTheUserQuits()
	{
		TestHost.Start();
		var page = new Page( "/?firstname=Ann&returnurl=https%3A%2F%2Fbooking.example%2Fdone" ).Click( "Cancel" );
		page.Click( "Yes" );
		// After confirming the quit, the response is a 303 to the decoded return URL.
		Assert.Equal( ( 303, "https://booking.example/done" ), ( page.Response.StatusCode, page.Response.Location ) );
	}

	[Fact]
	public void LoginKeyOpensTheBackEndAndAWrongKeyShowsNothing()
	{
		TestHost.Start();
		// A waiver for today is submitted so the back end has something to list.
		Submit( "Ann", "Lee", Time.Today.ToString( "yyyy-MM-dd" ) );
		// With the login key the page shows the tab bar; the default configuration accepts
		// "secret".
		Assert.Contains( "New Printed Deleted Signed Settings", Flat( new Page( "/?login=secret" ) ) );
		var wrong = new Page( "/?login=wrong" );
		Assert.DoesNotContain( "Settings", wrong.Text );
		Assert.DoesNotContain( "Ann Lee", wrong.Text );

		// With an empty key configured, an empty login value must not open the back end either.
		TestHost.Start( "loginKey=" );
		Assert.DoesNotContain( "Settings", new Page( "/?login=" ).Text );
	}

	[Fact]
	public void BackEndListsCardsWithWarningsAndSearchesByNameAndDate()
	{
		TestHost.Start();
		Time.SetToday( new DateTime( 2026, 12, 20 ) );
		try
		{
			// Born 2010-06-01, this person is 16 on the pinned 2026-12-20, below the default
			// minimum age of 18.
			Submit( "Ann", "Lee", "2026-12-20", "DateOfBirth=2010-06-01" );
			// 120 kg is 264 lb after truncation, over the default 180 lb limit, so the warning is
			// given in lb.
			Submit( "Bob", "Stone", "2026-12-20", "Weight=120 kg" );
			// This card's only warning is the infirmity text, placed after the two date tokens and
			// before Print.
			Submit( "Carl", "Moss", "2026-12-20", "UPTInfirmitiesText=bad knee", "Weight=70 kg", "DateOfBirth=1990-01-01" );
			// A reservation for the next day is not listed under the default filter for today.
			Submit( "Dora", "Diaz", "2026-12-21" );
			var page = new Page( "/?login=secret" );
			Assert.Contains( "Tandem Carl Moss", Flat( page ) );
			Assert.Contains( "Age 16", Card( page, "Ann Lee" ) );
			Assert.Contains( "Weight 264lb", Card( page, "Bob Stone" ) );
			Assert.Matches( @"^ \S+ \S+ bad knee Print $", Card( page, "Carl Moss" ) );
			Assert.DoesNotContain( "Dora", page.Text );

			// The name search matches part of the full name, ignoring case.
			page.Post( new() { [ page.Inputs.First( i => i.Label == "Name" ).Name ] = "ann l" } );
			Assert.Equal( [ "Ann Lee" ], new[] { "Ann Lee", "Bob Stone", "Carl Moss", "Dora Diaz" }.Where( page.Text.Contains ) );

			page.Post( new() { [ page.Inputs.First( i => i.Label == "Name" ).Name ] = "" } );
			// The reservation filter's inputs take month, day and year in that order.
			page.Post( page.Fill( ( "Reservation", [ "12", "21", "2026" ] ) ) );
			Assert.Equal( [ "Dora Diaz" ], new[] { "Ann Lee", "Bob Stone", "Carl Moss", "Dora Diaz" }.Where( page.Text.Contains ) );
			page.Click( "All" );
			Assert.Equal( 4, new[] { "Ann Lee", "Bob Stone", "Carl Moss", "Dora Diaz" }.Count( page.Text.Contains ) );
			page.Click( "Today" );
			Assert.DoesNotContain( "Dora", page.Text );
			Assert.Contains( "Ann Lee", page.Text );
		}
		finally { Time.SetToday( null ); }
	}

	[Fact]
	public void CardActionsMoveTheWaiverToTheirTab()
	{
		TestHost.Start();
		var id = Submit( "Ann", "Lee", Time.Today.ToString( "yyyy-MM-dd" ) );
		var page = new Page( "/?login=secret" );
		// Each action runs on the tab of the previous status: deleted from New, signed from
		// Deleted, then marked printed from Signed.
		foreach ( var (action, tab, status) in new[] { ( "Delete", "Deleted", WaiverStatus.Deleted ), ( "Sign", "Signed", WaiverStatus.Signed ), ( "Mark as printed", "Printed", WaiverStatus.Printed ) } )
		{
			page.Click( "..." ).Click( action );
			Assert.Equal( status, StatusOf( id ) );
			Assert.DoesNotContain( "Ann Lee", page.Text );
			page.Click( tab );
			Assert.Contains( "Ann Lee", page.Text );
		}
		Assert.False( Directory.Exists( TestHost.Dir + "/spool" ) ); // marked, not printed
	}

	[Fact]
	public void SettingsSaveStoresTheLimitsAndTheWarningsFollowCancelKeepsThem()
	{
		TestHost.Start();
		Time.SetToday( new DateTime( 2026, 12, 20 ) );
		try
		{
			Submit( "Ann", "Lee", "2026-12-20", "DateOfBirth=2010-06-01", "Weight=100 kg" );
			var page = new Page( "/?login=secret" ).Click( "Settings" );
			// Cancel discards the edited age, so the stored settings remain the defaults.
			page.Click( "Cancel", page.Fill( ( "Age", [ "30" ] ) ) );
			Assert.Equal( WarningSettingsInfo.Default, ES.Projection<SettingsProjection>.Instance.Warning );

			page.Click( "Settings" );
			Assert.Equal( "18", Value( page, "Age" ) );
			// A lb limit of 0 leaves only the kg limit in force.
			page.Click( "Save", page.Fill( ( "Age", [ "16" ] ), ( "Maximum weight (kg)", [ "100" ] ), ( "Maximum weight (lb)", [ "0" ] ) ) );
			Assert.Equal( new WarningSettingsInfo( 16, 100, 0 ), ES.Projection<SettingsProjection>.Instance.Warning );
			page.Click( "New" );
			// Age 16 now meets the minimum, while 100 kg reaches the 100 kg limit and is warned in
			// kg.
			Assert.Matches( @"^ \S+ \S+ Weight 100kg Print $", Card( page, "Ann Lee" ) );
		}
		finally { Time.SetToday( null ); }
	}

	[Fact]
	public void ApiAnswersTheDaysWaiversAsJsonAnd500WithoutVersion()
	{
		TestHost.Start();
		// The API queries use the current date, not the reservation date 2026-12-20, and still
		// find both waivers.
		var today = DateTime.Now.Date;
		Submit( "Ann", "Lee", "2026-12-20", "Weight=80 kg", "Height=180 cm" );
		var bob = Submit( "Bob", "Stone", "2026-12-20", "Weight=200 lb", $"Height={UI.ImperialLengthConverter.Format( 70 )}" );
		// The status is changed directly on the projection entry, without a command.
		ES.Projection<WaiverProjection>.Instance[ bob ].MarkAsSigned();

		var data = Api( $"/api?version=1&date={today:yyyyMMdd}" );
		var ann = data.Single( w => (string)w[ "firstName" ] == "Ann" );
		// 180 cm is returned as 1.8, in metres.
		Assert.Equal( ( "Tandem", "New", 80m, "Kilogram", 1.8m ), ( (string)ann[ "type" ], (string)ann[ "status" ], (decimal)ann[ "weight" ][ "value" ], (string)ann[ "weight" ][ "unit" ], (decimal)ann[ "height" ][ "value" ] ) );
		var b = data.Single( w => (string)w[ "firstName" ] == "Bob" );
		// 70 inches is 1.778 metres, and the weight keeps its 200 lb value without conversion.
		Assert.Equal( ( "Signed", 200m, 1.778m ), ( (string)b[ "status" ], (decimal)b[ "weight" ][ "value" ], (decimal)b[ "height" ][ "value" ] ) );
		Assert.NotEqual( "Kilogram", (string)b[ "weight" ][ "unit" ] );

		Assert.Equal( [ "Bob" ], Names( Api( $"/api?version=1&date={today:yyyyMMdd}&status=Signed" ) ) );
		// A date two days ahead matches no waiver.
		Assert.Empty( Api( $"/api?version=1&date={today.AddDays( 2 ):yyyyMMdd}" ) );
		// A window from yesterday to tomorrow contains today's waivers.
		Assert.Equal( [ "Ann", "Bob" ], Names( Api( $"/api?version=1&date_after={today.AddDays( -1 ):yyyyMMdd}&date_before={today.AddDays( 1 ):yyyyMMdd}" ) ) );
		// date_after equal to today excludes today's waivers.
		Assert.Empty( Api( $"/api?version=1&date_after={today:yyyyMMdd}" ) );
		// A request without a version parameter gets status 500.
		Assert.Equal( 500, TestHost.Request( $"/api?date={today:yyyyMMdd}" ).StatusCode );
	}

	[Fact]
	public void TemplateFilesAreServedButNoPathOutsideTheFolder()
	{
		TestHost.Start();
		var logo = TestHost.Request( "/template/logo.svg" );
		Assert.Equal( ( 200, "image/svg+xml" ), ( logo.StatusCode, logo.ContentType ) );
		// The served bytes must equal the file in the templates folder.
		Assert.Equal( File.ReadAllBytes( Path.Combine( TestHost.Templates, "logo.svg" ) ), logo.Body );

		var parent = Path.GetDirectoryName( TestHost.Templates );
		File.WriteAllText( Path.Combine( parent, "secret.txt" ), "secret" );
		Directory.CreateDirectory( TestHost.Templates + "2" );
		File.WriteAllText( Path.Combine( TestHost.Templates + "2", "secret.txt" ), "secret" );
		// The third URL reaches a sibling folder whose name begins with the templates folder's
		// name; the second uses encoded dots.
		foreach ( var url in new[] { "/template/../secret.txt", "/template/%2e%2e/secret.txt", "/template/../templates2/secret.txt" } )
		{
			var response = TestHost.Request( url );
			Assert.DoesNotContain( "secret", response.Text );
			Assert.Equal( 404, response.StatusCode );
		}
	}

	[Fact]
	public void TheHostNamesFirstLabelIsTheLocationOfFormsListsAndApi()
	{
		// With this base domain, the first label of the host name becomes the location.
		TestHost.Start( "locationBaseDomain=example.test" );
		Submit( "Dora", "Diaz", Time.Today.ToString( "yyyy-MM-dd" ), "Location=dz2" );
		var page = new Page( "/", "dz1.example.test" );
		// Template URLs on that host carry the location as a path segment.
		Assert.Contains( "/template/dz1/logo.svg", page.Html );
		// A kiosk submit made on dz1 stores Location dz1.
		KioskTests.FillAndSubmit( page.Click( "Welcome" ) );
		Assert.Equal( "dz1", ES.Projection<WaiverProjection>.Instance.Single( w => w.FirstName == "Ann" ).Location );

		var backend = Flat( new Page( "/?login=secret", "dz1.example.test" ) );
		Assert.Contains( "Ann Lee", backend );
		Assert.DoesNotContain( "Dora", backend );
		Assert.Equal( [ "Ann" ], Names( Api( "/api?version=1", "dz1.example.test" ) ) );
		// override_location selects another location's waivers from the same host.
		Assert.Equal( [ "Dora" ], Names( Api( "/api?version=1&override_location=dz2", "dz1.example.test" ) ) );
		// On localhost, which has no location, the API lists waivers from every location.
		Assert.Equal( [ "Ann", "Dora" ], Names( Api( "/api?version=1", "localhost" ) ) );
	}

	[Fact]
	public void WatchShowsTheEditedTemplateAtTheNextRequest()
	{
		TestHost.Start( "watch" );
		var file = Path.Combine( TestHost.Templates, "Tandem.html" );
		// The template folder is shared by the tests, so the original text is written back in
		// finally.
		var original = File.ReadAllText( file );
		try
		{
			var page = new Page( "/?language=en" );
			Assert.Contains( "Personal data", page.Text );
			File.WriteAllText( file, original.Replace( "Personal data", "Personal details" ) );
			// Polls up to 50 times, 100 ms apart, posting each time so that the page is rendered
			// again.
			for ( var i = 0; i < 50 && !page.Text.Contains( "Personal details" ); i++ )
			{
				Thread.Sleep( 100 );
				page.Post( new() );
			}
			Assert.Contains( "Personal details", page.Text );
		}
		finally { File.WriteAllText( file, original ); }
	}
}
