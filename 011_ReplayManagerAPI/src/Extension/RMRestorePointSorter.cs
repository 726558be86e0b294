/*
 * Orders restore points by handing each comparison to a ReplayManagerObjectSorter, which is built
 * once from an attribute name and a type to compare that attribute as.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ReplayManagerAPI.Extension
{
    public class RMRestorePointSorter : IComparer<RMRestorePoint>
    {
        ReplayManagerObjectSorter sorter;

        /// <summary>
        /// With no arguments, it sorts on BackupSubject with string as the sort type.
        /// </summary>
        public RMRestorePointSorter()
            : this("BackupSubject", typeof(string))
        {
        }

        public RMRestorePointSorter(string sortAttribute)
            : this(sortAttribute, typeof(string))
        {
        }

        public RMRestorePointSorter(string sortAttribute, Type sortAsType)
        {
            this.sorter = new ReplayManagerObjectSorter(sortAttribute, sortAsType);
        }

        /// <summary>
        /// Both points go to the shared sorter unchanged.
        /// </summary>
        public int Compare(RMRestorePoint x, RMRestorePoint y)
        {
            return sorter.Compare(x, y);
        }
    }
}
