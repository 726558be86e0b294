// Stand-in for the DevExpress grid's format conditions (not served by any registry), shared by the tree list:
// a condition compares a cell value with Value1/Value2 and then lends its Appearance to the row or cell.
using System;
using System.Collections;
using DevExpress.Utils;

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    public class StyleFormatConditionBase
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public object Tag { get; set; }

        /// <summary>True when the value meets the condition (values of other types compare as text).</summary>
        protected internal bool Evaluate(object value)
        {
            switch (Condition)
            {
                case FormatConditionEnum.Equal: return Compare(value, Value1) == 0;
                case FormatConditionEnum.NotEqual: return Compare(value, Value1) != 0;
                case FormatConditionEnum.Less: return Compare(value, Value1) < 0;
                case FormatConditionEnum.Greater: return Compare(value, Value1) > 0;
                case FormatConditionEnum.LessOrEqual: return Compare(value, Value1) <= 0;
                case FormatConditionEnum.GreaterOrEqual: return Compare(value, Value1) >= 0;
                case FormatConditionEnum.Between: return Compare(value, Value1) > 0 && Compare(value, Value2) < 0;
                case FormatConditionEnum.NotBetween: return !(Compare(value, Value1) > 0 && Compare(value, Value2) < 0);
                default: return false;
            }
        }

        private static int Compare(object value, object other)
        {
            if (value == null || other == null)
                return value == null && other == null ? 0 : value == null ? -1 : 1;
            if (value.GetType() != other.GetType())
            {
                try { other = Convert.ChangeType(other, value.GetType()); }
                catch (Exception) { return string.CompareOrdinal(value.ToString(), other.ToString()); }
            }
            return Comparer.Default.Compare(value, other);
        }
    }
}
