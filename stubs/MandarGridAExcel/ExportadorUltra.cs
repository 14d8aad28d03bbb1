// Stand-in for the maker's MandarGridAExcel library, which is not available here. It holds only
// what FormConsultasAlumnosViewer calls, and hands the writing of the workbook to ClosedXML.
using System.Windows.Forms;
using ClosedXML.Excel;

namespace MandarGridAExcel
{
    public static class ExportadorUltra
    {
        /// <summary>
        /// Asks where to save, then writes the grid's column headers and every row's cell values to
        /// one worksheet named after the title. Cancel writes nothing.
        /// </summary>
        public static void ExportarDatosExcelUltra(DataGridView grid, string titulo)
        {
            using (SaveFileDialog dialogo = new SaveFileDialog())
            {
                dialogo.Filter = "Libro de Excel (*.xlsx)|*.xlsx";
                dialogo.DefaultExt = "xlsx";
                dialogo.FileName = titulo + ".xlsx";
                if (dialogo.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                using (XLWorkbook libro = new XLWorkbook())
                {
                    IXLWorksheet hoja = libro.Worksheets.Add(titulo);
                    for (int c = 0; c < grid.Columns.Count; c++)
                    {
                        hoja.Cell(1, c + 1).Value = grid.Columns[c].HeaderText;
                    }

                    for (int r = 0; r < grid.Rows.Count; r++)
                    {
                        for (int c = 0; c < grid.Columns.Count; c++)
                        {
                            hoja.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(grid.Rows[r].Cells[c].Value);
                        }
                    }

                    libro.SaveAs(dialogo.FileName);
                }
            }
        }
    }
}
