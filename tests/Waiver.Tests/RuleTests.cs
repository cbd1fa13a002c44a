/*
 * Checks the rules directly on the model types: Measure conversion and text, imperial lengths,
 * DocumentField validity (e-mail, measure maximum, minimum age, min=today, sameas), Missing,
 * DocumentForm.Evaluate, age calculation and WaiverEntry warnings. The second class loads small
 * HTML templates through TemplateLoader. Fields are put into a form before IsValid or Missing is
 * read, because several rules look at other fields of that form.
 */
using ACL.ES;
using ACL.Sys;
using Waiver.BC;
using Waiver.BC.Settings;
using Waiver.Model;
using Waiver.UI;
using WaiverEntry = Waiver.BC.WaiverProjection.WaiverEntry;

namespace Waiver.Tests;

/// <summary>The rules the jobs rest on that need only the own code: measures, field validity, conditions, ages, warnings.</summary>
public class RuleTests : IDisposable
{
	/// <summary>
	/// xUnit disposes the class after each test, so the pinned day and the current language never
	/// leak into the next test.
	/// </summary>
	public void Dispose()
	{
		Time.SetToday( null );
		ACL.Sys.Local.CurrentLanguage = Languages.None;
	}

	/// <summary>
	/// Parses ISO date text for the rows.
	/// </summary>
	static DateOnly D( string text ) => DocumentField.DateFromString( text );

	/// <summary>
	/// Tests call this for its effect on the fields even where they drop the form.
	/// </summary>
	static DocumentForm Form( params DocumentField[] fields ) => new() { Fields = fields };

	static DocumentField Field( string id, string type, object value, string rule = null ) => new() { ID = id, TypeName = type, Value = value, Rule = rule };

	/// <summary>
	/// 100 lb is 45.36 kg, giving 45; 45 kg is 99.2 lb, giving 99; 70 in is 177.8 cm, giving 177;
	/// 177 cm is 69.7 in, giving 69.
	/// </summary>
	[Theory]
	[InlineData( 100, "lb", 45, 100, 100, 100 )]
	[InlineData( 45, "kg", 45, 99, 45, 45 )]
	[InlineData( 70, "in", 70, 70, 177, 70 )]
	[InlineData( 177, "cm", 177, 177, 177, 69 )]
	public void MeasureConvertsTruncatingTowardZero( int value, string unit, int kg, int lb, int cm, int inch )
	{
		var m = new Measure( value, unit );
		Assert.Equal( ( kg, lb, cm, inch ), ( m.kg, m.lb, m.cm, m.inch ) );
		Assert.Equal( ( 45, 99, 177, 69 ), ( Measure.LbToKg( 100 ), Measure.KgToLb( 45 ), Measure.InchToCm( 70 ), Measure.CmToInch( 177 ) ) );
		Assert.Equal( unit switch { "kg" => kg, "lb" => lb, "cm" => cm, _ => inch }, m.GetValue( unit ) );
		// An unknown unit gives 0.
		Assert.Equal( 0, m.GetValue( "stone" ) );
	}

	/// <summary>
	/// Inch measures are written as feet'inches: 70 gives "5'10".
	/// </summary>
	[Theory]
	[InlineData( 80, "kg", "80 kg", "80 kg" )]
	[InlineData( 70, "in", "5'10", "5'10" )]
	public void MeasureSerializesAndDeserializesBack( int value, string unit, string text, string shown )
	{
		var m = new Measure( value, unit );
		Assert.Equal( text, m.Serialize() );
		Assert.Equal( m, Measure.Deserialize( text ) );
		Assert.Equal( shown, m.ToString() );
	}

