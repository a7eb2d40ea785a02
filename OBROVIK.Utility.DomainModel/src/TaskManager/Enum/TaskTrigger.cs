namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    /// <summary>
    /// When a task runs: at once (every spelling of it) or, for Global, when its trigger event occurs.
    /// </summary>
    public enum TaskTrigger
    {
        Immediate = 0,
        Immediately = Immediate,
        Immidiate = Immediate,
        Immadiately = Immediate,
        ASAP = Immediate,
        ExecuteNow = Immediate,
        OnCreate = Immediate,
        Global = 1
    }
}
