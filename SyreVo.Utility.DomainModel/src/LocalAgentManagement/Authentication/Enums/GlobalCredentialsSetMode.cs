/*
 * The zero default is PreserveExplicit, so an unset mode never means ClearExplicit.
 */
namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication.Enums
{
    public enum GlobalCredentialsSetMode
    {
        PreserveExplicit = 0,
        ClearExplicit = 1,
    }
}
