// Replacement for the DevExpress.Spreadsheet members that ProviderXmlExcel calls, written over
// EPPlus 4.5.3.3 (LGPL). It is not the vendor's library: only the called members, writing a real
// .xlsx with the values, number formats and alignments.
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { Undefined, OpenXml }

    public enum SpreadsheetHorizontalAlignment { General, Left, Center, Right, Fill, Justify, CenterContinuous, Distributed }

    public class Workbook : IDisposable
    {
        private readonly ExcelPackage _package = new ExcelPackage();

        public Workbook()
        {
            _package.Workbook.Worksheets.Add("Sheet1");
            Worksheets = new List<Worksheet> { new Worksheet(_package.Workbook.Worksheets[1]) };
        }

        public IList<Worksheet> Worksheets { get; }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            // The format argument is ignored and the bytes are always an .xlsx package, whereas
            // DevExpress saves in the format it is given.
            File.WriteAllBytes(fileName, _package.GetAsByteArray());
        }

        public void Dispose()
        {
            _package.Dispose();
        }
    }

    public class Worksheet
    {
        private readonly ExcelWorksheet _sheet;

        internal Worksheet(ExcelWorksheet sheet)
        {
            _sheet = sheet;
            Columns = new ColumnCollection(sheet);
        }

        /// <summary>Columns[c][r]: zero-based column and row.</summary>
        public ColumnCollection Columns { get; }

        /// <summary>A range by reference, such as "A2:A10".</summary>
        public Range this[string reference]
        {
            get { return new Range(_sheet.Cells[reference]); }
        }
    }

    public class ColumnCollection
    {
        private readonly ExcelWorksheet _sheet;

        internal ColumnCollection(ExcelWorksheet sheet)
        {
            _sheet = sheet;
        }

        public Column this[int column]
        {
            get { return new Column(_sheet, column); }
        }
    }

    public class Column
    {
        private readonly ExcelWorksheet _sheet;
        private readonly int _column;

        internal Column(ExcelWorksheet sheet, int column)
        {
            _sheet = sheet;
            _column = column;
        }

        public Cell this[int row]
        {
            get { return new Cell(_sheet.Cells[row + 1, _column + 1]); }
        }
    }

    public class Cell
    {
        private readonly ExcelRange _cell;

        internal Cell(ExcelRange cell)
        {
            _cell = cell;
        }

        public object Value
        {
            get { return _cell.Value; }
            set { _cell.Value = value; }
        }

        /// <summary>Reads the text as a user typing it would: a number, a date, or else text.</summary>
        public void SetValueFromText(string text)
        {
            double number;
            DateTime date;
            if (double.TryParse(text, out number))
            {
                _cell.Value = number;
            }
            else if (DateTime.TryParse(text, out date))
            {
                _cell.Value = date;
            }
            else
            {
                _cell.Value = text;
            }
        }
    }

    public class Alignment
    {
        public SpreadsheetHorizontalAlignment Horizontal { get; set; }
    }

    public class Formatting
    {
        public string NumberFormat { get; set; } = "General";
        public Alignment Alignment { get; } = new Alignment();
    }

    public class Range
    {
        private readonly ExcelRange _range;

        internal Range(ExcelRange range)
        {
            _range = range;
        }

        public Formatting BeginUpdateFormatting()
        {
            // Alignment is not read from the range and starts as General, so EndUpdateFormatting
            // sets General unless the caller sets it, whereas DevExpress starts from the range's
            // current alignment.
            return new Formatting { NumberFormat = _range.Style.Numberformat.Format };
        }

        public void EndUpdateFormatting(Formatting formatting)
        {
            _range.Style.Numberformat.Format = formatting.NumberFormat;
            _range.Style.HorizontalAlignment = (ExcelHorizontalAlignment)Enum.Parse(typeof(ExcelHorizontalAlignment), formatting.Alignment.Horizontal.ToString());
        }

        public void AutoFitColumns()
        {
            _range.AutoFitColumns();
        }
    }
}
