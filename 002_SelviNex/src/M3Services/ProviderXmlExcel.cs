/*
 * Converts a tab-separated text file into an .xlsx workbook with the DevExpress spreadsheet API.
 * The request gives input and output paths, counts of leading title lines (written whole into
 * column A) and header lines (split on tabs), and a tab-separated list of per-column format codes.
 * Each code is a letter with optional digits: L or R plus a decimal count give fixed-decimal
 * numbers aligned left or right, D dates, T times, G general, and anything else text. Data rows
 * are then written with typed values, columns are auto-fitted and the book is saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using DevExpress.Spreadsheet;

namespace SelviNex.M3Services
{
    class ProviderXmlExcel : Provider
    {
        #region "methods"
        public override ResultBase ProcessRequest(string reqXml)
        {
            ResultVersion1 result = new ResultVersion1();
            ResponseText = "";

            try
            {
                StringReader sr = new StringReader(reqXml);
                XmlSerializer serializer = new XmlSerializer(typeof(M3ExcelRequest));
                M3ExcelRequest req = serializer.Deserialize(sr) as M3ExcelRequest;

                AppLog.WriteEntry(AppLog.EType.All, req.OutputPath, String.Format("ProviderXmlExcel.ProcessRequest: {0}", req.OutputPath));

                using Workbook Book = new Workbook();
                // All output goes to the new workbook's first sheet. Row and column indexes below
                // are zero-based, while A1-style references are one-based.
                Worksheet Sheet = Book.Worksheets[0];

                // read text lines of Input file
                string[] lines = System.IO.File.ReadAllLines(req.InputPath);
                
                // title rows
                Int32 titleRows;
                // A missing or non-numeric count is taken as zero rows of that kind.
                if (!Int32.TryParse(req.TitleCount, out titleRows))
                {
                    titleRows = 0;
                }

                // header rows
                Int32 headerRows;
                if (!Int32.TryParse(req.HeaderCount, out headerRows))
                {
                    headerRows = 0;
                }

                // columns format
                string[] colStyle = req.ColumnFormat.Split('\t');

                if (titleRows > 0)
                {
                    for (int r = 0; r < titleRows; r++)
                    {
                        Sheet.Columns[0][r].Value = lines[r];
                    }
                }
                else
                {
                    titleRows = 0;
                }

                if (headerRows > 0)
                {
                    for (int r = titleRows; r < (headerRows + titleRows); r++)
                    {
                        string[] headers = lines[r].Split('\t');
                        for (int c = 0; c < headers.Length; c++)
                        {
                            // Header cells are stored as plain strings, and the format ranges
                            // below start after them, so they get no column formatting.
                            Sheet.Columns[c][r].Value = headers[c];
                        }
                    }
                }

                // Records which columns got the text format, so the data loop stores their cells
                // as raw strings without number or date parsing.
                bool[] isTextFormat = new bool[colStyle.Length];

                // format columns
                for (int c = 0; c < colStyle.Length; c++)
                {
                    string columnLetter = GetColumnLetter(c + 1);
                    // For example, with 1 title, 1 header and 10 lines, column 3 gets "C3:C10",
                    // the one-based span of the data rows.
                    string cellReference = String.Format("{0}{1}:{2}{3}", columnLetter, (titleRows + headerRows + 1), columnLetter, lines.Length);
                    Range range = Sheet[cellReference];

                    int scale = 0;
                    Boolean hasScale;
                    if (colStyle[c].Length < 2)
                    {
                        hasScale = false;
                    }
                    else
                    {
                        // The digits after the letter give the decimal count: "R2" yields scale 2,
                        // while "R" or "Rx" leave hasScale false.
                        if (Int32.TryParse(colStyle[c].Substring(1), out scale))
                        {
                            hasScale = true;
                        }
                        else
                        {
                            hasScale = false;
                        }
                    }

                    DevExpress.Spreadsheet.Formatting format = range.BeginUpdateFormatting();

                    // set numerical options
                    string cs = colStyle[c].Length > 0 ? colStyle[c].Substring(0, 1) : "";
                    if (((cs == "L") || (cs == "R")) && (hasScale))
                    {
                        if (scale != 0)
                        {
                            // For scale 3 this builds "000", giving the number format "0.000".
                            string scaleZeros = String.Concat(Enumerable.Repeat("0", scale));
                            format.NumberFormat = "0." + scaleZeros;
                        }
                        else
                        {
                            format.NumberFormat = "0";
                        }
                    }
                    else if (cs == "D")
                    {
                        format.NumberFormat = "m/d/yyyy";
                    }
                    else if (cs == "T")
                    {
                        format.NumberFormat = "h:mm:ss";
                    }
                    else if (cs != "G")
                    {
                        // Any code other than G, D, T or a scaled L/R ends up here, including an
                        // empty entry or a bare "L".
                        format.NumberFormat = "@"; // Text
                        isTextFormat[c] = true;
                    }

                    // Alignment depends on the letter alone, so a bare "R" still right-aligns its
                    // text column.
                    if (cs == "R")
                    {
                        format.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Right;
                    }
                    else if (cs == "L")
                    {
                        format.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Left;
                    }
                    else
                    {
                        format.Alignment.Horizontal = SpreadsheetHorizontalAlignment.General;
                    }
                    range.EndUpdateFormatting(format);
                }

                // process content
                for (int r = titleRows + headerRows; r < lines.Length; r++)
                {
                    string[] cells = lines[r].Split('\t');

                    int maxCells = cells.Length;
                    // Cells beyond the last format code are dropped, which also keeps c inside
                    // isTextFormat.
                    if (maxCells > colStyle.Length)
                    {
                        maxCells = colStyle.Length;
                    }

                    for (int c = 0; c < maxCells; c++)
                    {
                        if (isTextFormat[c])
                        {
                            Sheet.Columns[c][r].Value = cells[c];
                        }
                        else
                        {
                            double value;
                            DateTime dt;
                            // A date cell that parses as a date goes through SetValueFromText, so
                            // the sheet stores a real date value. Other cells try a double first
                            // and fall back to the raw string.
                            if (colStyle[c].StartsWith("D") && DateTime.TryParse(cells[c], out dt))
                            {
                                Sheet.Columns[c][r].SetValueFromText(cells[c]);
                            }
                            else if (Double.TryParse(cells[c], out value))
                            {
                                Sheet.Columns[c][r].Value = value;
                            }
                            else
                            {
                                Sheet.Columns[c][r].Value = cells[c];
                            }
                        }
                    }
                }

                // autofit columns
                int beginCol = titleRows + headerRows;
                // beginCol acts as a one-based row number. With no titles or headers it becomes 1;
                // otherwise it points at the last header row, so 1 title and 1 header give "A2:"
                // followed by the last column letter and the line count.
                if (beginCol == 0)
                {
                    beginCol = 1;
                }
                string cellRef = String.Format("A{0}:{1}{2}", beginCol, GetColumnLetter(colStyle.Length), lines.Length);
                Sheet[cellRef].AutoFitColumns();

                Book.SaveDocument(req.OutputPath, DocumentFormat.OpenXml);
            }
            catch (Exception ex)
            {
                result.Code = -1;
                result.Message = String.Format("ProviderXmlExcel.ProcessRequest: {0}", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Converts a one-based column number to its letter name by recursion: 1 gives "A", 26
        /// gives "Z", and 28 gives GetColumnLetter(1) + "B" = "AB". Zero or less yields an empty
        /// string, which also ends the recursion.
        /// </summary>
        public static string GetColumnLetter(int column)
        {
            if (column < 1)
            {
                return string.Empty;
            }

            return GetColumnLetter((column - 1) / 26) + ((char)('A' + (column - 1) % 26)).ToString();
        }
        #endregion
    }
}