	[Fact]
	public void MeasureDeserializeOfOddTextNeverThrows()
	{
		// Null text gives the default Measure without throwing.
		Assert.Equal( default, Measure.Deserialize( null ) );
		Assert.Equal( new Measure( 0, "kg" ), Measure.Deserialize( "abc kg" ) );
		Assert.Equal( new Measure( 80, null ), Measure.Deserialize( "80" ) );
		// A trailing inch mark makes the feet'inches text unreadable, so the value is 0 while the
		// unit is kept.
		Assert.Equal( new Measure( 0, "in" ), Measure.Deserialize( "5'10\"" ) );
		// A measure without a unit has no text form.
		Assert.Null( new Measure( 80, null ).ToString() );
	}

	/// <summary>
	/// Only the exact form with two numbers around one apostrophe is accepted; a trailing mark, a
	/// blank or null gives 0.
	/// </summary>
	[Theory]
	[InlineData( "5'10", 70 )]
	[InlineData( "5'10\"", 0 )]
	[InlineData( "5' 10", 0 )]
	[InlineData( null, 0 )]
	public void ParseFeetAndInchesAcceptsTwoNumericPieces( string text, int inches )
	{
		Assert.Equal( inches, ImperialLengthConverter.ParseFeetAndInches( text ) );
	}

	[Fact]
	public void ImperialLengthConverterSplitsAndFormats()
	{
		Assert.Equal( ( 5, 10, 70 ), ( ImperialLengthConverter.FeetPart( 70 ), ImperialLengthConverter.InchesPart( 70 ), ImperialLengthConverter.Inches( 5, 10 ) ) );
		// Negative lengths truncate toward zero in both parts: -14 gives -1 foot and -2 inches.
		Assert.Equal( ( -1, -2 ), ( ImperialLengthConverter.FeetPart( -14 ), ImperialLengthConverter.InchesPart( -14 ) ) );
		Assert.Equal( "5'10", ImperialLengthConverter.Format( 70 ) );
		Assert.Equal( "0'0", ImperialLengthConverter.Format( 0 ) );
		Assert.Equal( 70, ImperialLengthConverter.ParseInches( "5", "10" ) );
		// A missing piece gives null rather than 0.
		Assert.Null( ImperialLengthConverter.ParseInches( "5", "" ) );
		Assert.Null( ImperialLengthConverter.ParseInches( null, "10" ) );
	}

	[Theory]
	[InlineData( "ann@example.com", true )]
	[InlineData( "ann@example", false )]
	public void EmailFieldIsValidOnlyForAnAddress( string value, bool valid )
	{
		var field = Field( "EMail", DocumentField.TypeNames.EMail, value );
		Form( field );
		Assert.Equal( valid, field.IsValid );
	}

	/// <summary>
	/// A zero value is invalid, and so is a max without a unit or with a non-numeric number.
	/// </summary>
	[Theory]
	[InlineData( 80, "kg", null, true )]
	[InlineData( 0, "kg", null, false )]
	[InlineData( 121, "kg", "max=120kg", false )]
	[InlineData( 266, "lb", "max=120kg", true )] // 120.65 kg truncates to 120
	[InlineData( 114, "kg", "max=250lb", false )] // 251 lb
	[InlineData( 80, "kg", "max=120", false )]
	[InlineData( 80, "kg", "max=abckg", false )]
	public void MeasureFieldMustBePositiveAndWithinItsMax( int value, string unit, string rule, bool valid )
	{
		var field = Field( "Weight", DocumentField.TypeNames.Measure, new Measure( value, unit ), rule );
		Form( field );
		Assert.Equal( valid, field.IsValid );
	}

	[Theory]
	[InlineData( "2024-06-15", true )]
	[InlineData( "2024-06-14", false )]
	public void MinimumAgeIsMeasuredAtTheReservationDateGivenAsDateOrText( string reservation, bool valid )
	{
		Time.SetToday( new DateTime( 2000, 1, 1 ) );
		var dob = Field( "DateOfBirth", DocumentField.TypeNames.Date, D( "2006-06-15" ), "minimumage=18" );
		Form( dob, Field( "ReservationDate", DocumentField.TypeNames.Date, D( reservation ) ) );
		Assert.Equal( valid, dob.IsValid );
		Form( dob, Field( "ReservationDate", DocumentField.TypeNames.Text, reservation ) );
		Assert.Equal( valid, dob.IsValid );
	}

