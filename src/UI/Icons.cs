/*
 * Builds CSS rules that put an icon character into the :before pseudo-element of any element
 * carrying a given class. Icons declares one public static IconStyle field per icon. Its static
 * constructor hands the class to DOM.RegisterStyles before any field is read. The Rules property
 * then pairs each listed field with the Content declaration of the same name through DefIcon,
 * which turns the pair into a '.Name:before' rule. The nested Content class supplies those
 * declarations, each a CSS content value built from a quoted string, so the selector side and the
 * glyph side are kept in two separate lists that Rules joins by name.
 */
using ACL.CSS;

namespace Waiver.UI;

/// <summary>
/// Icon styles using classes to to be able to set multiple icon styles on one element.
/// </summary>
/// <remarks>
/// Class names are allowed starting with an uppercase letter.
/// </remarks>
public class Icons
{
    /// <summary>
    /// Rules pairs this field with Content.None, whose value is a quoted single space rather than a
    /// backslash escape. It is the only declaration here that is not an escape, so an element with
    /// this class gets a space in its :before content instead of an icon character.
    /// </summary>
    public static IconStyle None;
    /// <summary>
    /// No field in this class is assigned in its declaration or in the shown methods, and none is
    /// readonly. Whatever value a field holds when Rules is read is formatted into the selector as
    /// its class name, so reassigning a field anywhere changes the selector produced on the next
    /// read of Rules.
    /// </summary>
    public static IconStyle Addaircraft;
    public static IconStyle Addalarm;
    public static IconStyle AddCircle;
    public static IconStyle Adddate;
    public static IconStyle AddPackage;
    public static IconStyle Addpricetag;
    public static IconStyle Addticket;
    public static IconStyle Addusers;
    public static IconStyle Aircraft;
    public static IconStyle Alarmtime;
    public static IconStyle Appmenu;
    public static IconStyle Archivebox;
    public static IconStyle Arrowleft;
    public static IconStyle Arrowright;
    public static IconStyle AtSign;
    public static IconStyle Bank;
    public static IconStyle BarcodeReader;
    public static IconStyle Beverage;
    public static IconStyle BigAppMenu;
    /// <summary>
    /// Bigcheckempty and Bigcheckempty2 are separate classes. Their Content escapes differ (\f094
    /// and \f07d), so the trailing 2 names a different character, not an alias of the first.
    /// </summary>
    public static IconStyle Bigcheckempty;
    public static IconStyle Bigcheckempty2;
    public static IconStyle Bigcheckfilled;
    public static IconStyle Bigcheckset;
    public static IconStyle Bigminus;
    public static IconStyle Bluetooth;
    public static IconStyle Booktodate;
    public static IconStyle BoxChecked;
    public static IconStyle BoxEmpty;
    public static IconStyle Boxminus;
    public static IconStyle Businesscard;
    public static IconStyle Calendarempty;
    public static IconStyle CalendarFolder;
    public static IconStyle Calendaroneday;
    public static IconStyle Calendarpen;
    public static IconStyle Calendartable;
    public static IconStyle Calendarthirtyonedays;
    public static IconStyle Calendartoday;
    public static IconStyle Calendersevendays;
    public static IconStyle Cancelpackage;
    public static IconStyle CancelTrashCan;
    public static IconStyle CardReader;
    public static IconStyle Cart;
    public static IconStyle CartOrderOk;
    public static IconStyle Cashok;
    public static IconStyle CashRegister;
    public static IconStyle Cashunknown;
    public static IconStyle Certificate;
    public static IconStyle Changedate;
    public static IconStyle Changepackage;
    public static IconStyle ChangePerson;
    public static IconStyle Changetime;
    public static IconStyle Checkmark;
    public static IconStyle ChevronDown;
    public static IconStyle ChevronLeft;
    public static IconStyle ChevronRight;
    public static IconStyle ChevronUp;
    public static IconStyle Clipboard;
    public static IconStyle Clock;
    public static IconStyle Closecross;
    public static IconStyle Closecrossinverse;
    public static IconStyle CloudDownload;
    public static IconStyle CloudSync;
    public static IconStyle CloudySun;
    public static IconStyle CoinAndBill;
    public static IconStyle Cointowers;
    public static IconStyle Copymultiple;
    public static IconStyle Copyone;
    public static IconStyle CopyPackage;
    public static IconStyle Couponcode;
    public static IconStyle CreditCard;
    public static IconStyle Creditcardok;
    public static IconStyle Creditcardunknown;
    public static IconStyle CurvedBackArrow;
    public static IconStyle Dashboard;
    public static IconStyle DayLight;
    public static IconStyle DeviceHub;
    public static IconStyle DisabledTicket;
    public static IconStyle DiscountStar;
    public static IconStyle Document;
    public static IconStyle Documenthistory;
    public static IconStyle DotMenu;
    public static IconStyle DownArrowThick;
    public static IconStyle Earth;
    public static IconStyle Editcalendar;
    public static IconStyle Emptytag;
    public static IconStyle Envelope;
    public static IconStyle Exclamationinverse;
    public static IconStyle FileUpload;
    public static IconStyle Filledcheckbox;
    public static IconStyle Filledtag;
    public static IconStyle Filledtags;
    public static IconStyle Filter;
    public static IconStyle Folder;
    public static IconStyle Food;
    public static IconStyle Gaspump;
    public static IconStyle Gear;
    public static IconStyle Gift;
    public static IconStyle Glassofwine;
    public static IconStyle Hamburgermenu;
    public static IconStyle Hammer;
    public static IconStyle Handphoto;
    public static IconStyle Handvideo;
    public static IconStyle HContextMenu;
    public static IconStyle Hierarchy;
    public static IconStyle Home;
    public static IconStyle Inbox;
    public static IconStyle Invoicedoc;
    /// <summary>
    /// The ELROVEX1 and ELROVEX2 fields sit after Invoicedoc rather than among the names starting
    /// with E. The DefIcon calls in Rules use the same position, so keep both lists aligned if
    /// these fields are moved.
    /// </summary>
    public static IconStyle ELROVEX1Bodyflying;
    public static IconStyle ELROVEX1Event;
    public static IconStyle ELROVEX1Gastronomie;
    public static IconStyle ELROVEX1Outdoor;
    public static IconStyle ELROVEX1Surfen;
    public static IconStyle ELROVEX2Bodyflying;
    public static IconStyle ELROVEX2Event;
    public static IconStyle ELROVEX2Gastronomie;
    public static IconStyle ELROVEX2Outdoor;
    public static IconStyle ELROVEX2Surfen;
    public static IconStyle Key;
    public static IconStyle Languages;
    public static IconStyle Lawbook;
    public static IconStyle Lightswitchoff;
    public static IconStyle Lightswitchon;
    public static IconStyle LineChart;
    public static IconStyle Linkfromdoc;
    public static IconStyle Linktodoc;
    public static IconStyle Location;
    public static IconStyle Lockclosed;
    public static IconStyle Lockopen;
    public static IconStyle Logoffuser;
    public static IconStyle MagnifyingGlass;
    public static IconStyle Movetoothersheet;
    public static IconStyle Nopark;
    public static IconStyle Notifications;
    public static IconStyle Notificationsactive;
    public static IconStyle Notificationsnone;
    public static IconStyle Notificationsoff;
    public static IconStyle Notificationspaused;
    public static IconStyle Package;
    public static IconStyle Parachute;
    public static IconStyle Paragraph;
    public static IconStyle Pen;
    public static IconStyle Personempty;
    public static IconStyle PersonFilled;
    public static IconStyle Persontogroup;
    public static IconStyle Personwithpackage;
    public static IconStyle Phone;
    public static IconStyle Photocam;
    public static IconStyle PieChart;
    public static IconStyle Pin;
    public static IconStyle PinnedPin;
    public static IconStyle Pinpad;
    public static IconStyle Pinterminal;
    public static IconStyle Pinterminalsetup;
    public static IconStyle Printer;
    public static IconStyle PrinterSetup;
    public static IconStyle Putintocart;
    public static IconStyle PuzzleCheck;
    public static IconStyle PuzzleParts;
    public static IconStyle PuzzlePiece;
    public static IconStyle PuzzleRadio;
    public static IconStyle QuestionInverse;
    public static IconStyle Radiochecked;
    public static IconStyle Radioemtpy;
    public static IconStyle Reload;
    public static IconStyle Removedate;
    public static IconStyle RemovePackage;
    public static IconStyle Resync;
    public static IconStyle Scanner;
    public static IconStyle Share;
    public static IconStyle Shipping;
    public static IconStyle Shippingfast;
    public static IconStyle Signin;
    public static IconStyle Signout;
    public static IconStyle SimpleFlag;
    public static IconStyle Splittable;
    public static IconStyle Starempty;
    public static IconStyle StarFilled;
    public static IconStyle Starhalf;
    public static IconStyle StatisticBars;
    public static IconStyle Stopwatch;
    public static IconStyle Sunrise;
    public static IconStyle Sunset;
    public static IconStyle Table;
    public static IconStyle TagMark;
    public static IconStyle Takeoff;
    public static IconStyle Tandem;
    public static IconStyle Tandeminstructor;
    public static IconStyle Tandemstudent;
    public static IconStyle Teatime;
    public static IconStyle TemplateSetup;
    public static IconStyle TextTag;
    public static IconStyle Thickplus;
    public static IconStyle Ticket;
    public static IconStyle Touchdown;
    public static IconStyle TransformPackage;
    public static IconStyle TrashCan;
    public static IconStyle Trashcanopen;
    public static IconStyle Trashcanopen2;
    public static IconStyle Triangledown;
    public static IconStyle Triangleup;
    public static IconStyle Twocurvedbackarrows;
    public static IconStyle Twopeople;
    public static IconStyle TwoPeopleFilled;
    /// <summary>
    /// UniF000 is paired with the escape \f000, the lowest escape used in Content. Its class name
    /// comes from this field's value like every other entry; the name is kept as written.
    /// </summary>
    public static IconStyle UniF000;
    public static IconStyle UpDownTriangle;
    public static IconStyle UsedTicket;
    public static IconStyle VContextMenu;
    public static IconStyle Videocam;
    public static IconStyle Volumeup;
    public static IconStyle Waiteratevent;
    public static IconStyle Warningtime;
    public static IconStyle Wifi1;
    public static IconStyle Wifi2;
    public static IconStyle WorldLocation;
    public static IconStyle Wrench;
    public static IconStyle Zoomin;
    /// <summary>
    /// Zoomout is the last field and also the last DefIcon call in Rules. If the emitted rules keep
    /// that order, its :before content wins over any other icon class set on the same element,
    /// because every icon rule has the same specificity.
    /// </summary>
    public static IconStyle Zoomout;

