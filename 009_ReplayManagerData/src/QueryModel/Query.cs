using System.Collections.Generic;
namespace ReplayManager.Data.QueryModel
{
    /// <summary>
    /// Represents a query for loading data from the database
    /// </summary>
    public sealed class Query
    {
        #region Member Declarations
        /// <summary>
        /// The collections are created once and exposed only through getters, so callers add to
        /// them but cannot replace them.
        /// </summary>
        private readonly List<Criterion> criteria = new List<Criterion>();
        private readonly IList<Query> subQueries = new List<Query>();
        private readonly IList<OrderClause> orderClauses = new List<OrderClause>();
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="Query"/> class.
        /// </summary>
        public Query()
        {
        }
        /// <summary>
        /// Gets the criteria.
        /// </summary>
        /// <value>The criteria.</value>
        public IList<Criterion> Criteria
        {
            get { return criteria; }
        }
        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>The operator.</value>
        public QueryOperator Operator { get; set; }
        /// <summary>
        /// Gets the sub queries.
        /// </summary>
        /// <value>The sub queries.</value>
        public IList<Query> SubQueries
        {
            // Sub-queries are held here; how they combine with the criteria is left to the
            // provider.
            get { return subQueries; }
        }
        /// <summary>
        /// Gets the order clauses.
        /// </summary>
        /// <value>The order clauses.</value>
        public IList<OrderClause> OrderClauses
        {
            get { return orderClauses; }
        }
    }
}