	[Fact]
	public void MinimumAgeWithoutReservationDateUsesTodayAndBadDateTextFails()
	{
		// The colon form "minimumage:18" is accepted as well.
		var dob = Field( "DateOfBirth", DocumentField.TypeNames.Date, D( "2006-06-15" ), "minimumage:18" );
		var form = Form( dob );
		Time.SetToday( new DateTime( 2024, 6, 15 ) );
		Assert.True( dob.IsValid );
		Time.SetToday( new DateTime( 2024, 6, 14 ) );
		Assert.False( dob.IsValid );

		// Reservation text in dd.MM.yyyy is not understood, so the age check fails.
		form.SetTransientValue( "ReservationDate", "15.06.2024" );
		Assert.False( dob.IsValid );
		form.SetTransientValue( "ReservationDate", "2024-06-15" );
		Assert.True( dob.IsValid );
		// A non-numeric minimum age makes the field invalid.
		dob.Rule = "minimumage=x";
		Assert.False( dob.IsValid );
	}

	[Theory]
	[InlineData( "2024-06-14", false )]
	[InlineData( "2024-06-15", true )]
	public void MinTodayRefusesPastDates( string date, bool valid )
	{
		// The day before the pinned today is refused, while today itself passes.
		Time.SetToday( new DateTime( 2024, 6, 15 ) );
		var field = Field( "ReservationDate", DocumentField.TypeNames.Date, D( date ), "min=today" );
		Form( field );
		Assert.Equal( valid, field.IsValid );
	}

	[Fact]
	public void SameAsComparesWithTheOtherFieldsValue()
	{
		var first = Field( "EMail", DocumentField.TypeNames.EMail, "ann@example.com" );
		var repeat = Field( "EMail2", DocumentField.TypeNames.EMail, "ann@example.com", "sameas=EMail" );
		Form( first, repeat );
		Assert.True( repeat.IsValid );
		repeat.Value = "bob@example.com";
		Assert.False( repeat.IsValid );
		// Naming a field that does not exist makes the field invalid.
		repeat.Rule = "sameas=Unknown";
		Assert.False( repeat.IsValid );

		var date = Field( "Date2", DocumentField.TypeNames.Date, D( "2024-06-15" ), "sameas=Date1" );
		Form( Field( "Date1", DocumentField.TypeNames.Text, "2024-06-15" ), date );
		Assert.False( date.IsValid ); // a date never equals its text
	}

	[Fact]
	public void RuleOnAnEmptyFieldLeavesItToRequired()
	{
		// An empty value passes its rule and is not Missing, as long as it is not required.
		var field = Field( "DateOfBirth", DocumentField.TypeNames.Date, null, "minimumage=18" );
		Form( field );
		Assert.True( field.IsValid );
		Assert.False( field.Missing );
		field.Required = true;
		Assert.True( field.Missing );
	}

	/// <summary>
	/// A blank value counts as empty; the condition "Solo" is false in this form, so the empty
	/// required field is not Missing.
	/// </summary>
	[Theory]
	[InlineData( null, null, true )]
	[InlineData( "   ", null, true )]
	[InlineData( "Ann", null, false )]
	[InlineData( null, "Solo", false )]
	public void RequiredEmptyIsMissingOnlyWhenItsConditionHolds( string value, string condition, bool missing )
	{
		var name = new DocumentField { ID = "FirstName", TypeName = "text", Required = true, Value = value, Condition = condition };
		Form( name, Field( "Tandem", "yesno", true ), Field( "Solo", "yesno", false ), Field( "Kind", "text", "tandem" ) );
		Assert.Equal( missing, name.Missing );
		name.Required = false;
		Assert.False( name.Missing );
	}

