// Stand-in for DevExpress.Data (WinForms), written for this project: only what its code calls.
// The data controller reads a grid view's rows in their shown (filtered and sorted) order.
using System;
using System.Collections;

namespace DevExpress.Data
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class DataController
    {
        private readonly Func<IList> rows;

        internal DataController(Func<IList> rows)
        {
            this.rows = rows;
        }

        public IList GetAllFilteredAndSortedRows() => new ArrayList(rows() ?? new object[0]);
    }

    public class CurrencyDataController : DataController
    {
        internal CurrencyDataController(Func<IList> rows) : base(rows)
        {
        }

        public static bool DisableThreadingProblemsDetection { get; set; }
    }
}
