/*
 * Lists the photo files of a directory and serves them over HTTP through a URL that carries the
 * encoded file path. FromDirectory records each listed directory in a shared set. Deliver serves a
 * requested path only when its parent directory is in that set, so a directory must be listed
 * before its photos can be fetched.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using ACL.Net;
using ACL.UI.Web;

namespace Waiver.UI;

public class DocumentPhoto
{
	public string FilePath;
	public string Url;
	public int Index;
	public const string CommandName= "waiverphoto";

	/// <summary>
	/// This set is shared across threads and guarded by locking on it. Entries are full paths with
	/// trailing separators removed, matching the form built in IsInPhotoDirectory, and are compared
	/// with case.
	/// </summary>
	static readonly HashSet<string> PhotoDirectories = new(StringComparer.Ordinal);

	public static IEnumerable<DocumentPhoto> FromDirectory(string dir, string mask)
	{
		var files = Directory.GetFiles(dir, mask);
		lock (PhotoDirectories)
		{
			PhotoDirectories.Add(Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
		}
		// GetFiles runs immediately, but Load runs only when the result is enumerated. Files
		// rejected by Load are dropped.
		return files
			.Select(Load)
			.Where(p => p != null)!;
    }

	DocumentPhoto(string path)
	{
		this.FilePath = path;

        var name = Path.GetFileNameWithoutExtension(path);
        // A file named "photo-3.jpg" gets Index 3; a non-numeric suffix after the last dash
        // throws, and Load skips that file.
        var i = name.LastIndexOf("-");
        
        // With no dash, or a dash only at the start of the name, Index stays 0.
        if (i > 0)
        {
	        this.Index = Int32.Parse(name.Substring(i + 1));
	        
        }

		// The URL is "/waiverphoto?" followed by the URL-encoded path as returned by GetFiles.
		this.Url = $"/{CommandName}?{WebUtility.UrlEncode(path)}";
	}

	static DocumentPhoto? Load(string path)
	{
		try
		{
			return new DocumentPhoto(path);
		}
		catch (FormatException)
		{
			return null;
		}
	}

	internal static bool Deliver(HttpHandlerArgs arg)
	{
		// The query text is decoded back into a file path.
		var path = WebUtility.UrlDecode(arg.Request.Parameters);
		if (!IsInPhotoDirectory(path))
		{
			// An unregistered location returns false without setting a response.
			return false;
		}
		var content = new HttpResponse();
		var file = new SimpleFileStream(path, null);
		content.AddMimeContent(arg.Request, file);

		arg.Response = content;
		return true;
	}

	static bool IsInPhotoDirectory(string? path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return false;
		}
		// Only the immediate parent is compared, so files in subdirectories of a registered
		// directory are not served.
		var dir = Path.GetDirectoryName(Path.GetFullPath(path))?.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		if (dir == null)
		{
			return false;
		}
		lock (PhotoDirectories)
		{
			return PhotoDirectories.Contains(dir);
		}
	}
}
