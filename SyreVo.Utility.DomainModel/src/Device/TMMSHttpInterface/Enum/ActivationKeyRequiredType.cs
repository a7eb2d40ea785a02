/*
 * Says whether an activation key is needed, with NOT_REQUIRED 0 as the default. The mixed-case
 * members alias the two values.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ActivationKeyRequiredType
    {
        NOT_REQUIRED = 0,
        REQUIRED = 1,
        NotRequired = NOT_REQUIRED,
        Required = REQUIRED,
        IsRequired = REQUIRED,
    }
}
