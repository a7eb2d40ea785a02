/*
 * Numbers device events in fixed blocks: toner replaced, toner unknown, maintenance kit replaced,
 * and perishable toner end.
 */
using System;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum
{
    public enum EventType
    {
        /// <summary>
        /// Each toner block runs K, C, M, Y and then K2 to Y2, so each TONER_UNKNOWN member is its
        /// TONER_REPLACED value plus 8: TONER_REPLACED_M, 2, pairs with TONER_UNKNOWN_M, 10.
        /// </summary>
        TONER_REPLACED_K = 0,
        TONER_REPLACED_C = 1,
        TONER_REPLACED_M = 2,
        TONER_REPLACED_Y = 3,
        TONER_REPLACED_K2 = 4,
        TONER_REPLACED_C2 = 5,
        TONER_REPLACED_M2 = 6,
        TONER_REPLACED_Y2 = 7,

        TONER_UNKNOWN_K = 8,
        TONER_UNKNOWN_C = 9,
        TONER_UNKNOWN_M = 10,
        TONER_UNKNOWN_Y = 11,
        TONER_UNKNOWN_K2 = 12,
        TONER_UNKNOWN_C2 = 13,
        TONER_UNKNOWN_M2 = 14,
        TONER_UNKNOWN_Y2 = 15,

        MAINTENANCE_KIT_REPLACED_A = 16,
        MAINTENANCE_KIT_REPLACED_B = 17,
        MAINTENANCE_KIT_REPLACED_C = 18,
        MAINTENANCE_KIT_REPLACED_D = 19,
        MAINTENANCE_KIT_REPLACED_E = 20,

        /// <summary>
        /// End and repair-request members alternate, one pair per set, from 21 to 28.
        /// </summary>
        ParishableTonerEnd = 21,
        ParishableTonerEndRepairRequest = 22,
        PerishableTonerEnd2 = 23,
        PerishableTonerEndRepairRequest2 = 24,
        PerishableTonerEnd3 = 25,
        PerishableTonerEndRepairRequest3 = 26,
        PerishableTonerEnd4 = 27,
        PerishableTonerEndRepairRequest4 = 28,
    }
}
