/*
 * Declares per-logger register hooks that update a data row, join register values under a numbered
 * rule, and say whether a register filter applies.
 */
using System.Collections.Generic;
using System.Data;

namespace PeldaVex.LogView.Common
{
    public interface ISpecialRegisters
    {
        void UpdateDataRow(DataRow row);
        string JoinRegisters(List<decimal> values, int ruleNumber);
        bool UseRegisterFilter { get; }
    }
}
