namespace ReplayManager.Data.QueryModel
{
    /// <summary>
    /// Represents the criterion of a select statement
    /// </summary>
    public class Criterion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Criterion"/> class.
        /// </summary>
        public Criterion()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Criterion"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="operator">The operator.</param>
        /// <param name="value">The value.</param>
        public Criterion(string propertyName, CriteriaOperator @operator, object value)
        {
            // The property name is a string the provider must map to a column; it is not checked
            // against the entity type here.
            PropertyName = propertyName;
            // Value is untyped; callers pass Guids, ints and tick counts, and enums are cast to
            // int before use.
            Value = value;
            Operator = @operator;
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }
        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>The operator.</value>
        public CriteriaOperator Operator { get; set; }
    }
}
