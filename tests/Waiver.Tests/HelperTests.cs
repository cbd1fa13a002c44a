/*
 * Tests helper code outside the event flow: legacy waiver JSON loaded into a WaiverDocument, mail
 * messages and address checks, localized Field definitions, property converters, and signature
 * compression and SVG painting. The second class renders single input components and the confirm
 * popup in a one-component session and drives them through Page, filling inputs and posting as a
 * browser would. Tests that change statics such as WaiverDocument.DefaultLocation or
 * CurrentCulture put them back in finally blocks, because other tests read the same statics.
 */
using System.Collections.Specialized;
using ACL.Sys;
using ACL.UI.Manager;
using ACL.UI.React;
using Newtonsoft.Json;
using Waiver.Forms;
using Waiver.Model;
using Waiver.Model.Util;
using Waiver.UI;
using static Waiver.UI.SignaturePadComponent;

namespace Waiver.Tests;

public class HelperTests
{
	[Fact]
	public void LegacyWaiverJsonBecomesADocument()
	{
		TestHost.Start();
		var id = Guid.NewGuid();
		// Load takes the document ID from the GUID in the "waiver-{guid}.json" file name, so the
		// test expects doc.ID to equal id.
		var path = Path.Combine( TestHost.Dir, $"waiver-{id}.json" );
		// Legacy shape: the template is named "waiver-Tandem.html", Created carries a UTC offset,
		// measures are {Unit, Value} objects, and two keys contain '@' and '#'.
		File.WriteAllText( path, JsonConvert.SerializeObject( new
		{
			Created = "2020-05-01T10:00:00+02:00", TemplateName = "waiver-Tandem.html", Language = "en", Status = "Printed",
			Fields = new Dictionary<string, object>
			{
				[ "FirstName" ] = "Ann", [ "Weight" ] = new { Unit = "kg", Value = 80 }, [ "Height" ] = new { Unit = "in", Value = 70 },
				[ "signature1" ] = KioskTests.Signature, [ "@meta" ] = "x", [ "a#1" ] = "y",
			},
		} ) );
		// The legacy JSON has no location, so Location comes from this static default; it is
		// cleared in finally so later loads are not affected.
		WaiverDocument.DefaultLocation = "dz1";
		try
		{
			var doc = WaiverDocument.Load( path );
			Assert.Equal( ( id, "Tandem", "dz1", WaiverStatus.Printed ), ( doc.ID, doc.TemplateName, doc.Location, doc.Status ) );
			var f = doc.Fields;
			Assert.Equal( ( "Tandem", "en", "dz1", "Ann" ), ( f[ "Template" ], f[ "Language" ], f[ "Location" ], f[ "FirstName" ] ) );
			// Only the date part of Created ("2020-05-01T10:00:00+02:00") becomes ReservationDate,
			// with the time and offset dropped.
			Assert.Equal( new DateTime( 2020, 5, 1 ), f[ "ReservationDate" ] );
			Assert.Equal( ( new Measure( 80, "kg" ), new Measure( 70, "in" ) ), ( (Measure)f[ "Weight" ], (Measure)f[ "Height" ] ) );
			// The signature is stored compressed as base64, and decompressing it must give back
			// the exact JSON that was written.
			Assert.Equal( KioskTests.Signature, Signature.DecompressBase64( (string)f[ "signature1" ] ) );
			// Keys containing '@' or '#' are not carried into the document's fields.
			Assert.False( f.ContainsKey( "@meta" ) || f.ContainsKey( "a#1" ) );
		}
		finally { WaiverDocument.DefaultLocation = null; }
	}

	/// <summary>
	/// Each of the three failure cases gives null rather than an exception: a file name without a
	/// GUID, JSON without a TemplateName, and a path that does not exist.
	/// </summary>
	[Fact]
	public void WaiverFileThatCannotBeLoadedGivesNull()
	{
		TestHost.Start();
		// The folder is created here because this test does not write through any code that would
		// create it first.
		Directory.CreateDirectory( TestHost.Dir );
		var notAGuid = Path.Combine( TestHost.Dir, "waiver-1234.json" );
		File.WriteAllText( notAGuid, """{"TemplateName":"Tandem","Fields":{}}""" );
		var noTemplate = Path.Combine( TestHost.Dir, "other.json" );
		File.WriteAllText( noTemplate, """{"Fields":{}}""" );
		Assert.Null( WaiverDocument.Load( notAGuid ) );
		Assert.Null( WaiverDocument.Load( noTemplate ) );
		Assert.Null( WaiverDocument.Load( Path.Combine( TestHost.Dir, "missing.json" ) ) );
	}

