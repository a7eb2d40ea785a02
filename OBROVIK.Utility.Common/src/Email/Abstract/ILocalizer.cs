/*
 * Gives the language localizer for a given language string.
 */
namespace OBROVIK.Utility.Common.Email.Abstract
{
    public interface ILocalizer
    {
        ILanguageLocalizer Get(string lang);
    }
}
