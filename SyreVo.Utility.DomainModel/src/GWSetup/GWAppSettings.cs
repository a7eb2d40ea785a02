/*
 * Plain settings holder with no serialization attributes, so name-based serializers use the
 * snake_case property names as they stand.
 */
namespace SyreVo.Utility.DomainModel.GWSetup
{
    public class GWAppSettings
    {
        public string app_name { get; set; }
        public string dordalix_server_url { get; set; }
        public string access_code { get; set; }
    }
}