	/// <summary>
	/// An invalid e-mail is Missing while its condition holds, and not once the condition is
	/// negated.
	/// </summary>
	[Theory]
	[InlineData( "Tandem" )]
	public void InvalidValueIsMissingOnlyWhenItsConditionHolds( string condition )
	{
		var mail = new DocumentField { ID = "EMail", TypeName = "email", Value = "not-an-address", Condition = condition };
		Form( mail, Field( "Tandem", "yesno", true ), Field( "Solo", "yesno", false ) );
		Assert.True( mail.Missing );
		mail.Condition = "!" + condition;
		Assert.False( mail.Missing );
	}

	/// <summary>
	/// Empty means true and '!' negates; a field=value comparison respects case and splits at the
	/// first '='; "null" matches only an absent field; a bare name is true for a true checkbox or
	/// for text "TRUE".
	/// </summary>
	[Theory]
	[InlineData( "True", true )]
	[InlineData( "False", false )]
	[InlineData( "", true )]
	[InlineData( "!False", true )]
	[InlineData( "Kind=tandem", true )]
	[InlineData( "Kind=Tandem", false )]
	[InlineData( "Code=a=b", true )]
	[InlineData( "Absent=null", true )]
	[InlineData( "Kind=null", false )]
	[InlineData( "Absent=x", false )]
	[InlineData( "Flag", true )]
	[InlineData( "Off", false )]
	[InlineData( "FlagText", true )]
	public void EvaluateReadsConditions( string condition, bool expected )
	{
		var form = Form( Field( "Kind", "text", "tandem" ), Field( "Code", "text", "a=b" ), Field( "Empty", "text", null ),
			Field( "Flag", "checkbox", true ), Field( "Off", "checkbox", false ), Field( "FlagText", "text", "TRUE" ) );
		Assert.Equal( expected, form.Evaluate( condition ) );
	}

	[Theory]
	[InlineData( "age<14", true )]
	[InlineData( "age<13", false )]
	[InlineData( "age<x", false )]
	public void EvaluateAgeBelowUsesTodaysAge( string condition, bool expected )
	{
		// Born 2010-06-16, the person is 13 on 2024-06-15, one day short of 14.
		Time.SetToday( new DateTime( 2024, 6, 15 ) );
		var form = Form( Field( "DateOfBirth", "date", D( "2010-06-16" ) ) ); // 13 today
		Assert.Equal( expected, form.Evaluate( condition ) );
		// Without a date of birth, an age condition is false.
		Assert.False( Form( Field( "DateOfBirth", "date", null ) ).Evaluate( "age<99" ) );
	}

	/// <summary>
	/// The day before the birthday still gives 23; the birthday itself gives 24.
	/// </summary>
	[Theory]
	[InlineData( "2000-06-15", "2024-06-14", 23 )]
	[InlineData( "2000-06-15", "2024-06-15", 24 )]
	[InlineData( "2000-06-15", "2024-05-20", 23 )]
	public void CalculateAgeSubtractsAYearBeforeTheBirthday( string birth, string on, int age )
	{
		Assert.Equal( age, DateTools.CalculateAge( D( birth ), D( on ) ) );
		Time.SetToday( DateTime.Parse( on ) );
		Assert.Equal( age, DateTools.CalculateAge( D( birth ) ) );
	}

	/// <summary>
	/// Every entry has its reservation on 2024-06-15; the infirmity key is only added when text is
	/// given.
	/// </summary>
	static WaiverEntry Entry( string weight, string dob = "2000-01-01", string infirmities = null )
	{
		var info = new WaiverInfo { [ "ReservationDate" ] = "2024-06-15", [ "DateOfBirth" ] = dob, [ "Weight" ] = weight };
		if ( infirmities != null ) info[ "UPTInfirmitiesText" ] = infirmities;
		return new WaiverEntry( AggregateID<Waiver.BC.Waiver>.Create(), DateTimeOffset.Now, info );
	}

