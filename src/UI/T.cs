namespace Waiver.UI;

/// <summary>
/// The texts of the user interface, in German and English.
/// </summary>
public static class T
{
	public static readonly InternationalString Yes = new( "Yes", "Ja", "Yes" );
	public static readonly InternationalString No = new( "No", "Nein", "No" );
	public static readonly InternationalString Close = new( "Close", "Schließen", "Close" );
	public static readonly InternationalString Weight = new( "Weight", "Gewicht", "Weight" );
	public static readonly InternationalString Today = new( "Today", "Heute", "Today" );
	public static readonly InternationalString Prev = new( "Back", "Zurück", "Back" );
	public static readonly InternationalString Other = new( "Other", "Divers", "Other" );
	public static readonly InternationalString Next = new( "Next", "Weiter", "Next" );
	public static readonly InternationalString Male = new( "Male", "Männlich", "Male" );
	public static readonly InternationalString Female = new( "Female", "Weiblich", "Female" );
	public static readonly InternationalString Cancel = new( "Cancel", "Abbrechen", "Cancel" );
	public static readonly InternationalString Age = new( "Age", "Alter", "Age" );
	public static readonly InternationalString Welcome = new( "Welcome", "Willkommen", "Welcome" );
	public static readonly InternationalString WeightLb = new( "Maximum weight (lb)", "Maximalgewicht (lb)", "Maximum weight (lb)" );
	public static readonly InternationalString WeightKg = new( "Maximum weight (kg)", "Maximalgewicht (kg)", "Maximum weight (kg)" );
	public static readonly InternationalString ToSign = new( "Sign", "Unterschreiben", "Sign" );
	public static readonly InternationalString ThanksForYourRegistration = new( "Thank you for your registration", "Vielen Dank für Ihre Anmeldung", "Thank you for your registration" );
	public static readonly InternationalString Submit = new( "Submit", "Absenden", "Submit" );
	public static readonly InternationalString Signed = new( "Signed", "Unterschrieben", "Signed" );
	public static readonly InternationalString Settings = new( "Settings", "Einstellungen", "Settings" );
	public static readonly InternationalString Save = new( "Save", "Speichern", "Save" );
	public static readonly InternationalString Reservation = new( "Reservation", "Reservierung", "Reservation" );
	public static readonly InternationalString RegisterNextOne = new( "Register next one", "Nächste Anmeldung", "Register next one" );
	public static readonly InternationalString Printed = new( "Printed", "Gedruckt", "Printed" );
	public static readonly InternationalString PrintAll = new( "Print all", "Alle drucken", "Print all" );
	public static readonly InternationalString Print = new( "Print", "Drucken", "Print" );
	public static readonly InternationalString PDF = new( "PDF", "PDF", "PDF" );
	public static readonly InternationalString New = new( "New", "Neu", "New" );
	public static readonly InternationalString Name = new( "Name", "Name", "Name" );
	public static readonly InternationalString MarkAsPrinted = new( "Mark as printed", "Als gedruckt markieren", "Mark as printed" );
	public static readonly InternationalString Export = new( "Export", "Exportieren", "Export" );
	public static readonly InternationalString Edit = new( "Edit", "Bearbeiten", "Edit" );
	public static readonly InternationalString DoYouReallyWantToQuit = new( "Do you really want to quit?", "Wollen Sie wirklich abbrechen?", "Do you really want to quit?" );
	public static readonly InternationalString Deleted = new( "Deleted", "Gelöscht", "Deleted" );
	public static readonly InternationalString Delete = new( "Delete", "Löschen", "Delete" );
	public static readonly InternationalString ClickHereToRegister = new( "Click here to register", "Hier klicken zum Anmelden", "Click here to register" );
	public static readonly InternationalString Clear = new( "Clear", "Löschen", "Clear" );
	public static readonly InternationalString All = new( "All", "Alle", "All" );
}
