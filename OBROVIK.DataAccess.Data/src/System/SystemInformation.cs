namespace OBROVIK.DataAccess.Data.System
{
    /// <summary>
    /// Identity of this instance, from the "SystemInformation" table.
    /// </summary>
    public class SystemInformation
    {
        public string InstanceId { get; set; }

        public string GATrackingId { get; set; }
    }
}
