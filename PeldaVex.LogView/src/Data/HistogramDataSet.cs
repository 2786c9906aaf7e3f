/*
 * Holds one histogram reading as a typed DataSet with two tables: a header table (serial number,
 * start and last-update times, limit and value unit bytes) and a table of bins, each with a min
 * limit, a max limit and a value as decimals. The constructor adds both tables, and the two
 * properties fetch them back by table name, so each table's name must stay equal to its property
 * name. Each table overrides the row factory, so NewRow and clones build the typed row classes.
 * Those row classes read and write columns by the same names the tables give them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PeldaVex.LogView.Data
{
    /// <summary>
    /// Typed DataSet of one histogram reading: the header (serial number, times, units) in
    /// HistogramData, and one Register row per bin with its limits and value.
    /// </summary>
    public class HistogramDataSet : DataSet
    {
        public HistogramDataSet()
        {
            DataSetName = nameof(HistogramDataSet);
            Tables.Add(new HistogramDataDataTable());
            Tables.Add(new RegisterDataTable());
        }

        /// <summary>
        /// Looks the table up by name, giving null if no table of that name exists; it is set in
        /// the table's constructor through the same nameof, so the two cannot drift apart.
        /// </summary>
        public HistogramDataDataTable HistogramData => (HistogramDataDataTable)Tables[nameof(HistogramData)];

        public RegisterDataTable Register => (RegisterDataTable)Tables[nameof(Register)];

        public class HistogramDataDataTable : DataTable
        {
            public HistogramDataDataTable() : base(nameof(HistogramData))
            {
                // Column names are taken from the row properties, so each property indexer finds
                // its column.
                Columns.Add(nameof(HistogramDataRow.SerialNo), typeof(string));
                Columns.Add(nameof(HistogramDataRow.StartTime), typeof(DateTime));
                Columns.Add(nameof(HistogramDataRow.LastUpdateTime), typeof(DateTime));
                Columns.Add(nameof(HistogramDataRow.LimitUnit), typeof(byte));
                Columns.Add(nameof(HistogramDataRow.ValueUnit), typeof(byte));
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, which is why this cast holds; the row is
            /// detached until AddHistogramDataRow adds it.
            /// </summary>
            public HistogramDataRow NewHistogramDataRow() => (HistogramDataRow)NewRow();

            public void AddHistogramDataRow(HistogramDataRow row) => Rows.Add(row);

            /// <summary>
            /// DataTable.Clone and Copy call CreateInstance, so copies keep this typed class and
            /// its columns.
            /// </summary>
            protected override DataTable CreateInstance() => new HistogramDataDataTable();

            protected override Type GetRowType() => typeof(HistogramDataRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new HistogramDataRow(builder);
        }

        public class HistogramDataRow : DataRow
        {
            internal HistogramDataRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// A column never set holds DBNull, so reading it through these getters throws
            /// InvalidCastException.
            /// </summary>
            public string SerialNo { get => (string)this[nameof(SerialNo)]; set => this[nameof(SerialNo)] = value; }
            public DateTime StartTime { get => (DateTime)this[nameof(StartTime)]; set => this[nameof(StartTime)] = value; }
            public DateTime LastUpdateTime { get => (DateTime)this[nameof(LastUpdateTime)]; set => this[nameof(LastUpdateTime)] = value; }
            public byte LimitUnit { get => (byte)this[nameof(LimitUnit)]; set => this[nameof(LimitUnit)] = value; }
            public byte ValueUnit { get => (byte)this[nameof(ValueUnit)]; set => this[nameof(ValueUnit)] = value; }
        }

        public class RegisterDataTable : DataTable, IEnumerable<RegisterRow>
        {
            public RegisterDataTable() : base(nameof(Register))
            {
                // Columns.Add returns the new column, which is kept so callers can reach it
                // without a name lookup.
                HistogramLimitMin = Columns.Add(nameof(HistogramLimitMin), typeof(decimal));
                HistogramLimitMax = Columns.Add(nameof(HistogramLimitMax), typeof(decimal));
                HistogramValue = Columns.Add(nameof(HistogramValue), typeof(decimal));
            }

            public DataColumn HistogramLimitMin { get; }
            public DataColumn HistogramLimitMax { get; }
            public DataColumn HistogramValue { get; }

            public RegisterRow NewRegisterRow() => (RegisterRow)NewRow();

            public void AddRegisterRow(RegisterRow row) => Rows.Add(row);

            protected override DataTable CreateInstance() => new RegisterDataTable();

            protected override Type GetRowType() => typeof(RegisterRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new RegisterRow(builder);

            /// <summary>
            /// Yields the rows in their current order in Rows, cast to the typed row.
            /// </summary>
            public IEnumerator<RegisterRow> GetEnumerator()
            {
                foreach (RegisterRow row in Rows)
                    yield return row;
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        public class RegisterRow : DataRow
        {
            internal RegisterRow(DataRowBuilder builder) : base(builder) { }

            public decimal HistogramLimitMin { get => (decimal)this[nameof(HistogramLimitMin)]; set => this[nameof(HistogramLimitMin)] = value; }
            public decimal HistogramLimitMax { get => (decimal)this[nameof(HistogramLimitMax)]; set => this[nameof(HistogramLimitMax)] = value; }
            public decimal HistogramValue { get => (decimal)this[nameof(HistogramValue)]; set => this[nameof(HistogramValue)] = value; }
        }
    }
}