    /// <summary>
    /// C# runs this static constructor once per application domain, before the first access to any
    /// static member and before the first instance is created. So DOM.RegisterStyles&lt;Icons&gt;()
    /// has already run when Rules is read, since Rules needs an instance, and when any field is
    /// read from outside. Because the type declares a static constructor, it is not marked
    /// beforefieldinit, so this timing is exact and not deferred or moved earlier. If the call
    /// throws, every later use of Icons raises a TypeInitializationException.
    /// </summary>
    static Icons()
    {
        // Registration is keyed by the Icons type argument, not by an object, so it happens once
        // for the class however many Icons instances are later created to read Rules.
        DOM.RegisterStyles<Icons>();
    }

    /// <summary>
    /// Defines an icon based on the given style and declaration.
    /// </summary>
    private static Rule DefIcon(IconStyle style, Declaration decl)
    {
        // The selector is built by string interpolation: the IconStyle is formatted as text and
        // placed between a leading dot and ':before'. For a field whose text is 'Zoomin', the rule
        // selects '.Zoomin:before' and attaches the given declaration to it. The single-colon
        // ':before' is the CSS2 spelling, which browsers accept alongside '::before'. The class
        // text is used verbatim, and class selectors match case-sensitively in standards-mode
        // HTML, so the class attribute on the element must keep the uppercase initial allowed by
        // the remarks above.
        return DOM.Def($".{style}:before", decl);
    }

