/*
 * Lists HTML templates under one root directory and serves files from that root over HTTP.
 * Repositories come from a Cache keyed by the combined root and location path. Its factory builds
 * a repository from one directory's .html files. The root path is read from the application's
 * TemplatePath and shared by the repository lookup, the URL builder and the request handler. The
 * handler answers only paths that resolve inside that root.
 */
using System;
using System.IO;
using System.Linq;
using ACL.Net;
using ACL.Sys;
using ACL.UI.Web;
using ACL.UI.React;

namespace Waiver.UI
{
  public class TemplateRepository
  {
    public static string TemplatePrefix = "/template/";    
    public static string DefaultTemplateName = null;

    private static string _RootPath = null;

    private static readonly Cache<string, TemplateRepository> RepositoryByPath = new Cache<string, TemplateRepository>(path => new TemplateRepository(path));
    public readonly string BaseDirectory;    
    
    public static TemplateRepository GetRepositoryForLocation(string location)
    {
      // A null location gives the root directory itself. A missing root throws before the cache is
      // read.
      return RepositoryByPath[Path.Combine(RootPath ?? throw new Exception("missing templatepath in application"), location ?? "")];            
    }

    /// <summary>
    /// Stored on first read. A null TemplatePath stays unstored and is read again on the next call.
    /// </summary>
    public static string RootPath => _RootPath = _RootPath ?? Manager.Application.TemplatePath;

    public static string GetRootUrlForPath(string path)
    {      
      if (path == null) return null;

      var relativePath = FileTools.GetRelativePath(RootPath, path);
      // Replaces platform separators with URL slashes; for example, a\b under Windows becomes
      // /template/a/b.
      var urlPath = string.Join('/', relativePath.Split(Path.DirectorySeparatorChar));
      
      return TemplatePrefix + urlPath;
    }

    public TemplateRepository(string path)
    {
      BaseDirectory = Path.GetFullPath(path) + Path.DirectorySeparatorChar;
      var templates = Directory.GetFiles(path, "*.html").Select(f => new TemplateFile(f)).ToArray();
      // Drops a template whose form path is another template's print path, when that print path
      // differs from its own form path. Only the template that refers to that file stays listed.
      Templates = templates.Where(t => ! templates.Any(o => o.PrintPath != o.FormPath && o.PrintPath == t.FormPath)).ToArray();      
    }

    public TemplateFile[] Templates { get; }

    public static bool HandleContent(HttpHandlerArgs args)
    {
      var r = args.Request;
      var fileName = r.FileName;
      var requestLine = r.FullRequestLine;

      if (requestLine.Length > TemplatePrefix.Length)
      {
        var rest = requestLine.Substring(TemplatePrefix.Length);
        var rootPath = Path.GetFullPath(RootPath);
        if (!rootPath.EndsWith(Path.DirectorySeparatorChar)) rootPath += Path.DirectorySeparatorChar;

        // Rebuilds the URL part with platform separators. GetFullPath resolves any .. segments, so
        // the StartsWith check below rejects paths that leave the root.
        var path = Path.GetFullPath(Path.Combine(rootPath, Path.Combine(rest.Split('/'))));        

        if (path.StartsWith(rootPath))
        {          
          var s = new SimpleFileStream(path, null);
          var response = new HttpResponse();
          response.AddMimeContent(r, s);
          response.Expires = HttpResponse.ExpiresUnlimited;

          args.Response = response;
        }        
      }
      // Returns true even when no response was set, such as for a request line no longer than the
      // prefix or a path outside the root.
      return true;
    }

    internal TemplateFile GetByName(string templateName)
    {
      return Templates.FirstOrDefault(t => string.Equals(t.Name, templateName, StringComparison.InvariantCultureIgnoreCase));
    }

    public TemplateFile GetByNameOrDefault(string templateName)
    {
      // Falls back to the default name when nothing matches. The result is null if the default
      // matches nothing too.
      return GetByName(templateName) ?? GetByName(DefaultTemplateName);
    }

  }
}