	[Fact]
	public void MailGoesToValidRecipientsAndANoticeToTheAlternateAddress()
	{
		var mails = MailHelper.BuildMessage( "kiosk@example.com", [ "ann@example.com", " bob@example.com ", "bad@", "" ], null, [ "x y@example.com" ],
			"office@example.com", "Waiver", "Hello", new NameValueCollection { [ "X-Waiver" ] = "1" }, null );
		// One message goes to the valid recipients and a second one, the notice, goes to the
		// alternate address.
		Assert.Equal( 2, mails.Count );
		// Blanks around an address are trimmed before it is accepted.
		Assert.Equal( [ "ann@example.com", "bob@example.com" ], mails[ 0 ].To.Select( a => a.Address ) );
		Assert.Equal( ( "Waiver", "1" ), ( mails[ 0 ].Subject, mails[ 0 ].Headers[ "X-Waiver" ] ) );
		Assert.Equal( "office@example.com", Assert.Single( mails[ 1 ].To ).Address );
		Assert.Contains( "bad@; x y@example.com", mails[ 1 ].Body );
		// The notice also carries the original body.
		Assert.Contains( "Hello", mails[ 1 ].Body );

		// No valid recipient: only the notice; no usable alternate or sender address: the caller is told.
		Assert.Equal( "office@example.com", Assert.Single( MailHelper.BuildMessage( "kiosk@example.com", [ "bad" ], null, null, "office@example.com", "S", "B", null, null ) ).To[ 0 ].Address );
		// ThrowsAny also accepts subclasses such as ArgumentNullException.
		Assert.ThrowsAny<ArgumentException>( () => MailHelper.BuildMessage( "kiosk@example.com", [ "bad" ], null, null, null, "S", "B", null, null ) );
		// A sender that is not an address ("kiosk") surfaces as FormatException, even when the
		// recipient is valid.
		Assert.Throws<FormatException>( () => MailHelper.BuildMessage( "kiosk", [ "ann@example.com" ], null, null, null, "S", "B", null, null ) );
	}

	[Fact]
	public void IsValidEmailTrimsAndRefusesExtraCharacters()
	{
		Assert.True( MailHelper.IsValidEmail( " ann.lee@mail.example.com " ) );
		// With trim turned off, a leading blank makes the address invalid.
		Assert.False( MailHelper.IsValidEmail( " ann@example.com", trim: false ) );
		// Rejected: null and blank input, a domain without a dot, a display-name or bracket form,
		// an inner blank, and a doubled '@'.
		foreach ( var bad in new[] { null, "", "   ", "ann@example", "<ann@example.com>", "x ann@example.com", "ann@@example.com" } )
			Assert.False( MailHelper.IsValidEmail( bad ), bad );
	}

	[Fact]
	public void FieldReadsLocalizedLabelsAndItemsAndWritesThemBack()
	{
		// The label is a plain string, the format is one language object, truestring is an array
		// of language objects, and the items mix a string, an object, a null and an array.
		var json = """
			{"name":"a","required":true,"type":"bool","label":"Plain","format":{"de":"TT.MM.JJJJ"},
			 "truestring":[{"en":"Yes"},{"de":"Ja"}],"items":["One",{"de":"Zwei"},null,[{"en":"Three"},{"fr":"Trois"}]]}
			""";
		var field = JsonConvert.DeserializeObject<Field>( json );
		Assert.Equal( ( "a", true, typeof( bool ) ), ( field.Name, field.Required, field.Type ) );
		Assert.Equal( "Plain", field.Label.GetValue( Languages.English ) );
		Assert.Equal( "TT.MM.JJJJ", field.Format.GetValue( Languages.German ) );
		Assert.Equal( ( "Yes", "Ja" ), ( field.TrueString.GetValue( Languages.English ), field.TrueString.GetValue( Languages.German ) ) );
		// The null item is dropped, which leaves three items.
		Assert.Equal( 3, field.Items.Length );
		// An array of language objects is merged into a single item that holds both languages.
		Assert.Equal( ( "Zwei", "Trois" ), ( field.Items[ 1 ].GetValue( Languages.German ), field.Items[ 2 ].GetValue( Languages.French ) ) );

		// A null type gives string, "int8" gives sbyte and "uint8" gives byte.
		Assert.Equal( [ typeof( string ), typeof( sbyte ), typeof( byte ) ],
			new[] { "null", "\"int8\"", "\"uint8\"" }.Select( t => JsonConvert.DeserializeObject<Field>( $$"""{"name":"n","type":{{t}}}""" ).Type ) );

		// Serializing and reading back keeps every language of the label, the true string and the
		// merged item.
		var again = JsonConvert.DeserializeObject<Field>( JsonConvert.SerializeObject( field ) );
		Assert.Equal( ( "Plain", "Ja", "Three", "Trois" ), ( again.Label.GetValue( Languages.English ), again.TrueString.GetValue( Languages.German ),
			again.Items[ 2 ].GetValue( Languages.English ), again.Items[ 2 ].GetValue( Languages.French ) ) );
	}

