/*
 * Four connection modes, numbered explicitly from 0 to 3.
 */
using System;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum ConnectionMode
    {
        Monitor = 0,
        Normal = 1,
        HttpReverseConnection = 2,
        End2End = 3,
    }
}
