// Stand-in for a mail server (ACL.EMailEngine.Mailer): the message is built with MimeKit (sender from the
// setting "mailfrom") and written as an .eml file into the pickup folder (setting "mailpickup"), where a
// mail transfer agent's pickup service (or a test) takes it.
using ACL.Net;
using MimeKit;
using IMimeContent = ACL.Net.IMimeContent;
using Settings = ACL.UI.Manager.Application;

namespace ACL.EMailEngine;

public static class Mailer
{
	public static string PickupFolder => Settings.ArgumentOrSetting( "mailpickup" ) is { Length: > 0 } s ? s : "mailpickup";
	public static string From => Settings.ArgumentOrSetting( "mailfrom" ) is { Length: > 0 } s ? s : "waiver@localhost";

	/// <summary>Writes an HTML mail with attachments to the pickup folder and returns the .eml file's path.
	/// The subject is <paramref name="subject"/>, or <paramref name="title"/> when the subject is empty.</summary>
	public static string Send( MailboxAddress to, string title, string htmlBody, string subject, IMimeContent[] attachments )
	{
		var message = new MimeMessage();
		message.From.Add( MailboxAddress.Parse( From ) );
		message.To.Add( to );
		message.Subject = string.IsNullOrWhiteSpace( subject ) ? title ?? "" : subject;
		message.Date = DateTimeOffset.Now;
		var body = new BodyBuilder { HtmlBody = htmlBody ?? "" };
		foreach ( var a in attachments ?? Array.Empty<IMimeContent>() )
			body.Attachments.Add( a.FileName ?? "attachment", a.GetBytes(), ContentType.Parse( a.MimeType ?? MimeTypeMapper.GetMimeType( a.FileName ) ) );
		message.Body = body.ToMessageBody();

		Directory.CreateDirectory( PickupFolder );
		var path = Path.Combine( PickupFolder, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.eml" );
		message.WriteTo( path + ".part" );                  // a pickup service never sees a half-written file
		File.Move( path + ".part", path );
		return path;
	}
}
