/*
 * A range with inclusive LowerBound and UpperBound that PollingIntervalGetterBase compares with a
 * device count, paired with the Frequence value that Get returns.
 */
namespace SyreVo.Service.Gateway.PollingInterval
{
    public class IntervalCriteria
    {
        public IntervalCriteria(int lowerBound, int upperBound, int frequence)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
            Frequence = frequence;
        }

        public int UpperBound { get; set; }

        public int LowerBound { get; set; }

        public int Frequence { get; set; }
    }
}
