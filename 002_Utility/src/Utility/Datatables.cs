/*
 * Plain classes that mirror the DataTables server-side request: the draw counter, paging by start
 * and length, a global search, per-column settings and a list of sort orders.
 */
using System.Linq;

namespace ICON.Utilities.DatatablesJS
{
    public class Param
    {
        public int draw { get; set; }
        public Columns columns { get; set; }
        public Orders order { get; set; }
        public Search search { get; set; }
        public int start { get; set; }
        public int length { get; set; }
    }

    public class Columns : System.Collections.Generic.List<Column>
    {
        /// <summary>
        /// Finds a column by its data name, returning the first match or null when none matches.
        /// </summary>
        public Column this[string data]
        {
            get { return this.Where(w=>w.data==data).FirstOrDefault(); }
        }
    }
    public class Orders : System.Collections.Generic.List<Order>
    {
    }
    public class Column
    {
        public string data { get; set; }
        public string name { get; set; }
        public bool searchable { get; set; }
        public bool orderable { get; set; }
        public Search search { get; set; }
        public Column()
        {
            // Starts with an empty Search, so search is not null on a newly built column.
            this.search = new Search();
        }
    }
    public class Search
    {
        public string value { get; set; }
        public string regex { get; set; }
    }
    public class Order
    {
        /// <summary>
        /// The column's position in the request's column list, not its name.
        /// </summary>
        public int column { get; set; }
        public string dir { get; set; }
    }
}