	/// <summary>
	/// Born 2006-06-16, the person is 17 on the 2024-06-15 reservation; 180 lb reaches the 180 lb
	/// limit; 110 kg (242 lb) is under 300 lb but reaches 105 kg; with every limit 0 nothing is
	/// warned; no weight gives no warning.
	/// </summary>
	[Theory]
	[InlineData( "80 kg", "2000-01-01", 18, 105, 180, "" )]
	[InlineData( "80 kg", "2006-06-16", 18, 105, 180, "Age 17" )]
	[InlineData( "180 lb", "2000-01-01", 18, 105, 180, "Weight 180lb" )]
	[InlineData( "110 kg", "2000-01-01", 18, 105, 300, "Weight 110kg" )]
	[InlineData( "105 kg", "2000-01-01", 18, 105, 0, "Weight 105kg" )]
	[InlineData( "200 kg", "2010-01-01", 0, 0, 0, "" )]
	[InlineData( null, "2000-01-01", 18, 105, 180, "" )]
	public void GetWarningsChecksAgeAndOneWeightLimit( string weight, string dob, int ageMin, int maxKg, int maxLb, string warnings )
	{
		ACL.Sys.Local.CurrentLanguage = Languages.English;
		var found = Entry( weight, dob ).GetWarnings( new WarningSettingsInfo( ageMin, maxKg, maxLb ) );
		Assert.Equal( warnings, string.Join( "|", found ) );
	}

	[Fact]
	public void GetWarningsAddsInfirmityTextAndSpeaksTheCurrentLanguage()
	{
		Assert.Equal( ( 18, 105, 180 ), ( WarningSettingsInfo.Default.AgeMin, WarningSettingsInfo.Default.WeightMaxKg, WarningSettingsInfo.Default.WeightMaxLb ) );
		ACL.Sys.Local.CurrentLanguage = Languages.English;
		Assert.Equal( [ "Back problems" ], Entry( "80 kg", infirmities: "Back problems" ).GetWarnings( WarningSettingsInfo.Default ) );
		// Empty infirmity text still adds an empty warning.
		Assert.Equal( [ "" ], Entry( "80 kg", infirmities: "" ).GetWarnings( WarningSettingsInfo.Default ) );
		ACL.Sys.Local.CurrentLanguage = Languages.German;
		// Born 2010-01-01, the person is 14 on the reservation date, and 200 kg is 440.9 lb,
		// giving 440; the infirmity text comes last.
		Assert.Equal( [ "Alter 14", "Gewicht 440lb", "Herz" ], Entry( "200 kg", "2010-01-01", "Herz" ).GetWarnings( WarningSettingsInfo.Default ) );
	}
}

