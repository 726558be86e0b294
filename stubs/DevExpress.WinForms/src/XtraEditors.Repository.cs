// Stand-in for DevExpress.XtraEditors.Repository collections (not served by any registry).
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public new void AddRange(IEnumerable<RepositoryItem> items) { base.AddRange(items); }
    }
}