	[Fact]
	public void FieldGetBooleanPrefersCustomStringsThenTheWordList()
	{
		// Builds a field named "x" whose optional true and false strings are set in English only.
		Field F( string value, string t = null, string f = null ) => new( "x" )
		{
			Value = value, TrueString = t == null ? null : new LocalizableString().SetValue( Languages.English, t ),
			FalseString = f == null ? null : new LocalizableString().SetValue( Languages.English, f ),
		};
		// A custom true string is matched even when the word is not in the built-in word list.
		Assert.True( Field.GetBoolean( F( "Klar", t: "Klar" ) ) );
		// A custom false string wins over the word list, where "yes" would mean true.
		Assert.False( Field.GetBoolean( F( "yes", f: "yes" ) ) );
		// A blank value is false even when the true string is a blank.
		Assert.False( Field.GetBoolean( F( " ", t: " " ) ) );
		Assert.False( Field.GetBoolean( (Field)null ) );
		// The word list covers "Ja", "Y" and "sí" as true; "nein", "0" and an unknown word give
		// false.
		Assert.Equal( [ true, true, true, false, false, false ], new[] { "Ja", "Y", "sí", "nein", "0", "maybe" }.Select( v => Field.GetBoolean( F( v ) ) ) );
	}

	[Fact]
	public void PropertyConvertersConvertBothWays()
	{
		// The first argument holds the accepted input formats and the second the output format.
		var date = new DateFormatConverter( [ "dd.MM.yyyy" ], "yyyy-MM-dd" );
		Assert.Equal( new DateTime( 1990, 5, 17 ), date.ConvertFromString( "17.05.1990" ) );
		// ISO text is parsed as well, although it is not among the listed input formats.
		Assert.Equal( new DateTime( 1990, 5, 17 ), date.ConvertFromString( "1990-05-17" ) );
		// Text that cannot be parsed gives DateTime.MinValue, not null.
		Assert.Equal( DateTime.MinValue, date.ConvertFromString( "soon" ) );
		Assert.Equal( "1990-05-17", date.ConvertToString( new DateTime( 1990, 5, 17 ) ) );

		var text = new DateTextFormatConverter( null, "dd.MM.yyyy" );
		// Text is normalized to the converter's format, so the month "5" comes back as "05".
		Assert.Equal( "17.05.1990", text.ConvertFromString( "17.5.1990" ) );
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE the culture's date separator is '.', yet the result keeps the literal '/' of
		// the format.
		System.Globalization.CultureInfo.CurrentCulture = new( "de-DE" );
		try { Assert.Equal( "05/17/1990", new DateTextFormatConverter( null, "MM/dd/yyyy" ).ConvertFromFields( "17", "5", "1990" ) ); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		// This converter gives null for text it cannot parse, unlike DateFormatConverter above.
		Assert.Null( text.ConvertFromString( "soon" ) );
		// A format with a separator such as '~' is refused in the constructor.
		Assert.Throws<KeyNotFoundException>( () => new DateTextFormatConverter( null, "dd~MM" ) );

		var yesNo = new BoolConverter( "ja", null );
		// "ja" is matched without regard to case, "True" and "false" are still understood, and an
		// unknown word gives false.
		Assert.Equal( [ true, false, true, false ], new[] { "JA", "false", "True", "vielleicht" }.Select( s => (bool)yesNo.ConvertFromString( s ) ) );
		// True is written as the custom "ja"; with no custom false string, false is written as
		// "false"; a non-bool value is passed through as text.
		Assert.Equal( ( "ja", "false", "x" ), ( yesNo.ConvertToString( true ), yesNo.ConvertToString( false ), yesNo.ConvertToString( "x" ) ) );

		// An invalid address gives the shared Error object, compared here by reference.
		Assert.Same( PropertyConverter.Error, EmailConverter.Instance.ConvertFromString( "ann at example" ) );
	}

	[Fact]
	public void SignatureCompressesBothWaysAndPaintsAsSvg()
	{
		var compressed = Signature.CompressBase64( KioskTests.Signature );
		Assert.Equal( KioskTests.Signature, Signature.DecompressBase64( compressed ) );
		var sig = Signature.FromCompressedBase64( compressed );
		// The sample pad is 300 by 100 and its only stroke has four points.
		Assert.Equal( ( 300, 100, 4 ), ( sig.Width, sig.Height, sig.PointGroups[ 0 ].Points.Length ) );
		// Both factory methods must build equal signatures, compared through their JSON.
		Assert.Equal( JsonConvert.SerializeObject( sig ), JsonConvert.SerializeObject( Signature.FromString( KioskTests.Signature ) ) );
		Assert.True( Signature.FromString( """{"pointgroups":[]}""" ).IsEmpty );

		// A one-point group is added, with a colour containing a quote, so that escaping in
		// attributes is tested.
		sig.PointGroups = [ .. sig.PointGroups, new PointGroup { Color = "red\"", Points = [ new Point { X = 50, Y = 60 } ] } ];
		var svg = new Painter().ToSVG( sig );
		Assert.StartsWith( "<svg xmlns=\"http://www.w3.org/2000/svg\"", svg );
		Assert.Contains( "viewBox=\"0 0 300 100\"", svg );
		// The test expects exactly two path elements in the output.
		Assert.Equal( 2, svg.Split( "<path " ).Length - 1 );
		// Coordinates are written with three decimals, starting at the first point (10, 10).
		Assert.Contains( "<path d=\"M 10.000 10.000 C", svg );
		// The one-point group is drawn as a circle of radius 1.5 at its point, and the quote in
		// its colour is written as &quot;.
		Assert.Contains( "<circle r=\"1.500\" cx=\"50.000\" cy=\"60.000\" fill=\"red&quot;\">", svg );
		// Without size arguments only the viewBox gives the size, with no width attribute.
		Assert.DoesNotContain( " width=", svg );
		Assert.Contains( "width=\"3cm\" height=\"1cm\"", new Painter().ToSVG( sig, "3cm", "1cm" ) );
		// signature_pad 5 names the stroke colour penColor.
		Assert.Contains( "stroke=\"blue\"", new Painter().ToSVG( Signature.FromString( KioskTests.Signature.Replace( "\"color\"", "\"penColor\"" ).Replace( "black", "blue" ) ) ) );
	}
}

/// <summary>The input components and the popup rendered in a one-component session, as a browser drives them.</summary>
public class HelperTestsComponents
{
	/// <summary>
	/// The session's Render returns whatever node the given view delegate builds at that moment.
	/// </summary>
	class OneComponentSession( SessionStartupInfo info, Func<VNode> view ) : Session<OneComponentSession>( info )
	{
		protected override VNode Render() => view();
	}

