/*
 * Copies the first table of a DataSet into a new Excel worksheet through COM interop and sets the
 * sheet up for printing. WriteToExcel starts Excel, writes a bold header row, then writes one
 * sheet row per data row cell by cell. It then formats the columns and page setup and finally
 * shows Excel. An optional progress bar given to SetProgressBar follows the rows as they are
 * written. The public helpers each change one cell, row or column, addressed by 1-based Excel
 * indexes.
 */
using ExcelApp = Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using System.Windows.Forms;
using System.Globalization;

namespace GTK.WELRITIA.Core
{
    public class PrintToExcel
    {
        /// <summary>
        /// This is optional; while it is null, every progress update is skipped.
        /// </summary>
        private ProgressBar pbJuoksu;

        public void SetProgressBar(ProgressBar pb)
        {
            this.pbJuoksu = pb;
        }


        public void WriteToExcel(DataSet ds_PrintToExcel)
        {
            // Activate leaves the thread in en-US; the user's culture is put back at the end.
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Excel stays hidden while the sheet is filled and is made visible only once the sheet
            // is complete.
            ExcelApp.ApplicationClass excel =
                                new ExcelApp.ApplicationClass();
            Application.DoEvents();
            ExcelApp.Worksheet ws = Activate(excel);
            if (ws != null)
            {

                if (pbJuoksu != null)
                {
                    pbJuoksu.Visible = true;
                    // Data rows go to sheet rows 2 to count + 1, and FillDataRows sets Value to
                    // the sheet row, so 3 rows give a maximum of 4 and values 2, 3 and 4.
                    pbJuoksu.Maximum = ds_PrintToExcel.Tables[0].Rows.Count + 1;
                }
                this.FillColumnHeaders(ws, ds_PrintToExcel);
                this.FillDataRows(ws, ds_PrintToExcel);

                int maxc = ds_PrintToExcel.Tables[0].Columns.Count;
                // Columns from the third one on are right-aligned, while the first two keep their
                // alignment and repeat on every printed page.
                for (int col = 3; col <= maxc; col++)
                {
                    ((ExcelApp.Range)ws.Cells[1, col]).EntireColumn.HorizontalAlignment = ExcelApp.XlHAlign.xlHAlignRight;
                }
                ws.Cells.Font.Size = 8;
                ws.Name = ds_PrintToExcel.DataSetName;
                ws.PageSetup.Orientation = ExcelApp.XlPageOrientation.xlLandscape;

                try
                {
                    // If the printer cannot take A3, the exception is ignored and the default
                    // paper size stays.
                    ws.PageSetup.PaperSize = ExcelApp.XlPaperSize.xlPaperA3;
                }
                catch
                {

                }
                ws.PageSetup.FitToPagesWide = 1;
                ws.PageSetup.FitToPagesTall = false;
                // Zoom must be false for the two FitToPages settings to take effect, so the sheet
                // prints one page wide and as many pages tall as needed.
                ws.PageSetup.Zoom = false;
                ws.PageSetup.LeftHeader = ds_PrintToExcel.DataSetName;
                ws.PageSetup.CenterHeader = "Example Laboratory";
                ws.PageSetup.RightHeader = "&S/&M";
                // The header row and columns A and B repeat on every printed page.
                ws.PageSetup.PrintTitleRows = "$1:$1";
                ws.PageSetup.PrintTitleColumns = "$A:$B";
                // This runs last so that widths match the written content, and it also replaces
                // the width of 25 given to date columns.
                this.SetAutoFitToColumns(ws, ds_PrintToExcel);
                excel.Visible = true;
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }


        private void FillColumnHeaders(ExcelApp.Worksheet ws, DataSet ds_PrintToExcel)
        {
            int iCol = 1;
            foreach (DataColumn dc in ds_PrintToExcel.Tables[0].Columns)
            {
                this.AddItemToSpreadsheet(1, iCol, ws, dc.ColumnName);
                // Date columns get an Excel date-time number format and a width before any data is
                // written.
                if (dc.DataType == System.Type.GetType("System.DateTime"))
                {
                    FormatColumn(ws, iCol,"mmm-d-yyyy hh:mm:ss.000");
                    SetColumnWidth(ws, iCol, 25);
                }
                iCol++;
            }
            this.BoldRow(1, ws);
        }


        private void FillDataRows(ExcelApp.Worksheet ws, DataSet ds_PrintToExcel)
        {
            // Row 1 holds the headers, so data starts at row 2.
            int iRow = 2;

            //Need to add the Rows of data to the table....too many rows is not good for performance
            int idtCol = 1;
            foreach (DataRow dr in ds_PrintToExcel.Tables[0].Rows)
            {
                if (pbJuoksu != null)
                {
                    pbJuoksu.Value = iRow;
                    Application.DoEvents();
                }
                // Add rows of data
                Application.DoEvents();
                idtCol = 1;//add each row's cell data...
                object[] items = dr.ItemArray;
                foreach (object o in items)
                {
                    string print = "";
                    if (o is DateTime)
                    {
                        // Dates are written as text in a fixed English month format that matches
                        // the column format; Excel's hh there is the 24-hour clock, .NET's is HH.
                        print = ((DateTime)o).ToString("MMM-d-yyyy HH:mm:ss.fff");
                    }
                    else
                    {
                        // A leading apostrophe makes Excel keep the value as text instead of
                        // converting it, so 007 stays 007 rather than becoming 7.
                        print = "'" + o.ToString();
                    }
                    this.AddItemToSpreadsheet(iRow, idtCol, ws, print);
                    idtCol++;
                }
                iRow++;
            }
        }

        private void SetAutoFitToColumns(ExcelApp.Worksheet ws, DataSet ds_PrintToExcel)
        {
            int maxc = ds_PrintToExcel.Tables[0].Columns.Count;
            for (int col = 1; col <= maxc; col++)
            {
                this.AutoFitColumn(ws, col);
            }
        }

        public ExcelApp.Worksheet Activate(ExcelApp.ApplicationClass excel)
        {
            // The culture change stays on the thread after this returns. WriteToExcel puts the
            // caller's culture back, but any other caller must do so itself.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            excel.Workbooks.Add(Type.Missing);
            // The active sheet of the workbook just added is the one returned and filled.
            ExcelApp.Worksheet workSheet = (ExcelApp.Worksheet)excel.ActiveSheet;
            workSheet.Activate();
            return workSheet;
        }



        public void AddItemToSpreadsheet(int row, int column, ExcelApp.Worksheet ws, string item)
        {
            ((ExcelApp.Range)ws.Cells[row, column]).Value2 = item;
        }

        public void BoldRow(int row, ExcelApp.Worksheet ws)
        {
            ((ExcelApp.Range)ws.Cells[row, 1]).EntireRow.Font.Bold = true;
        }

        /// <summary>
        /// ColorRow and ColorAltRow each colour only the single cell at row and col, not the whole
        /// row, using two different FromArgb shades.
        /// </summary>
        public void ColorRow(int row, int col, ExcelApp.Worksheet ws)
        {
            ((ExcelApp.Range)ws.Cells[row, col]).Interior.Color = System.Drawing.Color.FromArgb(255, 120, 120).ToArgb();
        }
        public void ColorAltRow(int row, int col, ExcelApp.Worksheet ws)
        {
            ((ExcelApp.Range)ws.Cells[row, col]).Interior.Color = System.Drawing.Color.FromArgb(255, 180, 180).ToArgb();
        }
        public void CellOutLine(int row, int col, ExcelApp.Worksheet ws)
        {
            ((ExcelApp.Range)ws.Cells[row, col]).Borders.ColorIndex = 1;
        }

        /// <summary>
        /// Applies the format to the whole column containing row 1 of col, header cell included.
        /// </summary>
        public void FormatColumn(ExcelApp.Worksheet ws, int col, string format)
        {
            ((ExcelApp.Range)ws.Cells[1, col]).EntireColumn.NumberFormat = format;
        }

        /// <summary>
        /// The @ format is Excel's text format.
        /// </summary>
        public void FormatColumnText(ExcelApp.Worksheet ws, int col)
        {
            ((ExcelApp.Range)ws.Cells[1, col]).EntireColumn.NumberFormat = "@";
        }

        public void SetColumnWidth(ExcelApp.Worksheet ws, int col, int width)
        {
            ((ExcelApp.Range)ws.Cells[1, col]).EntireColumn.ColumnWidth = width;
        }

        public void AutoFitColumn(ExcelApp.Worksheet ws, int col)
        {
            ((ExcelApp.Range)ws.Cells[1, col]).EntireColumn.AutoFit();
        }


    }
}
