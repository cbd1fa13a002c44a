// Stand-in for the framework's ACL.Net content types: bytes with a MIME type and a file name.
namespace ACL.Net;

public interface IMimeContent
{
	string MimeType { get; }
	string FileName { get; }
	byte[] GetBytes();
}

public class MimeContent : IMimeContent
{
	private readonly byte[] Bytes;
	public string MimeType { get; }
	public string FileName { get; }

	public MimeContent( byte[] bytes, string mimeType, string fileName )
	{
		Bytes = bytes;
		MimeType = mimeType;
		FileName = fileName;
	}

	public byte[] GetBytes() => Bytes;
}

/// <summary>A file read when it is sent; without a MIME type it is taken from the extension.</summary>
public class SimpleFileStream : IMimeContent
{
	private readonly string Path;
	public string MimeType { get; }
	public string FileName => System.IO.Path.GetFileName( Path );

	public SimpleFileStream( string path, string mimeType )
	{
		Path = path;
		MimeType = mimeType ?? MimeTypeMapper.GetMimeType( path );
	}

	public byte[] GetBytes() => File.ReadAllBytes( Path );
}

public static class MimeTypeMapper
{
	private static readonly Dictionary<string, string> Types = new( StringComparer.OrdinalIgnoreCase )
	{
		[".pdf"] = "application/pdf", [".html"] = "text/html", [".htm"] = "text/html", [".svg"] = "image/svg+xml",
		[".png"] = "image/png", [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".gif"] = "image/gif",
		[".css"] = "text/css", [".js"] = "text/javascript", [".json"] = "application/json", [".txt"] = "text/plain",
	};

	public static string GetMimeType( string fileName ) =>
		Types.GetValueOrDefault( System.IO.Path.GetExtension( fileName ?? "" ), "application/octet-stream" );
}
