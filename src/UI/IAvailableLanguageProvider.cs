/*
 * Exposes the array of languages that an implementer makes available.
 */
namespace Waiver.UI
{
    using ACL.Sys;

    public interface IAvailableLanguageProvider
    {
        Languages[] Languages { get; }
    }
}
