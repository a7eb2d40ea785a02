/*
 * Decides whether two reserved tasks are the same by comparing their id, their request (device id
 * list, operation type, the operation payload chosen by that type, and trigger) and their progress
 * entries. Every helper follows one pattern: when both sides are non-null it compares fields,
 * otherwise it falls back to `left == right`, so two nulls match and null against non-null does
 * not. Lists are compared pairwise in order, so equal items in another order count as different.
 * Firmware data download URLs are compared by scheme, host, port and path only, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Helpers
{
    /// <summary>
    /// Reserved task equality comparer.
    /// </summary>
    public class ReservedTaskEqualityComparer : IEqualityComparer<ReservedTask>
    {
        /// <inheritdoc />
        public int GetHashCode(ReservedTask obj)
        {
            // Only the id is hashed, which agrees with Equals because equal tasks must have equal
            // ids; a null task or null id hashes to 0.
            return obj?.Id?.GetHashCode() ?? 0;
        }

        /// <inheritdoc />
        public bool Equals(ReservedTask left, ReservedTask right)
        {
            if (left != null && right != null)
            {
                return left.Id == right.Id
                    && this.ReservedTaskRequestEquals(left.Request, right.Request)
                    && this.ReservedTaskProgressEquals(left.Progress, right.Progress);
            }

            // Reached only when at least one side is null.
            return left == right;
        }

        private bool ReservedTaskProgressEquals(IList<ReservedTaskProgress> left, IList<ReservedTaskProgress> right)
        {
            // When right is null, `right?.Count` is null and the comparison with left.Count is
            // false, so the null case falls to the final `==`; equal counts are required because
            // Zip stops at the shorter list.
            if (left != null && left.Count == right?.Count)
            {
                // Zip pairs entries by position, so progress [A, B] against [B, A] is unequal; the
                // entries themselves are not null-checked. All stops at the first false pair.
                return left.Zip(right,
                        (a, b) =>
                            a.DeviceId == b.DeviceId
                            && a.TaskDetailStatus == b.TaskDetailStatus
                            && a.TaskStatus == b.TaskStatus
                        )
                        .All(_true => _true);
            }

            return left == right;
        }


        private bool ReservedTaskRequestEquals(ReservedTaskRequest left, ReservedTaskRequest right)
        {
            if (left != null && right != null)
            {
                // OperationType is checked before the payload so the payload comparison can pick
                // the sub-object using only the left side's type.
                return this.ListEquals(left.Id, right.Id)
                    && left.OperationType == right.OperationType
                    && this.ReservedTaskOperationEquals(left.OperationType, left.ReservedTaskOperation, right.ReservedTaskOperation)
                    && this.ReservedTaskTriggerEquals(left.Trigger, right.Trigger);
            }

            return left == right;
        }

        private bool ReservedTaskOperationEquals(ReservedOperationType operationType, ReservedTaskOperation left, ReservedTaskOperation right)
        {
            if (left != null && right != null)
            {
                // Only the sub-object matching the operation type is compared; the other payload
                // properties are ignored. A type not listed here leaves the switch and falls
                // through to `left == right` on the two non-null operations.
                switch (operationType)
                {
                    case ReservedOperationType.FwUpgrade:
                        return this.ReservedTaskFwUpgradeEquals(left.FwUpgrade, right.FwUpgrade);

                    case ReservedOperationType.DeviceSetting:
                        return this.ReservedTaskDeviceSettingEquals(left.DeviceSetting, right.DeviceSetting);

                    case ReservedOperationType.FwUpgradeTa:
                        // Besides the firmware package, this also compares the preprint download
                        // URL.
                        return this.ReservedTaskFwUpgradeTaEquals(left.FwUpgradeTa, right.FwUpgradeTa);

                    case ReservedOperationType.Restart:
                        return this.ReservedTaskRestartEquals(left.Restart, right.Restart);

                    case ReservedOperationType.SendFile:
                        return this.ReservedTaskSendFileEquals(left.SendFile, right.SendFile);

                }
            }

            return left == right;
        }

        private bool ReservedTaskSendFileEquals(ReservedTaskSendFile left, ReservedTaskSendFile right)
        {
            if (left != null && right != null)
            {
                return
                    left.DownloadUrl == right.DownloadUrl;
            }

            return left == right;
        }

        private bool ReservedTaskRestartEquals(ReservedTaskRestart left, ReservedTaskRestart right)
        {
            if (left != null && right != null)
            {
                return
                    left.RestartType == right.RestartType;
            }

            return left == right;
        }

        private bool ReservedTaskDeviceSettingEquals(ReservedTaskDeviceSetting left, ReservedTaskDeviceSetting right)
        {
            if (left != null && right != null)
            {
                return
                    left.RestartType == right.RestartType
                    && left.Category == right.Category
                    && left.DownloadUrl == right.DownloadUrl;
            }

            return left == right;
        }

        private bool ReservedTaskFwUpgradeEquals(ReservedTaskFwUpgrade left, ReservedTaskFwUpgrade right)
        {
            if (left != null && right != null)
            {
                return this.FirmwarePackageEquals(left.FirmwarePackage, right.FirmwarePackage);
            }

            return left == right;
        }

        private bool ReservedTaskTriggerEquals(ReservedTaskTrigger left, ReservedTaskTrigger right)
        {
            if (left != null && right != null)
            {
                // Schedule is compared with `==`, so two missing schedules match and a missing one
                // never matches a set one.
                return left.Schedule == right.Schedule
                    && left.TriggerType == right.TriggerType;
            }

            return left == right;
        }

        private bool ReservedTaskFwUpgradeTaEquals(ReservedTaskFwUpgradeTa left, ReservedTaskFwUpgradeTa right)
        {
            if (left != null && right != null)
            {
                return left.PreprintDownloadUrl == right.PreprintDownloadUrl
                    && this.FirmwarePackageEquals(left.FirmwarePackage, right.FirmwarePackage);
            }

            return left == right;
        }

        private bool FirmwarePackageEquals(FirmwarePackage left, FirmwarePackage right)
        {
            if (left != null && right != null)
            {
                // The package matches only if every listed field matches; lists are compared by
                // position and the creation date by day, month and year.
                return this.AgentFwDownloadInformationEquals(left.AgentDownloadInformation, right.AgentDownloadInformation)
                    && this.DateEntryEquals(left.CreateDate, right.CreateDate)
                    && left.Description == right.Description
                    && this.ListEquals(left.AbsoluteTargetName, right.AbsoluteTargetName)
                    && this.ListEquals(left.DeviceIds, right.DeviceIds)
                    && this.FirmwareDownloadInformationEquals(left.DownloadInformation, right.DownloadInformation)
                    && left.IsEncryptedUrl == right.IsEncryptedUrl
                    && left.PackageId == right.PackageId
                    && left.PackagePublisher == right.PackagePublisher
                    && left.PackageType == right.PackageType
                    && left.PackageVersion == right.PackageVersion
                    && left.ReleaseType == right.ReleaseType
                    && left.TotalSize == right.TotalSize;
            }

            return left == right;
        }

        private bool ListEquals(IList<string> left, IList<string> right)
        {
            if (left != null && right != null)
            {
                // SequenceEqual requires the same length and the same strings in the same order,
                // so duplicates and ordering both count.
                return left.SequenceEqual(right);
            }

            return left == right;
        }

        private bool FirmwareDownloadInformationEquals(IList<FirmwareDownloadInformation> left, IList<FirmwareDownloadInformation> right)
        {
            if (left != null && left.Count == right?.Count)
            {
                // Each pair goes through the single-item overload, which does its own null check
                // per element.
                return left.Zip(right,
                        (a, b) =>
                            this.FirmwareDownloadInformationEquals(a, b)
                    )
                    .All(_true => _true);
            }

            return left == right;
        }

        private bool FirmwareDownloadInformationEquals(FirmwareDownloadInformation left, FirmwareDownloadInformation right)
        {
            if (left != null && right != null)
            {
                return left.Type == right.Type
                    && left.Version == right.Version
                    && this.FirmwareDataInformationEquals(left.DataInformation, right.DataInformation);
            }

            return left == right;
        }

        private bool FirmwareDataInformationEquals(IList<FirmwareDataInformation> left, IList<FirmwareDataInformation> right)
        {
            if (left != null && left.Count == right?.Count)
            {
                // Elements are not null-checked here; the download URL goes through the URL
                // comparison while every other field uses plain equality.
                return left.Zip(right,
                        (a, b) => 
                            a.Checksum == b.Checksum
                            && this.DownloadUrlEquals(a.DownloadUrl, b.DownloadUrl)
                            && a.Filename == b.Filename
                            && a.Name == b.Name
                            && a.Size == b.Size
                            && a.Version == b.Version
                    )
                    .All(_true => _true);
            }

            return left == right;
        }

        private bool DownloadUrlEquals(string left, string right)
        {
            // If either URL is null or empty, plain string equality decides, so null and empty
            // string do not match.
            if (string.IsNullOrEmpty(left) || string.IsNullOrEmpty(right))
            {
                return left == right;
            }

            // The Uri(string) constructor accepts only absolute URIs; a relative or malformed URL
            // throws UriFormatException out of Equals.
            var uriLeft = new Uri(left);
            var uriRight = new Uri(right);

            var uriCompareFlags = UriComponents.Host | UriComponents.Path | UriComponents.Port
                | UriComponents.Scheme;

            return Uri.Compare(uriLeft, uriRight, uriCompareFlags, UriFormat.UriEscaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private bool AgentFwDownloadInformationEquals(IList<AgentFwDownloadInformation> left, IList<AgentFwDownloadInformation> right)
        {
            if (left != null && left.Count == right?.Count)
            {
                return left.Zip(right,
                        (a, b) =>
                            a.Type == b.Type
                            && a.Version == b.Version
                            && this.FirmwareDataInformationEquals(a.DataInformation, b.DataInformation)
                    )
                    .All(_true => _true);
            }

            return left == right;
        }

        private bool DateEntryEquals(DateEntry left, DateEntry right)
        {
            if (left != null && right != null)
            {
                // Time of day is not part of the comparison, only the calendar date.
                return left.Day == right.Day
                       && left.Month == right.Month
                       && left.Year == right.Year;
            }

            return left == right;
        }

    }
}
