/*
 * Renders one waiver entry as an animated card whose main button and "..." popup actions depend on
 * the entry's status and on whether printing is supported. Actions that move the entry first close
 * the popup and point the leave animation at the parent's target section, then call the entry's
 * own method. Printing, PDF preview and e-mail all render the entry's template to UTF-8 HTML and
 * hand it to the print server, either to print or to convert to PDF. The PDF preview caches the
 * converted result per component and reconverts only when the rendered HTML bytes change.
 */
using ACL.Net;
using ACL.UI.React;
using Waiver.BC.Settings;
using static Waiver.BC.WaiverProjection;
using Waiver.Model;
using Waiver.Local;
using ACL.Sys;
using ACL.EMailEngine;
using ACL.Imaging;
using System.Text;

using MailboxAddress = MimeKit.MailboxAddress;
using ACL.TemplateEngine;
using PrintServer;
using System;
using System.Linq;

namespace Waiver.UI
{
    public class WaiverEntryComponent
    {
        /// <summary>
        /// Static, so it affects every card: when true, new entries lead with Print and can be
        /// marked as printed; when false, they lead with Sign and printing does not change the
        /// status.
        /// </summary>
        public static bool SupportsPrint = true;

        /// <summary>
        /// When true, the print button serves the rendered HTML as content instead of sending it to
        /// a printer.
        /// </summary>
        public static bool PrintAsHtmlForTest = false;

        /// <summary>
        /// Its Leave anchor is set just before an action runs, so the card animates toward the
        /// section the entry moves to.
        /// </summary>
        readonly NodeAnimation Animation = new NodeAnimation() { Mode = NodeAnimation.Modes.ByRefPoint };

        /// <summary>
        /// Replaced whenever a different entry instance arrives, giving the card a new identity.
        /// </summary>
        object Key;

        WaiverEntry Entry;
        FormModule Parent;
        /// <summary>
        /// Null means the popup is hidden; a non-null value is both the popup's node key and its
        /// focus target.
        /// </summary>
        object PopupKey;

        public static VNode View(WaiverEntry entry, FormModule parent, WarningSettingsInfo warningSettings)
        {
            return new ComponentNode<WaiverEntryComponent>(state =>
            {
                // State is reset only for a new entry instance, so re-rendering the same entry
                // keeps an open popup open.
                if (!ReferenceEquals(state.Entry, entry))
                {
                    state.Entry = entry;
                    state.Parent = parent;
                    state.Key = new object();
                }

                return state.Render(warningSettings);
            }, entry);
        }

        /// <summary>
        /// The anchor is set before the action runs, so any render the action causes already sees
        /// where the card should leave to.
        /// </summary>
        System.Action OnClickWithAnimationTo(System.Action action, object to)
        {
            return (() =>
            {
                HidePopup();
                Animation.Leave = new NodeAnimation.Anchor() { RefPoint = to };
                action();
            });
        }