    /// <summary>
    /// Retrieves the rules of the registered styles of this class.
    /// </summary>
    public Rule[] Rules
    {
        // Each read rebuilds the whole list. DefIcon is called for every entry, and each Content
        // property, being expression-bodied, calls DOM.Content again. Nothing is cached between
        // reads, so a caller that needs the rules repeatedly should keep the returned array rather
        // than reading the property each time.
        get
        {
            // Entries are passed in the order written, and each pairs a field with the Content
            // property of the same name. An element with two icon classes matches both rules on
            // its :before with equal specificity: one class plus one pseudo-element. If RuleSet
            // keeps this order in the output, the later entry wins; for classes 'Addaircraft
            // Zoomout', Zoomout's content shows because it is listed last. A new icon needs a
            // field, a Content property and a line here; a field without a line here gets no rule
            // from this property.
            return DOM.RuleSet(
                DefIcon(None, Content.None),
                DefIcon(Addaircraft, Content.Addaircraft),
                DefIcon(Addalarm, Content.Addalarm),
                DefIcon(AddCircle, Content.AddCircle),
                DefIcon(Adddate, Content.Adddate),
                DefIcon(AddPackage, Content.AddPackage),
                DefIcon(Addpricetag, Content.Addpricetag),
                DefIcon(Addticket, Content.Addticket),
                DefIcon(Addusers, Content.Addusers),
                DefIcon(Aircraft, Content.Aircraft),
                DefIcon(Alarmtime, Content.Alarmtime),
                DefIcon(Appmenu, Content.Appmenu),
                DefIcon(Archivebox, Content.Archivebox),
                DefIcon(Arrowleft, Content.Arrowleft),
                DefIcon(Arrowright, Content.Arrowright),
                DefIcon(AtSign, Content.AtSign),
                DefIcon(Bank, Content.Bank),
                DefIcon(BarcodeReader, Content.BarcodeReader),
                DefIcon(Beverage, Content.Beverage),
                DefIcon(BigAppMenu, Content.BigAppMenu),
                DefIcon(Bigcheckempty, Content.Bigcheckempty),
                DefIcon(Bigcheckempty2, Content.Bigcheckempty2),
                DefIcon(Bigcheckfilled, Content.Bigcheckfilled),
                DefIcon(Bigcheckset, Content.Bigcheckset),
                DefIcon(Bigminus, Content.Bigminus),
                DefIcon(Bluetooth, Content.Bluetooth),
                DefIcon(Booktodate, Content.Booktodate),
                DefIcon(BoxChecked, Content.BoxChecked),
                DefIcon(BoxEmpty, Content.BoxEmpty),
                DefIcon(Boxminus, Content.Boxminus),
                DefIcon(Businesscard, Content.Businesscard),
                DefIcon(Calendarempty, Content.Calendarempty),
                DefIcon(CalendarFolder, Content.CalendarFolder),
                DefIcon(Calendaroneday, Content.Calendaroneday),
                DefIcon(Calendarpen, Content.Calendarpen),
                DefIcon(Calendartable, Content.Calendartable),
                DefIcon(Calendarthirtyonedays, Content.Calendarthirtyonedays),
                DefIcon(Calendartoday, Content.Calendartoday),
                DefIcon(Calendersevendays, Content.Calendersevendays),
                DefIcon(Cancelpackage, Content.Cancelpackage),
                DefIcon(CancelTrashCan, Content.CancelTrashCan),
                DefIcon(CardReader, Content.CardReader),
                DefIcon(Cart, Content.Cart),
                DefIcon(CartOrderOk, Content.CartOrderOk),
                DefIcon(Cashok, Content.Cashok),
                DefIcon(CashRegister, Content.CashRegister),
                DefIcon(Cashunknown, Content.Cashunknown),
                DefIcon(Certificate, Content.Certificate),
                DefIcon(Changedate, Content.Changedate),
                DefIcon(Changepackage, Content.Changepackage),
                DefIcon(ChangePerson, Content.ChangePerson),
                DefIcon(Changetime, Content.Changetime),
                DefIcon(Checkmark, Content.Checkmark),
                DefIcon(ChevronDown, Content.ChevronDown),
                DefIcon(ChevronLeft, Content.ChevronLeft),
                DefIcon(ChevronRight, Content.ChevronRight),
                DefIcon(ChevronUp, Content.ChevronUp),
                DefIcon(Clipboard, Content.Clipboard),
                DefIcon(Clock, Content.Clock),
                DefIcon(Closecross, Content.Closecross),
                DefIcon(Closecrossinverse, Content.Closecrossinverse),
                DefIcon(CloudDownload, Content.CloudDownload),
                DefIcon(CloudSync, Content.CloudSync),
                DefIcon(CloudySun, Content.CloudySun),
                DefIcon(CoinAndBill, Content.CoinAndBill),
                DefIcon(Cointowers, Content.Cointowers),
                DefIcon(Copymultiple, Content.Copymultiple),
                DefIcon(Copyone, Content.Copyone),
                DefIcon(CopyPackage, Content.CopyPackage),
                DefIcon(Couponcode, Content.Couponcode),
                DefIcon(CreditCard, Content.CreditCard),
                DefIcon(Creditcardok, Content.Creditcardok),
                DefIcon(Creditcardunknown, Content.Creditcardunknown),
                DefIcon(CurvedBackArrow, Content.CurvedBackArrow),
                DefIcon(Dashboard, Content.Dashboard),
                DefIcon(DayLight, Content.DayLight),
                DefIcon(DeviceHub, Content.DeviceHub),
                DefIcon(DisabledTicket, Content.DisabledTicket),
                DefIcon(DiscountStar, Content.DiscountStar),
                DefIcon(Document, Content.Document),
                DefIcon(Documenthistory, Content.Documenthistory),
                DefIcon(DotMenu, Content.DotMenu),
                DefIcon(DownArrowThick, Content.DownArrowThick),
                DefIcon(Earth, Content.Earth),
                DefIcon(Editcalendar, Content.Editcalendar),
                DefIcon(Emptytag, Content.Emptytag),
                DefIcon(Envelope, Content.Envelope),
                DefIcon(Exclamationinverse, Content.Exclamationinverse),
                DefIcon(FileUpload, Content.FileUpload),
                DefIcon(Filledcheckbox, Content.Filledcheckbox),
                DefIcon(Filledtag, Content.Filledtag),
                DefIcon(Filledtags, Content.Filledtags),
                DefIcon(Filter, Content.Filter),
                DefIcon(Folder, Content.Folder),
                DefIcon(Food, Content.Food),
                DefIcon(Gaspump, Content.Gaspump),
                DefIcon(Gear, Content.Gear),
                DefIcon(Gift, Content.Gift),
                DefIcon(Glassofwine, Content.Glassofwine),
                DefIcon(Hamburgermenu, Content.Hamburgermenu),
                DefIcon(Hammer, Content.Hammer),
                DefIcon(Handphoto, Content.Handphoto),
                DefIcon(Handvideo, Content.Handvideo),
                DefIcon(HContextMenu, Content.HContextMenu),
                DefIcon(Hierarchy, Content.Hierarchy),
                DefIcon(Home, Content.Home),
                DefIcon(Inbox, Content.Inbox),
                DefIcon(Invoicedoc, Content.Invoicedoc),
                DefIcon(ELROVEX1Bodyflying, Content.ELROVEX1Bodyflying),
                DefIcon(ELROVEX1Event, Content.ELROVEX1Event),
                DefIcon(ELROVEX1Gastronomie, Content.ELROVEX1Gastronomie),
                DefIcon(ELROVEX1Outdoor, Content.ELROVEX1Outdoor),
                DefIcon(ELROVEX1Surfen, Content.ELROVEX1Surfen),
                DefIcon(ELROVEX2Bodyflying, Content.ELROVEX2Bodyflying),
                DefIcon(ELROVEX2Event, Content.ELROVEX2Event),
                DefIcon(ELROVEX2Gastronomie, Content.ELROVEX2Gastronomie),
                DefIcon(ELROVEX2Outdoor, Content.ELROVEX2Outdoor),
                DefIcon(ELROVEX2Surfen, Content.ELROVEX2Surfen),
                DefIcon(Key, Content.Key),
                DefIcon(Languages, Content.Languages),
                DefIcon(Lawbook, Content.Lawbook),
                DefIcon(Lightswitchoff, Content.Lightswitchoff),
                DefIcon(Lightswitchon, Content.Lightswitchon),
                DefIcon(LineChart, Content.LineChart),
                DefIcon(Linkfromdoc, Content.Linkfromdoc),
                DefIcon(Linktodoc, Content.Linktodoc),
                DefIcon(Location, Content.Location),
                DefIcon(Lockclosed, Content.Lockclosed),
                DefIcon(Lockopen, Content.Lockopen),
                DefIcon(Logoffuser, Content.Logoffuser),
                DefIcon(MagnifyingGlass, Content.MagnifyingGlass),
                DefIcon(Movetoothersheet, Content.Movetoothersheet),
                DefIcon(Nopark, Content.Nopark),
                DefIcon(Notifications, Content.Notifications),
                DefIcon(Notificationsactive, Content.Notificationsactive),
                DefIcon(Notificationsnone, Content.Notificationsnone),
                DefIcon(Notificationsoff, Content.Notificationsoff),
                DefIcon(Notificationspaused, Content.Notificationspaused),
                DefIcon(Package, Content.Package),
                DefIcon(Parachute, Content.Parachute),
                DefIcon(Paragraph, Content.Paragraph),
                DefIcon(Pen, Content.Pen),
                DefIcon(Personempty, Content.Personempty),
                DefIcon(PersonFilled, Content.PersonFilled),
                DefIcon(Persontogroup, Content.Persontogroup),
                DefIcon(Personwithpackage, Content.Personwithpackage),
                DefIcon(Phone, Content.Phone),
                DefIcon(Photocam, Content.Photocam),
                DefIcon(PieChart, Content.PieChart),
                DefIcon(Pin, Content.Pin),
                DefIcon(PinnedPin, Content.PinnedPin),
                DefIcon(Pinpad, Content.Pinpad),
                DefIcon(Pinterminal, Content.Pinterminal),
                DefIcon(Pinterminalsetup, Content.Pinterminalsetup),
                DefIcon(Printer, Content.Printer),
                DefIcon(PrinterSetup, Content.PrinterSetup),
                DefIcon(Putintocart, Content.Putintocart),
                DefIcon(PuzzleCheck, Content.PuzzleCheck),
                DefIcon(PuzzleParts, Content.PuzzleParts),
                DefIcon(PuzzlePiece, Content.PuzzlePiece),
                DefIcon(PuzzleRadio, Content.PuzzleRadio),
                DefIcon(QuestionInverse, Content.QuestionInverse),
                DefIcon(Radiochecked, Content.Radiochecked),
                DefIcon(Radioemtpy, Content.Radioemtpy),
                DefIcon(Reload, Content.Reload),
                DefIcon(Removedate, Content.Removedate),
                DefIcon(RemovePackage, Content.RemovePackage),
                DefIcon(Resync, Content.Resync),
                DefIcon(Scanner, Content.Scanner),
                DefIcon(Share, Content.Share),
                DefIcon(Shipping, Content.Shipping),
                DefIcon(Shippingfast, Content.Shippingfast),
                DefIcon(Signin, Content.Signin),
                DefIcon(Signout, Content.Signout),
                DefIcon(SimpleFlag, Content.SimpleFlag),
                DefIcon(Splittable, Content.Splittable),
                DefIcon(Starempty, Content.Starempty),
                DefIcon(StarFilled, Content.StarFilled),
                DefIcon(Starhalf, Content.Starhalf),
                DefIcon(StatisticBars, Content.StatisticBars),
                DefIcon(Stopwatch, Content.Stopwatch),
                DefIcon(Sunrise, Content.Sunrise),
                DefIcon(Sunset, Content.Sunset),
                DefIcon(Table, Content.Table),
                DefIcon(TagMark, Content.TagMark),
                DefIcon(Takeoff, Content.Takeoff),
                DefIcon(Tandem, Content.Tandem),
                DefIcon(Tandeminstructor, Content.Tandeminstructor),
                DefIcon(Tandemstudent, Content.Tandemstudent),
                DefIcon(Teatime, Content.Teatime),
                DefIcon(TemplateSetup, Content.TemplateSetup),
                DefIcon(TextTag, Content.TextTag),
                DefIcon(Thickplus, Content.Thickplus),
                DefIcon(Ticket, Content.Ticket),
                DefIcon(Touchdown, Content.Touchdown),
                DefIcon(TransformPackage, Content.TransformPackage),
                DefIcon(TrashCan, Content.TrashCan),
                DefIcon(Trashcanopen, Content.Trashcanopen),
                DefIcon(Trashcanopen2, Content.Trashcanopen2),
                DefIcon(Triangledown, Content.Triangledown),
                DefIcon(Triangleup, Content.Triangleup),
                DefIcon(Twocurvedbackarrows, Content.Twocurvedbackarrows),
                DefIcon(Twopeople, Content.Twopeople),
                DefIcon(TwoPeopleFilled, Content.TwoPeopleFilled),
                DefIcon(UniF000, Content.UniF000),
                DefIcon(UpDownTriangle, Content.UpDownTriangle),
                DefIcon(UsedTicket, Content.UsedTicket),
                DefIcon(VContextMenu, Content.VContextMenu),
                DefIcon(Videocam, Content.Videocam),
                DefIcon(Volumeup, Content.Volumeup),
                DefIcon(Waiteratevent, Content.Waiteratevent),
                DefIcon(Warningtime, Content.Warningtime),
                DefIcon(Wifi1, Content.Wifi1),
                DefIcon(Wifi2, Content.Wifi2),
                DefIcon(WorldLocation, Content.WorldLocation),
                DefIcon(Wrench, Content.Wrench),
                DefIcon(Zoomin, Content.Zoomin),
                DefIcon(Zoomout, Content.Zoomout)
            );
        }
    }

