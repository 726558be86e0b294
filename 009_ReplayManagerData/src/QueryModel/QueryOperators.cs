/*
 * Enumerates how a query joins its criteria (And, Or) and how each criterion compares a field with
 * a value.
 */
using ReplayManager.Data;

namespace ReplayManager.Data.QueryModel
{
    public enum QueryOperator
    {
        And, Or
    }

    public enum CriteriaOperator
    {
        Equal,
        NotEqual,
        GreaterThan,
        LesserThan,
        GreaterThanOrEqual,
        LesserThanOrEqual,
        Like,
        NotLike,
        IsNull,
        IsNotNull
    }

}
