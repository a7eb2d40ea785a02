namespace OBROVIK.Utility.Ioc
{
    /// <summary>
    /// Lifestyle of a component in the container.
    /// </summary>
    public enum ManagementLifestyle
    {
        Singleton = 0
    }
}
