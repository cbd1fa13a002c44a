/*
 * Reports whether required fields are missing and holds a settable flag for showing them.
 */
namespace Waiver.UI
{
    public interface IMissingFieldProvider
    {
        bool ShowMissing { get; set; }

        bool FieldsMissing { get; }
    }
}
