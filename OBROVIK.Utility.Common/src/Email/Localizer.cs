using OBROVIK.Utility.Common.Email.Abstract;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Common.Email
{
    /// <summary>
    /// Localizer of the product's texts. No string tables ship with it, so every language gives each key back as its own text.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ILocalizer))]
    public class Localizer : ILocalizer, ILanguageLocalizer
    {
        public ILanguageLocalizer Get(string lang)
        {
            return this;
        }

        public string Localize(string key)
        {
            return key;
        }
    }
}
