// Stand-in for ComponentOne's C1.Win.C1FlexGrid.C1FlexGrid (not served by NuGet): a read-only
// grid over DataGridView with the members the layers use: Rows.Count, Cols.Count, this[row, col].
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public class C1FlexGrid : DataGridView
    {
        public C1FlexGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            // C1FlexGrid starts with one fixed row and one fixed column, and its cells can be
            // edited; here the cells are read-only and row and column 0 hold data.
            ReadOnly = true;
            RowHeadersVisible = false;
            ColumnHeadersVisible = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Rows = new RowCollection(this);
            Cols = new ColumnCollection(this);
        }

        public new RowCollection Rows { get; }

        public ColumnCollection Cols { get; }

        public new object this[int row, int col]
        {
            get { return base.Rows[row].Cells[col].Value; }
            set { base.Rows[row].Cells[col].Value = value; }
        }

        public class RowCollection
        {
            private readonly C1FlexGrid grid;

            internal RowCollection(C1FlexGrid grid)
            {
                this.grid = grid;
            }

            public int Count
            {
                get { return grid.RowCount; }
                set { grid.RowCount = value; }
            }
        }

        public class ColumnCollection
        {
            private readonly C1FlexGrid grid;

            internal ColumnCollection(C1FlexGrid grid)
            {
                this.grid = grid;
            }

            public int Count
            {
                get { return grid.ColumnCount; }
                set { grid.ColumnCount = value; }
            }
        }
    }
}
