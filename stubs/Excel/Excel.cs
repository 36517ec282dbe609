// A plain stand-in for Microsoft.Office.Interop.Excel. Excel is a host program that can't be had
// here, so this keeps workbooks, sheets and cells in memory and, when the application is made
// Visible, prints each sheet to standard output instead of showing it. Only the members that
// ExcelHelper and PrintToExcel call are here.
// Known limit: ExcelHelper's cancel path calls Marshal.ReleaseComObject on an application made
// with `new`, which is no COM object, so that call throws under Mono.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignRight }

    public enum XlPageOrientation { xlLandscape }

    public enum XlPaperSize { xlPaperA3 }

    public class _Application
    {
        internal readonly List<Workbook> Books = new List<Workbook>();
        internal Worksheet Active;
        private bool visible;

        public _Application()
        {
            Workbooks = new Workbooks(this);
            Worksheets = new Sheets(this);
        }

        public object Application { get { return this; } }
        public Workbooks Workbooks { get; }
        public Sheets Worksheets { get; }
        public object ActiveSheet { get { return Active; } }
        public Range Cells { get { return Active.Cells; } }
        public Window ActiveWindow { get; } = new Window();

        // Making the application visible is where Excel would show the workbooks.
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value)
                {
                    foreach (Workbook book in Books)
                    {
                        foreach (Worksheet sheet in book.Sheets)
                        {
                            sheet.Print();
                        }
                    }
                }
            }
        }

        public void Quit()
        {
        }
    }

    public class ApplicationClass : _Application
    {
    }

    public class Window
    {
        public int SplitRow { get; set; }
        public bool FreezePanes { get; set; }
    }

    public class Workbooks
    {
        private readonly _Application app;

        internal Workbooks(_Application app)
        {
            this.app = app;
        }

        // A new workbook has one sheet, which becomes the active one.
        public Workbook Add(object template)
        {
            Workbook book = new WorkbookClass();
            book.App = app;
            app.Books.Add(book);
            book.AddSheet();
            return book;
        }
    }

    public class Sheets
    {
        private readonly _Application app;

        internal Sheets(_Application app)
        {
            this.app = app;
        }

        // The new sheet goes into the active sheet's workbook and becomes the active one.
        public object Add(object before, object after, object count, object type)
        {
            return app.Active.Book.AddSheet();
        }
    }

    public class _Workbook
    {
        internal _Application App;
        internal readonly List<Worksheet> Sheets = new List<Worksheet>();

        internal Worksheet AddSheet()
        {
            Worksheet sheet = new Worksheet();
            sheet.Book = this;
            sheet.Name = "Sheet" + (Sheets.Count + 1);
            Sheets.Add(sheet);
            sheet.Activate();
            return sheet;
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            App.Books.Remove((Workbook) this);
        }
    }

    public class Workbook : _Workbook
    {
    }

    public class WorkbookClass : Workbook
    {
    }

    public class _Worksheet
    {
        internal _Workbook Book;
        // Keyed by row and column; row 0 stands for a whole column, column 0 for a whole row.
        private readonly Dictionary<Tuple<int, int>, Range> ranges = new Dictionary<Tuple<int, int>, Range>();

        private string name;

        // As in Excel, a sheet name is 1 to 31 characters and holds none of : \ / ? * [ ].
        public string Name
        {
            get { return name; }
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length > 31 || value.IndexOfAny(":\\/?*[]".ToCharArray()) >= 0)
                {
                    throw new System.Runtime.InteropServices.COMException("Invalid sheet name: " + value);
                }
                name = value;
            }
        }

        public PageSetup PageSetup { get; } = new PageSetup();
        public Range Cells { get { return At(0, 0); } }

        public void Activate()
        {
            Book.App.Active = (Worksheet) this;
        }

        // Only the first cell of an address such as "A1" is read.
        public Range get_Range(object cell1, object cell2)
        {
            string s = (string) cell1;
            int i = 0;
            int column = 0;
            while (char.IsLetter(s[i]))
            {
                column = column * 26 + char.ToUpper(s[i++]) - 'A' + 1;
            }
            return At(int.Parse(s.Substring(i)), column);
        }

        internal Range At(int row, int column)
        {
            Tuple<int, int> key = Tuple.Create(row, column);
            Range range;
            if (!ranges.TryGetValue(key, out range))
            {
                range = new Range(this, row, column);
                ranges.Add(key, range);
            }
            return range;
        }

        // Prints the name, then the cells row by row, tab-separated, with a number format (the
        // cell's own or its column's) in brackets beside each value that has one.
        internal void Print()
        {
            Console.WriteLine(Name);
            int rows = 0;
            int columns = 0;
            foreach (KeyValuePair<Tuple<int, int>, Range> pair in ranges)
            {
                if (pair.Value.Value2 != null)
                {
                    rows = Math.Max(rows, pair.Key.Item1);
                    columns = Math.Max(columns, pair.Key.Item2);
                }
            }
            for (int r = 1; r <= rows; r++)
            {
                string[] line = new string[columns];
                for (int c = 1; c <= columns; c++)
                {
                    Range cell = At(r, c);
                    object format = cell.NumberFormat ?? At(0, c).NumberFormat;
                    line[c - 1] = Convert.ToString(cell.Value2, CultureInfo.InvariantCulture);
                    if (cell.Value2 != null && format != null)
                    {
                        line[c - 1] += " [" + format + "]";
                    }
                }
                Console.WriteLine(string.Join("\t", line));
            }
        }
    }

    public class Worksheet : _Worksheet
    {
    }

    public class PageSetup
    {
        public XlPageOrientation Orientation { get; set; }
        public XlPaperSize PaperSize { get; set; }
        public object FitToPagesWide { get; set; }
        public object FitToPagesTall { get; set; }
        public object Zoom { get; set; }
        public string LeftHeader { get; set; }
        public string CenterHeader { get; set; }
        public string RightHeader { get; set; }
        public string PrintTitleRows { get; set; }
        public string PrintTitleColumns { get; set; }
    }

    public class Range
    {
        private readonly _Worksheet sheet;
        private readonly int row;
        private readonly int column;

        internal Range(_Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        // Gives the cell's range; a missing index gives the whole row or column. Setting it sets
        // the cell's value.
        public object this[object row, object column]
        {
            get { return sheet.At(Index(row), Index(column)); }
            set { sheet.At(Index(row), Index(column)).Value2 = value; }
        }

        public object Value2 { get; set; }
        public object NumberFormat { get; set; }
        public object ColumnWidth { get; set; }
        public object HorizontalAlignment { get; set; }
        public Font Font { get; } = new Font();
        public Interior Interior { get; } = new Interior();
        public Borders Borders { get; } = new Borders();
        public Range EntireRow { get { return sheet.At(row, 0); } }
        public Range EntireColumn { get { return sheet.At(0, column); } }

        public void AutoFit()
        {
        }

        private static int Index(object index)
        {
            return index is int ? (int) index : 0;
        }
    }

    public class Font
    {
        public object Bold { get; set; }
        public object Size { get; set; }
    }

    public class Interior
    {
        public object Color { get; set; }
    }

    public class Borders
    {
        public object ColorIndex { get; set; }
    }
}
