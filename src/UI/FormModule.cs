/*
 * Drives a multi-page waiver form for visitors and a backend for browsing and editing stored
 * entries, within one session. The constructor reads request arguments and settings and picks the
 * location and template. It then opens the backend, starts a new document at once when prefill
 * arguments are present, or shows the welcome screen. Render draws whatever delegate CurrentView
 * holds, and the Goto methods swap that delegate. The form pages share CurrentWaiver, Form and
 * CurrentPageIndex, and field values are copied back into the entry on each navigation and before
 * submit or close. A timed action returns to the welcome screen or to the return URL after a
 * submit or from an idle welcome screen, while the backend lists entries by status through a
 * filter built from a name and reservation date search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime;
using System.Text;
using System.Threading;
using ACL.EMailEngine;
using ACL.ES;
using ACL.Net;
using ACL.Sys;
using ACL.UI.Manager;
using ACL.UI.React;
using ACL.Units;
using Waiver.BC;
using Waiver.BC.Settings;
using Waiver.Forms;
using Waiver.Model;
using Waiver.UI.Settings;
using static Waiver.UI.WaiverEntryComponent;
using WaiverInfo = Waiver.BC.WaiverInfo;
using WaiverProjection = Waiver.BC.WaiverProjection;
using Command = Waiver.BC.Command;

namespace Waiver.UI
{
    public class FormModule
    {
        /// <summary>
        /// Argument key for the prefill date; the constructor also counts it as one of the
        /// arguments that start a document directly.
        /// </summary>
        private static readonly string ReservationDateArgument = "reservationdate";
        /// <summary>
        /// How often the backend screen schedules a redraw, so entries stored meanwhile appear
        /// without user input.
        /// </summary>
        private static readonly TimeSpan RefreshInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Shared key of the empty container node that Render always draws; the leave animation is
        /// anchored to it, so outgoing content animates inside that node.
        /// </summary>
        public static readonly object LeaveAnimationContainerKey = new object();

        private DocumentForm Form;
        private WarningSettingsForm SettingsForm;

        public FormModule(Session session, bool showBackend, IArguments arguments)
        {
            // Argument keys are looked up lowercased, and only whether sendemail and autoprint are
            // present matters, not their values.
            SendEMail = arguments["SendEMail".ToLower()] != null;
            AutoPrint = arguments["AutoPrint".ToLower()] != null;
            ReturnUrl = arguments["ReturnUrl".ToLower()];

            if (ReturnUrl != null)
            {
                Session.DebugState($"using returnurl {ReturnUrl}");
            }

            var templateName = arguments["template"] ?? TemplateRepository.DefaultTemplateName;

            session.AppName = templateName;

            // Local helper that is true if any of the named arguments is present. When any name,
            // date, prefill or language argument is given, the welcome screen is skipped and a new
            // document opens directly.
            bool HasArg(params string[] names) => names.Any(n => arguments[n] != null);
            var startWaiverAfterTimer = HasArg("first", "last", "firstname", "lastname", "name", ReservationDateArgument, "preFilled", "language");

            Session = session;
            DefaultLanguage = Session.Language;
            Location = GetLocationFromArgs(session, arguments);
            // The template comes from the repository of the resolved location and falls back to
            // the default template name. A null Template leaves LanguageList null, and the welcome
            // screen then shows no language buttons.
            var repo = TemplateRepositoryOfLocation;
            Template = repo.GetByNameOrDefault(templateName);
            if (Template == null)
                Session.DebugState($"no template {templateName} or {TemplateRepository.DefaultTemplateName} found in template repo {repo.BaseDirectory}");
            LanguageList = Template?.LanguageList;
            // A today argument or setting overrides CurrentDay; DateTime.MinValue means none was
            // given, which is why the result is compared with default.
            var forceToday = Application.ArgumentOrSetting("today", DateTime.MinValue);
            if (forceToday != default)
            {
                Session.DebugState($"force today to {forceToday}");
                CurrentDay = forceToday;
            }

            // The widget reads and writes CurrentDay through these delegates instead of holding
            // its own copy.
            TodaySelector = new TodaySelectorWidget(() => CurrentDay, x => CurrentDay = x);

            // This is a static flag, so setting it here affects every FormModule in the process.
            IgnoreMissingFields = Application.HasArgumentOrSetting("IgnoreMissingFields");

            // Started by SubmitWaiver and, when a return URL exists, by GotoWelcome; it is stopped
            // when the user picks a language, on welcome or return, and in Kill.
            AutoWelcomeOrReturn = new TimedAction(8000, () =>
            {
                GotoWelcomeOrReturn("aftertimer");
                UIContext.Refresh(); // force redraw, otherwise we don't see updates while starting the app
            });
            // Starts the backend search at today's reservation date; this also builds the initial
            // GlobalFilter and sets ShowReservationDateInEntries to false.
            SetSearchByReservationDate(Time.Today);
            ShowBackend = showBackend;
            // Exactly one start view is chosen: the backend, a prefilled new document, or the
            // welcome screen.
            if (ShowBackend)
                GotoBackend();
            else if (startWaiverAfterTimer)
                StartNewDocument(arguments: arguments);
            else
                GotoWelcome("newform");

            // Created after the start view is chosen; the views read it only inside their render
            // methods.
            WaiverContainerAnimation = new NodeAnimation(null)
            {
                Enter = new NodeAnimation.Anchor(),
                Leave = new NodeAnimation.Anchor { Container = LeaveAnimationContainerKey }
            };
        }

        /// <summary>
        /// Resolves the location from the request's real host name unless a location argument
        /// overrides it.
        /// </summary>
        private static string GetLocationFromArgs(Session session, IArguments arguments)
        {
            return GetLocationFromArgs(session.StartupInfo.Request.RealHostName, arguments["location"]);
        }

        /// <summary>
        /// An explicit location is returned unchanged. Otherwise, with a locationBaseDomain
        /// setting, the host must end with it, ignoring case. The part before the base domain is
        /// split on dots and its last label is taken, so a host of the form sub.site followed by
        /// the base domain gives site. Without the setting, with a non-matching host, or with a
        /// host equal to the base domain, the result is the empty string rather than null.
        /// </summary>
        public static string GetLocationFromArgs(string realHostName, string overrideLocation)
        {
            string location = overrideLocation;
            if (location == null)
            {
                var locationBaseDomain = Application.ArgumentOrSetting("locationBaseDomain");
                location = string.Empty;
                if (locationBaseDomain != null)
                {
                    var host = realHostName;
                    if (host.EndsWith(locationBaseDomain, StringComparison.OrdinalIgnoreCase))
                    {
                        var locations = host.Substring(0, host.Length - locationBaseDomain.Length).Split('.', StringSplitOptions.RemoveEmptyEntries);
                        if (locations.Length > 0)
                            location = locations.Last();
                    }
                    else
                        Session.DebugState($"hostname {host} does not end in {locationBaseDomain}");
                }
            }

            return location;
        }

        /// <summary>
        /// After a submit with an exit page, CurrentPage stays on that page. Running the app again
        /// while it is shown sends the visitor back to the welcome screen or the return URL.
        /// </summary>
        public void OnRunApp()
        {
            if (!ShowBackend
                && CurrentPage is { } currentPage
                && Form?.ExitPage == currentPage)
                GotoWelcomeOrReturn("fromexitpage"); // reset to welcome if user adds note to sent mail
        }

        /// <summary>
        /// Parses the reservationdate argument as exactly eight digits for year, month and day
        /// using the invariant culture, and the literal today maps to the current date. Any other
        /// value, a missing argument or null arguments yield default, which StartNewDocument treats
        /// as not given.
        /// </summary>
        private static DateTime DefaultReservationDateFromArgs(IArguments arguments)
        {
            if (arguments == null) return default;
            var str = arguments[ReservationDateArgument];
            // TryParseExact sets reservationDate to default on failure, so an unparsable value
            // other than today falls through as default.
            if (!(DateTime.TryParseExact(str, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var reservationDate)) && str == "today")
                reservationDate = Time.Now.Date;
            return reservationDate;
        }

        private void GotoBackend()
        {
            // Views are stored as delegates and evaluated on each Render, so the backend reflects
            // current data on every redraw.
            CurrentView = RenderBackendScreen;
        }

        public void PreviewPDF(Func<IMimeContent> contentProvider)
        {
            // The content provider is called only when the preview renders, and again on each
            // redraw.
            CurrentView = () => RenderPDF(contentProvider);
        }

        private VNode RenderPDF(Func<IMimeContent> contentProvider)
        {
            Session.DebugState("render pdf preview");
            var content = contentProvider();
            // The content goes into a non-persistent cache entry whose URL is embedded in an
            // iframe; Close switches back to the backend view.
            var url = Session.Instance.CacheObjectAndGetContentUrl(content, persistent: false);

            return DOM.Div(Styles.PDFPreview,
                DOM.HtmlNode("<iframe src=\"" + url + "\" width=\"100%\" height=\"100%\"></iframe>"),
                DOM.Text(T.Close, Styles.ClosePDFPreview, GotoBackend)
            );
        }

        public VNode Render()
        {
            // The leave-animation container is rendered before the view so outgoing nodes have a
            // place to animate; WinHeight is applied only in backend mode.
            return DOM.Div(ShowBackend ? Styles.WinHeight : null,
                LeaveAnimationContainer,
                 CurrentView());
        }

        private static VNode LeaveAnimationContainer
            => DOM.Div(Styles.AnimationBackground).WithKey(LeaveAnimationContainerKey);

        private string _LogoUrl;
        private string SearchByName;
        private DateOnly SearchByReservationDate = Time.Today;
        private readonly DateOnly Today = Time.Today;
        public bool ShowReservationDateInEntries;
        private DocumentPhoto ActivePhoto;
        private TodaySelectorWidget TodaySelector;
        private TabViewComponent.TabItem[] _Tabs;

        /// <summary>
        /// Resolved once and cached. The first existing logo file becomes a root URL, which is
        /// HTML-encoded because it is placed inside a raw img tag.
        /// </summary>
        private string LogoUrlEncoded
            => _LogoUrl ??= WebUtility.HtmlEncode(TemplateRepository.GetRootUrlForPath(FirstFileExistingInTemplates("logo.png", "logo.jpg", "logo.svg")));

        /// <summary>
        /// Tries logo.png, logo.jpg and logo.svg in the location's template directory first, then
        /// the same names in the template root, and returns null if none exists.
        /// </summary>
        private string FirstFileExistingInTemplates(params string[] files) => new[] {TemplateRepositoryOfLocation.BaseDirectory, TemplateRepository.RootPath}
            .SelectMany(d => files.Select(f => Path.Combine(d, f))).FirstOrDefault(File.Exists);

        /// <summary>
        /// Keys the welcome node so the animation treats it as one element across redraws.
        /// </summary>
        private readonly object WelcomeScreenKey = new object();

        /// <summary>
        /// Day used by the today selector; the constructor may replace it with the forced today
        /// value.
        /// </summary>
        DateTime CurrentDay = Time.Now.Date;


        private VNode RenderWelcomeScreen()
        {
            return DOM.Div(Styles.SplashBox,
                DOM.Div(Styles.Logo,
                    DOM.RawCode($@"<img src=""{LogoUrlEncoded}"" style=""width:100%"" />")
                ),
                DOM.Fragment(LanguageList?.Select(LanguageWelcomeButton))
            ).WithKey(WelcomeScreenKey).WithAnimation(WaiverContainerAnimation);
        }

        private readonly string Location;
        private TemplateFile Template;
        /// <summary>
        /// Null means no search criteria; otherwise GetWaiverEntriesForStatus applies it before the
        /// status and location filter.
        /// </summary>
        private Func<WaiverProjection.WaiverEntry, bool> GlobalFilter;
        private WaiverProjection.WaiverEntry CurrentWaiver;
        private bool ConfirmationVisible;
        /// <summary>
        /// Static; when true, a new document gets no reservation date unless the argument supplies
        /// one.
        /// </summary>
        public static bool DoNotPrefillReservationDate;
        private readonly TimedAction AutoWelcomeOrReturn;
        private readonly Languages[] AvailableLanguages = {Languages.German};
        private readonly NodeAnimation WaiverContainerAnimation;

        /// <summary>
        /// Looked up on each access rather than cached.
        /// </summary>
        private TemplateRepository TemplateRepositoryOfLocation => TemplateRepository.GetRepositoryForLocation(Location);

        private void GotoWaiverFirstPage() => CurrentView = RenderPage;

        private VNode LanguageWelcomeButton(Languages lang)
        {
            // Choosing a language sets it on the session, cancels a pending auto-return and opens
            // a new document with the default template; the forward animation styles are set
            // before that.
            return DOM.Col(Styles.ActionButton, WithForwardAnimation(() =>
            {
                Session.Language = lang;
                AutoWelcomeOrReturn.Stop();
                StartNewDocument();
                Session.DebugState("newwaiver");
            }),
                DOM.Text(T.Welcome.GetText(lang)),
                DOM.Text(T.ClickHereToRegister.GetText(lang))
            );
        }


        private VNode RenderBackendScreen()
        {
            // Schedules the next redraw so entries added elsewhere appear in the list.
            UIContext.RefreshIn(RefreshInterval);
            return DOM.Div(Styles.BackendContainer,
                DOM.Div(Styles.BackendTabArea,
                    TabViewComponent.Render(Tabs[0].Windows.First(), Tabs, null)
                ),
                Form == null
                    ? DOM.Row(Styles.CriteriaAndDateBox, SearchBox())
                    : DOM.Fragment(
                        RenderPhotosForBackend(),
                        RenderFormPageForBackend()),
                ActivePhoto != null ? RenderActivePhoto() : null);
        }

        /// <summary>
        /// The Today link appears only when another date is selected, and All only when a date is
        /// set; All resets the date to default, which turns off the date criterion.
        /// </summary>
        private VNode SearchBox() =>
            DOM.Row(
                DOM.Input(SearchByName, SetSearchByName, null, T.Name, null).WithNotify(),
                DateInputComponent.DateInput(SearchByReservationDate, SetSearchByReservationDate, T.Reservation, null, Session.DateComponentOrder),
                DOM.Col(
                    SearchByReservationDate != Today ? DOM.Text(T.Today, () => SetSearchByReservationDate(Today)) : null,
                    SearchByReservationDate != default ? DOM.Text(T.All, () => SetSearchByReservationDate(default)) : null
                )
            );

        private void SetSearchByReservationDate(DateOnly date)
        {
            SearchByReservationDate = date;
            // Clearing the date to default searches all dates, so entries are then shown with
            // their reservation date.
            ShowReservationDateInEntries = date == default;
            UpdateGlobalFilter();
        }

        private void SetSearchByName(string name)
        {
            SearchByName = name;
            UpdateGlobalFilter();
        }

        /// <summary>
        /// Rebuilt on every change of name or date. Each space-separated search part must match the
        /// first, middle or last name, and a set date must equal the reservation date. For example,
        /// m ber matches an entry whose first name starts with m and whose last name contains ber.
        /// A name made only of spaces gives no parts, so All is true and only the date applies.
        /// </summary>
        private void UpdateGlobalFilter()
        {
            var noSearchByName = string.IsNullOrEmpty(SearchByName);
            var searchParts = SearchByName?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var noSearchByReservationDate = SearchByReservationDate == default;
            GlobalFilter = (noSearchByName) && noSearchByReservationDate
                ? null
                : w => w != null
                       && (noSearchByName || searchParts.All(s => NameMatches(w.FirstName, s) || NameMatches(w.MiddleName, s) || NameMatches(w.LastName, s)))
                       && (noSearchByReservationDate || w.ReservationDate == SearchByReservationDate);
        }

        /// <summary>
        /// A single character must be a prefix, while longer text may appear anywhere in the name;
        /// both ignore case in the current culture. An asterisk or null search matches every name,
        /// and a null name never matches any other search.
        /// </summary>
        private static bool NameMatches(string name, string search)
        {
            if (search == null || search == "*")
                return true;
            if (name == null)
                return false;
            if (search.Length == 1)
                return name.StartsWith(search, StringComparison.CurrentCultureIgnoreCase);
            else
                return name.Contains(search, StringComparison.CurrentCultureIgnoreCase);
        }

        private VNode RenderActivePhoto()
        {
            // Clicking the enlarged photo calls SetActivePhoto with null, which closes it.
            return DOM.Div(Styles.ActivePhoto, () => SetActivePhoto(null), RenderPhoto(ActivePhoto));
        }

        private static readonly DocumentPhoto[] EmptyPhotoList = new DocumentPhoto[0];

        /// <summary>
        /// Shows one snapshot button per known camera and one thumbnail per photo of the open
        /// entry; nothing is drawn when both lists are empty.
        /// </summary>
        private VNode RenderPhotosForBackend()
        {
            var cameras = SnapshotCamera.List;
            var photos = CurrentWaiver?.Photos ?? EmptyPhotoList;
            return cameras.Length == 0 && photos.Length == 0
                ? null
                : DOM.Div(Styles.BackendPhotoArea,
                    DOM.Fragment(cameras.Select(RenderSnapshotCamera)),
                    DOM.Fragment(photos.Select(RenderPhoto))
                );
        }

        private VNode RenderSnapshotCamera(SnapshotCamera camera)
        {
            return DOM.Button(camera.Name, () => TakeSnapshot(camera));
        }

        private VNode RenderPhoto(DocumentPhoto image) =>
            new VNode(VNodeType.Image)
            {
                Style = Styles.BackendPhoto,
                Value = image.Url,
                OnClick = () => SetActivePhoto(image)
            };

        private void SetActivePhoto(DocumentPhoto image)
        {
            // Toggles: clicking the photo that is already active closes it, and any other photo
            // replaces it.
            ActivePhoto = ActivePhoto == image ? null : image;
        }

        private void TakeSnapshot(SnapshotCamera camera)
        {
            // The camera passes each snapshot to AddPhoto of the open entry.
            camera.TakeSnapshot(CurrentWaiver.AddPhoto);
        }

        private IEnumerable<string> GetPhotosForForm()
        {
            yield break;
        }

        /// <summary>
        /// In the backend both ends of the page sequence offer Close instead of Prev or Next, and
        /// Next moves on without a completeness check.
        /// </summary>
        private VNode RenderFormPageForBackend()
        {
            return DOM.Div(Styles.BackendDetailArea,
                DOM.Div(Styles.WaiverContainerBackend,
                    RenderWaiverContainerForCurrentPage(),
                    DOM.Div(Styles.WaiverContainerFooter,
                        IsOnFirstPage ? DOM.Button(T.Close, Styles.SimpleFooterActionButton, CloseCurrentDocument) : DOM.Button(T.Prev, Styles.SimpleFooterActionButton, WithBackwardAnimation(GotoPreviousPage)),
                        IsOnLastPage
                            ? DOM.Button(T.Close, Styles.FooterActionButton, CloseCurrentDocument)
                            : DOM.Button(T.Next, Styles.FooterActionButton, GotoNextPage)
                    )));
        }

        /// <summary>
        /// Field values are copied into the entry before the EditWaiver command is sent with its
        /// ID. Then the entry and the form are dropped, so the backend returns to the search view.
        /// </summary>
        private void CloseCurrentDocument()
        {
            SaveFormValuesToCurrentWaiver();
            Application.Bus.Send(new Command.EditWaiver(CurrentWaiver.WaiverID, CurrentWaiver.Info));
            CurrentWaiver = null;
            Form = null;
        }

        /// <summary>
        /// Built once on first access. The Printed tab exists only when printing is supported, and
        /// its null placeholder is removed afterwards. Selecting the settings tab creates a fresh
        /// settings form from the current warning settings, and closing that form clears
        /// SettingsForm.
        /// </summary>
        private TabViewComponent.TabItem[] Tabs =>
            _Tabs ??= new[]
                {
                    TabItem(T.New, KeyNew, WaiverStatus.New),
                    SupportsPrint ? TabItem(T.Printed, KeyPrinted, WaiverStatus.Printed) : null,
                    TabItem(T.Deleted, KeyDeleted, WaiverStatus.Deleted),
                    TabItem(T.Signed, KeySigned, WaiverStatus.Signed),
                    new TabViewComponent.TabItem(T.Settings, null, () => SettingsForm = new WarningSettingsForm(ES.Projection<SettingsProjection>.Instance.Warning),
                        () => SettingsForm?.Render(() => SettingsForm = null)),
                }
                    .Where(t => t != null)
                    .ToArray();

        private TabViewComponent.TabItem TabItem(string text, object key, WaiverStatus waiverStatus)
        {
            // Selecting a status tab closes any open settings form; the list for that status is
            // rendered anew on each redraw.
            return new TabViewComponent.TabItem(text, null, () => SettingsForm = null, () => RenderDocumentList(waiverStatus))
                .WithKey(key);
        }

        private VNode ExportButton => DOM.Button(T.Export, Styles.SectionButton, ExportData);

        public object KeyNew { get; } = new object();

        public object KeyPrinted { get; } = new object();

        public object KeyDeleted { get; } = new object();

        public object KeySigned { get; } = new object();

        private VNode PrintAllButton => DOM.Button(T.PrintAll, Styles.SectionButton & Styles.LowerLeftAbsolute, PrintAll);

        private readonly bool SendEMail;
        private readonly bool AutoPrint;
        private readonly bool ShowBackend;
        private readonly string ReturnUrl;

        /// <summary>
        /// Prints the New entries the list would show: GlobalFilter and location apply, and at most
        /// the 100 newest are taken.
        /// </summary>
        private void PrintAll()
        {
            var docs = GetWaiverEntriesForStatus(WaiverStatus.New);
            foreach (var d in docs)
                PrintAndMarkAsPrinted(d);
        }

        private void ExportData()
        {
            // Only signed or printed entries are exported. They are deduplicated by trimmed first
            // name, last name and e-mail, keeping the first entry of each group.
            var docs = ES.Projection<WaiverProjection>.Instance.ToArray().Where(w => w.Status == WaiverStatus.Signed || w.Status == WaiverStatus.Printed).ToArray()
                .GroupBy(w => $"{w.FirstName?.Trim()} {w.LastName?.Trim()} {w.EMail?.Trim()}").Select(g => g.First()).ToArray();
            var sb = new StringBuilder();

            // Rows are ordered by creation time and written tab-separated: created, title, first
            // name, last name, gender code, birth date, street, zip, city and e-mail.
            foreach (var d in docs.OrderBy(w => w.Created))
            {
                string Handle(Func<WaiverInfo, string> getValue)
                {
                    return getValue(d.Info);
                }
                var born = Handle(w => w["DateOfBirth"]);
                var gender = Handle(w => w["Gender"]);
                string lang = "";
                string title = "";
                // Gender maps to a salutation and a one-letter code, and Other gets no salutation.
                // Any value other than these three throws and ends the export.
                switch (gender)
                {
                    case "Male":
                        title = "Herr";
                        lang = "m";
                        break;
                    case "Female":
                        title = "Frau";
                        lang = "w";
                        break;
                    case "Other":
                        title = "";
                        lang = "d";
                        break;
                    default:
                        throw new Exception("unknown gender");
                }
                var zip = Handle(w => w["ZipCode"]);
                var city = Handle(w => w["City"]);
                var street = Handle(w => w["StreetAddress"]);
                var line = d.Created + "\t" + title + "\t" + d.FirstName + "\t" + d.LastName + "\t" + lang + "\t" + born + "\t" + street + "\t" + zip + "\t" + city + "\t" + d.EMail;
                sb.AppendLine(line);
            }

            File.WriteAllText(@"c:\temp\export.txt", sb.ToString());
        }

        private VNode RenderDocumentList(WaiverStatus status)
        {
            var warningSettings = ES.Projection<SettingsProjection>.Instance.Warning;
            // Entries are grouped by template name, with each group headed by that name; the
            // print-all button appears on the New list only when printing is supported.
            return DOM.Div(Styles.WaiverDocumentsList,
                (status == WaiverStatus.New && SupportsPrint) ? PrintAllButton : null,
                DOM.Fragment(
                    GetWaiverEntriesForStatus(status).GroupBy(d => d.TemplateName).Select(g =>
                        DOM.Fragment(
                            DOM.Text(g.Key, Styles.WaiverTemplateName),
                            DOM.Fragment(g.Select(w => View(w, this, warningSettings))))))
            );
        }

        /// <summary>
        /// Looks up entries in the projection's per-day index using the date part of day.
        /// </summary>
        public static IEnumerable<WaiverProjection.WaiverEntry> WaiversByDay(DateTime day) => ES.Projection<WaiverProjection>.Instance.ByDate[DateOnly.FromDateTime(day)];

        /// <summary>
        /// Applies the search filter first, then status and location, where an empty Location means
        /// all locations. Results come newest first, capped at 100.
        /// </summary>
        private IEnumerable<WaiverProjection.WaiverEntry> GetWaiverEntriesForStatus(WaiverStatus status)
            => (GlobalFilter != null ? ES.Projection<WaiverProjection>.Instance.Where(GlobalFilter) : ES.Projection<WaiverProjection>.Instance)
                .Where(w => w.Status == status && (w.Location == Location || string.IsNullOrEmpty(Location)))
                .OrderByDescending(w => w.Created)
                .Take(100);

        public void Edit(WaiverProjection.WaiverEntry entry)
        {
            // Toggle: editing the entry that is already open closes it and drops the form.
            // Otherwise the entry's template is loaded and its first page is shown.
            OpenDocument(CurrentWaiver == entry ? null : entry);
            if (CurrentWaiver != null)
            {
                InitFormWithTemplate(CurrentWaiver.Template);
            }
            else
                Form = null;
        }

        /// <summary>
        /// Wraps an action so the quit confirmation is hidden first; a null action only hides it.
        /// </summary>
        private Action WithHideConfirmation(Action action)
        {
            return () =>
            {
                ConfirmationVisible = false;
                action?.Invoke();
            };
        }

        /// <summary>
        /// The marker style is set on both anchors before the action changes the view, so the
        /// following render animates in the chosen direction.
        /// </summary>
        private Action WithAnimation(Action action, Style markerStyle)
        {
            return () =>
            {
                WaiverContainerAnimation.Enter.Style = markerStyle; // animate content below marker
                WaiverContainerAnimation.Leave.Style = markerStyle; // animate content above marker
                action();
            };
        }

        private Action WithBackwardAnimation(Action action) => WithAnimation(action, Styles.AnimateBackward);

        private Action WithForwardAnimation(Action action) => WithAnimation(action, Styles.AnimateForward);

        private readonly Session Session;
        private readonly Languages DefaultLanguage;
        private readonly Languages[] LanguageList;

        /// <summary>
        /// Delegate for the active screen; Render calls it on every redraw.
        /// </summary>
        private Func<VNode> CurrentView;

        /// <summary>
        /// With a return URL the session leaves the app for that URL; otherwise the welcome screen
        /// is shown.
        /// </summary>
        private void GotoWelcomeOrReturn(string reason = null)
        {
            AutoWelcomeOrReturn.Stop();
            if (ReturnUrl != null)
            {
                Session.DebugState("gotourl " + ReturnUrl);
                Session.GotoUrl(ReturnUrl);
            }
            else
            {
                GotoWelcome(reason);
            }
        }

        /// <summary>
        /// Resets the session to the language captured at construction. A failure is only logged,
        /// so the welcome screen still appears. With a return URL the timer is restarted, so an
        /// idle welcome screen later leaves for that URL.
        /// </summary>
        private void GotoWelcome(string reason = null)
        {
            Session.DebugState("welcome " + reason);
            AutoWelcomeOrReturn.Stop();
            try
            {
                Session.Language = DefaultLanguage;
            }
            catch (Exception ex)
            {
                Session.DebugState($"error setting default language to {DefaultLanguage}: {ex}");
            }
            CurrentView = RenderWelcomeScreen;

            if (ReturnUrl != null)
                AutoWelcomeOrReturn.Start();
        }

        /// <summary>
        /// Builds a new, unsaved entry. The template comes from the parameter or the module
        /// default, and a language argument overrides the session language. The location,
        /// reservation date and any prefill arguments are added. The entry keeps a default ID until
        /// SubmitWaiver assigns one, and then the form is loaded and its first page shown.
        /// </summary>
        private void StartNewDocument(TemplateFile template = null, IArguments arguments = null)
        {
            if (template == null)
                template = Template;
            if (LanguageInfo.FromCode(arguments?["language"]) is { } language)
                Session.Language = (Languages)language;
            var lang = (LanguageInfo)Session.Language;
            var now = Time.Now;
            Session.DebugState($"start new document with template {template} and language {lang} @{now}");
            var info = new WaiverInfo();
            {
                info.Add("Template", template.Name);
                info.Add("Language", lang.Code);
                // Location is never null after the constructor, so an empty location is still
                // recorded.
                if (Location != null)
                    info.Add("Location", Location);
                var reservationDate = DefaultReservationDateFromArgs(arguments);
                // Falls back to today unless prefill is disabled, in which case the default date
                // is stored.
                if (reservationDate == default && !DoNotPrefillReservationDate)
                    reservationDate = now.Date;
                info.Add("ReservationDate", DocumentField.StringFromDate(DateOnly.FromDateTime(reservationDate)));
                if (arguments != null)
                {
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.FirstName), "firstname", "first");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.LastName), "lastname", "last");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.HomeEmail), "email");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.StreetAddress), "add1", "address");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.City), "city");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.State), "state");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.ZipCode), "postcode", "zip");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.Country), "country");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.HomePhonenumber), "phone", "tel");
                    SetFieldFromArg(info, arguments, nameof(WaiverInfo.BookingNumber), "booking", "");

                    // A full name overrides firstname and lastname. It is split on single spaces,
                    // the first word becomes the first name and the last word the last name, so a
                    // b c gives a and c and drops b, and a single word fills both fields.
                    var name = arguments["name"];
                    if (name != null)
                    {
                        var parts = name.Split(' ');
                        info[nameof(WaiverInfo.FirstName)] = parts.First();
                        info[nameof(WaiverInfo.LastName)] = parts.Last();
                    }
                }
            }

            var document = new WaiverProjection.WaiverEntry(default, now, info);
            OpenDocument(document);
            InitFormWithTemplate(template);
            GotoWaiverFirstPage();
        }

        /// <summary>
        /// The first argument name that has a value wins, and later names are ignored;
        /// Dictionary.Add throws if the field already exists.
        /// </summary>
        private static void SetFieldFromArg(Dictionary<string, string> fields, IArguments arguments, string fieldName, params string[] paramNames)
        {
            foreach (var p in paramNames)
            {
                var value = arguments[p];
                if (value != null)
                {
                    fields.Add(fieldName, value);
                    return;
                }
            }
        }

        private VNode RenderWaiverContainerForCurrentPage()
        {
            // Field-use state is cleared before each render of the current page;
            // DoIfPageIsComplete later reads the InUse flags of that page.
            Form.ResetFieldUse();
            return DOM.Div(Styles.WaiverContainerContent,
                CurrentPage?.Render()
            );
        }

        private VNode RenderPage()
        {
            // Keyed by the current page, so a page change produces a new node and triggers the
            // enter and leave animation; the start marker is the focus target after Next.
            return DOM.Div(Styles.WaiverContainer,
                DOM.Div(Styles.StartOfPage), //start of page
                RenderWaiverContainerForCurrentPage(),
                RenderNavigationButtons()
            ).WithKey(CurrentPage).WithAnimation(WaiverContainerAnimation);
        }

        private VNode RenderNavigationButtons()
        {
            // Entry and exit pages get no footer.
            if (CurrentPage.IsEntryPage || CurrentPage.IsExitPage)
                return null;
            // On the first page Cancel asks for confirmation before quitting, and Next and Submit
            // run only when the page is complete.
            return DOM.Div(Styles.WaiverContainerFooter,
                ConfirmationVisible
                    ? DOM.Div(Styles.WaiverConfirmationPopup,
                        DOM.Text(T.DoYouReallyWantToQuit),
                        DOM.Button(T.No, Styles.SimpleFooterActionButton, WithHideConfirmation(null)),
                        DOM.Button(T.Yes, Styles.FooterActionButton, WithHideConfirmation(WithBackwardAnimation(() => GotoWelcomeOrReturn("yesquit")))))
                    : DOM.Fragment(
                        IsOnFirstPage
                            ? DOM.Button(T.Cancel, Styles.SimpleFooterActionButton, () => ConfirmationVisible = true)
                            : DOM.Button(T.Prev, Styles.SimpleFooterActionButton, WithBackwardAnimation(GotoPreviousPage)),
                        IsOnLastPage
                            ? DOM.Button(T.Submit, Styles.FooterActionButton, DoIfPageIsComplete(WithForwardAnimation(SubmitWaiver)))
                            : DOM.Button(T.Next, Styles.FooterActionButton, DoIfPageIsComplete(WithForwardAnimation(GotoNextPageAndFocusToStartOfPage)))
                    )
            );
        }

        private void GotoNextPageAndFocusToStartOfPage()
        {
            GotoNextPage();
            // Moves focus to the start-of-page marker so the new page is scrolled into view from
            // its top.
            UIContext.SetFocusTo(Styles.StartOfPage, FocusFlags.ScrollIntoView);
        }

        /// <summary>
        /// The check runs when the button is pressed, not when it is rendered. If a field is
        /// missing, the action is skipped, missing fields are shown and focus moves to a missing
        /// marker.
        /// </summary>
        private Action DoIfPageIsComplete(Action action) =>
            () =>
            {
                if (SomethingMissingOnCurrentPage)
                {
                    // Logs the ID of the first in-use missing field; Fields may be null.
                    Session.DebugState("missing field " + CurrentPage.Fields?.FirstOrDefault(f => f.InUse && f.Missing)?.ID);
                    Form.ShowMissing = true;
                    UIContext.SetFocusTo(Styles.Missing);
                }
                else
                    action();
            };

        public void Kill()
        {
            // Stops the timer so no later welcome or return navigation happens.
            AutoWelcomeOrReturn.Stop();
        }

        public static bool IgnoreMissingFields = false;

        private static readonly object ThankYouKey = new object();

        private VNode ThankYou()
        {
            return DOM.Div(Styles.WaiverContainer,
                DOM.Div(Styles.WaiverContainerContent,
                    DOM.Text(T.ThanksForYourRegistration, Styles.WaiverBigInfoText),
                    DOM.Button(T.RegisterNextOne, Styles.ActionButton, () => GotoWelcome("fromthankyou"))
                )
            ).WithKey(ThankYouKey).WithAnimation(WaiverContainerAnimation);
        }

        private static VNode FieldConfirmation(Field field)
        {
            return DOM.Row(
                DOM.Text(field.Label, Styles.FieldConfirmationLabel),
                DOM.Text(field.Value, Styles.FieldConfirmationText));
        }

        private void InitFormWithTemplate(TemplateFile template)
        {
            // Needs an open entry, because loading fills the form from it; the index is reset to
            // the first page afterwards.
            if (CurrentWaiver == null) throw new Exception("cannot load template pages without waiver document");
            LoadTemplateFile(template);
            CurrentPageIndex = 0;
        }

        public void OpenDocument(WaiverProjection.WaiverEntry entry)
        {
            // Only sets the entry; callers load the form through InitFormWithTemplate.
            CurrentWaiver = entry;
        }

        /// <summary>
        /// Values are saved, and a new aggregate ID is created, sent with the SubmitWaiver command
        /// and stored on the entry so later edits target it. E-mail goes out on a thread-pool
        /// thread using a captured reference, since CurrentWaiver can change before it runs, and
        /// errors there do not reach the visitor.
        /// </summary>
        private void SubmitWaiver()
        {
            SaveFormValuesToCurrentWaiver();
            var id = AggregateID<Waiver.BC.Waiver>.Create();

            Application.Bus.Send(new Command.SubmitWaiver(id, CurrentWaiver.Info));
            Session.DebugState($"waiver submit {id}");

            CurrentWaiver.WaiverID = id;

            if (AutoPrint)
                PrintAndMarkAsPrinted(CurrentWaiver);

            if (SendEMail)
            {
                var w = CurrentWaiver;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        WaiverEntryComponent.SendEMail(w);
                    }
                    catch (Exception)
                    {
                    }
                });
            }

            // With an exit page, the page cache is set directly while the index stays the same, so
            // the exit page shows until the index changes and OnRunApp can detect it. The timer
            // starts there only with a return URL, whereas the thank-you screen always starts it.
            if (Form.ExitPage != null)
            {
                _CurrentPage = Form.ExitPage;
                if (ReturnUrl != null)
                    AutoWelcomeOrReturn.Start();
            }
            else
            {
                CurrentView = ThankYou;
                AutoWelcomeOrReturn.Start();
            }
        }

        private void Reload(string file)
        {
            // The changed file name is not used; values are saved before the current template is
            // reloaded, so entries survive the reload.
            SaveFormValuesToCurrentWaiver();
            LoadCurrentTemplateFile();
            UIContext.Refresh();
        }

        /// <summary>
        /// Set only when a real template file exists; LoadCurrentTemplateFile and Reload read it.
        /// </summary>
        private TemplateFile CurrentTemplateFile;

        private void LoadTemplateFile(TemplateFile template)
        {
            // A template without a form path gets a one-page placeholder form asking for an HTML
            // template, and a path that does not exist throws.
            var htmlFile = template.FormPath;
            if (htmlFile != null && !File.Exists(htmlFile))
                throw new Exception("missing file " + htmlFile);
            if (htmlFile == null)
            {
                Form = new DocumentForm
                {
                    Pages = new[]
                    {
                        new DocumentPage("<div>please create *.html template file in " +
                                         HTMLEncoding.String2UnicodeHTML(Path.GetFullPath(Application.TemplatePath)) +
                                         " and save it as utf8 with or without bom</div>")
                    },
                    Fields = new DocumentField[]
                    {
                        new DocumentField{ID="name", TypeName="text"}
                    },
                    LanguageList = new[] {Languages.German}
                };
            }
            else
            {
                CurrentTemplateFile = template;
                LoadCurrentTemplateFile();
            }

            // With the watch setting, file changes publish the path and Reload runs on the UI
            // thread. The watcher is static and created once with the first path, while each load
            // adds a subscription.
            if (Application.HasArgumentOrSetting("watch"))
            {
                Watcher ??= new DelayFileSystemWatcher(htmlFile) { DelayedAction = () => EventHub<string>.Publish(htmlFile) };
                FileChanged = EventHub<string>.Subscribe(UIContext.GetThreadSafeAction<string>(Reload));
            }
        }

        private void LoadCurrentTemplateFile()
        {
            // Loads the form, registers its CSS and fills it from the open entry. Navigate(0) then
            // clears the cached page, keeps the index within the new page count and writes values
            // back.
            Form = TemplateLoader.Load(CurrentTemplateFile.FormPath);
            Session.RegisterCustomStyleSheet("templatestyles", Form.CSS);
            Form.LoadFromWaiverEntry(CurrentWaiver, print: false, autoPrint: AutoPrint);
            Navigate(0);
        }

        private void SaveFormValuesToCurrentWaiver()
        {
            // Serialized form values overwrite matching keys in the entry's info while other keys
            // remain; without a form nothing happens.
            if (Form == null) return;

            var info = CurrentWaiver.Info;
            var fields = Form.SerializeFields();

            foreach ((var n, var v) in fields)
            {
                info[n] = v;
            }

            CurrentWaiver.SetWaiverInfo(info);
        }

        private DocumentPage _CurrentPage;

        /// <summary>
        /// Cached until CurrentPageIndex is set; SubmitWaiver sets the cache directly to the exit
        /// page.
        /// </summary>
        public DocumentPage CurrentPage => _CurrentPage ??= Form?.Pages[CurrentPageIndex];

        public void GotoPreviousPage()
        {
            Navigate(-1);
        }

        public void GotoNextPage()
        {
            Navigate(+1);
        }

        public bool IsOnFirstPage => CurrentPageIndex == 0;

        /// <summary>
        /// Reads Form, so it needs a loaded form.
        /// </summary>
        public bool IsOnLastPage => CurrentPageIndex == Form.Pages.Length - 1;

        private void Navigate(int dir)
        {
            // The index is clamped to the form's pages, so Prev on the first page and Next on the
            // last stay put; with 3 pages, index 2 plus 1 stays 2. Navigating also hides
            // missing-field marks and saves values.
            CurrentPageIndex = MinMax(CurrentPageIndex + dir, 0, Form.Pages.Length - 1);
            Form.ShowMissing = false;
            SaveFormValuesToCurrentWaiver();
            Session.DebugState("navigate to page " + CurrentPageIndex);
        }

        private static int MinMax(int val, int min, int max)
        {
            if (val < min) return min;
            if (val > max) return max;
            return val;
        }

        /// <summary>
        /// Only fields in use on the current page count, and the static IgnoreMissingFields setting
        /// turns the check off.
        /// </summary>
        public bool SomethingMissingOnCurrentPage => CurrentPage.SomethingInUseMissing && !IgnoreMissingFields;

        private int _CurrentPageIndex;
        private static ACL.Sys.DelayFileSystemWatcher Watcher;
        private Action<string> FileChanged;

        public int CurrentPageIndex
        {
            get => _CurrentPageIndex;
            set
            {
                // Setting the index clears the cached page so CurrentPage reads Form.Pages again.
                _CurrentPageIndex = value;
                _CurrentPage = null;
            }
        }

        /// <summary>
        /// Checkbox values are stored as the text True; a missing field counts as unchecked.
        /// </summary>
        private static bool HasCheckedField(WaiverProjection.WaiverEntry w, string fieldName) => w.Info.TryGetValue(fieldName, out var value) && value == "True";

        private static bool HasRadioRef(WaiverProjection.WaiverEntry w) =>
            HasCheckedField(w, nameof(WaiverInfo.RefRadio));

        private static bool HasTrialMembership(WaiverProjection.WaiverEntry w) => HasCheckedField(w, nameof(WaiverInfo.TrialMembership));
    }
}