	/// <summary>
	/// Application.SessionFactory is static, so the view passed to the latest Show is used by every
	/// new session; each view reads and writes local variables of its test.
	/// </summary>
	static Page Show( Func<VNode> view )
	{
		TestHost.Start();
		Application.SessionFactory = info => new OneComponentSession( info, view );
		return new Page( "/" );
	}

	[Fact]
	public void FeetAndInchesGiveTotalInches()
	{
		int inches = 0;
		var page = Show( () => ImperialLengthInputComponent.Render( inches, v => inches = v, "Height", null ) );
		// A value of 0 shows both inputs empty, not "0".
		Assert.Equal( [ "", "" ], page.Inputs.Select( i => i.Value ) );
		// 5 feet and 10 inches give 5 × 12 + 10 = 70 inches.
		page.Post( page.Fill( ( "Height", [ "5", "10" ] ) ) );
		Assert.Equal( 70, inches );
		// An empty feet input or non-numeric inches leave the stored value unchanged.
		page.Post( page.Fill( ( "Height", [ "", "x" ] ) ) );
		Assert.Equal( 70, inches );
		inches = 75;
		// Posting nothing re-renders from the outside value: 75 = 6 × 12 + 3 shows as "6" and "3".
		page.Post( null );
		Assert.Equal( [ "6", "3" ], page.Inputs.Select( i => i.Value ) );
	}

