/*
 * Moves stored predefined notification names to the current localization, but only where a stored
 * name still equals its English text, so names edited in the database are kept.
 */
using System;
using System.Collections.Generic;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.UpdateDBLocalization.Abstract;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Service.Notifications.Services
{
    public class UpdatePredefinedNotificationsScenarioStrategy : UpdateLocalizationScenarioStrategy<string>
    {
        public UpdatePredefinedNotificationsScenarioStrategy()
        {
            // Ids 1 to 4 pair stored predefined notifications with their localization keys.
            LocalizationKeys.Add(1, "LBL_NOTIFICATION_PREDEFINED_WASTETONERBOX");
            LocalizationKeys.Add(2, "LBL_NOTIFICATION_PREDEFINED_PAPERJAM");
            LocalizationKeys.Add(3, "LBL_NOTIFICATION_PREDEFINED_SERVICECALL");
            LocalizationKeys.Add(4, "LBL_NOTIFICATION_PREDEFINED_NOTONER");
        }

        /// <summary>
        /// The container resolves the data access only on the first read of notificationDataAccess.
        /// </summary>
        private readonly Lazy<IDeviceNotificationTemplateDataAccess> lazyNotificationDataAccess = IoC.Instance().GetLazy<IDeviceNotificationTemplateDataAccess>();
        private IDeviceNotificationTemplateDataAccess notificationDataAccess => lazyNotificationDataAccess.Value;

        protected override bool TryGetUpdatedModel(KeyValuePair<int, string> oldModelFromDb, out string newModel)
        {
            var enNotificationName = GetLocalizedString(oldModelFromDb.Key, enLocalizer);
            // A stored value that differs from the English text for its id counts as customised,
            // so the method returns false with a null newModel.
            if (oldModelFromDb.Value != enNotificationName)
            {
                newModel = null;
                return false;
            }

            // Reached only when the stored value equals the English text.
            newModel = GetLocalizedString(oldModelFromDb.Key);
            return true;
        }
    }
}
