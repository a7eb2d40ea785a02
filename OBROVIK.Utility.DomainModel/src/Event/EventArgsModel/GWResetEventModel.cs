/*
 * Gateway reset event arguments that add ResetDb, which defaults to false when unset.
 */
namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    public class GWResetEventModel : ApplicationEventModel
    {
        public bool ResetDb { get; set; }
    }
}
