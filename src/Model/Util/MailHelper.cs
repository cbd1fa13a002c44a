using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace Waiver.Model.Util
{
    /// <summary>
    /// Helper for sending mails
    /// </summary>
    public class MailHelper
    {
        // https://www.codeproject.com/Questions/1179830/DNSquerywithcheckformailserver
        private static ACL.Sys.Cache<string, bool> DomainIsValid = new(IsValidDomain);
        public static bool DebugInvalidEMailAddresses = true;

        /// <summary>
        /// Build 1 e-mail from a given set of e-mail addresses and 1 or more optional attachments.
        /// </summary>
        public static List<MailMessage> BuildMessage(string mailFrom, List<string> mailToList, List<string> mailCcList
        , List<string> mailBccList, string mailAlternateTo, string mailSubject, string mailBody, NameValueCollection mailAdditionalHeaders
        , List<Attachment> mailAttachmentList)
        {
            try
            {
                // Create message and set header with SMTP server.
                var mail = new MailMessage();
                //just in case there are some special language characters
                mail.BodyEncoding = Encoding.UTF8;
                mail.SubjectEncoding = Encoding.UTF8;
                mail.From = new MailAddress(mailFrom);

                int recipientCount = 0;
                
                var failedRecipients = new List<string>();
                Action<List<string>, MailAddressCollection> handleRecipients = new Action<List<string>, MailAddressCollection>((list, addresses) =>
                {
                    // A null list is skipped. Empty entries are dropped silently; only non-empty
                    // invalid ones are reported as failed.
                    if(list!=null)
                    foreach (string email in list)
                    {
                        if (IsValidEmail(email))
                        {
                            // Addresses are added trimmed, because validation also trimmed them.
                            addresses.Add(email.Trim());
                            recipientCount++;
                        }
                        else if (!String.IsNullOrEmpty(email))
                        {
                            failedRecipients.Add(email);
                        }
                    }
                });

                handleRecipients(mailToList, mail.To);
                handleRecipients(mailCcList, mail.CC);
                handleRecipients(mailBccList, mail.Bcc);

                mail.Subject = mailSubject;
                mail.IsBodyHtml = false;
                mail.Body = mailBody;

                // Add optional additional headers.
                if (mailAdditionalHeaders != null)
                {
                    // Merges the extra headers into the headers the message already has.
                    mail.Headers.Add(mailAdditionalHeaders);
                }

                // Add optional attachment(s).
                if (mailAttachmentList != null)
                {
                    mailAttachmentList
                        .Where(a => a != null)
                        .ToList()
                        .ForEach(attachment =>
                        {
                            mail.Attachments.Add(attachment);
                        });
                }

                // Create return object
                var mailList = new List<MailMessage>();
                
                // we have at least 1 valid recipient, so now we can send it
                if (recipientCount > 0)
                {
                    // With no valid recipient the main message is never sent; its content only
                    // travels in the fallback notice.
                    mailList.Add(mail);
                }
                // there are some failed e-mail addresses, so we build another message and notify the alternate collection
                if (failedRecipients.HasItem())
                {
                    // The fallback notice repeats the subject and body as plain text and has no
                    // attachments.
                    var alternateMail = new MailMessage();
                    alternateMail.BodyEncoding = Encoding.UTF8;
                    alternateMail.SubjectEncoding = Encoding.UTF8;
                    alternateMail.From = new MailAddress(mailFrom);
                    alternateMail.Subject = "Unzustellbare E-Mail";

                    alternateMail.IsBodyHtml = false;
                    alternateMail.Body = "Diese E-Mail konnte an folgende(n) E-Mail-Empfänger nicht versendet werden: "
                        + String.Join("; ", failedRecipients)
                        + ".\nBetreff: " + mailSubject + "\nInhalt:\n" + mailBody + "\n";

                    // A null or malformed fallback address throws here, and the caller gets the
                    // exception.
                    alternateMail.To.Add(mailAlternateTo);
                    mailList.Add(alternateMail);
                }
                return mailList;

            }
            catch(Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Checks if a given e-mail address is valid (optionally check if is a trusted domain)
        /// </summary>
        /// <param name="rawEmail">Address to check.</param>
        public static bool IsValidEmail(string rawEmail, bool trim=true, bool checkDomain = false)
        {
            // .Net framework: https://learn.microsoft.com/en-us/dotnet/standard/base-types/how-to-verify-that-strings-are-in-valid-email-format
            // Java https://www.baeldung.com/java-email-validation-regex
            if (string.IsNullOrEmpty(rawEmail)) return false;
            string? email = trim ? rawEmail.Trim() : rawEmail;
            if (string.IsNullOrEmpty(email)) return false;
            
            var regex = new Regex(@"(?<Name>[\w-]+(?:\.[\w-]+)*)@(?<Domain>(?:[\w-]+\.)+(?<TopLevel>[a-zA-Z]{2,6}))");
            var match = regex.Match(email);
            // Match finds a substring, so comparing with the whole input rejects extra characters
            // before or after the address.
            if (email != match.Value)
            {
                return false;
            }
            if (checkDomain)
            {
                int index = email.LastIndexOf("@");
                string domain = email.Substring(index + 1).ToLower();
                if (!DomainIsValid[domain]) return false;
            }
            return true;
        }

        /// <summary>
        /// A domain counts as valid only if it has at least one MX record.
        /// </summary>
        private static bool IsValidDomain(string domain)
        {
            var recs = new Heijden.DNS.Resolver().Query(domain, Heijden.DNS.QType.MX);
            return recs.RecordsMX.Length > 0;
        }
    }
}
