/*
 * Accepts a paging request only when it is not null and both the page number and the page size are
 * positive; zero or a negative value fails.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels
{
    public static class GetDeviceRegistrationResultsRequestExtentionMethods
    {
        public static bool IsValid(this GetDeviceRegistrationResultsRequest getResultsRequest)
        {
            return getResultsRequest != null &&
                getResultsRequest.PageNumber > 0 &&
                getResultsRequest.DevicesPerPage > 0;
        }
    }
}
