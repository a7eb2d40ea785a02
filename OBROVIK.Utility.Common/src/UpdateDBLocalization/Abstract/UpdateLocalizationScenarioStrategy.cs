using System.Collections.Generic;
using System.Globalization;
using OBROVIK.Utility.Common.Email.Abstract;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Common.UpdateDBLocalization.Abstract
{
    /// <summary>
    /// Replaces stored default texts by their text in the current language: the subclass says, for each stored
    /// (key, model), whether and how it changes.
    /// </summary>
    public abstract class UpdateLocalizationScenarioStrategy<T>
    {
        protected Dictionary<int, string> LocalizationKeys { get; } = new Dictionary<int, string>();

        protected ILanguageLocalizer enLocalizer => IoC.Instance().Get<ILocalizer>().Get("en");

        protected string GetLocalizedString(int key, ILanguageLocalizer localizer = null)
        {
            localizer = localizer ?? IoC.Instance().Get<ILocalizer>().Get(CultureInfo.CurrentCulture.Name);
            return localizer.Localize(LocalizationKeys[key]);
        }

        protected abstract bool TryGetUpdatedModel(KeyValuePair<int, T> oldModelFromDb, out T newModel);
    }
}
