/*
 * Describes one template by its form path, picking ".print" and ".email" variants beside it when
 * they exist and falling back to the form file otherwise. Name, title and language list are
 * computed lazily and cached, the last two through a TemplateLoader created on first need.
 */
using ACL.Sys;

namespace Waiver.UI;

public class TemplateFile
{
    public string FormPath;
    public string PrintPath;
    public string EMailPath;

    private string?       _Name;
    public  string        Name => _Name ?? ( _Name = Path.GetFileNameWithoutExtension( FormPath ) );

    private string?         _Title;
    public  string          Title => _Title ?? ( _Title = Loader.Title );

    private TemplateLoader? _Loader;
    private TemplateLoader  Loader => _Loader ??= new TemplateLoader( FormPath );

    public override string ToString() => Name + " [" + FormPath + "]";

    private Languages[] _LanguageList;
    public Languages[] LanguageList => _LanguageList ?? ( _LanguageList = Loader.LoadLanguages() );

    public TemplateFile( string path )
    {
        FormPath  = path;
        PrintPath = GetSuffixedFileOrFormPath( ".print" );
        EMailPath = GetSuffixedFileOrFormPath( ".email" );
    }

    private string GetSuffixedFileOrFormPath( string suffix )
    {
        // E.g. "forms/a.html" with ".print" becomes "forms/a.print.html".
        var suffixedPath = Path.ChangeExtension( FormPath, suffix + Path.GetExtension( FormPath ) );
        if ( !File.Exists( suffixedPath ) ) return FormPath;
        return suffixedPath;
    }
}
