/*
 * Abstracts the database reads and the audit write the updater needs, so the update logic can take
 * any implementation.
 */
using SyreVo.Main.Update.Helpers.Models;
using SyreVo.Utility.DomainModel.Gateway;

namespace SyreVo.Main.Update.DataAccess.Abstract
{
	internal interface ISettingsProvider
	{
		bool IsAutoUpgradeEnabled();

		DordalixSettings GetDordalixSettings();

		void WriteAuditEvent(EventType eventType, Outcome outcome, string description);
	}
}