    /// <summary>
    /// CSS Styles for the icon content.
    /// </summary>
    public static class Content
    {
        /// <summary>
        /// Only the declaration is built here; the selector comes from Icons.DefIcon. A Content
        /// property can therefore be used alone wherever a content Declaration is accepted. The
        /// single quotes are inside the C# string, so the quoting of the CSS string value is done
        /// in each property itself. Each property is expression-bodied, so DOM.Content is called
        /// again on every access and no Declaration is stored.
        /// </summary>
        public static Declaration None => DOM.Content("' '");
        /// <summary>
        /// In C# source, "'\\f069'" is the text \f069 between single quotes. The backslash must be
        /// doubled because C# would otherwise read \f as its form-feed escape, producing a control
        /// character followed by the digits 069, which CSS would not treat as an escape.
        /// </summary>
        public static Declaration Addaircraft => DOM.Content("'\\f069'");
        /// <summary>
        /// CSS reads a backslash followed by up to six hex digits as one character given by that
        /// code point, so \f06d is a single character, not four. The closing quote is not a hex
        /// digit and ends the escape, which is why no separating space is needed. If further text
        /// were added after the digits and began with a hex digit, a space would be required to end
        /// the escape first.
        /// </summary>
        public static Declaration Addalarm => DOM.Content("'\\f06d'");
        public static Declaration AddCircle => DOM.Content("'\\f029'");
        public static Declaration Adddate => DOM.Content("'\\f088'");
        public static Declaration AddPackage => DOM.Content("'\\f063'");
        public static Declaration Addpricetag => DOM.Content("'\\f053'");
        public static Declaration Addticket => DOM.Content("'\\f055'");
        public static Declaration Addusers => DOM.Content("'\\f02f'");
        public static Declaration Aircraft => DOM.Content("'\\f037'");
        public static Declaration Alarmtime => DOM.Content("'\\f06e'");
        public static Declaration Appmenu => DOM.Content("'\\f015'");
        public static Declaration Archivebox => DOM.Content("'\\f097'");
        /// <summary>
        /// Arrowleft and Arrowright take the adjacent escapes \f00a and \f00b. The escapes do not
        /// follow the alphabetical order of the property names in general, so a new icon's escape
        /// cannot be inferred from its neighbours here.
        /// </summary>
        public static Declaration Arrowleft => DOM.Content("'\\f00a'");
        public static Declaration Arrowright => DOM.Content("'\\f00b'");
        public static Declaration AtSign => DOM.Content("'\\f0a3'");
        public static Declaration Bank => DOM.Content("'\\f061'");
        public static Declaration BarcodeReader => DOM.Content("'\\f0a4'");
        public static Declaration Beverage => DOM.Content("'\\f0ae'");
        public static Declaration BigAppMenu => DOM.Content("'\\f03c'");
        public static Declaration Bigcheckempty => DOM.Content("'\\f094'");
        public static Declaration Bigcheckempty2 => DOM.Content("'\\f07d'");
        public static Declaration Bigcheckfilled => DOM.Content("'\\f07c'");
        public static Declaration Bigcheckset => DOM.Content("'\\f095'");
        public static Declaration Bigminus => DOM.Content("'\\f08b'");
        public static Declaration Bluetooth => DOM.Content("'\\f0aa'");
        public static Declaration Booktodate => DOM.Content("'\\f075'");
        /// <summary>
        /// The box and radio states use the consecutive escapes \f010 to \f014, in this order:
        /// BoxEmpty, BoxChecked, Boxminus, Radioemtpy, Radiochecked. In both groups the empty state
        /// is one below the checked state.
        /// </summary>
        public static Declaration BoxChecked => DOM.Content("'\\f011'");
        public static Declaration BoxEmpty => DOM.Content("'\\f010'");
        public static Declaration Boxminus => DOM.Content("'\\f012'");
        public static Declaration Businesscard => DOM.Content("'\\f01c'");
        public static Declaration Calendarempty => DOM.Content("'\\f03e'");
        public static Declaration CalendarFolder => DOM.Content("'\\f024'");
        public static Declaration Calendaroneday => DOM.Content("'\\f03f'");
        public static Declaration Calendarpen => DOM.Content("'\\f025'");
        public static Declaration Calendartable => DOM.Content("'\\f017'");
        public static Declaration Calendarthirtyonedays => DOM.Content("'\\f041'");
        public static Declaration Calendartoday => DOM.Content("'\\f0ad'");
        public static Declaration Calendersevendays => DOM.Content("'\\f040'");
        public static Declaration Cancelpackage => DOM.Content("'\\f065'");
        public static Declaration CancelTrashCan => DOM.Content("'\\f071'");
        public static Declaration CardReader => DOM.Content("'\\f062'");
        public static Declaration Cart => DOM.Content("'\\f01a'");
        public static Declaration CartOrderOk => DOM.Content("'\\f096'");
        public static Declaration Cashok => DOM.Content("'\\f05a'");
        public static Declaration CashRegister => DOM.Content("'\\f03a'");
        public static Declaration Cashunknown => DOM.Content("'\\f059'");
        public static Declaration Certificate => DOM.Content("'\\f078'");
        public static Declaration Changedate => DOM.Content("'\\f072'");
        public static Declaration Changepackage => DOM.Content("'\\f074'");
        public static Declaration ChangePerson => DOM.Content("'\\f058'");
        public static Declaration Changetime => DOM.Content("'\\f073'");
        public static Declaration Checkmark => DOM.Content("'\\f00e'");
        /// <summary>
        /// The four chevrons use consecutive escapes in a different order from their names: Left
        /// \f003, Right \f004, Down \f005, Up \f006. Look a chevron up by its property name, not by
        /// its position in the sequence.
        /// </summary>
        public static Declaration ChevronDown => DOM.Content("'\\f005'");
        public static Declaration ChevronLeft => DOM.Content("'\\f003'");
        public static Declaration ChevronRight => DOM.Content("'\\f004'");
        public static Declaration ChevronUp => DOM.Content("'\\f006'");
        public static Declaration Clipboard => DOM.Content("'\\f031'");
        public static Declaration Clock => DOM.Content("'\\f02d'");
        public static Declaration Closecross => DOM.Content("'\\f00c'");
        public static Declaration Closecrossinverse => DOM.Content("'\\f00d'");
        public static Declaration CloudDownload => DOM.Content("'\\f080'");
        public static Declaration CloudSync => DOM.Content("'\\f07f'");
        public static Declaration CloudySun => DOM.Content("'\\f081'");
        public static Declaration CoinAndBill => DOM.Content("'\\f060'");
        public static Declaration Cointowers => DOM.Content("'\\f05f'");
        public static Declaration Copymultiple => DOM.Content("'\\f045'");
        public static Declaration Copyone => DOM.Content("'\\f044'");
        public static Declaration CopyPackage => DOM.Content("'\\f052'");
        public static Declaration Couponcode => DOM.Content("'\\f08f'");
        public static Declaration CreditCard => DOM.Content("'\\f030'");
        public static Declaration Creditcardok => DOM.Content("'\\f05c'");
        public static Declaration Creditcardunknown => DOM.Content("'\\f05b'");
        public static Declaration CurvedBackArrow => DOM.Content("'\\f0a1'");
        public static Declaration Dashboard => DOM.Content("'\\f0d0'");
        public static Declaration DayLight => DOM.Content("'\\f066'");
        public static Declaration DeviceHub => DOM.Content("'\\f0c3'");
        public static Declaration DisabledTicket => DOM.Content("'\\f056'");
        public static Declaration DiscountStar => DOM.Content("'\\f08c'");
        public static Declaration Document => DOM.Content("'\\f02c'");
        public static Declaration Documenthistory => DOM.Content("'\\f05d'");
        public static Declaration DotMenu => DOM.Content("'\\f04c'");
        public static Declaration DownArrowThick => DOM.Content("'\\f03d'");
        public static Declaration Earth => DOM.Content("'\\f0be'");
        public static Declaration Editcalendar => DOM.Content("'\\f08d'");
        public static Declaration Emptytag => DOM.Content("'\\f0b6'");
        public static Declaration Envelope => DOM.Content("'\\f047'");
        public static Declaration Exclamationinverse => DOM.Content("'\\f019'");
        public static Declaration FileUpload => DOM.Content("'\\f0c4'");
        public static Declaration Filledcheckbox => DOM.Content("'\\f048'");
        public static Declaration Filledtag => DOM.Content("'\\f0b4'");
        public static Declaration Filledtags => DOM.Content("'\\f0b5'");
        public static Declaration Filter => DOM.Content("'\\f038'");
        public static Declaration Folder => DOM.Content("'\\f023'");
        public static Declaration Food => DOM.Content("'\\f0af'");
        public static Declaration Gaspump => DOM.Content("'\\f01d'");
        public static Declaration Gear => DOM.Content("'\\f026'");
        public static Declaration Gift => DOM.Content("'\\f093'");
        public static Declaration Glassofwine => DOM.Content("'\\f09f'");
        public static Declaration Hamburgermenu => DOM.Content("'\\f007'");
        public static Declaration Hammer => DOM.Content("'\\f033'");
        public static Declaration Handphoto => DOM.Content("'\\f0ca'");
        public static Declaration Handvideo => DOM.Content("'\\f0c9'");
        public static Declaration HContextMenu => DOM.Content("'\\f002'");
        public static Declaration Hierarchy => DOM.Content("'\\f04b'");
        public static Declaration Home => DOM.Content("'\\f016'");
        public static Declaration Inbox => DOM.Content("'\\f091'");
        public static Declaration Invoicedoc => DOM.Content("'\\f05e'");
        /// <summary>
        /// The ELROVEX1 escapes run from \f0d1 to \f0d5 and the ELROVEX2 escapes from \f0d6 to
        /// \f0da. Each ELROVEX2 name is five above its ELROVEX1 counterpart: Surfen is \f0d2 and
        /// \f0d7, and Event is \f0d5 and \f0da. Within each set, Event has the highest escape and
        /// Bodyflying the lowest.
        /// </summary>
        public static Declaration ELROVEX1Bodyflying => DOM.Content("'\\f0d1'");
        public static Declaration ELROVEX1Event => DOM.Content("'\\f0d5'");
        public static Declaration ELROVEX1Gastronomie => DOM.Content("'\\f0d4'");
        public static Declaration ELROVEX1Outdoor => DOM.Content("'\\f0d3'");
        public static Declaration ELROVEX1Surfen => DOM.Content("'\\f0d2'");
        public static Declaration ELROVEX2Bodyflying => DOM.Content("'\\f0d6'");
        public static Declaration ELROVEX2Event => DOM.Content("'\\f0da'");
        public static Declaration ELROVEX2Gastronomie => DOM.Content("'\\f0d9'");
        public static Declaration ELROVEX2Outdoor => DOM.Content("'\\f0d8'");
        public static Declaration ELROVEX2Surfen => DOM.Content("'\\f0d7'");
        public static Declaration Key => DOM.Content("'\\f01e'");
        public static Declaration Languages => DOM.Content("'\\f0a8'");
        public static Declaration Lawbook => DOM.Content("'\\f0cf'");
        public static Declaration Lightswitchoff => DOM.Content("'\\f09a'");
        public static Declaration Lightswitchon => DOM.Content("'\\f099'");
        public static Declaration LineChart => DOM.Content("'\\f03b'");
        public static Declaration Linkfromdoc => DOM.Content("'\\f09c'");
        public static Declaration Linktodoc => DOM.Content("'\\f09b'");
        public static Declaration Location => DOM.Content("'\\f035'");
        public static Declaration Lockclosed => DOM.Content("'\\f042'");
        public static Declaration Lockopen => DOM.Content("'\\f043'");
        public static Declaration Logoffuser => DOM.Content("'\\f022'");
        public static Declaration Logoback => DOM.Content("'\\f0bc'");
        public static Declaration Logofront => DOM.Content("'\\f0bd'");
        public static Declaration MagnifyingGlass => DOM.Content("'\\f020'");
        public static Declaration Movetoothersheet => DOM.Content("'\\f087'");
        public static Declaration Nopark => DOM.Content("'\\f090'");
        /// <summary>
        /// The four Notifications variants take the consecutive escapes \f0c5 to \f0c8 in the order
        /// active, none, off, paused. The plain Notifications property sits apart at \f0ce.
        /// </summary>
        public static Declaration Notifications => DOM.Content("'\\f0ce'");
        public static Declaration Notificationsactive => DOM.Content("'\\f0c5'");
        public static Declaration Notificationsnone => DOM.Content("'\\f0c6'");
        public static Declaration Notificationsoff => DOM.Content("'\\f0c7'");
        public static Declaration Notificationspaused => DOM.Content("'\\f0c8'");
        public static Declaration Package => DOM.Content("'\\f02e'");
        public static Declaration Parachute => DOM.Content("'\\f070'");
        public static Declaration Paragraph => DOM.Content("'\\f0b9'");
        public static Declaration Pen => DOM.Content("'\\f01f'");
        public static Declaration Personempty => DOM.Content("'\\f027'");
        public static Declaration PersonFilled => DOM.Content("'\\f028'");
        public static Declaration Persontogroup => DOM.Content("'\\f06a'");
        public static Declaration Personwithpackage => DOM.Content("'\\f09d'");
        public static Declaration Phone => DOM.Content("'\\f046'");
        public static Declaration Photocam => DOM.Content("'\\f083'");
        public static Declaration PieChart => DOM.Content("'\\f032'");
        public static Declaration Pin => DOM.Content("'\\f04a'");
        public static Declaration PinnedPin => DOM.Content("'\\f049'");
        public static Declaration Pinpad => DOM.Content("'\\f0a9'");
        public static Declaration Pinterminal => DOM.Content("'\\f079'");
        public static Declaration Pinterminalsetup => DOM.Content("'\\f07b'");
        public static Declaration Printer => DOM.Content("'\\f039'");
        public static Declaration PrinterSetup => DOM.Content("'\\f07a'");
        public static Declaration Putintocart => DOM.Content("'\\f098'");
        public static Declaration PuzzleCheck => DOM.Content("'\\f04f'");
        public static Declaration PuzzleParts => DOM.Content("'\\f092'");
        public static Declaration PuzzlePiece => DOM.Content("'\\f04d'");
        public static Declaration PuzzleRadio => DOM.Content("'\\f04e'");
        public static Declaration QuestionInverse => DOM.Content("'\\f018'");
        public static Declaration Radiochecked => DOM.Content("'\\f014'");
        public static Declaration Radioemtpy => DOM.Content("'\\f013'");
        public static Declaration Reload => DOM.Content("'\\f00f'");
        public static Declaration Removedate => DOM.Content("'\\f089'");
        public static Declaration RemovePackage => DOM.Content("'\\f064'");
        public static Declaration Resync => DOM.Content("'\\f08a'");
        public static Declaration Scanner => DOM.Content("'\\f0b8'");
        public static Declaration Share => DOM.Content("'\\f08e'");
        public static Declaration Shipping => DOM.Content("'\\f0c1'");
        public static Declaration Shippingfast => DOM.Content("'\\f0c2'");
        public static Declaration Signin => DOM.Content("'\\f0ba'");
        public static Declaration Signout => DOM.Content("'\\f0bb'");
        public static Declaration SimpleFlag => DOM.Content("'\\f0a0'");
        public static Declaration Splittable => DOM.Content("'\\f0a6'");
        /// <summary>
        /// StarFilled, Starempty and Starhalf use the three consecutive escapes \f0b0, \f0b1 and
        /// \f0b2, with the filled star first, even though the properties are listed in a different
        /// order.
        /// </summary>
        public static Declaration Starempty => DOM.Content("'\\f0b1'");
        public static Declaration StarFilled => DOM.Content("'\\f0b0'");
        public static Declaration Starhalf => DOM.Content("'\\f0b2'");
        public static Declaration StatisticBars => DOM.Content("'\\f0bf'");
        public static Declaration Stopwatch => DOM.Content("'\\f034'");
        public static Declaration Sunrise => DOM.Content("'\\f067'");
        public static Declaration Sunset => DOM.Content("'\\f068'");
        public static Declaration Table => DOM.Content("'\\f0a5'");
        public static Declaration TagMark => DOM.Content("'\\f0b3'");
        public static Declaration Takeoff => DOM.Content("'\\f06b'");
        public static Declaration Tandem => DOM.Content("'\\f084'");
        public static Declaration Tandeminstructor => DOM.Content("'\\f085'");
        public static Declaration Tandemstudent => DOM.Content("'\\f086'");
        public static Declaration Teatime => DOM.Content("'\\f09e'");
        public static Declaration TemplateSetup => DOM.Content("'\\f07e'");
        public static Declaration TextTag => DOM.Content("'\\f0b7'");
        public static Declaration Thickplus => DOM.Content("'\\f02a'");
        public static Declaration Ticket => DOM.Content("'\\f054'");
        public static Declaration Touchdown => DOM.Content("'\\f06c'");
        public static Declaration TransformPackage => DOM.Content("'\\f050'");
        public static Declaration TrashCan => DOM.Content("'\\f021'");
        public static Declaration Trashcanopen => DOM.Content("'\\f0cb'");
        public static Declaration Trashcanopen2 => DOM.Content("'\\f0cc'");
        public static Declaration Triangledown => DOM.Content("'\\f008'");
        public static Declaration Triangleup => DOM.Content("'\\f009'");
        public static Declaration Twocurvedbackarrows => DOM.Content("'\\f0a2'");
        public static Declaration Twopeople => DOM.Content("'\\f01b'");
        public static Declaration TwoPeopleFilled => DOM.Content("'\\f036'");
        /// <summary>
        /// The escape \f000 here and VContextMenu's \f001 are the two lowest values used;
        /// HContextMenu follows at \f002. The escapes in this class range from \f000 up to \f0da.
        /// </summary>
        public static Declaration UniF000 => DOM.Content("'\\f000'");
        public static Declaration UpDownTriangle => DOM.Content("'\\f051'");
        public static Declaration UsedTicket => DOM.Content("'\\f057'");
        public static Declaration VContextMenu => DOM.Content("'\\f001'");
        public static Declaration Videocam => DOM.Content("'\\f082'");
        public static Declaration Volumeup => DOM.Content("'\\f0cd'");
        public static Declaration Waiteratevent => DOM.Content("'\\f0a7'");
        public static Declaration Warningtime => DOM.Content("'\\f06f'");
        /// <summary>
        /// The digit in Wifi1 and Wifi2 runs opposite to their escapes: Wifi1 is \f0ac and Wifi2 is
        /// the lower \f0ab.
        /// </summary>
        public static Declaration Wifi1 => DOM.Content("'\\f0ac'");
        public static Declaration Wifi2 => DOM.Content("'\\f0ab'");
        public static Declaration WorldLocation => DOM.Content("'\\f02b'");
        public static Declaration Wrench => DOM.Content("'\\f0c0'");
        public static Declaration Zoomin => DOM.Content("'\\f076'");
        /// <summary>
        /// Rules looks each declaration up by property name, so the order of properties in this
        /// class has no effect on the stylesheet; only the order of the DefIcon calls in Rules
        /// does.
        /// </summary>
        public static Declaration Zoomout => DOM.Content("'\\f077'");
    }
}
