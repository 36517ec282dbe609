using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Data;
using System.Globalization;

namespace GTK.WELRITIA.Core
{
    /// <summary>
    /// ExcelHelper is a help class that consolidates all the Excel libraries into one place.
    ///  It is also multithreaded
    /// </summary>
    public class ExcelHelper
    {
        /// <summary>
        /// Delegate property to perform OpenInExcel as 
        /// sync thread Not in use.
        /// </summary>
        private static DoWorkEventHandler doWork;
        
        /// <summary>
        /// Delegate for cnaceling sync therad. Not in use.
        /// </summary>
        private static RunWorkerCompletedEventHandler RunWorkerCompleted;
        
        /// <summary>
        /// Delegate for reporting ongoin proggess. Not in use.
        /// </summary>
        private static ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Creates a datatable from a ListView
        /// </summary>
        /// <param name="listView">The listview whose columns and items are copied</param>
        /// <returns>DataTable with one column per listview column</returns>
        public static System.Data.DataTable MakeDataTableFromListView( ListView listView )
        {
            // Column headers become DataTable columns by their text; two headers with the same
            // text make Add throw.
            System.Data.DataTable dt = new System.Data.DataTable( "Table1" );
            foreach ( ColumnHeader column in listView.Columns )
            {
                dt.Columns.Add( column.Text );
            }

            foreach ( ListViewItem item in listView.Items )
            {
                // The item text is placed in the first column and then written again as the first
                // sub-item, because SubItems[0] is the item itself.
                DataRow dr = dt.Rows.Add( new object[] { item.Text } );
                int column_i = 0;
                foreach ( ListViewItem.ListViewSubItem subItem in item.SubItems )
                {
                    // Sub-items beyond the column count are dropped so a row never indexes past
                    // the table.
                    if ( column_i < dt.Columns.Count )
                    {
                        dr[column_i] = subItem.Text;
                        column_i++;
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Opens a ListView in Excel
        /// </summary>
        /// <param name="lv">The lisview to open</param>
        /// <returns>DialogResult of the process</returns>
        public static DialogResult CreateExcel( ListView lv )
        {
            DataTable dt = MakeDataTableFromListView( lv );
            DataSet ds = new DataSet( "Dataset" );
            ds.Tables.Add( dt );
            // The sheet name is taken from the table, so the last argument is ignored by the
            // export.
            return CreateExcel( ds, "Tietojen vienti exceliin",
                "Taulukkoa luodaan, tämä voi kestää useita minuutteja...", "Obsolete!" );
        }

        /// <summary>
        /// Creates a new excel from a dataset
        /// </summary>
        /// <param name="t">DataTable to output</param>
        /// <returns>DialogResult</returns>
        public static DialogResult CreateExcel( DataTable t )
        {
            // A copy goes into the new DataSet, because a table that already belongs to another
            // DataSet cannot be added.
            DataSet ds = new DataSet( t.TableName );
            ds.Tables.Add( t.Copy() );
            return CreateExcel( ds, "Tietojen vienti exceliin",
                "Taulukkoa luodaan, tämä voi kestää useita minuutteja...", "Obsolete!" );
        }

        /// <summary>
        /// Opens a dataset in Excel.
        /// </summary>
        /// <param name="ds">Dataset containing 1-* tables that you wish to export to excel</param>
        /// <returns>DialogResult of the operation</returns>
        public static DialogResult CreateExcel( DataSet ds )
        {
            return CreateExcel( ds, "Tietojen vienti exceliin", 
                "Taulukkoa luodaan, tämä voi kestää useita minuutteja...","Osbolete" );
        }

        /// <summary>
        /// Opens a DataTable in excel
        /// </summary>
        /// <param name="t">Table to open</param>
        /// <param name="title">Title on progresswindow</param>
        /// <param name="description">Description on progress window</param>
        /// <param name="tablename">Not used</param>
        /// <returns>DialogResult when chancell was pressed and OK otherwise</returns>
        public static DialogResult CreateExcel( DataTable t,string title, string description, string tablename )
        {
            DataSet ds = new DataSet( t.TableName );
            ds.Tables.Add( t.Copy() );
            return CreateExcel( ds, title, description, tablename );
        }

        /// <summary>
        /// Opens a DataSet in Excel. This method should be called in all cases.
        /// </summary>
        /// <param name="ds">Dataset to open</param>
        /// <param name="title">Title on ProgressWindow</param>
        /// <param name="description">Description on progress window</param>
        /// <param name="tablename">Not used</param>
        /// <returns>Cancel when cancel was pressed and OK otherwise</returns>
        public static DialogResult CreateExcel( DataSet ds, string title, string description, string tablename )
        {
            ProgressForm pf = new ProgressForm( title, description );

            int progressCount = 0;
            foreach ( DataTable t in ds.Tables )
            {
                // Progress max is the total number of cells, because the worker reports once per
                // cell written; for two tables of 3x10 and 2x5 cells it is 30 + 10 = 40.
                progressCount += t.Columns.Count * t.Rows.Count;
            }
            pf.ProgressMax = progressCount;
            BackgroundWorker bgw = CreateBgWorker( pf );
            // The worker starts before the dialog is shown; the modal ShowDialog then blocks this
            // thread until the worker closes the form or the user cancels.
            bgw.RunWorkerAsync( new object[] { ds, pf, tablename } );
            DialogResult result = pf.ShowDialog();
            if ( result == DialogResult.Cancel )
            {
                // Cancellation is only requested here; the worker stops at its next row check and
                // this method returns without waiting for it.
                bgw.CancelAsync();
                return DialogResult.Cancel;
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Creates a new background process that will open a datataset in excel
        /// </summary>
        /// <param name="progressForm">The progress form that the worker closes when it ends</param>
        /// <returns>The configured background worker</returns>
        private static BackgroundWorker CreateBgWorker( ProgressForm progressForm )
        {
            BackgroundWorker backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork += new DoWorkEventHandler(
                    (object sender, DoWorkEventArgs e) =>
                    {
                        OpenInExcel( sender, e );
                    } );
            backgroundWorker1.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(
                    ( object sender, RunWorkerCompletedEventArgs e ) =>
                    {
                        // Only a completed run closes the form; when cancelled, the dialog has
                        // already closed itself through Cancel.
                        // The form is the one handed in, so it is closed when the work failed too.
                        if ( !e.Cancelled )
                        {
                            progressForm.DialogResult = DialogResult.OK;
                            progressForm.Close();
                        }
                        if ( e.Error != null )
                        {
                            MessageBox.Show( "Tapahtui virhe:\n" + e.Error.Message );
                        }
                        // Forcing a collection and waiting for finalizers lets the runtime
                        // callable wrappers around Excel objects be released, so the Excel process
                        // is not held open.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    } );

            backgroundWorker1.ProgressChanged +=
                new ProgressChangedEventHandler(
                    ( object sender, ProgressChangedEventArgs e ) =>
                    {
                        // The form travels as UserState on every report, so this handler needs no
                        // captured state.
                        ProgressForm pf = e.UserState as ProgressForm;
                        if ( pf != null )
                        {
                            pf.ProgressValue = e.ProgressPercentage;
                        }
                    } );

            return backgroundWorker1;
        }
         
        private static void OpenInExcel( object sender, DoWorkEventArgs e )
        {
            object[] parameters = ( e.Argument as object[] );
            DataSet ds = parameters[0] as DataSet;
            ProgressForm pf = parameters[1] as ProgressForm;
            string excelname = parameters[2] as string;
            // The worker thread runs in en-US culture so that the dot written in for commas parses
            // as the decimal separator and Excel interop accepts the values.
            Thread.CurrentThread.CurrentCulture = new CultureInfo( "en-US" );
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            BackgroundWorker worker = sender as BackgroundWorker;
            
            Excel.ApplicationClass _excel = new Excel.ApplicationClass();
            Excel._Workbook newBook = ( (Excel._Application) _excel.Application ).Workbooks.Add( true );
                Excel._Worksheet ws1 = (Excel._Worksheet) _excel.ActiveSheet;
                // The first table is written to the workbook's active sheet; every later table
                // gets a new sheet added before it.
                ws1.Name = ds.Tables[0].TableName;
                
            int cellProgress = 0;
            int recordcount = 0;
            bool isFirstTable = true;
            foreach ( DataTable t in ds.Tables )
            {
                if ( !isFirstTable )
                {
                    Excel.Worksheet sheet = (Excel.Worksheet) _excel.Worksheets.Add(
                                                    System.Reflection.Missing.Value,
                                                    System.Reflection.Missing.Value,
                                                    System.Reflection.Missing.Value,
                                                    System.Reflection.Missing.Value );
                    sheet.Name = t.TableName;
                }
                else isFirstTable = false;

                int i = 0;
                foreach ( DataColumn column in t.Columns )
                {
                    i++;
                    _excel.Cells[1, i] = column.ColumnName;
                }
                recordcount = 0;
                // With the en-US culture set above this gives "0.00", the smallest number format a
                // decimal column gets.
                string formatString = string.Format( "0{0}00", ci.NumberFormat.CurrencyDecimalSeparator );
                Hashtable decimalLengths = new Hashtable();
                // The first pass over the rows only works out a number format per column; the
                // cells are written in the second pass.
                foreach ( DataRow row in t.Rows )
                {
                    if ( worker.CancellationPending )
                    {
                        e.Cancel = true;
                        break;
                    }
                    foreach ( DataColumn column in t.Columns )
                    {
                        // Commas are turned into dots so values written with either decimal
                        // separator parse under en-US.
                        string txt = row[column.ColumnName].ToString().Replace( ',', '.' );
                        string key = column.ColumnName;
                        double doubleResult = 0;
						int intResult = 0;
                        if ( !decimalLengths.ContainsKey( key ) )
                        {
                            // Each column starts with an empty format; a column that stays empty
                            // is written with Excel's default format.
                            decimalLengths.Add( key, "" );
                        }
                        // Whole numbers are skipped, so a column only gets a decimal format if at
                        // least one value has a fraction.
                        if ( !Int32.TryParse( txt, out intResult ) && Double.TryParse( txt, out doubleResult ) )
                        {
                            string resultstring = doubleResult.ToString();
                            int lastIndexOfDecimalSeparator = resultstring.LastIndexOf( ci.NumberFormat.CurrencyDecimalSeparator );
                            if ( lastIndexOfDecimalSeparator >= 0 )
                            {
                                // The count of digits after the separator; for "3.14159" it is 5.
                                int decimalLength = resultstring.Length - lastIndexOfDecimalSeparator - 1;
                                if ( decimalLengths.ContainsKey( key ) )
                                {
                                    string columnFormat = decimalLengths[key].ToString();
                                    if ( columnFormat.Length == 0 )
                                        columnFormat = formatString;
									
									// n is the number of decimals the format already has; "0.00"
									// gives 2.
									int n = ( columnFormat.Length - columnFormat.LastIndexOf( ci.NumberFormat.CurrencyDecimalSeparator ) -1 );
									if( decimalLength > n )
									{
                                        // Zeros are only added, so the format widens to the
                                        // longest fraction seen in the column; with values 1.5 and
                                        // 2.125 it becomes "0.000".
                                        for ( int k = n; k < decimalLength; k++ )
                                        {
                                            columnFormat += "0";
                                        }
                                    }
                                    decimalLengths[key] = columnFormat;
                                }
                                else
                                {
                                    decimalLengths[key] = formatString;
                                }
                            }
                        }
                    }
                }
                foreach ( DataRow row in t.Rows )
                {
                    if ( worker.CancellationPending )
                    {
                        e.Cancel = true;
                        break;
                    }
                    int column_i = 0;
                    // Data rows start at Excel row 2, below the header in row 1.
                    recordcount++;

                    foreach ( DataColumn column in t.Columns )
                    {
                        cellProgress++;
                        worker.ReportProgress( cellProgress, pf ); 
                        column_i++;

                        string txt = row[column.ColumnName].ToString().Replace( ',', '.' );
                        double doubleResult = 0;
                        int intResult = 0;
                        // Integers are tried before doubles so that whole numbers stay integer
                        // cells rather than becoming doubles.
                        if ( Int32.TryParse( txt, out intResult ) )
                        {
                            _excel.Cells[recordcount + 1, column_i] = intResult;
                        }
                        else if ( Double.TryParse( txt, out doubleResult ) )
                        {
                            _excel.Cells[recordcount + 1, column_i] = doubleResult;
                        }
                        else
                        {
                            // Values that are not numbers are written as the original object, not
                            // as the comma-replaced text.
                            _excel.Cells[recordcount + 1, column_i] = row[column.ColumnName];
                        }

                        // The format is only applied to columns the first pass found to hold
                        // fractions.
                        if ( decimalLengths[column.ColumnName].ToString().Length > 0 )
                        {
                            ( (Excel.Range) _excel.Cells[recordcount + 1, column_i] ).NumberFormat = decimalLengths[column.ColumnName];
                        }
                    }
                }
            }
            // The header row is frozen and bolded only on the first sheet, ws1; later sheets keep
            // plain headers.
            if ( !e.Cancel )
            {
                ws1.Activate();
                _excel.ActiveWindow.SplitRow = 1;
                _excel.ActiveWindow.FreezePanes = true;
                ( (Excel.Range) ws1.get_Range( "A1", "A1" ).EntireRow ).Font.Bold = true;
                // Excel is made visible only at the end, so the user never sees a half-filled
                // workbook.
                _excel.Visible = true;
            }
            else
            {
                // On cancel the workbook is closed without saving and Excel is quit so no hidden
                // Excel process is left behind.
                Marshal.ReleaseComObject( ws1 );
                newBook.Close( false, Type.Missing, Type.Missing );
                _excel.Quit();
                Marshal.ReleaseComObject( _excel );
            }
        }

        /// <summary>
        /// Placeholder for adding an item into a worksheet; does nothing.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        /// <param name="ws">worksheplace</param>
        /// <param name="item">Item</param>
        private static void AddItemToSpreadsheet( int row, int column, Excel.Worksheet ws, object item )
        {
        }

        /// <summary>
        /// Fill headers from dataset tables
        /// </summary>
        /// <param name="ws">Worksheet</param>
        /// <param name="ds_PrintToExcel">Dataset whose first table's columns are used</param>
        private static void FillColumnHeaders( Excel.Worksheet ws, DataSet ds_PrintToExcel )
        {
            int column_i = 1;

            // Only the first table's columns are read, whatever the number of tables in the
            // dataset.
            foreach ( DataColumn column in ds_PrintToExcel.Tables[0].Columns )
            {
                string Column_Name = column.ColumnName;
                AddItemToSpreadsheet( 1, column_i, ws, Column_Name );
                // DateTime columns get a date and time format and a width of 25 for the whole
                // column.
                if ( column.DataType == System.Type.GetType( "System.DateTime" ) )
                {
                    FormatColumn( ws, column_i, "mmm-d-yyyy hh:mm:ss.000" );
                    SetColumnWidth( ws, column_i, 25 );
                }
                column_i++;
            }
            BoldRow( 1, ws );
        }

        /// <summary>
        /// Sets BOLD font for row. 
        /// </summary>
        /// <param name="row">row in worksheet to bold</param>
        /// <param name="ws">worksheet to perform bold</param>
        private static void BoldRow( int row, Excel.Worksheet ws )
        {
            
            ( (Excel.Range) ws.Cells[row, 1] ).EntireRow.Font.Bold = true;
        }

        /// <summary>
        /// Set auto fit for Excel that is currently open
        /// </summary>
        /// <param name="ws">Worksheet</param>
        /// <param name="ds_PrintToExcel">Dataset whose first table's column count is used</param>
        private static void SetAutoFitToColumns( Excel.Worksheet ws, DataSet ds_PrintToExcel )
        {
            // Walks the column numbers from 1 up to the first table's column count.
            for ( int columnCount = ds_PrintToExcel.Tables[0].Columns.Count, column_i = 1; column_i <= columnCount; column_i++ )
            {
                AutoFitColumn( ws, column_i );
            }
        }

        /// <summary>
        /// Autofit a fiven column.
        /// </summary>
        /// <param name="ws">Worksheet</param>
        /// <param name="col">Column</param>
        private static void AutoFitColumn( Excel.Worksheet ws, int col )
        {
            ( (Excel.Range) ws.Cells[1, col] ).EntireColumn.AutoFit();
        }

        /// <summary>
        /// Formats a column number format of data.
        /// </summary>
        /// <param name="ws">Worksheet</param>
        /// <param name="col">Column</param>
        /// <param name="format">Format</param>
        private static void FormatColumn( Excel.Worksheet ws, int col, string format )
        {

            ( (Excel.Range) ws.Cells[1, col] ).EntireColumn.NumberFormat = format;
        }

        /// <summary>
        /// Sets column width
        /// </summary>
        /// <param name="ws">Worksheet</param>
        /// <param name="col">Column</param>
        /// <param name="width">Width</param>
        private static void SetColumnWidth( Excel.Worksheet ws, int col, int width )
        {

            ( (Excel.Range) ws.Cells[1, col] ).EntireColumn.ColumnWidth = width;
        }

        /// <summary>
        /// Not used method, which sets an empty worksheet active. 
        /// </summary>
        /// <param name="excel">The ApplicationClass which will get the workspace</param>
        /// <returns>Worksheet</returns>
        private static Excel.Worksheet Activate( Excel.ApplicationClass excel )
        {
            
            System.Globalization.CultureInfo oldCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo( "en-US" );
            Excel.WorkbookClass workbook = (Excel.WorkbookClass) excel.Workbooks.Add( System.Reflection.Missing.Value );
            Excel.Worksheet worksheet = (Excel.Worksheet) excel.ActiveSheet;
            worksheet.Activate();
            return worksheet;
        }
    }
}
