// Replacement for DevExpress.Pdf.PdfDocumentProcessor over PDFsharp and Docnet.Core; see
// DevExpress.Pdf.cs. Print is a device and not rebuilt: its plain stand-in saves the document it
// would print into the temp folder under the printer's name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Docnet.Core;
using Docnet.Core.Models;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Advanced;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    public class PdfDocumentProcessor : IDisposable
    {
        private SharpDocument _document;
        private string _createdPath;
        private Stream _createdStream;

        public PdfDocument Document
        {
            get { return new PdfDocument(_document); }
        }

        private static SharpDocument Open(Stream stream, PdfDocumentOpenMode mode)
        {
            return PdfReader.Open(stream, mode, null);
        }

        public void LoadDocument(string path)
        {
            LoadDocument(path, true);
        }

        /// <summary>The file is read whole, so it is not kept open.</summary>
        public void LoadDocument(string path, bool detach)
        {
            // The detach argument is ignored and the file is always read into memory at once,
            // whereas DevExpress keeps the file open when detach is false.
            _document = Open(new MemoryStream(File.ReadAllBytes(path)), PdfDocumentOpenMode.Modify);
        }

        public void CreateEmptyDocument(string path, PdfCreationOptions options)
        {
            // The creation options are not read here, while DevExpress applies them to the new
            // document.
            _document = new SharpDocument();
            _createdPath = path;
        }

        public void CreateEmptyDocument(Stream stream, PdfCreationOptions options)
        {
            _document = new SharpDocument();
            _createdStream = stream;
        }

        public void AppendDocument(string path)
        {
            AppendDocument(new MemoryStream(File.ReadAllBytes(path)));
        }

        /// <summary>Appends the pages of another document; an empty processor starts a new one.</summary>
        public void AppendDocument(Stream stream)
        {
            if (_document == null)
            {
                _document = new SharpDocument();
            }
            SharpDocument other = Open(stream, PdfDocumentOpenMode.Import);
            foreach (PdfSharp.Pdf.PdfPage page in other.Pages)
            {
                _document.AddPage(page);
            }
        }

        public void SaveDocument(string path, bool detach)
        {
            using (var stream = new MemoryStream())
            {
                SaveDocument(stream);
                File.WriteAllBytes(path, stream.ToArray());
            }
        }

        /// <summary>PDFsharp saves a document once, so the saved bytes are loaded again for further work.</summary>
        public void SaveDocument(Stream stream)
        {
            using (var saved = new MemoryStream())
            {
                _document.Save(saved, false);
                saved.WriteTo(stream);
                // The document is replaced by a new object, so a PdfDocument taken from Document
                // before a save still wraps the old one, while DevExpress keeps the same document
                // across saves.
                _document = Open(new MemoryStream(saved.ToArray()), PdfDocumentOpenMode.Modify);
            }
        }

        /// <summary>Writes a document made by CreateEmptyDocument to its path or stream, then lets it go.</summary>
        public void CloseDocument()
        {
            if (_document != null && _createdPath != null)
            {
                SaveDocument(_createdPath, true);
            }
            else if (_document != null && _createdStream != null)
            {
                SaveDocument(_createdStream);
            }
            _document = null;
            _createdPath = null;
            _createdStream = null;
        }

        public void Dispose()
        {
            _document = null;
        }

        public PdfGraphics CreateGraphics()
        {
            return new PdfGraphics();
        }

        /// <summary>Adds a page of the given size and draws the graphics on it at the dpi.</summary>
        public void RenderNewPage(PdfRectangle pageSize, PdfGraphics graphics, float dpiX, float dpiY)
        {
            PdfSharp.Pdf.PdfPage page = _document.AddPage();
            page.Width = XUnit.FromPoint(pageSize.Width);
            page.Height = XUnit.FromPoint(pageSize.Height);
            // Only dpiX is passed on and dpiY is not used, unlike DevExpress, which takes both.
            graphics.Replay(page, XGraphicsPdfPageOptions.Append, dpiX);
        }

        /// <summary>Renders a page (1-based) with PDFium, its largest side the given pixels, on white.</summary>
        public Bitmap CreateBitmap(int pageNumber, int largestEdgeLength)
        {
            byte[] pdf;
            using (var stream = new MemoryStream())
            {
                // Rendering goes through a save, so the document is reloaded as a side effect,
                // which DevExpress rendering does not do.
                SaveDocument(stream);
                pdf = stream.ToArray();
            }
            PdfSharp.Pdf.PdfRectangle box = _document.Pages[pageNumber - 1].EffectiveCropBoxReadOnly;
            double scale = largestEdgeLength / Math.Max(box.Width, box.Height);
            lock (DocLib.Instance)
            using (var reader = DocLib.Instance.GetDocReader(pdf, new PageDimensions(scale)))
            using (var pageReader = reader.GetPageReader(pageNumber - 1))
            {
                int width = pageReader.GetPageWidth();
                int height = pageReader.GetPageHeight();
                byte[] bgra = pageReader.GetImage();
                // PDFium leaves unpainted areas transparent: lay the page on white.
                for (int i = 0; i < bgra.Length; i += 4)
                {
                    int alpha = bgra[i + 3];
                    for (int c = 0; c < 3; c++)
                    {
                        bgra[i + c] = (byte)((bgra[i + c] * alpha + 255 * (255 - alpha)) / 255);
                    }
                    bgra[i + 3] = 255;
                }
                var bitmap = new Bitmap(width, height, PixelFormat.Format32bppRgb);
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(bgra, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
                }
                bitmap.UnlockBits(data);
                return bitmap;
            }
        }

        #region Form fields

        /// <summary>The terminal fields by full name.</summary>
        private Dictionary<string, PdfDictionary> Fields()
        {
            var fields = new Dictionary<string, PdfDictionary>();
            PdfArray roots = _document.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields");
            if (roots != null)
            {
                AddFields(fields, roots, "");
            }
            return fields;
        }

        private static void AddFields(Dictionary<string, PdfDictionary> fields, PdfArray array, string parentName)
        {
            foreach (PdfItem item in array)
            {
                var field = (item is PdfReference ? ((PdfReference)item).Value : item) as PdfDictionary;
                if (field == null)
                {
                    continue;
                }
                string name = field.Elements.GetString("/T");
                string fullName = name == "" ? parentName : parentName == "" ? name : parentName + "." + name;
                PdfArray kids = field.Elements.GetArray("/Kids");
                bool kidFields = kids != null && kids.Elements.OfType<PdfReference>().Any(k => ((PdfDictionary)k.Value).Elements.ContainsKey("/T"));
                if (kidFields)
                {
                    AddFields(fields, kids, fullName);
                }
                else if (name != "")
                {
                    fields[fullName] = field;
                }
            }
        }

        public PdfFormData GetFormData()
        {
            return new PdfFormData(Fields().Keys.ToList());
        }

        public void ResetFormData()
        {
            foreach (PdfDictionary field in Fields().Values)
            {
                field.Elements.Remove("/V");
            }
        }

        /// <summary>Sets the fields named in the data; unknown names are passed over.</summary>
        public void Import(Stream stream, PdfFormDataFormat format)
        {
            string text = new StreamReader(stream, Encoding.GetEncoding("iso-8859-1")).ReadToEnd();
            var values = new List<KeyValuePair<string, string>>();
            switch (format)
            {
                case PdfFormDataFormat.Xfdf:
                    foreach (XElement field in XDocument.Parse(text).Descendants().Where(e => e.Name.LocalName == "field"))
                    {
                        XElement value = field.Elements().FirstOrDefault(e => e.Name.LocalName == "value");
                        values.Add(new KeyValuePair<string, string>(FullName(field), value == null ? "" : value.Value));
                    }
                    break;
                case PdfFormDataFormat.Xml:
                    foreach (XElement field in XDocument.Parse(text).Root.Elements())
                    {
                        values.Add(new KeyValuePair<string, string>(System.Xml.XmlConvert.DecodeName(field.Name.LocalName), field.Value));
                    }
                    break;
                case PdfFormDataFormat.Fdf:
                    foreach (Match match in Regex.Matches(text, @"/T\s*\((?<name>(?:\\.|[^\\)])*)\)\s*/V\s*(?:\((?<value>(?:\\.|[^\\)])*)\)|/(?<value>[^\s/>]*))"))
                    {
                        values.Add(new KeyValuePair<string, string>(Unescape(match.Groups["name"].Value), Unescape(match.Groups["value"].Value)));
                    }
                    break;
                case PdfFormDataFormat.Txt:
                    string[] lines = text.Replace("\r", "").Split('\n');
                    string[] names = lines[0].Split('\t');
                    string[] row = lines.Length > 1 ? lines[1].Split('\t') : new string[0];
                    for (int i = 0; i < names.Length; i++)
                    {
                        values.Add(new KeyValuePair<string, string>(names[i], i < row.Length ? row[i] : ""));
                    }
                    break;
            }
            Dictionary<string, PdfDictionary> fields = Fields();
            foreach (KeyValuePair<string, string> value in values)
            {
                PdfDictionary field;
                if (!fields.TryGetValue(value.Key, out field))
                {
                    continue;
                }
                if (FieldType(field) == "/Btn")
                {
                    bool on = value.Value != "" && !new[] { "Off", "No", "0", "false" }.Contains(value.Value, StringComparer.OrdinalIgnoreCase);
                    field.Elements["/V"] = new PdfName(on ? "/Yes" : "/Off");
                }
                else
                {
                    field.Elements["/V"] = new PdfString(value.Value, PdfStringEncoding.Unicode);
                }
            }
        }

        private static string FullName(XElement field)
        {
            string name = (string)field.Attribute("name");
            XElement parent = field.Parent;
            return parent != null && parent.Name.LocalName == "field" ? FullName(parent) + "." + name : name;
        }

        private static string Unescape(string text)
        {
            return Regex.Replace(text, @"\\(.)", "$1");
        }

        private static string FieldType(PdfDictionary field)
        {
            for (PdfDictionary f = field; f != null; f = f.Elements.GetDictionary("/Parent"))
            {
                if (f.Elements.ContainsKey("/FT"))
                {
                    return f.Elements.GetName("/FT");
                }
            }
            return "";
        }

        /// <summary>
        /// Draws each field's value as page text where its widget stands, then removes the
        /// widgets and the form, so the pages carry text instead of fields.
        /// </summary>
        public void FlattenForm()
        {
            LiberationFontResolver.Register();
            var owners = new Dictionary<PdfDictionary, PdfDictionary>();
            foreach (PdfDictionary field in Fields().Values)
            {
                owners[field] = field;
                PdfArray kids = field.Elements.GetArray("/Kids");
                if (kids != null)
                {
                    foreach (PdfReference kid in kids.Elements.OfType<PdfReference>())
                    {
                        owners[(PdfDictionary)kid.Value] = field;
                    }
                }
            }
            foreach (PdfSharp.Pdf.PdfPage page in _document.Pages)
            {
                PdfArray annots = page.Elements.GetArray("/Annots");
                if (annots == null)
                {
                    continue;
                }
                using (XGraphics graphics = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
                {
                    foreach (PdfItem item in annots.Elements.ToList())
                    {
                        var widget = (item is PdfReference ? ((PdfReference)item).Value : item) as PdfDictionary;
                        PdfDictionary field;
                        if (widget == null || widget.Elements.GetName("/Subtype") != "/Widget" || !owners.TryGetValue(widget, out field))
                        {
                            continue;
                        }
                        string value = FieldType(field) == "/Btn"
                            ? (field.Elements.GetName("/V") is string v && v != "" && v != "/Off" ? "X" : "")
                            : field.Elements.GetString("/V");
                        PdfSharp.Pdf.PdfRectangle rect = widget.Elements.GetRectangle("/Rect");
                        if (value != "")
                        {
                            double size = Math.Min(10, Math.Max(4, rect.Height - 4));
                            var box = new XRect(rect.X1 + 2, page.Height.Point - rect.Y2, Math.Max(rect.Width - 4, 1), rect.Height);
                            // Only the value is drawn, as black Arial text at the left of the
                            // widget. Its size is the widget height less 4, kept between 4 and 10
                            // points, so a 12-point-high widget gets 8-point text. The field's own
                            // appearance, font and alignment are not used, whereas DevExpress
                            // flattening keeps the look of the fields.
                            graphics.DrawString(value, new XFont("Arial", size, XFontStyleEx.Regular, XPdfFontOptions.UnicodeDefault), XBrushes.Black, box, XStringFormats.CenterLeft);
                        }
                        annots.Elements.Remove(item);
                    }
                }
            }
            _document.Internals.Catalog.Elements.Remove("/AcroForm");
        }

        #endregion

        /// <summary>
        /// Stand-in for a printer (a device, not rebuilt here): saves the document it would print
        /// as PrinterName_copies_time.pdf in the temp folder.
        /// </summary>
        public void Print(PdfPrinterSettings settings)
        {
            string name = string.Join("_", settings.Settings.PrinterName.Split(Path.GetInvalidFileNameChars()));
            SaveDocument(Path.Combine(Path.GetTempPath(), string.Format("{0}_{1}_{2:yyyyMMddHHmmssfff}.pdf", name, settings.Settings.Copies, DateTime.Now)), true);
        }
    }
}
