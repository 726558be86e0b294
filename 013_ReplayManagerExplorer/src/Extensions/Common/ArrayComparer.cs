/*
 * Compares list-typed values by count and then, position by position, by null pattern and element
 * hash codes instead of by element Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ReplayManagerExplorer.Extensions.Common
{
	class ArrayComparer<T>: IEqualityComparer<T> where T: IList
	{
		/// <summary>
		/// Returns -1 for a null list and its Count otherwise.
		/// </summary>
		public static int GetLength(T obj)
		{
			if (obj == null)
				return -1;

			if (obj != null)
				return obj.Count;
			int length = 0;
			foreach (var o in obj)
				length++;
			return length;
		}

		#region IEqualityComparer<T> Members

		public bool Equals(T x, T y)
		{
			if (x == null && y == null)
				return true;
			if (x == null || y == null)
				return false;
			if (x.Count != y.Count)
				return false;
			for (int i=0; i<x.Count; ++i)
			{
				if ((x[i] == null) != (y[i] == null))
					return false;
				if (x[i] != null && x[i].GetHashCode().CompareTo(y[i].GetHashCode()) != 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds one text line per element, either its hash code or NULL, and hashes that text, so
		/// lists that Equals accepts get the same hash.
		/// </summary>
		public int GetHashCode(T obj)
		{
			StringBuilder sb = new StringBuilder();
			foreach (object o in obj)
			{
				if (o == null)
					sb.AppendLine("NULL");
				else
					sb.AppendLine(o.GetHashCode().ToString());
			}
			return sb.ToString().GetHashCode();
		}

		#endregion
	}
}
