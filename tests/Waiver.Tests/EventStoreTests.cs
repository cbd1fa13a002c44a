/*
 * Checks that waiver commands sent through Application.Bus show up in the waiver and settings
 * projections, and that they are still there after the store starts again on the same folder. Each
 * test calls TestHost.Start first, sends commands through Submit or the backend Page, and then
 * checks the projections. Restart replaces Application.Bus, so code must read Application.Bus
 * again after it and must not keep the old bus.
 */
using ACL.UI.Manager;
using Waiver.BC;
using Waiver.BC.Command;
using Waiver.BC.Settings;
using Waiver.BC.Settings.Command;
using Waiver.Model;

namespace Waiver.Tests;

public class EventStoreTests
{
	static WaiverProjection Waivers => ES.Projection<WaiverProjection>.Instance;

	/// <summary>Starts the store again on the same folder, as a restart of the program does.</summary>
	static void Restart() => Application.Bus = InfrastructureFactory.InitBusAndStore( TestHost.Dir + "/store" ).Bus;

	static ES.AggregateID<BC.Waiver> Submit( params (string Key, string Value)[] fields )
	{
		var id = ES.AggregateID<BC.Waiver>.Create();
		// Every waiver gets the Tandem template; a "Template" pair in fields is set afterwards and
		// overrides it.
		var info = new WaiverInfo { [ "Template" ] = "Tandem" };
		foreach ( var (k, v) in fields ) info[ k ] = v;
		Application.Bus.Send( new SubmitWaiver( id, info ) );
		return id;
	}

	[Fact]
	public void SubmitStatesEditAndSettingsAreProjectedAndReplayedAfterRestart()
	{
		TestHost.Start();
		var today = DateOnly.FromDateTime( DateTime.Now );
		var ann = Submit( ( "FirstName", "Ann" ), ( "LastName", "Lee" ), ( "HomeEmail", "ann@example.com" ), ( "ReservationDate", "2026-12-20" ),
			( "Weight", "100 kg" ), ( "ReferralSource", "Other" ), ( "InputOther", "Radio ad" ) );
		var bob = Submit( ( "FirstName", "Bob" ) );
		// Bob gave no reservation date, so the projection files him under today's date.
		Assert.Equal( today, Waivers[ bob ].ReservationDate );
		Assert.Contains( Waivers[ bob ], Waivers.ByDate[ today ] );
		Application.Bus.Send( new SetState( ann, WaiverStatus.Printed ) );
		Application.Bus.Send( new SetState( ann, WaiverStatus.Signed ) );
		Application.Bus.Send( new EditWaiver( bob, new WaiverInfo { [ "Template" ] = "Tandem", [ "FirstName" ] = "Bob", [ "ReservationDate" ] = "2026-12-24" } ) );
		// These warnings are taken under the settings in force before SaveSettings, and none of
		// them mentions kg; after saving, the checks below expect a "100kg" warning, so warnings
		// follow the saved settings.
		var warningsBefore = Waivers[ ann ].GetWarnings( ES.Projection<SettingsProjection>.Instance.Warning ).ToArray();
		Application.Bus.Send( new SaveSettings( new WarningSettingsInfo( 16, 90, 0 ) ) );
		Assert.DoesNotContain( warningsBefore, w => w.Contains( "kg" ) );

		// Run 0 checks the live projections; run 1 checks the same values after Restart reads the
		// folder again.
		for ( int run = 0; run < 2; run++ )
		{
			if ( run == 1 ) Restart();
			var a = Waivers[ ann ];
			Assert.Equal( ( "Ann Lee", "ann@example.com", new DateOnly( 2026, 12, 20 ), 100, "Radio ad" ), ( a.FullName, a.EMail, a.ReservationDate, a.Weight.kg, a.ReferralSource ) );
			Assert.Equal( WaiverStatus.Signed, a.Status );
			Assert.True( a.Printed != default && a.Signed >= a.Printed, $"{a.Printed} {a.Signed}" );
			Assert.Equal( WaiverStatus.New, Waivers[ bob ].Status );
			Assert.Equal( new DateOnly( 2026, 12, 24 ), Waivers[ bob ].ReservationDate );
			Assert.Contains( Waivers[ bob ], Waivers.ByDate[ new DateOnly( 2026, 12, 24 ) ] );
			// The edit moved Bob to 24 December, so the ByDate index must also drop him from
			// today.
			Assert.DoesNotContain( Waivers[ bob ], Waivers.ByDate[ today ] );
			Assert.Equal( new WarningSettingsInfo( 16, 90, 0 ), ES.Projection<SettingsProjection>.Instance.Warning );
			Assert.Contains( a.GetWarnings( ES.Projection<SettingsProjection>.Instance.Warning ), w => w.Contains( "100kg" ) );
			Assert.Equal( 2, Waivers.Count );
		}
	}

	[Fact]
	public void TheSameIDSubmittedTwiceFailsAndStoresNothing()
	{
		TestHost.Start();
		var id = Submit( ( "FirstName", "Ann" ) );
		Assert.ThrowsAny<Exception>( () => Application.Bus.Send( new SubmitWaiver( id, new WaiverInfo { [ "Template" ] = "Tandem", [ "FirstName" ] = "Eve" } ) ) );
		Restart();
		// The rejected second submit left no trace: after Restart, only Ann's waiver exists.
		Assert.Equal( "Ann", Assert.Single( Waivers ).FirstName );
	}

	[Fact]
	public void BackendEditClosedIsKeptAfterRestart()
	{
		TestHost.Start();
		var id = Submit( ( "FirstName", "Ann" ), ( "LastName", "Lee" ) );
		var page = new Page( "/?login=secret" ).Click( "..." ).Click( "Edit" );
		page.Click( "Close", page.Fill( ( "First name", [ "Anna" ] ) ) );
		Assert.Contains( "Anna Lee", page.Text );
		Restart();
		Assert.Equal( "Anna Lee", Waivers[ id ].FullName );
	}
}
