/*
 * Checks an email address in two steps. First the domain after the first @ is converted to its
 * ASCII (IDN) form. Then a loose pattern is tested with a time limit. Timeouts and invalid domain
 * names give false instead of throwing.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Waiver.Model
{
    public class ValidationUtils
    {
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return false;

            try
            {
                // Normalize the domain
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                    RegexOptions.None, TimeSpan.FromMilliseconds(200));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                // IdnMapping.GetAscii throws ArgumentException for a domain name it cannot map.
                return false;
            }

            try
            {
                // The pattern requires exactly one @, no whitespace, and a dot with text on both
                // sides somewhere after the @.
                return Regex.IsMatch(email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        internal static string DomainMapper(Match match)
        {
            var idn = new IdnMapping();
            // Group 2 is everything after the first @. If that text contains a second @, the
            // pattern below rejects the address.
            string domainName = idn.GetAscii(match.Groups[2].Value);

            return match.Groups[1].Value + domainName;
        }
    }
}
