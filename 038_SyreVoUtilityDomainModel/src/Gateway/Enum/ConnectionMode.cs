using System;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum ConnectionMode
    {
        Monitor = 0,
    }
}
