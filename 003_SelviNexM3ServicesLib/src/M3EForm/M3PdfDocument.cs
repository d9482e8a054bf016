/*
 * Turns a plain-text print stream that carries PCL escape sequences into PDF pages drawn with
 * DevExpress PdfGraphics. It also offers standalone PDF tasks: stamping an image, appending,
 * laying one PDF's first page behind another's pages, filling forms, listing form fields and
 * printing. For the text path, CreatePdf creates a document and DoCreatePdf opens page graphics
 * and measures the font. ParseInput then reads the StringReader one character at a time, buffering
 * text, drawing box characters as lines and passing escape sequences through ParsePcl to
 * DoPclCommand. All drawing shares one cursor, one font and one page graphics object, and form
 * feeds are held back until more output arrives. Each helper loads into _pdfDocument and prints
 * before CloseDocument, because Print works on that open document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DevExpress.Pdf;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Diagnostics;

namespace SelviNex.M3ServicesLib.M3EForm
{
    /// <summary>
    /// Cursor, margin, font, text-format and space-translation state live in fields and are not
    /// reset by CreatePdf, so settings changed by one stream carry over to the next conversion on
    /// the same instance.
    /// </summary>
    public class M3PdfDocument
    {
        /// <summary>
        /// Legacy draws text at the cursor and advances by its measured width. Left, Center and
        /// Right align one text run inside a fixed-width box set by an ESC !g...A sequence.
        /// </summary>
        public enum M3TextFormatEnum { Legacy = 0, Left, Center, Right }
        /// <summary>
        /// Receives diagnostic strings from parsing, font setup and drawing; when no handler is
        /// attached, nothing is raised.
        /// </summary>
        public event EventHandler<string> DebugOutput;

        // ASCII Constants
        private const int ASCII_NIL = 0x00;
        /// <summary>
        /// Among these control codes ParseInput acts only on CR, LF, FF, ESC and space; any other
        /// control byte falls to its default case and is buffered as text.
        /// </summary>
        private const int ASCII_SOH = 0x01;
        private const int ASCII_BEL = 0x07;
        private const int ASCII_TAB = 0x09;
        private const int ASCII_LF = 0x0A;
        private const int ASCII_FF = 0x0C;
        private const int ASCII_CR = 0x0D;
        private const int ASCII_SUB = 0x1A;
        private const int ASCII_ESC = 0x1B;
        private const int ASCII_SPC = 0x20;
        private const int ASCII_DEL = 0x7F;
        /// <summary>
        /// Single-byte box-drawing codes: ParseInput sends each one to DrawLine, which strokes it
        /// inside one character cell instead of drawing a glyph.
        /// </summary>
        private const int LINE_VERT = 0xB3;
        private const int LINE_HORIZ = 0xC4;
        private const int LINE_HORIZ_DBL = 0xCD;
        private const int LINE_UP_LEFT = 0xDA;
        private const int LINE_UP_RIGHT = 0xBF;
        private const int LINE_LOW_LEFT = 0xC0;
        private const int LINE_LOW_RIGHT = 0xD9;
        private const int LINE_LEFT_INTERSECT = 0xC3;
        private const int LINE_RIGHT_INTERSECT = 0xB4;
        private const int LINE_TOP_INTERSECT = 0xC2;
        private const int LINE_BOTTOM_INTERSECT = 0xC1;
        private const int LINE_CROSS = 0xC5;
        private const byte CHARSET_DEFAULT = 0x1; // 0x1 default GDI char set per http://www.pinvoke.net/default.aspx/gdi32/LOGFONT.html
        private const byte CHARSET_OEM = 0xFF;    // 0xFF ARM M3 expected char from static string to pdf font
        /// <summary>
        /// Cursor positions, margins, widths and line heights are all pixels at this resolution,
        /// and RenderNewPage gets the same value, so 300 units make one inch on the page.
        /// </summary>
        private const int PPI_DESIGNED_X = 300;
        private const int PPI_DESIGNED_Y = 300;
        private const float POINTS_TO_PIXELS = (float)1.3334;

        /// <summary>
        /// Source of the print stream, set by CreatePdf; GetNextChar and GetNextCharPeek read it,
        /// including from inside DoPclCommand when a font name follows its escape sequence.
        /// </summary>
        private StringReader _inputStringReader;
        /// <summary>
        /// Document that the public methods build, save and print; Print(printerName, copies) acts
        /// on it, so it must still be open when printing.
        /// </summary>
        private PdfDocumentProcessor _pdfDocument;
        /// <summary>
        /// Graphics for the page being drawn. It is null outside a conversion, and SetFont measures
        /// the character width only while it exists.
        /// </summary>
        private PdfGraphics _pdfPageGraphics;

        /// <summary>
        /// Margins in 300-PPI pixels; CreatePageGraphics puts the cursor back at them on every new
        /// page, and the &amp;a#L and &amp;l#E commands change them.
        /// </summary>
        private int _pageMarginLeft;
        private int _pageMarginTop;
        private int _pageOrientation; // 0 = Portrait, 1 = Landscape
        /// <summary>
        /// Current page size in PDF points; the orientation command swaps it between portrait and
        /// rotated sizes.
        /// </summary>
        private PdfRectangle _pageSize;
        /// <summary>
        /// Becomes true once anything is drawn or the cursor moves on the current page. It decides
        /// whether the last page is rendered and whether an orientation change forces a new page.
        /// </summary>
        private Boolean _pageHasOutput;

        // Graphics use these to define lines and drawing outlines.
        private Pen _pen;
        // Always reflects "currenty" cursor position.
        private Point _penPoint;
        // PCL command saves and restores this.
        private Point _penPointSaved;

        /// <summary>
        /// Pitch last applied by SetFontSizeFromCPI; it stays 0 until a pitch command runs.
        /// </summary>
        private float _charsPerInch;
        /// <summary>
        /// Width in pixels of a space in the current font. It is the grid unit for column moves,
        /// space translation and box-character cells, and it stays 0 until SetFont runs while page
        /// graphics exist.
        /// </summary>
        public int _charWidth;
        /// <summary>
        /// Pixels per text line, 300 divided by _linesPerInch; for example 6 lines per inch give
        /// 50.
        /// </summary>
        private int _lineHeight;
        private int _linesPerInch;
        /// <summary>
        /// Set by a form feed. The page is rendered later by DoFormFeedIfPending, only when more
        /// drawing or moving arrives, so a form feed at the end of input adds no blank page.
        /// </summary>
        private bool _pendingFormFeed;
        /// <summary>
        /// Line feeds received while a form feed is pending; they lower the cursor on the new page
        /// once it starts.
        /// </summary>
        private int _pendingLineFeeds;

        // Graphics use these to fill in areas outlined by pens.
        private SolidBrush _stringBrush;
        /// <summary>
        /// Shared string format. DrawText changes its alignment and trimming for one formatted run
        /// and then sets them back.
        /// </summary>
        private PdfStringFormat _stringFormat;

        // _fontStyle is logical OR of FontStyle.XXX - e.g. md._fontStyle = FontStyle.Bold | FontStyle.Underline;
        private Font _font;
        private string _fontFamilyName;
        private string _fontFamilyNameDefault;
        /// <summary>
        /// GDI character set passed to each Font: the default family uses the OEM set, and any
        /// other family named by &amp;n#W uses CHARSET_DEFAULT.
        /// </summary>
        private byte _fontGdiCharSet;
        private byte _fontGdiCharSetDefault;
        private float _fontSize;
        /// <summary>
        /// Flags that the bold, italic and underline commands switch on and off one at a time.
        /// </summary>
        private System.Drawing.FontStyle _fontStyle;
        /// <summary>
        /// Point after the constructor or an (s#V command; Pixel after SetFontSizeFromCPI picks a
        /// size.
        /// </summary>
        private GraphicsUnit _fontUnit;

        /// <summary>
        /// Set by ESC !g...A for the next text run only; DrawText calls ResetTextFormat once that
        /// run is drawn.
        /// </summary>
        private M3TextFormatEnum _textFormat;
        private int _textFormatWidthChars;
        /// <summary>
        /// Box width for formatted text; DrawText uses half of this value as the box width in
        /// pixels.
        /// </summary>
        private int _textFormatWidthPixels;
        /// <summary>
        /// Set separately by *c#A (width) and *c#B (height) and kept between rectangles, so a later
        /// *c#P reuses the last size given.
        /// </summary>
        private Size _rectangleSize;

        /// <summary>
        /// When true, each space moves the cursor one character width instead of being drawn, so
        /// every word starts on the character grid; ESC !g0S and ESC !g1S switch it.
        /// </summary>
        private bool _doSpaceTrans = true;

        // M3 defines native fonts with these LINE_* chars.

        public M3PdfDocument(bool useSpaceTrans)
        {
            // 0 means no pitch has been applied yet.
            _charsPerInch = 0;
            _linesPerInch = 6;
            // With 6 lines per inch this gives a 50-pixel line height.
            SetLineHeight();

            // Default margins in 300-PPI pixels; the cursor starts here on each page.
            _pageMarginLeft = 71;
            _pageMarginTop = 169;
            _pageSize = PdfPaperSize.Letter;
            _pageHasOutput = false;

            // The default family is paired with the OEM character set; commands that go back to
            // the default family also go back to this set.
            _fontGdiCharSetDefault = CHARSET_OEM;
            _fontGdiCharSet = _fontGdiCharSetDefault;
            _fontFamilyNameDefault = "Courier New";
            _fontFamilyName = _fontFamilyNameDefault;
            _fontStyle = System.Drawing.FontStyle.Regular;
            _fontUnit = GraphicsUnit.Point;
            _fontSize = 12;
            // No page graphics exist yet, so this only builds the font and leaves _charWidth at 0;
            // DoCreatePdf calls SetFont again once graphics are open.
            SetFont();

            _pen = new Pen(System.Drawing.Color.Black);
            _penPoint = new Point(_pageMarginLeft, _pageMarginTop);
            _stringBrush = new SolidBrush(System.Drawing.Color.Black);
            // Generic typographic format, used for both measuring and drawing so that measured
            // widths match drawn text.
            _stringFormat = PdfStringFormat.GenericTypographic;
            // Starts in Legacy mode with widths of -1, meaning no formatted box is set.
            ResetTextFormat();
        }

        /// <summary>
        /// Gets the Field Name from a PDF Template
        /// </summary>
        /// <param name="pdfPath">File Path to the PDF Template, ex: C:\Temp\form.pdf</param>
        /// <returns>Field names as comma separated string</returns>
        public string GetFormFields(string pdfPath)
        {
            // Starts as null so the finally block closes the processor only if it was created.
            PdfDocumentProcessor pdfDocument = null;

            try
            {
                pdfDocument = new PdfDocumentProcessor();
                pdfDocument.LoadDocument(pdfPath);
                // Names are joined with commas, for example "Name,Date"; a form with no fields
                // gives an empty string.
                var fields = pdfDocument.GetFormData().GetFieldNames().ToArray();
                return string.Join(",", fields);
            }
            finally
            {
                // Closes the document even when loading or reading throws; the exception still
                // reaches the caller.
                if (pdfDocument != null)
                {
                    pdfDocument.CloseDocument();
                    pdfDocument = null;
                }
            }
        }

        /// <summary>
        /// An image created from a stream needs that stream for as long as the image lives, so this
        /// copies it into a new Bitmap; the file stream can then close without leaving the file
        /// held open.
        /// </summary>
        private System.Drawing.Image LoadImageWithoutLock(string filePath)
        {
            using (var bmpTemp = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (var image = System.Drawing.Image.FromStream(bmpTemp))
            {
                return new Bitmap(image);
            }
        }
        /// <summary>
        /// Add an image to a PDF Template and Save/Print. Pass empty string "" to paramter to skip outputting with method.
        /// </summary>
        /// <param name="pdfPath">File Path to the PDF Template, ex: C:\Temp\form.pdf</param>
        /// <param name="imagePath">File Path to the Image to add the the PDF, ex: C:\Temp\logo.png</param>
        /// <param name="outputPath">File Path where to write the new PDF, ex: C:\temp\newFile.pdf</param>
        /// <param name="printerName">Name of the Printer to print the new PDF, ex: "YOUR_PRINTER_NAME"</param>
        /// <param name="printerCopies">Number of Copies for the printer to print</param>
        /// <returns>True if sucessful</returns>
        public bool AddImagePdf(string pdfPath, string imagePath, string outputPath, string printerName, short printerCopies, float dpi, int height, int width, int top, int left, string pages)
        {
            // Each call replaces _pdfDocument with a new processor and leaves it there after
            // closing.
            _pdfDocument = new PdfDocumentProcessor();

            _pdfDocument.LoadDocument(pdfPath, true);

            // Create graphics from the document.
            PdfGraphics graphics = _pdfDocument.CreateGraphics();

            // Stamp a bitmap on a page.
            System.Drawing.Image bm = LoadImageWithoutLock(imagePath);

            // Scaling happens only when both sizes are positive. The image is fitted inside the
            // height-by-width box with its aspect ratio kept. For example, a 600x300 image in a
            // 200x200 box gives ratioW 0.333 and ratioH 0.667, so the ratio is 0.333 and the
            // result is 200x100. Otherwise the image keeps its own size.
            if (height > 0 & width > 0)
            {
                double ratioW = (double)width / (double)bm.Width;
                double ratioH = (double)height / (double)bm.Height;

                var ratio = ratioW < ratioH ? ratioW : ratioH;
                width = Convert.ToInt32(bm.Width * ratio);
                height = Convert.ToInt32(bm.Height * ratio);
                // The unscaled image is disposed once the resized copy exists, and bm now refers
                // to the copy.
                using (System.Drawing.Image original = bm)
                    bm = new Bitmap(original, width, height);
            }

            // left and top are drawing coordinates for the graphics that are added to the selected
            // pages below.
            PointF position = new PointF(left, top);
            graphics.DrawImage(bm, position);

            IList<PdfPage> pl = _pdfDocument.Document.Pages;

            // An empty string or "ALL" stamps every page, "LAST" only the final page, and anything
            // else is read as a list of page numbers.
            if (pages == "" || pages == "ALL")
            {
                for (int i = 0; i < pl.Count; i++)
                {
                    if (dpi > 0)
                    {
                        // A positive dpi is passed as both the horizontal and vertical resolution
                        // used to map the graphics onto the page; otherwise the library's default
                        // is used.
                        graphics.AddToPageForeground(pl[i], dpi, dpi);
                    }
                    else
                    {
                        graphics.AddToPageForeground(pl[i]);
                    }
                }

            }
            else if (pages == "LAST")
            {
                if (dpi > 0)
                {
                    // The last page is at index Count - 1.
                    graphics.AddToPageForeground(pl[pl.Count - 1], dpi, dpi);
                }
                else
                {
                    graphics.AddToPageForeground(pl[pl.Count - 1]);
                }

            }
            else
            {
                // The list is comma separated and 1-based, so "1,3" stamps the pages at indexes 0
                // and 2; each entry must be an integer page number inside the document.
                int[] pageNumbers = Array.ConvertAll(pages.Split(new char[] { ',' }), int.Parse);

                for (int i = 0; i < pageNumbers.Length; i++)
                {
                    if (dpi > 0)
                    {
                        graphics.AddToPageForeground(pl[pageNumbers[i] - 1], dpi, dpi);
                    }
                    else
                    {
                        graphics.AddToPageForeground(pl[pageNumbers[i] - 1]);
                    }
                }

            }

            // Disposed only after all selected pages have received the graphics.
            graphics.Dispose();

            if (!string.IsNullOrEmpty(outputPath))
                _pdfDocument.SaveDocument(outputPath, true);

            // Printing uses the open _pdfDocument, so it has to come before CloseDocument below.
            if (!string.IsNullOrEmpty(printerName))
                Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();

            bm.Dispose();

            // Returns true whenever no exception was thrown.
            return true;

        }

        /// <summary>
        /// Appended the Second PDF Document onto to the First PDF Document and Save/Print. Pass empty string "" to paramter to skip outputting with method.
        /// </summary>
        /// <param name="Pdf1Path">File Path to the PDF Template that will be appended first in the PDF, ex: C:\Temp\report.pdf</param>
        /// <param name="Pdf2Path">File Path to the PDF Template that will be appended second in the PDF, ex: C:\Temp\form.pdf</param>
        /// <param name="outputPath">File Path where to write the new PDF, ex: C:\temp\newFile.pdf</param>
        /// <param name="printerName">Name of the Printer to print the new PDF, ex: "YOUR_PRINTER_NAME"</param>
        /// <param name="printerCopies">Number of Copies for the printer to print</param>
        /// <returns>True if sucessful</returns>
        public bool AppendPdf(string Pdf1Path, string Pdf2Path, string outputPath, string printerName, short printerCopies)
        {
            // The first file's pages come first in the result.
            _pdfDocument = new PdfDocumentProcessor();

            _pdfDocument.LoadDocument(Pdf1Path, true);

            // The second file's pages are added after the first file's pages in the same
            // processor.
            _pdfDocument.AppendDocument(Pdf2Path);

            if (!string.IsNullOrEmpty(outputPath))
                _pdfDocument.SaveDocument(outputPath, true);

            // Prints from the open document, so this must come before CloseDocument.
            if (!string.IsNullOrEmpty(printerName))
                Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();

            // Cleared so that the field does not refer to a closed document.
            _pdfDocument = null;

            return true;
        }

        /// <summary>
        /// Combines two PDF's (backgroud/foreground). Copies Pdf1 is image and writes it to every page of Pdf2. Pass empty string "" to paramter to skip outputting with method.
        /// </summary>
        /// <param name="Pdf1Path">File Path to the PDF Template that is copied and writen to the other PDF, ex: C:\Temp\File1.pdf</param>
        /// <param name="Pdf2Path">File Path to the PDF Template that Pdf1 is written to, ex: C:\Temp\File2.pdf</param>
        /// <param name="outputPath">File Path where to write the new PDF, ex: C:\temp\newFile.pdf</param>
        /// <param name="printerName">Name of the Printer to print the new PDF, ex: "YOUR_PRINTER_NAME"</param>
        /// <param name="printerCopies">Number of Copies for the printer to print</param>
        /// <returns>True if sucessful</returns>
        public bool CombinePdf(string Pdf1Path, string Pdf2Path, string outputPath, string printerName, short printerCopies)
        {
            // A separate processor renders the first file; only its rendered bitmap is kept.
            PdfDocumentProcessor pdfDocument1 = new PdfDocumentProcessor();
            pdfDocument1.LoadDocument(Pdf1Path, true);
            // Renders page 1 of the first file into a bitmap; the first processor is closed right
            // away because only the bitmap is needed afterwards.
            using (Bitmap bitmapImage = pdfDocument1.CreateBitmap(1, 5000))
            {
                pdfDocument1.CloseDocument();

                // The second file receives the image behind every one of its pages.
                _pdfDocument = new PdfDocumentProcessor();
                _pdfDocument.LoadDocument(Pdf2Path);
                for (int i = 0; i < _pdfDocument.Document.Pages.Count; i++)
                {
                    // A new graphics object is made for each page, because each one is added to a
                    // single page and then disposed.
                    using (PdfGraphics graphics = _pdfDocument.CreateGraphics())
                    {
                        PdfPage page = _pdfDocument.Document.Pages[i];

                        // The crop box gives the visible page area in points, and the image is
                        // stretched to fill it whatever its own aspect ratio.
                        PdfRectangle box = page.CropBox;
                        double width = box.Width;
                        double height = box.Height;

                        graphics.DrawImage(bitmapImage, new RectangleF(0, 0, (float)width, (float)height));
                        // At 72 dpi one graphics unit equals one PDF point, which matches the
                        // crop-box units used for the rectangle.
                        graphics.AddToPageBackground(page, 72, 72);
                    }
                }
                bitmapImage.Dispose();

            }

            // The result is saved only when an output path is given; the source files stay
            // unchanged.
            if (!string.IsNullOrEmpty(outputPath))
                _pdfDocument.SaveDocument(outputPath, true);

            // Printing must happen while the document is still open.
            if (!string.IsNullOrEmpty(printerName))
                Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();

            _pdfDocument = null;

            return true;

        }

        /// <summary>
        /// Replace a PDF Image and Save/Print. Pass empty string "" to paramter to skip outputting with method.
        /// </summary>
        /// <param name="Pdf1Path">File Path to the PDF Template the is image used to replace first and last page, ex: C:\Temp\File1.pdf</param>
        /// <param name="Pdf2Path">File Path to the PDF Template that the image will be used to replace in, ex: C:\Temp\File2.pdf</param>
        /// <param name="Pdf3Path">File Path to the PDF Template the is image used to replace the middle pages, ex: C:\Temp\File3.pdf</param>
        /// <param name="outputPath">File Path where to write the new PDF, ex: C:\temp\newFile.pdf</param>
        /// <param name="printerName">Name of the Printer to print the new PDF, ex: "YOUR_PRINTER_NAME"</param>
        /// <param name="printerCopies">Number of Copies for the printer to print</param>
        /// <returns>True if sucessful</returns>
        public bool CombinePdf(string Pdf1Path, string Pdf2Path, string Pdf3Path, string outputPath, string printerName, short printerCopies)
        {

            // Renders page 1 of the first file, which becomes the background of the first page, or
            // of every page when no third file is given.
            PdfDocumentProcessor pdfDocument1 = new PdfDocumentProcessor();
            pdfDocument1.LoadDocument(Pdf1Path, true);
            using (Bitmap bitmapImage = pdfDocument1.CreateBitmap(1, 5000))
            {
                pdfDocument1.CloseDocument();

                _pdfDocument = new PdfDocumentProcessor();
                _pdfDocument.LoadDocument(Pdf2Path);
                // With a third file only page 1 gets the first file's image; with Pdf3Path empty,
                // every page of the second file gets it.
                int pageend = 1;
                if (Pdf3Path == "")
                {
                    pageend = _pdfDocument.Document.Pages.Count;
                }
                for (int i = 0; i < pageend; i++)
                {
                    using (PdfGraphics graphics = _pdfDocument.CreateGraphics())
                    {
                        PdfPage page = _pdfDocument.Document.Pages[i];
                        PdfRectangle box = page.CropBox;
                        double width = box.Width;
                        double height = box.Height;

                        graphics.DrawImage(bitmapImage, new RectangleF(0, 0, (float)width, (float)height));
                        graphics.AddToPageBackground(page, 72, 72);
                    }
                }
                bitmapImage.Dispose();

                // Pages 2 onward get the third file's first page as background. For example, a
                // 4-page document gets the first file behind page 1 and the third file behind
                // pages 2 to 4. A 1-page document skips this block.
                if (Pdf3Path != "" && _pdfDocument.Document.Pages.Count > 1)
                {

                    PdfDocumentProcessor pdfDocument3 = new PdfDocumentProcessor();
                    pdfDocument3.LoadDocument(Pdf3Path, true);

                    using (Bitmap bitmapImage3 = pdfDocument3.CreateBitmap(1, 5000))
                    {
                        pdfDocument3.CloseDocument();
                        // Starts at index 1 because page 1 already has its background.
                        for (int i = 1; i < _pdfDocument.Document.Pages.Count; i++)
                        {
                            using (PdfGraphics graphics = _pdfDocument.CreateGraphics())
                            {
                                PdfPage page = _pdfDocument.Document.Pages[i];
                                PdfRectangle box = page.CropBox;
                                double width = box.Width;
                                double height = box.Height;

                                graphics.DrawImage(bitmapImage3, new RectangleF(0, 0, (float)width, (float)height));
                                graphics.AddToPageBackground(page, 72, 72);
                            }
                        }
                        bitmapImage3.Dispose();
                    }
                }

            }

            // Saving and printing follow the same order as the other helpers: save if a path is
            // given, then print, then close.
            if (!string.IsNullOrEmpty(outputPath))
                _pdfDocument.SaveDocument(outputPath, true);

            if (!string.IsNullOrEmpty(printerName))
                Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();

            _pdfDocument = null;

            return true;

        }

        /// <summary>
        /// Fills Pdf1 form once per page of form data in tempPath, pages separated by {{{----PageDivider----}}}, and appends the flattened results.
        /// </summary>
        /// <param name="Pdf1Path">File Path to the PDF Template, ex: C:\Temp\File1.pdf</param>
        /// <param name="tempPath">File Path to the form data file, ex: C:\Temp\File2.fdf</param>
        /// <param name="outputPath">File Path where to write the new PDF, ex: C:\temp\newFile.pdf</param>
        /// <param name="printerName">Name of the Printer to print the new PDF, ex: "YOUR_PRINTER_NAME"</param>
        /// <param name="printerCopies">Number of Copies for the printer to print</param>
        /// <param name="fillForm">Possible Values as string: XML, FDF, TXT; any other value imports as XFDF</param>
        /// <returns>True if sucessful</returns>
        public bool FillFormPdf(string Pdf1Path, string tempPath, string outputPath, string printerName, short printerCopies, string fillForm)
        {
            // One string per filled copy of the form, split on the divider text.
            List<string> pages = ParseFDFPages(tempPath, "{{{----PageDivider----}}}");
            // An empty processor that collects each flattened copy in order.
            _pdfDocument = new PdfDocumentProcessor();

            foreach (string page in pages)
            {
                using (PdfDocumentProcessor pdfProcessor = new PdfDocumentProcessor())
                {
                    // The template is loaded again for every page of data, so each copy starts
                    // from the template itself.
                    pdfProcessor.LoadDocument(Pdf1Path);

                    // Clears field values before importing this page's data.
                    pdfProcessor.ResetFormData();

                    // The text, read as UTF-8, is re-encoded as ISO-8859-1 bytes for the import.
                    using (MemoryStream fdfData = new MemoryStream(Encoding.GetEncoding("iso-8859-1").GetBytes(page)))
                    {
                        // "XML", "FDF" and "TXT" pick those importers; any other value, including
                        // empty, imports as XFDF.
                        switch (fillForm)
                        {
                            case "XML":
                                pdfProcessor.Import(fdfData, PdfFormDataFormat.Xml);
                                break;
                            case "FDF":
                                pdfProcessor.Import(fdfData, PdfFormDataFormat.Fdf);
                                break;
                            case "TXT":
                                pdfProcessor.Import(fdfData, PdfFormDataFormat.Txt);
                                break;
                            default:
                                pdfProcessor.Import(fdfData, PdfFormDataFormat.Xfdf);
                                break;
                        }
                    }

                    // Flattening turns the filled fields into static page content before the copy
                    // is appended.
                    pdfProcessor.FlattenForm();
                    using (MemoryStream flattenedPdfData = new MemoryStream())
                    {
                        pdfProcessor.SaveDocument(flattenedPdfData);

                        // Rewinds the stream after saving so that AppendDocument reads the copy
                        // from its start.
                        flattenedPdfData.Seek(0, SeekOrigin.Begin);
                        _pdfDocument.AppendDocument(flattenedPdfData);
                    }
                }
            }

            // The combined result is always written next to the data file, with ".pdf" added to
            // its name (for example "C:\Temp\data.fdf" becomes "C:\Temp\data.fdf.pdf"), even when
            // outputPath is empty.
            tempPath = tempPath + ".pdf";

            _pdfDocument.SaveDocument(tempPath, true);

            if (!string.IsNullOrEmpty(outputPath))
                _pdfDocument.SaveDocument(outputPath, true);

            // Printing uses the open combined document, before CloseDocument.
            if (!string.IsNullOrEmpty(printerName))
                Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();
            _pdfDocument = null;

            return true;
        }

        private static List<string> ParseFDFPages(string path, string delimiter)
        {
            List<string> result = new List<string>();
            // The whole data file is read as UTF-8.
            string fileContent = File.ReadAllText(path, Encoding.UTF8);

            // RemoveEmptyEntries drops empty pieces, such as the piece before a divider at the
            // very start. A piece made only of whitespace still survives and becomes "" after
            // Trim. For example "A<divider>B" gives "A" and "B".
            string[] splittedPages = fileContent.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string current in splittedPages)
            {
                result.Add(current.Trim());
            }

            return result;
        }

        /// <summary>
        /// Used when there is no output path: the new document is created on a memory stream.
        /// </summary>
        private void CreateDocument()
        {
            _pdfDocument = new PdfDocumentProcessor();
            _pdfDocument.CreateEmptyDocument(new MemoryStream(), CreateDocumentOptions());
        }

        /// <summary>
        /// Used when an output path is given: the new document is created on that file.
        /// </summary>
        private void CreateDocument(string outputPath)
        {
            _pdfDocument = new PdfDocumentProcessor();
            _pdfDocument.CreateEmptyDocument(outputPath, CreateDocumentOptions());
        }

        /// <summary>
        /// Options shared by both CreateDocument overloads; fonts are not excluded from embedding.
        /// </summary>
        private PdfCreationOptions CreateDocumentOptions()
        {
            return new PdfCreationOptions
            {
                Compatibility = PdfCompatibility.Pdf,
                DisableEmbeddingAllFonts = false
            };
        }

        /// <summary>
        /// Called for the first page and after each rendered page; it resets the cursor to the
        /// margins, so any margin change applies from the next page.
        /// </summary>
        private void CreatePageGraphics()
        {
            _pdfPageGraphics = _pdfDocument.CreateGraphics();
            _penPoint = new Point(_pageMarginLeft, _pageMarginTop);
        }

        /// <summary>
        /// Compared without regard to case, so "legal" gives Legal; every other value gives Letter.
        /// </summary>
        private void SetPageSize(string paperSize) {
          switch (paperSize.ToUpper()) {
            case "LETTER":
              _pageSize = PdfPaperSize.Letter;
              break;
            case "LEGAL":
              _pageSize = PdfPaperSize.Legal;
              break;
            default:
              _pageSize = PdfPaperSize.Letter;
              break;
          }
        }

        /// <summary>
        /// Letter becomes LetterRotated, and Legal becomes a 1008x612-point rectangle, which is 14
        /// by 8.5 inches with width first; any other size stays unchanged.
        /// </summary>
        private void RotateCurrentPageSize()
        {
            if (_pageSize == PdfPaperSize.Letter)
                _pageSize = PdfPaperSize.LetterRotated;
            else if (_pageSize == PdfPaperSize.Legal)
                _pageSize = new PdfRectangle(0, 0, 1008, 612);
        }

        public Boolean CreatePdf(StringReader inputStringReader, string outputPath, string printerName, short printerCopies, string paperSize = "Letter")
        {
            // Set before the document is created so that the first page uses it; orientation
            // commands in the stream may change it later.
            SetPageSize(paperSize);
            bool pdfSuccess = false;
            _inputStringReader = inputStringReader;
            // With no output path the document lives only in memory, which is enough when it is
            // only printed.
            if (string.IsNullOrEmpty(outputPath))
                CreateDocument();
            else
                CreateDocument(outputPath);

            pdfSuccess = DoCreatePdf();

            // Prints the open document before it is closed; &= makes the result false if either
            // conversion or printing fails.
            if (!string.IsNullOrEmpty(printerName))
                pdfSuccess &= Print(printerName, printerCopies);

            _pdfDocument.CloseDocument();
            _pdfDocument = null;

            return pdfSuccess;
        }
        /// <summary>
        /// Unlike the overload above, this one leaves the document open in _pdfDocument, so a
        /// following Print(printerName, copies) call can still use it.
        /// </summary>
        public Boolean CreatePdf(StringReader inputStringReader, string paperSize = "Letter")
        {
            SetPageSize(paperSize);
            _inputStringReader = inputStringReader;
            CreateDocument();

            return DoCreatePdf();
        }
        private Boolean DoCreatePdf()
        {
            // Graphics must exist before SetFont so that SetFont can measure the space width that
            // the grid moves depend on.
            CreatePageGraphics();
            SetFont();

            // ParseInput renders the last page and disposes the page graphics itself.
            bool pdfSuccess = ParseInput();

            _pdfPageGraphics = null;

            return pdfSuccess;
        }

        private void DoDebugOutput(string text)
        {
            // Copies the delegate to a local so that an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = DebugOutput;
            if (handler != null)
                handler(this, text);
        }

        /// <summary>
        /// Renders the finished page and starts fresh graphics with the cursor back at the margins,
        /// lowered by the line feeds that followed the form feed. Callers run this before drawing or
        /// moving so that output after a form feed lands on the new page.
        /// </summary>
        private void DoFormFeedIfPending()
        {
            if (_pendingFormFeed)
            {
                // Renders the finished page with the graphics drawn so far, at the same 300 PPI
                // used for all coordinates.
                _pdfDocument.RenderNewPage(_pageSize, _pdfPageGraphics, PPI_DESIGNED_X, PPI_DESIGNED_Y);
                _pdfPageGraphics.Dispose();
                _pageHasOutput = false;
                CreatePageGraphics();
                // For example, two line feeds after the form feed with a 50-pixel line move the
                // cursor from 169 to 269.
                _penPoint.Y += _pendingLineFeeds * _lineHeight;
                _pendingLineFeeds = 0;
                _pendingFormFeed = false;
                DoDebugOutput("DoFormFeedIfPending: rendered page, and created new page graphics");
            }
        }

        private void DoLineFeed()
        {
            // Line feeds after a form feed move the new page's cursor, once that page starts.
            if (_pendingFormFeed)
            {
                // Line feeds after a form feed move the new page's cursor, once that page starts.
                _pendingLineFeeds++;
                return;
            }
            // Each line feed also returns to the left margin, so a bare LF acts as a full new
            // line.
            _penPoint.X = _pageMarginLeft;
            _penPoint.Y += _lineHeight;
            // Line feeds count as output, so a page that holds only blank lines is still rendered
            // at the end.
            _pageHasOutput = true;
        }

        // PCL - a Printer Control Language
        // http://en.wikipedia.org/wiki/Printer_Command_Language - See "Other parameterized sequences" section
        private bool DoPclCommand(char pclParamCh, char pclGroupCh, string pclEscValue, char pclTermCh)
        {
            // Stays "not found" unless a branch recognises the command, and the method then
            // returns false.
            string commandDesc = "not found";
            // An empty value becomes a space, so pclEscValue[0] is always readable and isNumeric
            // is false.
            if (pclEscValue == String.Empty)
                pclEscValue = " ";

            int escValueNumeric;
            // A signed value parses with its sign, so "+5" gives 5 and "-5" gives -5. That is why
            // the '+' and '-' branches below both add the parsed number, while an unsigned value
            // sets an absolute position.
            bool isNumeric = int.TryParse(pclEscValue, out escValueNumeric);

            DoDebugOutput(string.Format("DoPclCommand: ({0}), pclParamCh={1}, pclGroupCh={2}, pclTermCh={3}, pclEscValue={4}, escValueNumeric={5}",
                "begin", pclParamCh, pclGroupCh, pclTermCh, pclEscValue, escValueNumeric));

            // The command is picked by parameter, then group, then terminator, as in ESC &a10C,
            // where '&' is the parameter, 'a' the group and 'C' the terminator.
            switch (pclParamCh)
            {
                case '&':
                    switch (pclGroupCh)
                    {
                        case 'a':
                            if (isNumeric)
                            {
                                switch (pclTermCh)
                                {
                                    // An absolute column is measured from the page's left edge,
                                    // not the margin. For example, with a 30-pixel character
                                    // width, &a10C sets X to 300 and &a+2C adds 60.
                                    case 'C':
                                        // A pending form feed is completed first, so the move
                                        // applies to the new page and not to the page about to be
                                        // rendered.
                                        DoFormFeedIfPending();
                                        switch (pclEscValue[0])
                                        {
                                            case '+':
                                                _penPoint.X += escValueNumeric * _charWidth;
                                                break;
                                            case '-':
                                                _penPoint.X += escValueNumeric * _charWidth;
                                                break;
                                            default:
                                                _penPoint.X = escValueNumeric * _charWidth;
                                                break;
                                        }
                                        commandDesc = "Change cursor X position by column";
                                        break;
                                    case 'L':
                                        DoFormFeedIfPending();
                                        // For example, &a5L with a 30-pixel character width gives
                                        // a margin of 150; it takes effect at the next line feed
                                        // or page.
                                        _pageMarginLeft = escValueNumeric * _charWidth;
                                        commandDesc = "Change left margin";
                                        break;
                                    case 'R':
                                        DoFormFeedIfPending();
                                        switch (pclEscValue[0])
                                        {
                                            case '+':
                                                _penPoint.Y += escValueNumeric * _lineHeight;
                                                break;
                                            case '-':
                                                _penPoint.Y += escValueNumeric * _lineHeight;
                                                break;
                                            default:
                                                // An absolute row is measured from the page's top
                                                // edge; with 50-pixel lines, &a3R sets Y to 150.
                                                _penPoint.Y = escValueNumeric * _lineHeight;
                                                break;
                                        }
                                        commandDesc = "Change cursor Y position by row";
                                        break;
                                }
                            }
                            break;
                        // &d@ turns underline off and &dD turns it on; each rebuilds the font.
                        case 'd':
                            switch (pclTermCh)
                            {
                                case '@':
                                    _fontStyle &= ~System.Drawing.FontStyle.Underline;
                                    SetFont();
                                    commandDesc = "Disable underline";
                                    break;
                                case 'D':
                                    _fontStyle |= System.Drawing.FontStyle.Underline;
                                    SetFont();
                                    commandDesc = "Enable underline";
                                    break;
                            }
                            break;
                        // &f0S saves the cursor and &f1S restores it; a restore before any save
                        // gives the default Point, (0, 0).
                        case 'f':
                            if (pclTermCh == 'S')
                            {
                                switch (pclEscValue[0])
                                {
                                    case '0':
                                        _penPointSaved = new Point(_penPoint.X, _penPoint.Y);
                                        commandDesc = "Save current cursor position";
                                        break;
                                    case '1':
                                        _penPoint = new Point(_penPointSaved.X, _penPointSaved.Y);
                                        commandDesc = "Restore saved cursor position";
                                        break;
                                }
                            }
                            break;
                        // Pitch codes 0, 2 and 4 give 10, 16.67 and 12 characters per inch; any
                        // other code keeps the current pitch but still runs SetFontSizeFromCPI,
                        // which remeasures it.
                        case 'k':
                            if (pclTermCh == 'S')
                            {
                                float newCharsPerInch = _charsPerInch;
                                switch (pclEscValue[0])
                                {
                                    case '0':
                                        newCharsPerInch = 10f;
                                        break;
                                    case '2':
                                        newCharsPerInch = 16.67f;
                                        break;
                                    case '4':
                                        newCharsPerInch = 12f;
                                        break;
                                }
                                SetFontSizeFromCPI(newCharsPerInch);
                                commandDesc = "Font pitch - alternate method";
                            }
                            break;
                        case 'l':
                            if (isNumeric)
                            {
                                switch (pclTermCh)
                                {
                                    case 'D':
                                        // Lines per inch; for example &l8D gives 300 / 8 = 37
                                        // pixels per line with integer division.
                                        _linesPerInch = escValueNumeric;
                                        SetLineHeight();
                                        commandDesc = "Line spacing";
                                        break;
                                    case 'E':
                                        DoFormFeedIfPending();
                                        // For example &l3E with 50-pixel lines gives 150. It takes
                                        // effect when the next page's graphics are created, and it
                                        // also changes absolute *p#Y moves at once.
                                        _pageMarginTop = escValueNumeric * _lineHeight;
                                        commandDesc = "Change top margin";
                                        break;
                                    case 'O':
                                        // A new page is forced only when the current page already
                                        // has output and the orientation differs; otherwise the
                                        // current page changes orientation in place. For example,
                                        // text on a portrait page followed by &l1O renders that
                                        // page and starts a landscape one.
                                        _pendingFormFeed = _pendingFormFeed || (_pageHasOutput && _pageOrientation != escValueNumeric);
                                        DoFormFeedIfPending();
                                        commandDesc = "Page orientation";
                                        switch (escValueNumeric)
                                        {
                                            case 0:
                                                // Back to portrait turns a rotated size back.
                                                if (_pageSize.Width > _pageSize.Height)
                                                    _pageSize = _pageSize == PdfPaperSize.LetterRotated ? PdfPaperSize.Letter : PdfPaperSize.Legal;
                                                _pageOrientation = escValueNumeric;
                                                break;
                                            case 1:
                                                RotateCurrentPageSize();
                                                _pageOrientation = escValueNumeric;
                                                break;
                                            default:
                                                commandDesc = string.Format("Page orientation ({0} is invalid)", escValueNumeric);
                                                break;
                                        }
                                        break;
                                }
                            }
                            break;
                        // &n#W takes the next # characters straight from the stream, so they are
                        // never drawn as text: first a command character, then the font name. For
                        // example &n12W followed by '2' and an 11-character name sets that family.
                        case 'n':
                            if (isNumeric && pclTermCh == 'W' && escValueNumeric > 0)
                            {
                                StringBuilder fontName = new StringBuilder();
                                char fontCommand = (char)GetNextChar();
                                escValueNumeric--;
                                for (int n = 1; n <= escValueNumeric; n++)
                                {
                                    int nextCh = GetNextChar();
                                    if (nextCh != -1)
                                        fontName.Append((char)nextCh);
                                }
                                if (fontCommand == '2')
                                {
                                    // A count of 1 carries only the command character, and then
                                    // the default family is restored.
                                    _fontFamilyName = escValueNumeric == 0 ? _fontFamilyNameDefault : fontName.ToString();
                                    // The default family gets its OEM character set back; any
                                    // other family uses CHARSET_DEFAULT.
                                    _fontGdiCharSet = _fontFamilyName == _fontFamilyNameDefault ? _fontGdiCharSetDefault : CHARSET_DEFAULT;
                                    SetFont();
                                    commandDesc = "Assign font family / character set";
                                }
                            }
                            break;
                    }
                    break;
                case '(':
                    switch (pclGroupCh)
                    {
                        case '1':
                            commandDesc = "group char 1 found";
                            // The group here comes from the first digit after the parameter, so
                            // (10U reaches this branch and restores the default character set.
                            if (pclTermCh == 'U' && pclEscValue[0] == '0')
                            {
                                _fontGdiCharSet = _fontGdiCharSetDefault;
                                SetFont();
                                commandDesc = "Set font character set to M3 default";
                            }
                            break;
                        case 's':
                            switch (pclTermCh)
                            {
                                // (s0B turns bold off and (s3B turns it on; any other value is not
                                // recognised.
                                case 'B':
                                    if (pclEscValue == "0")
                                    {
                                        _fontStyle &= ~System.Drawing.FontStyle.Bold;
                                        SetFont();
                                        commandDesc = "Disable bold";
                                    }
                                    else if (pclEscValue == "3")
                                    {
                                        _fontStyle |= System.Drawing.FontStyle.Bold;
                                        SetFont();
                                        commandDesc = "Enable bold";
                                    }
                                    break;
                                case 'H':
                                    // (s#H sets the pitch directly, for example (s12H for 12
                                    // characters per inch.
                                    if (isNumeric && escValueNumeric > 0)
                                    {
                                        SetFontSizeFromCPI(escValueNumeric);
                                        commandDesc = "Set chars per inch";
                                    }
                                    break;
                                case 'P':
                                    // Recognised, so the sequence counts as handled, but it
                                    // changes nothing.
                                    commandDesc = "Pitch style - NOT IMPLEMENTED";
                                    break;
                                case 'S':
                                    if (pclEscValue == "0")
                                    {
                                        _fontStyle &= ~System.Drawing.FontStyle.Italic;
                                        SetFont();
                                        commandDesc = "Disable italic";
                                    }
                                    else if (pclEscValue == "3")
                                    {
                                        _fontStyle |= System.Drawing.FontStyle.Italic;
                                        SetFont();
                                        commandDesc = "Enable italic";
                                    }
                                    break;
                                case 'V':
                                    if (isNumeric && escValueNumeric > 0)
                                    {
                                        // Sets the size in points and switches the unit back from
                                        // the Pixel unit left by pitch commands.
                                        _fontSize = escValueNumeric;
                                        _fontUnit = GraphicsUnit.Point;
                                        SetFont();
                                        commandDesc = "Point size";
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                case '*':
                    switch (pclGroupCh)
                    {
                        case 'c':
                            switch (pclTermCh)
                            {
                                case 'A':
                                    // PclUnitsX passes values through unchanged at 300 PPI, so
                                    // these sizes are in pixels.
                                    _rectangleSize.Width = PclUnitsX(escValueNumeric);
                                    commandDesc = "Rectangle width";
                                    break;
                                case 'B':
                                    _rectangleSize.Height = PclUnitsY(escValueNumeric);
                                    commandDesc = "Rectangle height";
                                    break;
                                case 'P':
                                    if (isNumeric)
                                    {
                                        // The value picks the fill mode; DrawRectangle draws only
                                        // for modes 0 and 4, yet any numeric value counts as
                                        // handled.
                                        DrawRectangle(_rectangleSize, escValueNumeric);
                                        commandDesc = "Draw rectangle - pclEscValue determines 'fill mode'";
                                    }
                                    break;
                            }
                            break;
                        // Absolute dot positions add the margins, while relative values move from
                        // the cursor as they are.
                        case 'p':
                            if (isNumeric)
                            {
                                switch (pclTermCh)
                                {
                                    case 'X':
                                        DoFormFeedIfPending();
                                        switch (pclEscValue[0])
                                        {
                                            case '+':
                                                _penPoint.X += PclUnitsX(escValueNumeric);
                                                break;
                                            case '-':
                                                _penPoint.X += PclUnitsX(escValueNumeric);
                                                break;
                                            default:
                                                // For example *p600X with a 71-pixel left margin
                                                // puts X at 671.
                                                _penPoint.X = PclUnitsX(escValueNumeric) + _pageMarginLeft;
                                                break;
                                        }
                                        commandDesc = "Change cursor X position";
                                        break;
                                    case 'Y':
                                        DoFormFeedIfPending();
                                        switch (pclEscValue[0])
                                        {
                                            case '+':
                                                _penPoint.Y += PclUnitsY(escValueNumeric);
                                                break;
                                            case '-':
                                                _penPoint.Y += PclUnitsY(escValueNumeric);
                                                break;
                                            default:
                                                // Absolute Y adds half the top margin, with integer
                                                // division; for example *p300Y with a 169-pixel top
                                                // margin gives 300 + 84 = 384.
                                                _penPoint.Y = PclUnitsY(escValueNumeric) + _pageMarginTop / 2;
                                                break;
                                        }
                                        commandDesc = "Change cursor Y position";
                                        break;
                                }
                            }
                            break;
                    }
                    break;
                case '!':
                    if (pclGroupCh == 'g')
                    {
                        switch (pclTermCh)
                        {
                            case 'A':
                                // The value is expected in three '+'-separated parts; ParsePcl
                                // keeps the '+' signs in the value. For example "2+10+300" gives
                                // Center, a width of 10 characters and a width of 300 pixels.
                                string[] formatValues = pclEscValue.Split(new char[] { '+' });
                                int formatValue;
                                // A first part that is not an integer leaves the format unchanged;
                                // an integer is mapped onto M3TextFormatEnum by its number.
                                if (int.TryParse(formatValues[0], out formatValue) && !Enum.TryParse<M3TextFormatEnum>(formatValue.ToString(), out _textFormat))
                                    _textFormat = M3TextFormatEnum.Legacy;
                                int widthChars;
                                if (int.TryParse(formatValues[1], out widthChars))
                                    _textFormatWidthChars = widthChars;
                                int widthPixels;
                                if (int.TryParse(formatValues[2], out widthPixels))
                                    _textFormatWidthPixels = widthPixels;
                                commandDesc = "EscValue format: f+ccc+ppp";
                                break;
                            case 'S':
                                // Only "0" and "1" change the setting; other values leave it as it
                                // is but still count as handled.
                                if (pclEscValue == "0")
                                    _doSpaceTrans = false;
                                else if (pclEscValue == "1")
                                    _doSpaceTrans = true;
                                commandDesc = "Switch on/off SpaceTrans";
                                break;
                        }
                    }
                    break;
            }

            // Peeks so the log shows the next character without taking it from the stream.
            DoDebugOutput(string.Format("DoPclCommand: ({0}), pclParamCh={1}, pclGroupCh={2}, pclTermCh={3}, pclEscValue={4}, escValueNumeric={5}, nextCh={6}",
                commandDesc, pclParamCh, pclGroupCh, pclTermCh, pclEscValue, escValueNumeric, GetNextCharPeek()));

            // True only when some branch set a description.
            return commandDesc != "not found";
        }

        private void DoTextOutput(StringBuilder outputTextBuff)
        {
            // An empty buffer does nothing. Callers flush before every cursor move or drawing, so
            // buffered text is drawn where it was collected.
            if (outputTextBuff.Length > 0)
            {
                DrawText(outputTextBuff.ToString());
                outputTextBuff.Clear();
            }
        }

        private void DrawLine(int lineCh)
        {
            // Completes a pending form feed first, so the strokes land on the new page.
            DoFormFeedIfPending();
            float penWidthSaved = _pen.Width;
            // Strokes are 4 pixels wide for a bold font and 2 otherwise; the earlier width is
            // restored afterwards.
            _pen.Width = _font.Bold ? 4 : 2;

            // Corners and junctions combine half strokes; for example LINE_UP_LEFT draws the right
            // half of the horizontal and the lower half of the vertical, which meet at the cell's
            // centre.
            switch (lineCh)
            {
                case LINE_VERT:
                    DrawLineVertFull();
                    break;
                case LINE_HORIZ:
                    DrawLineHorizFull();
                    break;
                case LINE_HORIZ_DBL:
                    DrawLineHorizDouble();
                    break;
                case LINE_UP_LEFT:
                    DrawLineHorizRight();
                    DrawLineVertBottom();
                    break;
                case LINE_UP_RIGHT:
                    DrawLineHorizLeft();
                    DrawLineVertBottom();
                    break;
                case LINE_LOW_LEFT:
                    DrawLineHorizRight();
                    DrawLineVertTop();
                    break;
                case LINE_LOW_RIGHT:
                    DrawLineHorizLeft();
                    DrawLineVertTop();
                    break;
                case LINE_LEFT_INTERSECT:
                    DrawLineVertFull();
                    DrawLineHorizRight();
                    break;
                case LINE_RIGHT_INTERSECT:
                    DrawLineVertFull();
                    DrawLineHorizLeft();
                    break;
                case LINE_TOP_INTERSECT:
                    DrawLineHorizFull();
                    DrawLineVertBottom();
                    break;
                case LINE_BOTTOM_INTERSECT:
                    DrawLineHorizFull();
                    DrawLineVertTop();
                    break;
                case LINE_CROSS:
                    DrawLineVertFull();
                    DrawLineHorizFull();
                    break;
            }

            // Every box character takes exactly one cell, so the next character follows it on the
            // grid.
            _penPoint.X += _charWidth;
            _pen.Width = penWidthSaved;
            _pageHasOutput = true;
        }

        public void DrawLineHorizDouble()
        {
            float x = _penPoint.X;
            // The two strokes are 16 pixels apart, centred on the cell's midline; with 50-pixel
            // lines they fall at 17 and 33 below the cursor.
            float y = _penPoint.Y + _lineHeight / 2 - 8;
            _pdfPageGraphics.DrawLine(_pen, x, y, x + _charWidth, y);
            _pdfPageGraphics.DrawLine(_pen, x, y + 16, x + _charWidth, y + 16);
        }

        public void DrawLineHorizFull()
        {
            float x = _penPoint.X;
            // The midline uses integer division, so a 37-pixel line puts it 18 pixels down.
            float y = _penPoint.Y + _lineHeight / 2;
            _pdfPageGraphics.DrawLine(_pen, x, y, x + _charWidth, y);
        }

        public void DrawLineHorizLeft()
        {
            float x = _penPoint.X;
            float y = _penPoint.Y + _lineHeight / 2;
            // Half-cell strokes meet the vertical strokes drawn at _charWidth / 2, so corners join
            // at the cell's centre.
            _pdfPageGraphics.DrawLine(_pen, x, y, x + _charWidth / 2, y);
        }

        public void DrawLineHorizRight()
        {
            float x = _penPoint.X;
            float y = _penPoint.Y + _lineHeight / 2;
            _pdfPageGraphics.DrawLine(_pen, x + _charWidth / 2, y, x + _charWidth, y);
        }

        public void DrawLineVertBottom()
        {
            // Vertical strokes sit at the cell's horizontal centre; with a 25-pixel width that is
            // 12 pixels in, because of integer division.
            float x = _penPoint.X + _charWidth / 2;
            float y = _penPoint.Y;
            _pdfPageGraphics.DrawLine(_pen, x, y + _lineHeight / 2, x, y + _lineHeight);
        }

        public void DrawLineVertFull()
        {
            float x = _penPoint.X + _charWidth / 2;
            float y = _penPoint.Y;
            _pdfPageGraphics.DrawLine(_pen, x, y, x, y + _lineHeight);
        }

        public void DrawLineVertTop()
        {
            float x = _penPoint.X + _charWidth / 2;
            float y = _penPoint.Y;
            _pdfPageGraphics.DrawLine(_pen, x, y, x, y + _lineHeight / 2);
        }

        private void DrawRectangle(Size rectangleSize, int fillMode)
        {
            DoFormFeedIfPending();
            // Only fill modes 0 and 4 draw anything; other modes are ignored, and the cursor is
            // not moved.
            if (fillMode == 0 || fillMode == 4)
            {
                float penWidth = 1;
                Brush brush = new SolidBrush(System.Drawing.Color.Black);
                Pen pen = new Pen(brush, penWidth);
                // Mode 0 puts the top one line plus the pen width below the cursor, and mode 4
                // puts it at the cursor. For example, with 50-pixel lines and the cursor at 400,
                // mode 0 starts at 451.
                float y = fillMode == 0 ? _penPoint.Y + _lineHeight + penWidth : _penPoint.Y;
                // Both sides shrink by the pen width before the rectangle is filled and outlined.
                rectangleSize.Width -= (int)penWidth;
                rectangleSize.Height -= (int)penWidth;
                RectangleF rect = new RectangleF(_penPoint.X, y, rectangleSize.Width, rectangleSize.Height);
                _pdfPageGraphics.FillRectangle(brush, rect);
                // Fills and then outlines in black, and the page counts as having output.
                _pdfPageGraphics.DrawRectangle(pen, rect);
                _pageHasOutput = true;
                DoDebugOutput(string.Format("DrawRectangle: penWidth={0}, X={1}, Y={2}, Width={3}, Height={4}",
                    penWidth, rect.X, rect.Y, rect.Width, rect.Height));
            }
        }

        protected void DrawText(string output)
        {
            if (!string.IsNullOrEmpty(output))
            {
                DoFormFeedIfPending();
                int outputHeight;
                int outputWidth;
                // Measured at the same 300 PPI as the cursor, so the width is in cursor pixels.
                SizeF outputSize = _pdfPageGraphics.MeasureString(output, _font, _stringFormat, PPI_DESIGNED_X, PPI_DESIGNED_Y);

                if (_textFormat == M3TextFormatEnum.Legacy)
                {
                    // In legacy mode the cursor advances by the measured width of the text.
                    outputWidth = (int)outputSize.Width;
                    _pdfPageGraphics.DrawString(output, _font, _stringBrush, _penPoint, _stringFormat);
                    DoDebugOutput(string.Format("DrawText: _penPoint.X={0}, _penPoint.Y={1}, outputWidth={2}, output={3}, _stringFormat.FormatFlags={4}, _stringFormat.Alignment={5}",
                        _penPoint.X, _penPoint.Y, outputWidth, output, _stringFormat.FormatFlags, _stringFormat.Alignment));
                }
                else
                {
                    // The box width is half the pixel width from ESC !g...A, so 300 gives a
                    // 150-pixel box; the height is the measured height plus 1.
                    outputWidth = _textFormatWidthPixels / 2;
                    outputHeight = (int)outputSize.Height + 1;
                    Point textPoint = new Point(_penPoint.X, _penPoint.Y);

                    switch (_textFormat)
                    {
                        case M3TextFormatEnum.Left:
                            _stringFormat.Alignment = PdfStringAlignment.Near;
                            break;
                        case M3TextFormatEnum.Center:
                            _stringFormat.Alignment = PdfStringAlignment.Center;
                            break;
                        case M3TextFormatEnum.Right:
                            _stringFormat.Alignment = PdfStringAlignment.Far;
                            break;
                    }
                    // Text too long for the box is cut off with an ellipsis.
                    _stringFormat.Trimming = PdfStringTrimming.EllipsisCharacter;

                    Rectangle textRect = new Rectangle(textPoint, new Size(outputWidth, outputHeight));
                    _pdfPageGraphics.DrawString(output, _font, _stringBrush, textRect, _stringFormat);
                    DoDebugOutput(string.Format("DrawTextM3: textPoint.X={0}, textPoint.Y={1}, outputWidth={2}, output={3}, _stringFormat.FormatFlags={4}, _stringFormat.Alignment={5}",
                        textPoint.X, textPoint.Y, outputWidth, output, _stringFormat.FormatFlags, _stringFormat.Alignment));

                    // The format lasts for one run only: the mode goes back to Legacy, and
                    // trimming and alignment are restored on the shared format.
                    ResetTextFormat();
                    _stringFormat.Trimming = PdfStringTrimming.None;
                    _stringFormat.Alignment = PdfStringAlignment.Near;
                }

                // Formatted runs advance by the box width no matter how long the text is.
                _penPoint.X += outputWidth;
                _pageHasOutput = true;
            }
        }

        private int GDI_LogPixelsX()
        {
            // Always 300, so the factor in PclUnitsX is 300 / 300 = 1.
            return PPI_DESIGNED_X;
        }

        private int GDI_LogPixelsY()
        {
            return PPI_DESIGNED_Y;
        }

        private int GetNextChar()
        {
            // Returns -1 at the end of input, which ends the read loops in ParseInput and
            // ParsePcl.
            return _inputStringReader.Read();
        }

        private int GetNextCharPeek()
        {
            return _inputStringReader.Peek();
        }

        /// <summary>
        /// Loads an existing file into _pdfDocument, replacing any processor held there.
        /// </summary>
        private void OpenDocument(string docPath)
        {
            _pdfDocument = new PdfDocumentProcessor();
            _pdfDocument.LoadDocument(docPath, true);
        }

        private Boolean ParseInput()
        {
            // Set again after each escape sequence, so the result reports the most recent ParsePcl
            // outcome.
            bool pdfSuccess = true;

            // outputTextBuff stores simple text to output at the next character that requires line/vector drawing
            StringBuilder outputTextBuff = new StringBuilder();

            // Reads until the reader returns -1; box codes are compared as character values.
            for (int inputCh = GetNextChar(); inputCh > -1; inputCh = GetNextChar())
            {
                switch (inputCh)
                {
                    case ASCII_CR:
                        // A CR followed by LF counts as one line break. At end of input, -1 cast
                        // to ushort is 65535, so it never matches LF.
                        if ((ushort)GetNextCharPeek() == ASCII_LF)
                            GetNextChar();
                        DoTextOutput(outputTextBuff);
                        DoLineFeed();
                        break;
                    case ASCII_ESC:
                        DoTextOutput(outputTextBuff);
                        // ParsePcl reads the rest of the escape sequence from the same reader, so
                        // the loop resumes after it.
                        pdfSuccess = ParsePcl();
                        break;
                    case ASCII_FF:
                        DoTextOutput(outputTextBuff);
                        // Held back so that the page is rendered only when later output arrives.
                        _pendingFormFeed = true;
                        break;
                    case ASCII_LF:
                        DoTextOutput(outputTextBuff);
                        DoLineFeed();
                        break;
                    case ASCII_SPC:
                        // The buffered word is flushed first, so it is drawn before the cursor
                        // moves.
                        if (_doSpaceTrans)
                        {
                            DoTextOutput(outputTextBuff);
                            DoFormFeedIfPending();
                            _penPoint.X += _charWidth;
                            _pageHasOutput = true;
                        }
                        else
                        {
                            // With translation off, spaces stay in the text run and take the
                            // font's own spacing.
                            outputTextBuff.Append((char)ASCII_SPC);
                        }
                        break;
                    case LINE_VERT:
                    case LINE_RIGHT_INTERSECT:
                    case LINE_UP_RIGHT:
                    case LINE_LOW_RIGHT:
                    case LINE_BOTTOM_INTERSECT:
                    case LINE_TOP_INTERSECT:
                    case LINE_LEFT_INTERSECT:
                    case LINE_HORIZ:
                    case LINE_CROSS:
                    case LINE_HORIZ_DBL:
                    case LINE_LOW_LEFT:
                    case LINE_UP_LEFT:
                        DoTextOutput(outputTextBuff);
                        // The text before the box character is drawn first, so it keeps its place
                        // on the line.
                        DrawLine(inputCh);
                        break;
                    default:
                        // Every other code, including unhandled control codes, is buffered as
                        // text.
                        outputTextBuff.Append((char)inputCh);
                        break;
                }
            }

            // Flushes any text left when the input ends.
            DoTextOutput(outputTextBuff);

            // The last page is rendered only if something was drawn or moved on it, so a trailing
            // form feed adds no blank page.
            if (_pageHasOutput)
                _pdfDocument.RenderNewPage(_pageSize, _pdfPageGraphics, PPI_DESIGNED_X, PPI_DESIGNED_Y);

            _pdfPageGraphics.Dispose();
            _pdfPageGraphics = null;

            return pdfSuccess;
        }

        private bool ParsePcl()
        {
            // Stays false if input ends in the middle of a sequence or a terminator comes before
            // any group.
            bool success = false;
            string pclEscValue = String.Empty;
            char pclGroupCh = '\0';
            char pclParamCh = '\0';
            char pclTermCh = '\0';

            // Reads the characters after ESC; characters outside the ranges below, such as space,
            // ':' to '?', '_' and '`', are skipped.
            for (int inputCh = GetNextChar(); inputCh > -1; inputCh = GetNextChar())
            {
                // Characters '!' to '/' (33 to 47): the first one becomes the parameter, later '+'
                // and '-' are kept as the value's sign, and any other character in this range is
                // skipped.
                if (inputCh >= 33 && inputCh <= 47)
                {
                    // Parameter character
                    if (pclParamCh == '\0' && pclGroupCh == '\0' && pclTermCh == '\0' && pclEscValue == String.Empty)
                    {
                        pclParamCh = (char)inputCh;
                    }
                    else if (inputCh == '+' || inputCh == '-')
                    {
                        pclEscValue += ((char)inputCh).ToString();
                    }
                }
                else if (inputCh >= 48 && inputCh <= 57)
                {
                    // Value character (most common 0-9)
                    if (pclParamCh != '\0')
                    {
                        // The first digit after the parameter becomes the group, as in ESC (10U,
                        // where '1' is the group and '0' the value.
                        if (pclGroupCh == '\0')
                        {
                            pclGroupCh = (char)inputCh;
                        }
                        else
                        {
                            // Later digits build the value; for ESC &a10C the value becomes "10".
                            pclEscValue += ((char)inputCh).ToString();
                        }
                    }
                    else
                    {
                        // Some kind of unsuppored PCL
                        success = true;
                        // A digit with no parameter is not supported; the sequence ends and counts
                        // as handled.
                        break;
                    }
                }
                else if (inputCh >= 64 && inputCh <= 94) // Termination character
                {
                    if (pclParamCh != '\0')
                    {
                        if (pclGroupCh != '\0')
                        {
                            // An uppercase terminator ends the sequence. For example, ESC &a10C
                            // runs DoPclCommand('&', 'a', "10", 'C').
                            pclTermCh = (char)inputCh;
                            success = DoPclCommand(pclParamCh, pclGroupCh, pclEscValue, pclTermCh);
                            break;
                        }
                        else
                        {
                            // A terminator with no group ends the sequence without running a
                            // command.
                            break;
                        }
                    }
                    else
                    {
                        // Some kind of unsuppored PCL
                        success = true;
                        // A terminator with no parameter, as in ESC E, counts as handled with no
                        // effect.
                        break;
                    }
                }
                else if (inputCh >= 96 && inputCh <= 126) // Group or combined (lower case) termination character
                {
                    // The first lowercase letter is the group; a later one is a combined
                    // terminator.
                    if (pclParamCh != '\0')
                    {
                        if (pclGroupCh != '\0')
                        {
                            // Subtracting 32 upper-cases the letter. The command runs, the value
                            // is cleared, and the loop continues with the same parameter and
                            // group, so ESC &l1o8D runs &l1O and then &l8D.
                            pclTermCh = (char)(inputCh - ASCII_SPC);
                            success = DoPclCommand(pclParamCh, pclGroupCh, pclEscValue, pclTermCh);
                            pclTermCh = '\0';
                            pclEscValue = String.Empty;
                        }
                        else
                        {
                            pclGroupCh = (char)inputCh;
                        }
                    }
                    else
                    {
                        // Some kind of unsuppored PCL
                        success = true;
                        break;
                    }
                }
            } // for - GetNextChar

            // Returns the result of the last command run, or the handled flag set by one of the
            // early exits.
            return success;
        } // ParsePcl

        private int PclUnitsX(int pixels)
        {
            // Both factors are 300, so the value comes back unchanged; 600 stays 600.
            return pixels * (GDI_LogPixelsX() / PPI_DESIGNED_X);
        }

        private int PclUnitsY(int pixels)
        {
            return pixels * (GDI_LogPixelsY() / PPI_DESIGNED_Y);
        }

        public Boolean Print(string printerName, short printerCopies)
        {
            // Prints whatever _pdfDocument holds, so the callers run this before CloseDocument.
            PdfPrinterSettings settings = new PdfPrinterSettings();
            settings.Settings.PrinterName = printerName;
            settings.Settings.Copies = printerCopies;
            _pdfDocument.Print(settings);

            // Returns true whenever Print does not throw.
            return true;
        }

        public Boolean Print(string docPath, string printerName, short copyCount)
        {
            bool success = false;
            PdfDocumentProcessor pdfDocument = null;

            // Loads its own processor, so it does not touch _pdfDocument.
            try
            {
                pdfDocument = new PdfDocumentProcessor();
                pdfDocument.LoadDocument(docPath, true);

                PdfPrinterSettings settings = new PdfPrinterSettings();
                settings.Settings.PrinterName = printerName;
                settings.Settings.Copies = copyCount;
                pdfDocument.Print(settings);

                success = true;
            }
            finally
            {
                // Closes the document even if printing throws; the exception then reaches the
                // caller, and success is returned only after a normal print.
                if (pdfDocument != null)
                {
                    pdfDocument.CloseDocument();
                    pdfDocument = null;
                }
            }

            return success;
        }

        private void ResetTextFormat()
        {
            // -1 widths mean no formatted box; DrawText reads them only outside Legacy mode.
            _textFormat = M3TextFormatEnum.Legacy;
            _textFormatWidthChars = -1;
            _textFormatWidthPixels = -1;
        }

        private void SetFont()
        {
            // A new Font is built on every call from the current family, size, style, unit and
            // character set.
            _font = new Font(_fontFamilyName, _fontSize, _fontStyle, _fontUnit, _fontGdiCharSet);

            if (_pdfPageGraphics != null)
            {
                // The space width is cut to whole pixels, so 29.7 becomes 29; without page
                // graphics the old width stays.
                _charWidth = (int)(_pdfPageGraphics.MeasureString(" ", _font, _stringFormat, PPI_DESIGNED_X, PPI_DESIGNED_Y)).Width;
            }

            DoDebugOutput(string.Format("SetFont: _fontFamilyName={0}, _fontSize={1}, _fontStyle={2}, _fontUnit={3}, _fontGdiCharSet={4}, _spaceWidth={5}, _font.Height={6}, _charsPerInch={7}",
                _fontFamilyName, _fontSize, _fontStyle, _fontUnit, _fontGdiCharSet, _charWidth, _font.Height, _charsPerInch));

        }

        protected void SetFontSizeFromCPI(float newCharsPerInch)
        {
            // Derives the current pitch from the space width with integer division, so 30 pixels
            // give 10 and 25 give 12; a zero width gives 0.
            _charsPerInch = _charWidth != 0 ? PPI_DESIGNED_X / _charWidth : 0;
            // Nothing changes only when the pitch already matches and the font is already sized in
            // pixels; a point-sized font is always re-sized.
            if (newCharsPerInch != _charsPerInch || _fontUnit != GraphicsUnit.Pixel)
            {
                // The target space width is cut to whole pixels: 10 CPI gives 30, and 16.67 CPI
                // gives 17 (from 17.99).
                int fontSpaceWidthForPrecision = (int)(PPI_DESIGNED_X / newCharsPerInch);
                if (fontSpaceWidthForPrecision != _charWidth || _fontUnit != GraphicsUnit.Pixel)
                {
                    // Search the pixel font size whose space width fits the designed width for the requested CPI.
                    Font testFont;
                    GraphicsUnit fontUnit = GraphicsUnit.Pixel;

                    float defaultCharPrecision = 1;
                    int  intCharPrecision = (int)(1 / defaultCharPrecision);
                    // With a precision of 1 this is the target width rounded, for example 30 for
                    // 10 CPI.
                    float maxFontSize = (float)Math.Round(PPI_DESIGNED_X/newCharsPerInch*intCharPrecision, 0) / intCharPrecision;
                    float testFontSize = defaultCharPrecision;
                    float testAdjSize = testFontSize - maxFontSize;
                    int iter = 0;
                    int testSpaceWidth = 0;

                    // Initial adjustment and width
                    testAdjSize -= testFontSize;
                    // The search starts one step above the target: for 10 CPI the step becomes 1 -
                    // 30 - 1 = -30 and the size 31, so the first test is size 1.
                    testFontSize -= testAdjSize;

                    // Each pass applies the step, measures a space in the trial font and narrows
                    // the step, until a one-pixel step is accepted.
                    while (testAdjSize != 0)
                    {
                        testFontSize += testAdjSize;
                        testFont = new Font(_fontFamilyName, testFontSize, _fontStyle, fontUnit, _fontGdiCharSet);
                        testSpaceWidth = (int)(_pdfPageGraphics.MeasureString(" ", testFont, _stringFormat, PPI_DESIGNED_X, PPI_DESIGNED_Y)).Width;
                        testFont.Dispose();

                        iter++;

                        // A size whose space fits the target is undone back to the last size, and
                        // the step is halved. If every tested size fits, the sizes tried for 10
                        // CPI are 1, 16, 23, 27, 29 and 30, since Math.Round(-7.5) gives -8.
                        if (testSpaceWidth <= fontSpaceWidthForPrecision)
                        {
                            if (testAdjSize != -defaultCharPrecision)
                            {
                                testFontSize -= testAdjSize;
                                testAdjSize = (float)Math.Round((testAdjSize / 2f) * intCharPrecision, 0) / intCharPrecision;
                            }
                            else
                            {
                                // A one-pixel step that fits ends the search and keeps that size.
                                testAdjSize = 0f;
                            }
                        }
                        else if (testSpaceWidth > fontSpaceWidthForPrecision)
                        {
                            // Uses negative (-) testAdjSize with tested spaceWidth
                            testAdjSize = -(float)Math.Round((Math.Abs(testAdjSize) / 2f) * intCharPrecision, 0) / intCharPrecision;
                            // A size that is too wide is kept, and the search steps lower by half
                            // the step's size, never less than one pixel.
                            testAdjSize = testAdjSize == 0f ? -defaultCharPrecision : testAdjSize; // Kill switch- else runs to zero
                        }
                    }

                    DoDebugOutput(string.Format("SetFontSizeFromCPI (end): newCharsPerInch={0}, maxTestFontSize={1}, testFontSize={2}, testAdjSize={3}, testSpaceWidth={4}, iter={5}",
                        newCharsPerInch, maxFontSize, testFontSize, testAdjSize, testSpaceWidth, iter));
                    // Records the requested pitch and the size found, in Pixel units; SetFont then
                    // rebuilds the font and remeasures _charWidth.
                    _charsPerInch = newCharsPerInch;
                    _fontSize = testFontSize;
                    _fontUnit = fontUnit;
                    SetFont();
                } // fontSpaceWidthForPrecision
            } // newCharsPerInch
        }

        protected void SetLineHeight()
        {
            // Integer division: 6 lines per inch give 50 pixels, and 8 give 37.
            _lineHeight = GDI_LogPixelsY() / _linesPerInch;
            DoDebugOutput(string.Format("SetLineHeight: _linesPerInch={0}, _lineHeight={1}", _linesPerInch, _lineHeight));
        }
    }
}
