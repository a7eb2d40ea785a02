using System;

namespace SyreVo.Utility.DomainModel.AccessToken.Enum
{
    public enum TokenGrantType
    {
        password = 0,
        code,
        refresh,
    }

    public enum TokenInfoCode
    {
        [System.ComponentModel.DescriptionAttribute("password-expiring")]
        passwordexpiring,
    }
}
