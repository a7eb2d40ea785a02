namespace SyreVo.AccessDevice.Competitor
{
    /// <summary>
    /// Possible loading modes enums
    /// </summary>
    public enum LoadingMode
    {
        /// <summary>
        /// Type which is initialized immediately after the containing type, and after any specified base types
        /// </summary>
        Eager,

        /// <summary>
        /// Type which is initialized when Singleton.Instance or Singleton.Instance() are accessed
        /// </summary>
        Lazy,

        /// <summary>
        /// Type which is initialized when LazyExpanding.Instance or LazyExpanding.Instance() are accessed
        /// </summary>
        LazyExpanding
    }

    /// <summary>
    /// Possible access modes enums
    /// </summary>
    public enum AccessMode
    {
        /// <summary>
        /// First in first out
        /// </summary>
        FIFO,

        /// <summary>
        /// Last in first out
        /// </summary>
        LIFO,

        /// <summary>
        /// Looping 
        /// </summary>
        Circular
    }
}
