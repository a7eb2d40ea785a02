namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>Body of a request about several tasks (e.g. cancel).</summary>
    public class TaskIdsRequest
    {
        public int[] TaskIds { get; set; }
    }
}
