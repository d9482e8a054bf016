/*
 * Tests each M3EFormService action: Append, Merge, AddImage, Multi and its form-filling, encoding
 * and printing options. Each test writes its inputs into a temporary folder owned by the test
 * instance, runs ProcessRequest, and reads the output with PdfSharp or the poppler-utils tools
 * through Helpers.Run. Multi input is text with PCL escape sequences, sent base64-encoded as
 * UTF-8. A form feed in that text starts a new page. An empty StatusDesc or StatusCode is treated
 * as success.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using SelviNex.M3ServicesLib.M3EForm;
using Xunit;

namespace M3Tests
{
    /// <summary>The e-form jobs through M3EFormService, checked by reading the PDFs with poppler-utils.</summary>
    public class EFormTests
    {
        /// <summary>
        /// The escape character that starts each PCL command in the Multi input text.
        /// </summary>
        const string ESC = "\x1b";
        /// <summary>
        /// xUnit makes a new instance for each test, so every test writes into its own folder and
        /// file names like out.pdf never clash.
        /// </summary>
        readonly string _dir = Helpers.NewTempDir();

        string PathOf(string name) { return Path.Combine(_dir, name); }

        static M3EFormResponse Process(M3EFormRequest request)
        {
            return new M3EFormService().ProcessRequest(request);
        }

        /// <summary>
        /// -f and -l are given the same page, so only that page is extracted. "-" sends the text to
        /// standard output. The default -layout keeps column spacing.
        /// </summary>
        static string Text(string pdf, int page, string options = "-layout") { return Helpers.Run("pdftotext", string.Format("{2} -f {0} -l {0} \"{1}\" -", page, pdf, options)); }

        /// <summary>The top of a word on a page, in points, from pdftotext -bbox.</summary>
        static double WordTop(string pdf, int page, string word)
        {
            // Single throws if the word is found zero times or more than once on the page, so
            // words looked up this way must be unique there. yMin is the top edge, in points,
            // measured from the top of the page.
            string box = Helpers.Run("pdftotext", string.Format("-bbox -f {0} -l {0} \"{1}\" -", page, pdf)).Split('\n').Single(l => l.EndsWith(">" + word + "</word>"));
            return double.Parse(System.Text.RegularExpressions.Regex.Match(box, "yMin=\"([0-9.]+)\"").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Import mode is enough to read the page count.
        /// </summary>
        static int Pages(string pdf) { return PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount; }

        /// <summary>Pages that hold an image, from pdfimages -list.</summary>
        static int[] ImagePages(string pdf)
        {
            // pdfimages -list prints two header lines, then one row per image with the page number
            // in the first column. Distinct keeps each page once in listing order, so images on
            // pages 1 and 3 give {1, 3}.
            return Helpers.Run("pdfimages", "-list \"" + pdf + "\"").Split('\n').Skip(2).Where(l => l.Trim() != "")
                .Select(l => int.Parse(l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0])).Distinct().ToArray();
        }

        /// <summary>The response's base64 gzipped Document, written out as a PDF file.</summary>
        string Decoded(M3EFormResponse response)
        {
            // The GUID in the name lets one test decode several responses without overwriting
            // files.
            string path = PathOf("decoded" + Guid.NewGuid().ToString("N") + ".pdf");
            using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(response.Document)), CompressionMode.Decompress))
            using (var file = File.Create(path))
            {
                gzip.CopyTo(file);
            }
            return path;
        }

        M3EFormRequest Create(string text, string pathOut)
        {
            // Multi action with a unique TempPath and the text as base64 UTF-8. Callers pass an
            // empty pathOut when they want the result in Document.
            return new M3EFormRequest { Action = M3EFormAction.Multi, TempPath = PathOf("tmp" + Guid.NewGuid().ToString("N")), PathOut = pathOut,
                InputData = Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) };
        }

        string CreatePdf(string name, string text)
        {
            string path = PathOf(name);
            // Asserting success here makes a failed creation show up at this point, not later as a
            // missing file.
            Assert.Equal("", Process(Create(text, path)).StatusDesc);
            return path;
        }

        /// <summary>A one-page template with text fields Name and City.</summary>
        string MakeTemplate()
        {
            // Each text field is a single PdfSharp dictionary that serves as both the form field
            // and its widget annotation. Its reference is listed both in the AcroForm /Fields
            // array and in the page's /Annots array. The fields are 300 × 20 points, at y 700 and
            // 660.
            var doc = new PdfDocument();
            PdfPage page = doc.AddPage();
            var fields = new PdfArray(doc);
            var annots = new PdfArray(doc);
            page.Elements["/Annots"] = annots;
            string[] names = { "Name", "City" };
            for (int i = 0; i < names.Length; i++)
            {
                var field = new PdfDictionary(doc);
                field.Elements["/Type"] = new PdfName("/Annot");
                field.Elements["/Subtype"] = new PdfName("/Widget");
                field.Elements["/FT"] = new PdfName("/Tx");
                field.Elements["/T"] = new PdfString(names[i]);
                field.Elements["/Rect"] = new PdfRectangle(new XRect(72, 700 - 40 * i, 300, 20));
                // The field must be registered as an indirect object before its Reference can go
                // into both arrays.
                doc.Internals.AddObject(field);
                fields.Elements.Add(field.Reference);
                annots.Elements.Add(field.Reference);
            }
            var form = new PdfDictionary(doc);
            form.Elements["/Fields"] = fields;
            doc.Internals.AddObject(form);
            doc.Internals.Catalog.Elements["/AcroForm"] = form.Reference;
            string path = PathOf("template.pdf");
            doc.Save(path);
            return path;
        }

        [Fact]
        public void AppendPutsSecondPdfAfterFirst()
        {
            // The form feed makes a.pdf two pages long, so the one-page b.pdf becomes page 3 of
            // the output.
            string first = CreatePdf("a.pdf", "FIRST\f" + "FIRST2");
            string second = CreatePdf("b.pdf", "SECOND");
            var response = Process(new M3EFormRequest { Action = M3EFormAction.Append, PathIn1 = first, PathIn2 = second, PathOut = PathOf("out.pdf") });
            Assert.Equal("", response.StatusCode);
            Assert.Equal(3, Pages(PathOf("out.pdf")));
            Assert.Contains("SECOND", Text(PathOf("out.pdf"), 3));
        }

        [Fact]
        public void MergeDrawsFirstPageBehindEveryPage()
        {
            string background = CreatePdf("bg.pdf", "LOGO");
            string content = CreatePdf("c.pdf", "PAGE1\fPAGE2");
            Process(new M3EFormRequest { Action = M3EFormAction.Merge, PathIn1 = background, PathIn2 = content, PathOut = PathOf("out.pdf") });
            // The test checks that the background page shows up as an image on both content pages.
            Assert.Equal(new[] { 1, 2 }, ImagePages(PathOf("out.pdf")));
            Assert.Contains("PAGE2", Text(PathOf("out.pdf"), 2));
        }

        [Fact]
        public void AddImageStampsListedPagesOnly()
        {
            string pdf = CreatePdf("p.pdf", "ONE\fTWO\fTHREE");
            using (var bitmap = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) g.Clear(Color.Red);
                bitmap.Save(PathOf("logo.png"), ImageFormat.Png);
            }
            // The 40 × 20 red PNG is stamped on pages 1 and 3 only, leaving page 2 bare.
            var request = new M3EFormRequest { Action = M3EFormAction.AddImage, PathIn1 = pdf, PathIn2 = PathOf("logo.png"), PathOut = PathOf("out.pdf"), ImageDpi = 300, ImageWidth = 100, ImageHeight = 100, ImagePages = "1,3" };
            Assert.Equal("", Process(request).StatusCode);
            Assert.Equal(new[] { 1, 3 }, ImagePages(PathOf("out.pdf")));
            // The same request is reused, so the output path is overwritten. "LAST" selects only
            // page 3 of the three-page input.
            request.ImagePages = "LAST";
            Process(request);
            Assert.Equal(new[] { 3 }, ImagePages(PathOf("out.pdf")));
        }

        [Fact]
        public void MultiCreatesPdfFromPclText()
        {
            // ESC(s3B and ESC(s0B switch bold on and off. "BOLD plain" in the extracted text shows
            // the escape codes were consumed, not printed.
            string pdf = CreatePdf("m.pdf", ESC + "(s3BBOLD" + ESC + "(s0B plain\r\n\u00DA\u00C4\u00BF\r\nnext line");
            string text = Text(pdf, 1);
            Assert.Contains("BOLD plain", text);
            Assert.Contains("next line", text);
        }

        [Fact]
        public void MultiReturnsGzippedBase64WhenEncodeDocIsY()
        {
            // With no PathOut and EncodeDoc "Y", Document holds the PDF gzipped and
            // base64-encoded, which Decoded turns back into a file.
            M3EFormRequest request = Create("ENCODED TEXT", "");
            request.EncodeDoc = "Y";
            Assert.Contains("ENCODED TEXT", Text(Decoded(Process(request)), 1));
        }

        [Fact]
        public void PclRulesMoveCursorBreakPagesAndRotate()
        {
            // column 30 at 10 chars per inch is 3 inches in; &l1O after output starts a landscape page
            string pdf = CreatePdf("r.pdf", "LEFT" + ESC + "&a30CRIGHT\r\n\fPAGE2" + ESC + "&l1OLANDSCAPE");
            // The form feed starts page 2, and the switch to landscape after PAGE2 has been output
            // starts page 3.
            Assert.Equal(3, Pages(pdf));
            // -fixed 7.2 makes pdftotext allow 7.2 points, one 10-cpi character, per column. RIGHT
            // at column 30 therefore follows the 4-letter LEFT by about 26 columns, which the
            // regex accepts as 20 or more spaces.
            Assert.Matches(@"LEFT {20,}RIGHT", Text(pdf, 1, "-fixed 7.2"));
            Assert.Contains("PAGE2", Text(pdf, 2));
            // 792 x 612 points is US Letter turned to landscape.
            Assert.Contains("792 x 612", Helpers.Run("pdfinfo", "-f 3 -l 3 \"" + pdf + "\""));

            // line breaks after a form feed move down the new page; portrait after landscape turns the size back
            pdf = CreatePdf("f.pdf", "TOP\f\r\n\r\nLOW" + ESC + "&l1OWIDE" + ESC + "&l0OTALL");
            // Two line breaks at the top of page 2 are expected to put LOW 24 points, 12 per line,
            // below where TOP sits on page 1. The comparison is rounded to one decimal place.
            Assert.Equal(24, WordTop(pdf, 2, "LOW") - WordTop(pdf, 1, "TOP"), 1);
            // TOP, LOW, WIDE and TALL fall on pages 1 to 4, so page 4 is back to portrait, 612 x
            // 792.
            Assert.Contains("612 x 792", Helpers.Run("pdfinfo", "-f 4 -l 4 \"" + pdf + "\""));
        }

        [Fact]
        public void FillFormFieldsListsTemplateFields()
        {
            // The input text is not used in this case. FIELDS returns the template's field names,
            // comma-joined in template order, in Document.
            M3EFormRequest request = Create("unused", "");
            request.PathIn1 = MakeTemplate();
            request.FillForm = "FIELDS";
            Assert.Equal("Name,City", Process(request).Document);
        }

        [Fact]
        public void FillFormMakesOneFlattenedPagePerBlock()
        {
            string xfdf = "<xfdf><fields><field name=\"Name\"><value>Alice Smith</value></field><field name=\"City\"><value>Boston</value></field></fields></xfdf>";
            // The divider splits the data into two XFDF blocks, and each block fills one copy of
            // the one-page template.
            string data = xfdf + "{{{----PageDivider----}}}" + xfdf.Replace("Alice Smith", "Bob Jones").Replace("Boston", "Denver");
            M3EFormRequest request = Create(data, PathOf("filled.pdf"));
            request.PathIn1 = MakeTemplate();
            request.FillForm = "XFDF";
            File.WriteAllText(request.TempPath, data);
            Assert.Equal("", Process(request).StatusDesc);
            Assert.Equal(2, Pages(PathOf("filled.pdf")));
            Assert.Contains("Alice Smith", Text(PathOf("filled.pdf"), 1));
            Assert.Contains("Denver", Text(PathOf("filled.pdf"), 2));
            // Reading the file as text and finding no "AcroForm" shows the fields were flattened
            // into page content.
            Assert.DoesNotContain("AcroForm", File.ReadAllText(PathOf("filled.pdf")));
        }

        [Fact]
        public void MultiCombineLaysPathIn1BehindCreatedPdf()
        {
            // PathIn1 is drawn behind the created pages. The letterhead therefore appears as an
            // image on both pages of the two-page body.
            M3EFormRequest request = Create("INVOICE BODY\fPAGE TWO", PathOf("combined.pdf"));
            request.PathIn1 = CreatePdf("form.pdf", "LETTERHEAD");
            Assert.Equal("", Process(request).StatusDesc);
            Assert.Equal(new[] { 1, 2 }, ImagePages(PathOf("combined.pdf")));
            Assert.Contains("INVOICE BODY", Text(PathOf("combined.pdf"), 1));

            // with no PathOut the returned document holds the last of the AppendPaths too
            request = Create("INVOICE BODY", "");
            request.PathIn1 = PathOf("form.pdf");
            request.AppendPaths = CreatePdf("terms.pdf", "TERMS");
            // The body is one page, so the appended terms are expected on page 2 of the decoded
            // document.
            Assert.Contains("TERMS", Text(Decoded(Process(request)), 2));
        }

        [Fact]
        public void PrinterNameReachesPrinterStandIn()
        {
            // M3Test is the CUPS queue that .ci/run sets up: Mono's PrinterSettings needs a known printer
            DateTime start = DateTime.Now.AddSeconds(-1);
            // The start time is taken one second early to allow for file-time precision. It
            // separates this run's file from older ones left in the temp folder.
            M3EFormRequest request = Create("PRINTED", PathOf("p.pdf"));
            request.PrinterName = "M3Test";
            request.PrintCopies = 2;
            Assert.Equal("", Process(request).StatusDesc);
            // The pattern matches the queue name and the 2 copies asked for. Single fails if this
            // run left no file or more than one. Deleting the file keeps it from matching in later
            // runs.
            string printed = Directory.GetFiles(Path.GetTempPath(), "M3Test_2_*.pdf").Single(f => File.GetLastWriteTime(f) >= start);
            Assert.Contains("PRINTED", Text(printed, 1));
            File.Delete(printed);
        }

        [Fact]
        public void MissingInputFileGivesStatus1WithReason()
        {
            // A missing input is expected to come back as status "1" with the missing path in
            // StatusDesc, not as an exception.
            var response = Process(new M3EFormRequest { Action = M3EFormAction.Append, PathIn1 = PathOf("none.pdf"), PathIn2 = PathOf("none2.pdf"), PathOut = PathOf("out.pdf") });
            Assert.Equal("1", response.StatusCode);
            Assert.Contains("none.pdf", response.StatusDesc);
        }
    }
}
