/*
 * Numbers consumable kinds from OTHER at 0 to COVERS at 29, each with its own value and no
 * aliases. They cover toner, ink, wax, fuser parts, water, paper and finishing supplies.
 */
using System;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum ConsumableType
    {
        /// <summary>
        /// OTHER and UNKNOWN are separate values, 0 and 1, and default(ConsumableType) is OTHER.
        /// </summary>
        OTHER = 0,
        UNKNOWN = 1,
        WASTE_TONER = 2,
        INK_RIBBON = 3,
        WASTE_INK = 4,
        OPC = 5,
        DEVELOPER = 6,
        FUSER_OIL = 7,
        SOLID_WAX = 8,
        RIBBON_WAX = 9,
        WASTE_WAX = 10,
        FUSER = 11,
        CORONA_WIRE = 12,
        FUSER_OIL_WICK = 13,
        CLEANER_UNIT = 14,
        FUSER_CLEANING_PAD = 15,
        TRANSFER_UNIT = 16,
        FUSER_OILER = 17,
        WATER = 18,
        WASTE_WATER = 19,
        GLUE_WATER_ADDITIVE = 20,
        WASTE_PAPER = 21,
        BINDING_SUPPLY = 22,
        BANDING_SUPPLY = 23,
        STITCHING_WIRE = 24,
        SHRINK_WRAP = 25,
        PAPER_WRAP = 26,
        STAPLES = 27,
        INSERTS = 28,
        COVERS = 29,
    }
}
