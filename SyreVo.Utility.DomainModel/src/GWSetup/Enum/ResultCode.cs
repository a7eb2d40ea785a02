/*
 * The result of a setup call, SUCCESS 1 or FAILED 2. The value 0 has no name, so the default is
 * neither.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum ResultCode
    {
        SUCCESS = 1,
        FAILED,
        Success = SUCCESS,
        success = SUCCESS,
        Failure = FAILED,
        Fail = FAILED,
    }
}
