namespace OBROVIK.Utility.DomainModel.Logging
{
    /// <summary>
    /// A logging rule switched on by name; its arguments narrow what it applies to.
    /// </summary>
    public class SpecialLoggingRule
    {
        public string Name { get; set; }

        public object[] Arguments { get; set; }
    }
}