/// <summary>TemplateLoader on a small template written beside the test host's template copy.</summary>
public class TemplateLoaderRuleTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own folder beside the templates folder.
	/// </summary>
	readonly string Dir = Path.Combine( Path.GetDirectoryName( TestHost.Templates ), "unit-" + Guid.NewGuid().ToString( "N" ) );

	public TemplateLoaderRuleTests()
	{
		TestHost.Start();
		Directory.CreateDirectory( Dir );
	}

	public void Dispose() => Directory.Delete( Dir, true );

	/// <summary>
	/// The body is wrapped in a minimal HTML page; bodyAttributes must start with a blank.
	/// </summary>
	DocumentForm Load( string body, string bodyAttributes = "" )
	{
		var file = Path.Combine( Dir, "Unit.html" );
		File.WriteAllText( file, $"<!DOCTYPE html><html><head><title>Unit</title></head><body{bodyAttributes}>{body}</body></html>" );
		return TemplateLoader.Load( file );
	}

	/// <summary>
	/// Both "Weight.kg" and "Weight.lb" name the source Weight; fields without a source are
	/// numbered per type, so the empty field is text#3 after Nickname and FirstName, and the last
	/// one is date#2.
	/// </summary>
	const string Small = """
		<section type="entry"><p>Hello</p></section>
		<section>
			<field source="Nickname"></field>
			<field type="text" source="FirstName" required><de>Vorname</de><en>First name</en></field>
			<field type="measure" source="Weight.kg" rule="max=120kg" if="True"><en>Weight (kg)</en></field>
			<field></field>
			<field type="yesno" source="Tandem"></field>
		</section>
		<section>
			<div><field type="measure" source="Weight.lb" if="Tandem" required></field></div>
			<field type="date" source="DateOfBirth" rule="minimumage=18" required></field>
			<field type="date"></field>
		</section>
		<section type="exit"><p>Bye</p></section>
		""";

	[Fact]
	public void SectionsBecomePagesWithEntryAndExitApart()
	{
		var form = Load( Small, " languages=\"de,en\"" );
		// Only the two middle sections are pages; the entry and exit sections are kept apart.
		Assert.Equal( 2, form.Pages.Length );
		Assert.True( form.EntryPage.IsEntryPage );
		Assert.True( form.ExitPage.IsExitPage );
		Assert.DoesNotContain( form.EntryPage, form.Pages );
		Assert.DoesNotContain( form.ExitPage, form.Pages );
		Assert.Equal( [ "Nickname", "FirstName", "Weight", "text#3", "Tandem" ], form.Pages[ 0 ].Fields.Select( f => f.ID ) );
		Assert.Equal( [ "Weight", "DateOfBirth", "date#2" ], form.Pages[ 1 ].Fields.Select( f => f.ID ) );
		// The languages attribute keeps its order.
		Assert.Equal( [ Languages.German, Languages.English ], form.LanguageList );
	}

	[Fact]
	public void FieldsComeBySourceAndSharedSourcesShareOneField()
	{
		var form = Load( Small );
		// A section's type attribute is read as a field type too, so entry and exit sections add fields "entry#1" and "exit#1".
		Assert.Equal( [ "Nickname", "FirstName", "Weight", "text#3", "Tandem", "DateOfBirth", "date#2" ],
			form.Fields.Where( f => f.TypeName is not ( "entry" or "exit" ) ).Select( f => f.ID ) );
		Assert.All( form.Fields, f => Assert.Same( form, f.Form ) );
		Assert.Equal( "text", form.GetField( "Nickname" ).TypeName );

		// Both Weight tags give one field, which appears on both pages.
		var weight = form.GetField( "Weight" );
		Assert.Same( weight, form.Pages[ 1 ].Fields[ 0 ] );
		// The later tag's if and required apply, while the rule comes from the first tag.
		Assert.Equal( ( "measure", true, "Tandem", "max=120kg" ), ( weight.TypeName, weight.Required, weight.Condition, weight.Rule ) );
		Assert.Equal( default( Measure ), Assert.IsType<Measure>( weight.Value ) );

		var name = form.GetField( "FirstName" );
		Assert.Equal( ( true, null, null ), ( name.Required, name.Condition, name.Rule ) );
		var dob = form.GetField( "DateOfBirth" );
		Assert.Equal( ( "date", true, "minimumage=18" ), ( dob.TypeName, dob.Required, dob.Rule ) );
		Assert.False( form.GetField( "Tandem" ).Required );
	}

	[Theory]
	[InlineData( "" )]
	[InlineData( " languages=\"xx\"" )]
	[InlineData( " languages=\"en\"" )]
	public void LanguageListFallsBackToEnglish( string attributes )
	{
		// No attribute, an unknown code or English alone all give English only; a body without
		// sections becomes a single page with no fields.
		var form = Load( "<p>Text only</p>", attributes );
		Assert.Equal( [ Languages.English ], form.LanguageList );
		Assert.Single( form.Pages );
		Assert.Null( form.EntryPage );
		Assert.Null( form.ExitPage );
		Assert.Empty( form.Fields );
	}
}