	[Fact]
	public void DateFieldsGiveTheConvertedDateAndShowAValueFromOutside()
	{
		string value = "05/17/1990";
		var converter = new DateTextFormatConverter( null, "MM/dd/yyyy" );
		var page = Show( () => DateInputComponentWithConverter.Render( value, v => value = v, "Date of birth", converter ) );
		// The MM/dd/yyyy format sets the order of the three inputs: month, day, year.
		Assert.Equal( [ "05", "17", "1990" ], page.Inputs.Select( i => i.Value ) );
		Assert.Equal( "Date of birth", page.Inputs[ 0 ].Label );
		// The format's two '/' separators appear between the inputs as text.
		Assert.Equal( 2, page.Text.Split( '/' ).Length - 1 );
		value = "12/24/2001";
		page.Post( null );
		Assert.Equal( [ "12", "24", "2001" ], page.Inputs.Select( i => i.Value ) );
		// The two-digit year "85" is read as 1985.
		page.Post( page.Fill( ( "Date of birth", [ "06", "01", "85" ] ) ) );
		Assert.Equal( "06/01/1985", value );
		// Filling only the first input with month "13" makes the date invalid, so the value
		// becomes null.
		page.Post( page.Fill( ( "Date of birth", [ "13" ] ) ) );
		Assert.Null( value );
	}

	[Fact]
	public void DateInputKeepsTheOtherFieldsWhileOneIsRetyped()
	{
		var value = new DateOnly( 1990, 5, 17 );
		// The DMY order puts the day input first.
		var page = Show( () => DateInputComponent.DateInput( value, v => value = v, "Date of birth", null, DateTimeParsePatterns.DateComponentOrder.DMY ) );
		// Clearing the day stores DateOnly.MinValue.
		page.Post( page.Fill( ( "Date of birth", [ "" ] ) ) );
		Assert.Equal( DateOnly.MinValue, value );
		// The month and year inputs keep what was typed, even though the stored value is now
		// empty.
		Assert.Equal( [ "", "05", "1990" ], page.Inputs.Select( i => i.Value ) );
		page.Post( page.Fill( ( "Date of birth", [ "18" ] ) ) );
		// Retyping the day combines it with the kept month and year.
		Assert.Equal( new DateOnly( 1990, 5, 18 ), value );
	}

	[Fact]
	public void TimedActionFiresOnceAfterItsTimeUnlessStopped()
	{
		int fired = 0, probe = 0;
		// The action is to run once, 100 ms after Start.
		var action = new TimedAction( 100, () => fired++ );
		action.Start();
		Assert.True( SpinWait.SpinUntil( () => fired == 1, 10000 ) );
		// The pool is kept busy, so Stop comes before the action's thread begins to wait; a
		// second timer started after it tells when the stopped one would have fired.
		using var gate = new ManualResetEventSlim();
		// One hundred work items each block on the gate until Set, occupying pool threads.
		for ( int i = 0; i < 100; i++ ) ThreadPool.QueueUserWorkItem( _ => gate.Wait() );
		action.Start();
		action.Stop();
		// This probe timer starts after the Stop, so once it has fired, the stopped action would
		// have fired too.
		new TimedAction( 100, () => probe++ ).Start();
		gate.Set();
		Assert.True( SpinWait.SpinUntil( () => probe == 1, 10000 ) );
		// Extra margin in case the stopped action runs slightly after the probe.
		Thread.Sleep( 100 );
		Assert.Equal( 1, fired );
	}

	[Fact]
	public void ConfirmPopupAsksAndRunsTheActionOnlyOnYes()
	{
		int done = 0;
		// The button reaches the popup through the Target of the hide delegate, which this test
		// expects to be the ConfirmPopupComponent, and makes it visible.
		var page = Show( () => ConfirmPopupComponent.Render(
			hide => DOM.Button( "Quit", () => ( (ConfirmPopupComponent)hide.Target ).Visible = true ), "Really quit?", () => done++ ) );
		page.Click( "Quit" );
		Assert.Contains( "Really quit?", page.Text );
		// "No" hides the popup without running the action.
		page.Click( "No" );
		Assert.DoesNotContain( "Really quit?", page.Text );
		// "Yes" runs the action once, closes the popup and leaves the wrapped content shown.
		page.Click( "Quit" ).Click( "Yes" );
		Assert.Equal( 1, done );
		Assert.Contains( "Quit", page.Text );
		Assert.DoesNotContain( "Really quit?", page.Text );
	}
}