        public VNode Render(WarningSettingsInfo warningSettings)
        {
            if (Entry == null)
                return null;

            VNode button1 = null;
            VNode button2 = null;
            // Null buttons stand for omitted actions. For example, a New entry with SupportsPrint
            // true gets Print as its main button and PDF, Delete, Edit and Mark as printed in the
            // popup; with SupportsPrint false it gets Sign, and Print moves into the popup.
            switch (Entry.Status)
            {
                case WaiverStatus.New:
                    button1 = SupportsPrint ? PrintButton : SignButton;
                    button2 = DOM.Col(SupportsPrint ? null : PrintButton, PDFButton, DeleteButton, EditButton, SupportsPrint ? MarkAsPrintedButton : null);
                    break;

                case WaiverStatus.Printed:
                    button1 = SignButton;
                    button2 = DOM.Col(PrintButton, PDFButton, DeleteButton, EditButton);
                    break;

                case WaiverStatus.Deleted:
                    button1 = null;
                    button2 = DOM.Col(SupportsPrint ? PrintButton : null, PDFButton, SignButton, EditButton, SupportsPrint ? MarkAsPrintedButton : null);
                    break;

                case WaiverStatus.Signed:
                    button1 = null;
                    button2 = DOM.Col(PrintButton, PDFButton, EditButton, SupportsPrint ? MarkAsPrintedButton : null);
                    break;
            }


            // Any warning adds the Warning style to the card and one text row per warning.
            string[] warnings = Entry.GetWarnings(warningSettings).ToArray();

            // Clicking the card body opens the entry for editing; the popup closes on click or
            // when it loses focus.
            return DOM.Col(Styles.Card & Styles.CardBody & Styles.AnimatedCard & (warnings.Length > 0 ? Styles.Warning : null), EditEntry,
                DOM.Row(DOM.Text(Entry.FullName)),
                DOM.Row(DOM.Text(Parent.ShowReservationDateInEntries ? Entry.ReservationDate.ToShortDateString() : Entry.Created.ToString("g"))),
                DOM.Fragment(warnings?.Select(w => DOM.Row(DOM.Text(w)))),
                DOM.Row(button1, DOM.Text("...", ShowPopup), PopupKey != null ? DOM.Div(Styles.Card & Styles.CardBody & Styles.PopupRight, HidePopup, button2).WithKey(PopupKey).WithOnFocusOut(() => { HidePopup(); return true; }) : null)
            ).WithKey(Key).WithAnimation(Animation);
        }

        void ShowPopup()
        {
            // The fresh key both opens the popup and gives it focus, so its focus-out handler can
            // close it when the user clicks elsewhere.
            UIContext.SetFocusTo(PopupKey = new object());
        }

        void HidePopup()
        {
            PopupKey = null;
        }

        VNode MarkAsPrintedButton => DOM.Button(T.MarkAsPrinted, Styles.SectionButton, OnClickWithAnimationTo(Entry.MarkAsPrinted, Parent.KeyPrinted));

        void EditEntry() => Parent.Edit(Entry);

        VNode EditButton => DOM.Button(T.Edit, Styles.SectionButton, () =>
        {
            HidePopup();
            EditEntry();
        });


        VNode DeleteButton => DOM.Button(T.Delete, Styles.SectionButton, OnClickWithAnimationTo(Entry.PretendDeletion, Parent.KeyDeleted));

        VNode SignButton => DOM.Button(T.ToSign, Styles.SectionButton, OnClickWithAnimationTo(Entry.MarkAsSigned, Parent.KeySigned));

        VNode PrintButton
        {
            get
            {
                // Prints and marks the entry, then animates the card toward the printed section.
                var node = DOM.Button(T.Print, Styles.SectionButton, OnClickWithAnimationTo(() => PrintAndMarkAsPrinted(Entry), Parent.KeyPrinted));
                if (PrintAsHtmlForTest)
                {
                    // In test mode the click is removed and the content callback returns the HTML
                    // instead.
                    node.OnClick = null;
                    node.OnContent = () =>
                    {
                        HidePopup();
                        return PrintAsHtmlMimeContent(Entry);
                    };
                }

                return node;
            }
        }

        /// <summary>
        /// Paired with CachedPDFMimeContent: the PDF is reused as long as freshly rendered HTML
        /// matches these bytes.
        /// </summary>
        byte[] CachedHtmlBytes;

        MimeContent CachedPDFMimeContent;

        IMimeContent PrintAsPDFMimeContent(WaiverEntry doc)
        {
            var htmlBytes = PrintToHtml(doc);
            // The first call always converts, because the cache starts null and BytesDiffer treats
            // null as different. While the bytes match, the cached PDF keeps the file name it got
            // when first built.
            if (BytesDiffer(htmlBytes, CachedHtmlBytes))
            {
                var pdfBytes = Server.ConvertBytesToPdf(GetDocHtmlFileName(doc), htmlBytes);
                CachedPDFMimeContent = new MimeContent(pdfBytes, MimeTypeMapper.GetMimeType("x.pdf"), GetDocPdfFileName(doc));
                CachedHtmlBytes = htmlBytes;
            }

            return CachedPDFMimeContent;
        }

