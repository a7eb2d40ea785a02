namespace OBROVIK.utility.datamodel.service
{
    /// <summary>Keys of an operation's output parameters.</summary>
    public static class Constants
    {
        public const string Result = "Result";
    }
}
