/*
 * Search comparison operators, each with an alias of the same value (Like is Contains at 0, Equal
 * is Equals at 2), except DoesNotContain at 1.
 */
namespace OBROVIK.Utility.DomainModel.Search
{
    public enum Condition
    {
        Contains = 0,
        Like = 0,
        DoesNotContain = 1,
        Equals = 2,
        Equal = 2,
        DoesNotEqual = 3,
        NotEqual = 3,
        Greater = 4,
        GreaterThan = 4,
        Less = 5,
        LessThan = 5
    }
}
