namespace OBROVIK.Utility.Common.Email.Abstract
{
    public interface ILanguageLocalizer
    {
        /// <summary>Returns the text of the key in the localizer's language, or the key itself when unknown.</summary>
        string Localize(string key);
    }
}
