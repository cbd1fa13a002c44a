/*
 * End-to-end tests that submit waivers through the command bus, drive the manager and kiosk pages
 * through Page as a browser would, and then check what lands on disk: HTML files in the spool
 * folder, .eml files in the mail folder and photos under the photo folder. Each test first calls
 * TestHost.Start, so it gets a new store and new folders under a fresh directory. Waivers then
 * reads the projection that is built from the bus's events.
 */
using System.Net;
using System.Text.RegularExpressions;
using ACL.UI.Manager;
using UglyToad.PdfPig;
using Waiver.BC;
using Waiver.Model;

namespace Waiver.Tests;

public class ServicesTests
{
	static WaiverProjection Waivers => ES.Projection<WaiverProjection>.Instance;

	/// <summary>
	/// Sends a Tandem waiver under a fresh aggregate ID and returns that ID, so tests can look the
	/// entry up in Waivers or find it in spool file names.
	/// </summary>
	static ES.AggregateID<BC.Waiver> Submit( string first, string last = "Lee" )
	{
		var id = ES.AggregateID<BC.Waiver>.Create();
		Application.Bus.Send( new BC.Command.SubmitWaiver( id, new WaiverInfo { [ "Template" ] = "Tandem", [ "FirstName" ] = first, [ "LastName" ] = last } ) );
		return id;
	}

	/// <summary>Clicks the button whose whole text is the text (ClickID would also take "Print all" for "Print").</summary>
	static Page ClickButton( Page page, string text ) =>
		page.Post( null, Regex.Match( page.Html, $"data-click=\"(\\d+)\">{Regex.Escape( text )}</button>" ) is { Success: true } m ? m.Groups[ 1 ].Value : throw new Exception( "no button " + text ) );

	/// <summary>
	/// A missing spool folder counts as no printed files, so the Single and Length checks hold
	/// before anything has been printed.
	/// </summary>
	static string[] Spool => Directory.Exists( TestHost.Dir + "/spool" ) ? Directory.GetFiles( TestHost.Dir + "/spool" ) : [];

	static string PdfText( byte[] pdf )
	{
		using var doc = PdfDocument.Open( pdf );
		// Words on one page are joined by spaces and pages by newlines, so a check like "Ann Lee"
		// only matches when both words sit on the same page.
		return string.Join( "\n", doc.GetPages().Select( p => string.Join( " ", p.GetWords().Select( w => w.Text ) ) ) );
	}

	[Fact]
	public void PrintMovesTheCardToPrintedAndPrintAllPrintsEveryNewCard()
	{
		TestHost.Start();
		var ann = Submit( "Ann" );
		var bob = Submit( "Bob" );
		var cid = Submit( "Cid" );
		Application.Bus.Send( new BC.Command.SetState( ann, WaiverStatus.Signed ) );
		var page = new Page( "/?login=secret" );

		ClickButton( page, "Print" );                                   // the first card: the newest, Cid
		var file = Assert.Single( Spool );
		Assert.Contains( cid.ToString(), file );
		Assert.Contains( "Cid", File.ReadAllText( file ) );
		Assert.Contains( "<html", File.ReadAllText( file ), StringComparison.OrdinalIgnoreCase );
		Assert.Equal( WaiverStatus.Printed, Waivers[ cid ].Status );
		// Once printed, Cid leaves the default list and shows up under Printed.
		Assert.DoesNotContain( "Cid Lee", page.Text );
		Assert.Contains( "Cid Lee", page.Click( "Printed" ).Text );

		// Print all takes Bob but not Ann, who is Signed, so the spool grows from one file to two
		// and Ann keeps her status.
		page.Click( "New" ).Click( "Print all" );
		Assert.Equal( 2, Spool.Length );
		Assert.Contains( Spool, f => f.Contains( bob.ToString() ) );
		Assert.Equal( ( WaiverStatus.Signed, WaiverStatus.Printed ), ( Waivers[ ann ].Status, Waivers[ bob ].Status ) );
	}

