/*
 * Holds one sort instruction for a Query's OrderClauses list: the property to sort by and its
 * direction, both fixed once constructed because their setters are private.
 */
namespace ReplayManager.Data.QueryModel
{
    ///<summary>
    /// Represents the order by clause of a query
    ///</summary>
    public class OrderClause
    {
        /// <summary>
        /// Ascending is the first member, so it is this enum's default value.
        /// </summary>
        public enum OrderClauseCriteria
        {
            Ascending,
            Descending,
        }
        public OrderClause(string propertyName, OrderClauseCriteria criteria)
        {
            PropertyName = propertyName;
            Criterion = criteria;
        }
        public string PropertyName { get; private set; }
        public OrderClauseCriteria Criterion { get; private set; }
    }
}