        VNode PDFButton => DOM.Button(T.PDF, Styles.SectionButton, () =>
        {
            HidePopup();
            Parent.PreviewPDF(() => PrintAsPDFMimeContent(Entry));
        });

        public static void PrintAndMarkAsPrinted(WaiverEntry registration)
        {
            // Printing comes first, so if the template is missing the exception stops the entry
            // from being marked.
            Print(registration);
            if (SupportsPrint)
            {
                registration.MarkAsPrinted();
            }
        }

        public static void SendEMail(WaiverEntry registration)
        {
            // The PDF is rendered before the address check, so a missing template throws even for
            // entries without an e-mail address.
            var pdf = PrintAsPDFMimeContentUncached(registration);

            var email = registration.EMail?.Trim();
            if (string.IsNullOrEmpty(email)) return;

            var eMailTemplate = registration.Template;
            Renderer.RenderEMailFromFile(eMailTemplate.EMailPath, registration, out var eMailSubject, out var eMailBody, out var eMailTitle);

            // The mail title falls back to "Registration" when the template gives none, and the
            // PDF is the only attachment.
            Mailer.Send(MailboxAddress.Parse(email), eMailTitle ?? "Registration", eMailBody, eMailSubject, new IMimeContent[] { pdf });
        }

        /// <summary>
        /// Either array being null counts as different, as do different lengths; equal arrays
        /// scanned from start return false. For example, [1,2] against [1,3] returns true at index
        /// 1.
        /// </summary>
        static bool BytesDiffer(byte[] bytes1, byte[] bytes2, int start = 0)
        {
            if (bytes1 == null || bytes2 == null) return true;
            if (bytes1.Length != bytes2.Length) return true;
            if (start >= bytes1.Length) return false;

            for (int i = start; i < bytes1.Length; ++i)
            {
                if (bytes1[i] != bytes2[i]) return true;
            }

            return false;
        }

        /// <summary>
        /// Always converts, with no per-instance cache, so it can be called from static code such
        /// as SendEMail.
        /// </summary>
        public static IMimeContent PrintAsPDFMimeContentUncached(WaiverEntry entry)
        {
            var bytes = Server.ConvertBytesToPdf(GetDocHtmlFileName(entry), PrintToHtml(entry));
            return new MimeContent(bytes, MimeTypeMapper.GetMimeType("x.pdf"), GetDocPdfFileName(entry));
        }

        public static IMimeContent PrintAsHtmlMimeContent(WaiverEntry entry)
        {
            var htmlBytes = PrintToHtml(entry);
            // The charset is appended because PrintToHtml always encodes as UTF-8.
            return new MimeContent(htmlBytes, MimeTypeMapper.GetMimeType("x.html") + "; charset=utf-8", GetDocHtmlFileName(entry));
        }

        static byte[] PrintToHtml(WaiverEntry entry)
        {
            TemplateFile template = entry.Template;
            // The print template is used when set; otherwise the form template is printed.
            string path = template.PrintPath ?? template.FormPath;
            if (!System.IO.File.Exists(path))
            {
                throw new Exception("missing print template " + path);
            }

            DocumentForm doc = TemplateLoader.Load(path);
            doc.LoadFromWaiverEntry(entry);
            string text = doc.Print();
            return Encoding.UTF8.GetBytes(text);
        }

        static string GetDocHtmlFileName(WaiverEntry doc)
        {
            // Prefix, then the waiver ID, then the UTC time to the second as yyyyMMddHHmmss: ID 42
            // gives the prefix followed by "42.", a 14-digit timestamp and ".html".
            return WaiverStore.WaiverFilePrefix + doc.WaiverID.ID + "." + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".html";
        }

        static string GetDocPdfFileName(WaiverEntry doc)
        {
            // Derived by swapping the extension, so a PDF built in the same second as its HTML
            // file shares that file's stem.
            return System.IO.Path.ChangeExtension(GetDocHtmlFileName(doc), ".pdf");
        }

        static void Print(WaiverEntry doc)
        {
            // The rendered HTML goes to the print server for the printer at the entry's location.
            Server.Print(GetDocHtmlFileName(doc), PrintToHtml(doc), location: doc.Location);
        }
    }
}