	[Fact]
	public void PdfPreviewIsARealPdfWithTheEntrysName()
	{
		TestHost.Start();
		Submit( "Ann", "Lee" );
		var page = new Page( "/?login=secret" ).Click( "..." ).Click( "PDF" );
		// The iframe src is HTML-encoded in the markup, so it is decoded before being requested as
		// a URL.
		var url = WebUtility.HtmlDecode( Regex.Match( page.Html, "<iframe src=\"([^\"]+)\"" ).Groups[ 1 ].Value );
		var pdf = TestHost.Request( url );
		Assert.Equal( ( 200, "application/pdf" ), ( pdf.StatusCode, pdf.ContentType ) );
		var text = PdfText( pdf.Body );
		Assert.Contains( "Ann", text );
		Assert.Contains( "Lee", text );
		Assert.Contains( "Ann Lee", page.Click( "Close" ).Text );
	}

	[Fact]
	public void SubmitWithSendEmailAndAutoprintMailsThePdfAndPrints()
	{
		TestHost.Start();
		// The kiosk page is opened with the sendemail and autoprint flags instead of the login
		// key.
		var page = new Page( "/?sendemail&autoprint" ).Click( "Welcome" );
		KioskTests.FillAndSubmit( page, "ann.lee@example.com" );
		var entry = Assert.Single( Waivers );
		Assert.Equal( WaiverStatus.Printed, entry.Status );
		Assert.Contains( entry.WaiverID.ToString(), Assert.Single( Spool ) );

		string eml = null;
		// The mail folder is polled every 100 ms for up to 10 seconds, because the .eml file may
		// appear after submit returns, while printing is already checked at once.
		for ( var until = DateTime.Now.AddSeconds( 10 ); eml == null && DateTime.Now < until; Thread.Sleep( 100 ) )
			eml = Directory.Exists( TestHost.Dir + "/mail" ) ? Directory.GetFiles( TestHost.Dir + "/mail", "*.eml" ).FirstOrDefault() : null;
		Assert.NotNull( eml );
		var message = MimeKit.MimeMessage.Load( eml );
		Assert.Equal( "ann.lee@example.com", Assert.Single( message.To.Mailboxes ).Address );
		Assert.Equal( "Deine Anmeldung / Your waiver - Ann Lee", message.Subject );
		var attachment = Assert.Single( message.Attachments.OfType<MimeKit.MimePart>() );
		Assert.Equal( "application/pdf", attachment.ContentType.MimeType );
		using var bytes = new MemoryStream();
		attachment.Content.DecodeTo( bytes );
		Assert.Contains( "Ann", PdfText( bytes.ToArray() ) );
	}

	[Fact]
	public void SnapshotIsStoredListedAndServedOnlyFromPhotoFolders()
	{
		var camera = Path.Combine( Path.GetTempPath(), "waiver-cam-" + Guid.NewGuid().ToString( "N" ) + ".png" );
		// The test only checks that these bytes are stored and served back unchanged.
		byte[] image = [ 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 ];
		File.WriteAllBytes( camera, image );
		try
		{
			TestHost.Start( $"cameras={camera}" );
			var id = Submit( "Ann" );
			Directory.CreateDirectory( Path.Combine( TestHost.Dir, "photos", id.ToString() ) );
			File.WriteAllText( Path.Combine( TestHost.Dir, "photos", id.ToString(), "photo-old" ), "" ); // no number: not listed
			var page = new Page( "/?login=secret" ).Click( "..." ).Click( "Edit" );
			// Clicking the button labelled with the camera file name stores a snapshot, and
			// because photo-old has no number, the new file is photo-1.
			ClickButton( page, Path.GetFileName( camera ) );

			var stored = Path.Combine( TestHost.Dir, "photos", id.ToString(), "photo-1" );
			Assert.Equal( image, File.ReadAllBytes( stored ) );
			var src = WebUtility.HtmlDecode( Regex.Match( page.Html, "<img src=\"(/waiverphoto\\?[^\"]+)\"" ).Groups[ 1 ].Value );
			Assert.NotEmpty( src );
			Assert.Equal( image, TestHost.Request( src ).Body );

			// An absolute system path and a path climbing from the photo folder up to the event
			// store must both give 404.
			foreach ( var outside in new[] { "/etc/passwd", Path.Combine( Path.GetDirectoryName( stored ), "..", "..", "store", "events.jsonl" ) } )
				Assert.Equal( 404, TestHost.Request( "/waiverphoto?" + WebUtility.UrlEncode( outside ) ).StatusCode );
		}
		finally
		{
			// The camera file sits in the shared temp folder, so it is deleted even when an
			// assertion fails.
			File.Delete( camera );
		}
	}
}
