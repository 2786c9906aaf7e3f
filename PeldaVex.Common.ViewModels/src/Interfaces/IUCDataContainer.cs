/*
 * Contract for holders of a DataView that can export it to Excel.
 */
using System.Data;

namespace PeldaVex.Common.ViewModels.Interfaces
{
    internal interface IUCDataContainer
    {
        DataView ItemsSource { get; set; }

        void ExportToExcel(string Password);
    }
}
