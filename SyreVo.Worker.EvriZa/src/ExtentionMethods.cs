/*
 * Extension helpers for the worker's services. One formats an access-token request into a single
 * string passed through Protect. One tests a list for null or no items. One splits a DateTime into
 * DateTimeInfo fields.
 */
using System;
using System.Collections.Generic;

using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;

using OBROVIK.Utility.Common.Security;

namespace SyreVo.Worker.EvriZa.Services
{
    internal static class ExtentionMethods
    {
        internal static string ToProtectedString(this AccessTokenRequest tokenRequest)
        {
            // A null request yields the literal marker instead of throwing. Otherwise all six
            // request fields, including Password and Code, go into the string before Protect is
            // applied.
            if (tokenRequest == null)
            {
                return "<NULL>";
            }

            return string.Format("ClientId = '{0}', ClientRef = '{1}', GrantType = '{2}', UserName = '{3}', Password = '{4}' Code = '{5}'"
                , tokenRequest.ClientId
                , tokenRequest.ClientRef
                , tokenRequest.GrantType
                , tokenRequest.UserName
                , tokenRequest.Password
                , tokenRequest.Code).Protect();
        }

        internal static bool IsNullOrEmpty<T> (this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// Month and YDay are zero-based and WDay counts from Sunday as 0, so 1 March is Month 2,
        /// YDay 59 (non-leap year), and a Sunday is WDay 0. TimeZone keeps only whole hours of the
        /// offset, so +05:30 becomes 5.
        /// </summary>
        internal static DateTimeInfo ToDateTimeInfo (this DateTime dateTime)
        {
            return new DateTimeInfo
            {
                Second = dateTime.Second,
                Minute = dateTime.Minute,
                Hour = dateTime.Hour,

                Day = dateTime.Day,
                Month = dateTime.Month - 1,
                Year = dateTime.Year,
                WDay = (int)dateTime.DayOfWeek,
                YDay = dateTime.DayOfYear - 1,
                Is_DST = dateTime.IsDaylightSavingTime() ? 1 : 0,
                TimeZone = new DateTimeOffset(dateTime).Offset.Hours
            };
        }
    }
}
