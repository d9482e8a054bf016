/*
 * Wraps M3PdfDocument PDF operations in calls that return a StdResult. AddImage, Append and Merge
 * each make one M3PdfDocument call using the current PathOut, PrinterName and PrinterCopies. Multi
 * chains several steps: building a PDF from base64 or file input, filling a form or listing its
 * fields, combining, overlaying an image, appending, and gzip/base64 encoding. The caller sets the
 * output properties before a call and reads ReturnDocument afterwards, where Multi leaves any
 * encoded document or field list. Intermediate files live at the request's TempPath and at names
 * derived from it, and Multi deletes them when it finishes without an exception.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Compression;

namespace SelviNex.M3ServicesLib.M3EForm
{
    class M3EForm
    {
        private bool _deletePassedImagePath;
        private int _printerCopies;
        private string _printerName;
        private M3EFormResizeOption _resizeOption;
        private string _pathSave = String.Empty;
        private string _pathOut = String.Empty;
        private string _paperSize = "Letter";
        /// <summary>
        /// Holds what Multi hands back: either base64 of a gzipped PDF or the field list from
        /// GetFormFields. Multi does not clear it at the start of a call, so a value from an
        /// earlier call on the same instance stays until overwritten.
        /// </summary>
        private string _returnDocument = String.Empty;

        /// <summary>
        /// PathOut starts as an empty string rather than null because Multi and PDFCommonFunctions
        /// test it with == "" to choose between writing a file and returning the encoded document.
        /// </summary>
        public M3EForm()
        {
            PathOut = String.Empty;
        }


        /// <summary>
        /// Overlays the image at pathIn2 onto the PDF at pathIn1 and sends the result to PathOut
        /// and PrinterName. On failure it returns Code -1 with a message listing the inputs;
        /// otherwise it returns the fresh StdResult with Code 0.
        /// </summary>
        public StdResult AddImage(string pathIn1, string pathIn2, float dpi, int height, int width, int top, int left, string pages)
        {
            StdResult returnObj = new StdResult();
            {
                M3PdfDocument doc = new M3PdfDocument(true);
                // The (short) cast is unchecked, so a PrinterCopies value above 32767 wraps to a
                // negative number instead of raising an error.
                if (!doc.AddImagePdf(pathIn1, pathIn2, PathOut, PrinterName, (short)PrinterCopies, dpi, height, width, top, left, pages))
                {
                    returnObj.Code = -1;
                    returnObj.Text = $"Failed to add image overlay to PDF.{Environment.NewLine}{Environment.NewLine}" +
                                    $"Source PDF: {pathIn1}{Environment.NewLine}" +
                                    $"Image: {pathIn2}{Environment.NewLine}" +
                                    $"Pages: {pages}{Environment.NewLine}" +
                                    $"Position: ({left},{top}){Environment.NewLine}" +
                                    $"Size: {width}x{height}{Environment.NewLine}{Environment.NewLine}" +
                                    "Check files exist and are valid formats.";
                }
            }
            return returnObj;
        }


        /// <summary>
        /// Appends the PDF at pathIn2 after pathIn1 and writes or prints the result through PathOut
        /// and PrinterName; only a false return from AppendPdf sets Code -1.
        /// </summary>
        public StdResult Append(string pathIn1, string pathIn2)
        {
            StdResult returnObj = new StdResult();
            {
                M3PdfDocument doc = new M3PdfDocument(true);
                if (!doc.AppendPdf(pathIn1, pathIn2, PathOut, PrinterName, (short)PrinterCopies))
                {
                    returnObj.Code = -1;
                    returnObj.Text = "Failed to append PDF documents." + Environment.NewLine + Environment.NewLine +
                                   "First PDF: " + pathIn1 + Environment.NewLine +
                                   "Second PDF: " + pathIn2 + Environment.NewLine +
                                   "Output: " + (PathOut ?? "none") + Environment.NewLine + Environment.NewLine +
                                   "Check both PDF files exist and are not corrupted.";
                }
            }
            return returnObj;
        }


        /// <summary>
        /// Passes pathIn1 and pathIn2 to CombinePdf with the current output and printer settings; a
        /// false return becomes Code -1 with both paths in the message.
        /// </summary>
        public StdResult Merge(string pathIn1, string pathIn2, int options)
        {
            StdResult returnObj = new StdResult();
            {
                M3PdfDocument doc = new M3PdfDocument(true);
                if (!doc.CombinePdf(pathIn1, pathIn2, PathOut, PrinterName, (short)PrinterCopies))
                {

                    returnObj.Code = -1;
                    returnObj.Text = "Failed to merge PDF documents." + Environment.NewLine + Environment.NewLine +
                                   "Background PDF: " + pathIn1 + Environment.NewLine +
                                   "Foreground PDF: " + pathIn2 + Environment.NewLine +
                                   "Output: " + (PathOut ?? "none") + Environment.NewLine + Environment.NewLine +
                                   "Check both PDF files exist and are compatible for merging.";
                }
            }
            return returnObj;
        }


        /// <summary>
        /// Runs one of three pipelines. A blank PathIn1 builds a PDF from the input text; a
        /// non-blank FillForm lists or fills the form fields of PathIn1; otherwise the input text
        /// becomes a PDF that is combined with PathIn1 and PathIn2. The request object itself is
        /// changed: EncodeDoc is upper-cased, and the form branch rewrites TempPath and ImagePath.
        /// </summary>
        public StdResult Multi(M3EFormRequest m3Request)
        {
            StdResult returnObj = new StdResult();

            try
            {
                // Upper-casing lets the later exact comparisons with "Y" also accept a lower-case
                // "y".
                m3Request.EncodeDoc = m3Request.EncodeDoc.ToUpper();
                // Sibling temp names are built by suffixing TempPath: for TempPath "/tmp/job" the
                // decoded input goes to "/tmp/jobA" and a decoded image to "/tmp/jobX".
                string tempInputPath = m3Request.TempPath + "A";
                string tempImagePath = m3Request.TempPath + "X";
                StreamReader stream;

                // With InputData, the decoded base64 bytes are written to the A file and read from
                // there. Without it, TempPath itself must already hold the input text, and the
                // encode and combine branches later reuse TempPath as the CreatePdf output.
                if (m3Request.InputData != "")
                {
                    File.WriteAllBytes(tempInputPath, Convert.FromBase64String(m3Request.InputData));
                    stream = new StreamReader(tempInputPath, Encoding.UTF8);
                }
                else
                {
                    stream = new StreamReader(m3Request.TempPath, Encoding.UTF8);
                }

                // Reading the whole input into memory lets the file be closed before TempPath may
                // be written as an output file.
                StringReader printData = new StringReader(stream.ReadToEnd());
                stream.Close();

                M3PdfDocument pdfDoc = new M3PdfDocument(true);

                if (m3Request.PathIn1 == "")
                {
                    // With encoding, the PDF is built at TempPath without printing and then
                    // gzipped and base64-encoded, either into the PathOut file or into
                    // ReturnDocument when PathOut is blank.
                    if (m3Request.EncodeDoc.Equals("Y", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!pdfDoc.CreatePdf(printData, m3Request.TempPath, null, 0, m3Request.PaperSize))
                        {
                            returnObj.Code = -1;
                            returnObj.Text = "Failed to create PDF document for encoding" + Environment.NewLine + Environment.NewLine +
                                           "TempPath: " + m3Request.TempPath + Environment.NewLine +
                                           "PaperSize: " + m3Request.PaperSize + Environment.NewLine + Environment.NewLine +
                                           "Check input data format and file permissions.";
                        }
                        else if (PathOut != "")
                        {
                            // Any earlier file is removed first. PathOut then holds base64 text,
                            // not a PDF.
                            if (File.Exists(PathOut)) { File.Delete(PathOut); }
                            File.WriteAllText(PathOut, Convert.ToBase64String(Gzip(File.ReadAllBytes(m3Request.TempPath))));
                        }
                        else
                        {
                            _returnDocument = Convert.ToBase64String(Gzip(File.ReadAllBytes(m3Request.TempPath)));
                        }
                    }
                    else if (!pdfDoc.CreatePdf(printData, PathOut, PrinterName, (short)PrinterCopies, m3Request.PaperSize))
                    {
                        // Without encoding, CreatePdf wrote straight to PathOut and the printer,
                        // so this message reports those settings.
                        returnObj.Code = -1;
                        returnObj.Text = $"Failed to create PDF document.{Environment.NewLine}{Environment.NewLine}" +
                                       $"Output: {PathOut ?? "none"}{Environment.NewLine}" +
                                       $"Printer: {PrinterName ?? "none"}{Environment.NewLine}" +
                                       $"Copies: {PrinterCopies}{Environment.NewLine}" +
                                       $"PaperSize: {m3Request.PaperSize}{Environment.NewLine}{Environment.NewLine}" +
                                       "Verify output path permissions and printer availability.";
                    }
                }
                else if (m3Request.FillForm != "")
                {
                    // The match is exact, so a lower-case "fields" is treated as form data to fill
                    // rather than as a request for the field list.
                    if (m3Request.FillForm == "FIELDS")
                    {
                        M3PdfDocument doc = new M3PdfDocument(true);
                        // The field list itself becomes ReturnDocument, and an empty string is the
                        // only sign of failure.
                        _returnDocument = doc.GetFormFields(m3Request.PathIn1);
                        if (_returnDocument == "")
                        {
                            returnObj.Code = -1;
                            returnObj.Text = "Unable to retrieve form fields from PDF template: " + m3Request.PathIn1;
                        }
                    }
                    else if (!pdfDoc.FillFormPdf(m3Request.PathIn1, m3Request.TempPath, PathOut, null, 0, m3Request.FillForm))
                    {
                        returnObj.Code = -1;
                        returnObj.Text = "Failed to fill PDF form." + Environment.NewLine + Environment.NewLine +
                                       "Template: " + m3Request.PathIn1 + Environment.NewLine +
                                       "FormData: " + m3Request.FillForm + Environment.NewLine +
                                       "TempPath: " + m3Request.TempPath + Environment.NewLine + Environment.NewLine +
                                       "Check template file exists, form data is valid, and temp directory has write permissions.";
                    }
                    else
                    {
                        // On success the old TempPath is deleted, and every later step here, plus
                        // the final cleanup, uses TempPath + ".pdf" instead. For example,
                        // "/tmp/job" becomes "/tmp/job.pdf", while the A and X names built earlier
                        // stay "/tmp/jobA" and "/tmp/jobX".
                        if (File.Exists(m3Request.TempPath)) { File.Delete(m3Request.TempPath); }
                        m3Request.TempPath += ".pdf";
                        if (m3Request.EncodedImage != "")
                        {
                            if (File.Exists(tempImagePath)) { File.Delete(tempImagePath); }
                            // EncodedImage is base64 of gzipped image bytes. It is unpacked to the
                            // X file, and ImagePath is pointed there so the overlay steps below
                            // use it like a passed image.
                            File.WriteAllBytes(tempImagePath, UnGzip(Convert.FromBase64String(m3Request.EncodedImage)));
                            m3Request.ImagePath = tempImagePath;
                        }
                        // When the overlay is the last step (no appends and no encoding), it
                        // writes straight to PathOut and the printer. Otherwise it rewrites
                        // TempPath in place so that later steps build on it.
                        if (m3Request.ImagePath != "" && m3Request.AppendPaths == "" && m3Request.EncodeDoc != "Y")
                        {
                            pdfDoc.AddImagePdf(m3Request.TempPath, m3Request.ImagePath, PathOut, PrinterName, (short)PrinterCopies, m3Request.ImageDpi, m3Request.ImageHeight, m3Request.ImageWidth, m3Request.ImageTop, m3Request.ImageLeft, m3Request.ImagePages);
                        }
                        else if (m3Request.ImagePath != "")
                        {
                            pdfDoc.AddImagePdf(m3Request.TempPath, m3Request.ImagePath, m3Request.TempPath, null, 0, m3Request.ImageDpi, m3Request.ImageHeight, m3Request.ImageWidth, m3Request.ImageTop, m3Request.ImageLeft, m3Request.ImagePages);
                        }

                        // Only a plain filled form takes this path: with a printer it is combined
                        // with PathIn2, or saved and printed; without a printer it is only copied
                        // to PathOut. Any image, append list or encoding request instead hands the
                        // rest to PDFCommonFunctions.
                        if (m3Request.ImagePath == "" && m3Request.AppendPaths == "" && m3Request.EncodedImage == "" && m3Request.EncodeDoc != "Y")
                        {
                            if (!string.IsNullOrEmpty(PrinterName))
                            {
                                if (!string.IsNullOrEmpty(m3Request.PathIn2))
                                {

                                    // CombinePdf takes the filled form and PathIn2, writes the
                                    // result to PathOut and prints it.
                                    pdfDoc.CombinePdf(m3Request.TempPath, m3Request.PathIn2, PathOut, PrinterName, (short)PrinterCopies);
                                }
                                else
                                {
                                    // Save non-printed output to PathOut if specified
                                    if (!string.IsNullOrEmpty(PathOut) && File.Exists(m3Request.TempPath))
                                    {
                                        try
                                        {
                                            // Overwriting an existing file is allowed. A copy
                                            // failure is recorded, but printing below still runs.
                                            File.Copy(m3Request.TempPath, PathOut, true);
                                        }
                                        catch (Exception fileEx)
                                        {
                                            returnObj.Code = -1;
                                            returnObj.Text = "Failed to save filled form to " + PathOut + ": " + fileEx.Message;
                                        }
                                    }

                                    // A print failure replaces any copy-failure text set just
                                    // above.
                                    if (!pdfDoc.Print(m3Request.TempPath, PrinterName, (short)PrinterCopies))
                                    {
                                        returnObj.Code = -1;
                                        returnObj.Text = $"Failed to print filled form to {PrinterName}.{Environment.NewLine}{Environment.NewLine}" +
                                                       $"File: {m3Request.TempPath}{Environment.NewLine}" +
                                                       $"Copies: {PrinterCopies}";
                                    }
                                }
                            }
                            else
                            {
                                // Save to PathOut even if no printer configured
                                if (!string.IsNullOrEmpty(PathOut) && File.Exists(m3Request.TempPath))
                                {
                                    try
                                    {
                                        // With no printer and a blank PathOut, the filled form
                                        // exists only at TempPath, which the cleanup at the end
                                        // deletes, so nothing is kept.
                                        File.Copy(m3Request.TempPath, PathOut, true);
                                    }
                                    catch (Exception fileEx)
                                    {
                                        returnObj.Code = -1;
                                        returnObj.Text = "Failed to save filled form to " + PathOut + ": " + fileEx.Message;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // PDFCommonFunctions appends any listed PDFs, encodes when asked or
                            // when PathOut is blank, and removes the X image file.
                            PDFCommonFunctions(m3Request.AppendPaths, pdfDoc, m3Request.TempPath, m3Request.EncodeDoc, tempImagePath);
                        }
                    }
                }
                else if (!pdfDoc.CreatePdf(printData, m3Request.TempPath, null, 0, m3Request.PaperSize))
                {
                    // In the combine branch the input text is first rendered to TempPath, and a
                    // failure here stops the request before any combining.
                    returnObj.Code = -1;
                    returnObj.Text = "Failed to create PDF from input data." + Environment.NewLine + Environment.NewLine +
                                   "TempPath: " + m3Request.TempPath + Environment.NewLine +
                                   "PaperSize: " + m3Request.PaperSize + Environment.NewLine + Environment.NewLine +
                                   "Check input data is valid PCL/text format and temp directory has write permissions.";
                }
                else if (m3Request.ImagePath == "" && m3Request.AppendPaths == "" && m3Request.EncodedImage == "" && m3Request.EncodeDoc != "Y")
                {
                    // In the plain case, PathIn1, the new PDF and PathIn2 are passed in that order
                    // and combined straight to PathOut and the printer.
                    pdfDoc.CombinePdf(m3Request.PathIn1, m3Request.TempPath, m3Request.PathIn2, PathOut, PrinterName, (short)PrinterCopies);
                }
                else
                {
                    // Otherwise the combination is written back over TempPath without printing, so
                    // the image overlay and PDFCommonFunctions can work on it in place.
                    pdfDoc.CombinePdf(m3Request.PathIn1, m3Request.TempPath, m3Request.PathIn2, m3Request.TempPath, null, 0);
                    // Image unpacking and the choice between a direct or in-place overlay follow
                    // the same rules as in the form branch.
                    if (m3Request.EncodedImage != "")
                    {
                        if (File.Exists(tempImagePath)) { File.Delete(tempImagePath); }
                        File.WriteAllBytes(tempImagePath, UnGzip(Convert.FromBase64String(m3Request.EncodedImage)));
                        m3Request.ImagePath = tempImagePath;
                    }
                    if (m3Request.ImagePath != "" && m3Request.AppendPaths == "" && m3Request.EncodeDoc != "Y")
                    {
                        pdfDoc.AddImagePdf(m3Request.TempPath, m3Request.ImagePath, PathOut, PrinterName, (short)PrinterCopies, m3Request.ImageDpi, m3Request.ImageHeight, m3Request.ImageWidth, m3Request.ImageTop, m3Request.ImageLeft, m3Request.ImagePages);
                    }
                    else if (m3Request.ImagePath != "")
                    {
                        pdfDoc.AddImagePdf(m3Request.TempPath, m3Request.ImagePath, m3Request.TempPath, null, 0, m3Request.ImageDpi, m3Request.ImageHeight, m3Request.ImageWidth, m3Request.ImageTop, m3Request.ImageLeft, m3Request.ImagePages);
                    }

                    PDFCommonFunctions(m3Request.AppendPaths, pdfDoc, m3Request.TempPath, m3Request.EncodeDoc, tempImagePath);
                }

                // TempPath here is the ".pdf" name if the form branch renamed it. The passed image
                // is deleted only when DeletePassedImagePath reads Y or TRUE in any case; any
                // other non-blank text makes the property throw FormatException, which the catch
                // below reports.
                if (File.Exists(m3Request.TempPath)) { File.Delete(m3Request.TempPath); }
                if (File.Exists(tempInputPath)) { File.Delete(tempInputPath); }
                if (m3Request.DeletePassedImagePathBool && File.Exists(m3Request.ImagePath)) { File.Delete(m3Request.ImagePath); }
            }
            catch (Exception ex)
            {
                // The operation label uses the same tests as the branches above: blank PathIn1,
                // then exact "FIELDS", then any other FillForm, otherwise general processing.
                returnObj.Code = -1;
                returnObj.Text = "PDF processing operation failed: " + ex.Message + "." + Environment.NewLine + Environment.NewLine +
                               "Operation type: " + (string.IsNullOrEmpty(m3Request.PathIn1) ? "Document Creation" :
                                                   (m3Request.FillForm == "FIELDS" ? "Field Extraction" :
                                                    (!string.IsNullOrEmpty(m3Request.FillForm) ? "Form Filling" : "Document Processing"))) +
                               Environment.NewLine + Environment.NewLine + "Check input parameters and file permissions.";
            }

            return returnObj;
        }

        public string PathOut
        {
            get { return _pathOut; }
            set
            {
                _pathOut = value;
                _pathSave = _pathOut;
            }
        }

        /// <summary>
        /// Multi takes the paper size from the request rather than from this property.
        /// </summary>
        public string PaperSize
        {
            get { return _paperSize; }
            set { _paperSize = value; }
        }

        public bool DeletePassedImagePath
        {
            get { return _deletePassedImagePath; }
            set { _deletePassedImagePath = value; }
        }

        public int PrinterCopies
        {
            get { return _printerCopies; }
            set { _printerCopies = value; }
        }

        public string PrinterName
        {
            get { return _printerName; }
            set { _printerName = value; }
        }

        public string ReturnDocument
        {
            get { return _returnDocument; }
            set { _returnDocument = value; }
        }

        // This is the common but separated pieces of Multi()
        private void PDFCommonFunctions(string appendPaths, M3PdfDocument pdfDoc, string tempPath, string encodeDoc, string tempImagePath)
        {
            // grab paths to append to end of this document (optional)
            if (appendPaths != "")
            {
                // Entries are split on commas without trimming, so spaces around names stay part
                // of each path. For "a.pdf,b.pdf" with EncodeDoc N and PathOut "out.pdf", a.pdf is
                // appended onto tempPath, then b.pdf is appended with the result written to
                // out.pdf and printed.
                String[] addPath = appendPaths.Split(',');
                for (int i = 0; i < addPath.Length; i++)
                {
                    // Every append except the last, and all of them when encoding, rewrite
                    // tempPath without printing so the chain builds up there.
                    if (i < (addPath.Length - 1) || encodeDoc == "Y")
                    {
                        pdfDoc.AppendPdf(tempPath, addPath[i], tempPath, null, 0);
                    }
                    else
                    {
                        // Only the last append goes to PathOut and the printer. With a blank
                        // PathOut it stays in tempPath for the encoding step below.
                        pdfDoc.AppendPdf(tempPath, addPath[i], PathOut == "" ? tempPath : PathOut, PrinterName, (short)PrinterCopies);
                    }
                }
            }

            // Encoding runs when requested or when PathOut is blank, so with no output file the
            // result is returned to the caller through ReturnDocument.
            if (encodeDoc == "Y" || PathOut == "")
            {
                if (PathOut != "")
                {
                    if (File.Exists(PathOut)) { File.Delete(PathOut); }
                    // Deleting first means PathOut ends up holding only the base64 text of the
                    // gzipped PDF.
                    File.WriteAllText(PathOut, Convert.ToBase64String(Gzip(File.ReadAllBytes(tempPath))));
                }
                else
                {
                    _returnDocument = Convert.ToBase64String(Gzip(File.ReadAllBytes(tempPath)));
                }
            }

            // Ensure files do not exist when done....
            if (File.Exists(tempImagePath)) { File.Delete(tempImagePath); }
        }

        public M3EFormResizeOption ResizeOption
        {
            get { return _resizeOption; }
            set { _resizeOption = value; }
        }

        /// <summary>
        /// Per the gzip format, the last four bytes of the stream hold the uncompressed length,
        /// which is read here to size the output buffer. Reads loop because one Read call can
        /// return fewer bytes than requested, and a zero read ends the loop early.
        /// </summary>
        private static byte[] UnGzip(byte[] byteArray)
        {
            MemoryStream stream = new MemoryStream(byteArray);
            var gzipStream = new GZipStream(stream, CompressionMode.Decompress);

            byte[] lengthBytes = new byte[4];
            Array.Copy(byteArray, byteArray.Length - 4, lengthBytes, 0, 4);

            byte[] decompressedBytes = new byte[BitConverter.ToInt32(lengthBytes, 0)];

            int offset = 0;
            while (offset < decompressedBytes.Length)
            {
                int read = gzipStream.Read(decompressedBytes, offset, decompressedBytes.Length - offset);
                if (read == 0) break;
                offset += read;
            }

            gzipStream.Close();
            stream.Close();

            gzipStream.Dispose();
            stream.Dispose();

            return decompressedBytes;
        }

        /// <summary>
        /// The GZipStream must be closed before ToArray so that the final compressed block and gzip
        /// trailer are flushed into the memory stream; MemoryStream.ToArray still works after the
        /// stream is closed.
        /// </summary>
        private static byte[] Gzip(byte[] byteArray)
        {
            MemoryStream stream = new MemoryStream();
            var gzipStream = new GZipStream(stream, CompressionMode.Compress);

            gzipStream.Write(byteArray, 0, byteArray.Length);
            gzipStream.Close();

            byteArray = stream.ToArray();

            stream.Close();

            gzipStream.Dispose();
            stream.Dispose();

            return byteArray;
        }
    }
}
