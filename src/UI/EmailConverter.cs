/*
 * Accepts email text only if MailHelper validates it with trimming and a domain check, returning
 * PropertyConverter.Error otherwise and the original, untrimmed text when valid.
 */
using ACL.UI.React;
using Waiver.Model.Util;

namespace Waiver.UI;

class EmailConverter : PropertyConverter
{
	public static EmailConverter Instance = new EmailConverter();

	public override object ConvertFromString(String email)
	{
		if (!MailHelper.IsValidEmail(email, trim: true, checkDomain: true))
		{
			return PropertyConverter.Error;
		}
		return email;
	}
}
