namespace OBROVIK.Utility.DomainModel.Notifications
{
    /// <summary>
    /// Argument of a notification message: a text or a resource key.
    /// </summary>
    public class MessageArg
    {
        public string Value { get; set; }

        public bool IsResourceKey { get; set; }
    }
}
