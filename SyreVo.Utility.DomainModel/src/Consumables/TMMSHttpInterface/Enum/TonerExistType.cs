/*
 * Tells whether toner is present; Exist and NotExists alias 1 and 0.
 */
using System;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum TonerExistType
    {
        NON_EXISTENCE = 0,
        EXISTENCE = 1,
        Exist = EXISTENCE,
        NotExists = NON_EXISTENCE,
    }
}
