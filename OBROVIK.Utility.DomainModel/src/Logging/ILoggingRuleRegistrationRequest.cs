/*
 * Contract for logging rule registration requests, exposing a read-only RegistrationMode string.
 */
namespace OBROVIK.Utility.DomainModel.Logging
{
    public interface ILoggingRuleRegistrationRequest
    {
        string RegistrationMode { get; }
    }
}
