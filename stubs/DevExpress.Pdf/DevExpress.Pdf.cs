// Replacement for the DevExpress.Pdf members that M3PdfDocument calls, written over PDFsharp (MIT)
// and, for CreateBitmap, Docnet.Core (PDFium). It is not the vendor's library: only the called
// members, doing the real work. Drawing on a PdfGraphics is recorded in caller units and replayed
// on a page scaled by the dpi handed to RenderNewPage or AddToPage*. Print is a device: see
// PdfDocumentProcessor.Print, a plain stand-in.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using SharpDocument = PdfSharp.Pdf.PdfDocument;
using SharpPage = PdfSharp.Pdf.PdfPage;

namespace DevExpress.Pdf
{
    public enum PdfCompatibility { Pdf, PdfA1b, PdfA2b, PdfA3b }

    public enum PdfFormDataFormat { Fdf, Xfdf, Xml, Txt }

    public enum PdfStringAlignment { Near, Center, Far }

    public enum PdfStringTrimming { None, Character, Word, EllipsisCharacter, EllipsisWord }

    [Flags]
    public enum PdfStringFormatFlags { None = 0, NoWrap = 0x1000, LineLimit = 0x2000, NoClip = 0x4000, MeasureTrailingSpaces = 0x800 }

    public class PdfCreationOptions
    {
        public PdfCompatibility Compatibility { get; set; }
        public bool DisableEmbeddingAllFonts { get; set; }
    }

    public class PdfPrinterSettings
    {
        public System.Drawing.Printing.PrinterSettings Settings { get; } = new System.Drawing.Printing.PrinterSettings();
    }

    public class PdfStringFormat
    {
        /// <summary>A new format each call: typographic layout, no wrapping.</summary>
        public static PdfStringFormat GenericTypographic
        {
            get { return new PdfStringFormat { FormatFlags = PdfStringFormatFlags.NoWrap | PdfStringFormatFlags.NoClip }; }
        }

        public PdfStringFormatFlags FormatFlags { get; set; }
        public PdfStringAlignment Alignment { get; set; }
        public PdfStringTrimming Trimming { get; set; }
    }

    /// <summary>A rectangle in points, from its lower left to its upper right corner.</summary>
    public class PdfRectangle
    {
        public PdfRectangle(double left, double bottom, double right, double top)
        {
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }

        public double Left { get; }
        public double Bottom { get; }
        public double Right { get; }
        public double Top { get; }
        public double Width { get { return Right - Left; } }
        public double Height { get { return Top - Bottom; } }
    }

    /// <summary>Paper sizes in points; each is one shared instance.</summary>
    public static class PdfPaperSize
    {
        public static readonly PdfRectangle Letter = new PdfRectangle(0, 0, 612, 792);
        public static readonly PdfRectangle Legal = new PdfRectangle(0, 0, 612, 1008);
        public static readonly PdfRectangle LetterRotated = new PdfRectangle(0, 0, 792, 612);
    }

    public class PdfPage
    {
        internal PdfPage(SharpPage page)
        {
            Page = page;
        }

        internal SharpPage Page { get; }

        public PdfRectangle CropBox
        {
            get
            {
                PdfSharp.Pdf.PdfRectangle box = Page.EffectiveCropBoxReadOnly;
                return new PdfRectangle(box.X1, box.Y1, box.X2, box.Y2);
            }
        }
    }

    public class PdfDocument
    {
        internal PdfDocument(SharpDocument document)
        {
            Pages = document.Pages.Cast<SharpPage>().Select(p => new PdfPage(p)).ToList();
        }

        public IList<PdfPage> Pages { get; }
    }

    public class PdfFormData
    {
        private readonly List<string> _names;

        internal PdfFormData(List<string> names)
        {
            _names = names;
        }

        public IList<string> GetFieldNames()
        {
            return _names;
        }
    }

    /// <summary>Maps font family names to Debian's Liberation fonts.</summary>
    internal class LiberationFontResolver : IFontResolver
    {
        internal const string FontDirectory = "/usr/share/fonts/truetype/liberation";

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Every family name maps to one of three Liberation faces by substring match, so a
            // requested font is never used as itself. DevExpress draws with the named font.
            string family = familyName.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0 || familyName.IndexOf("Mono", StringComparison.OrdinalIgnoreCase) >= 0 ? "Mono"
                : familyName.IndexOf("Times", StringComparison.OrdinalIgnoreCase) >= 0 || familyName.IndexOf("Serif", StringComparison.OrdinalIgnoreCase) >= 0 ? "Serif" : "Sans";
            string style = isBold && isItalic ? "BoldItalic" : isBold ? "Bold" : isItalic ? "Italic" : "Regular";
            return new FontResolverInfo("Liberation" + family + "-" + style);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(FontDirectory, faceName + ".ttf"));
        }

        internal static void Register()
        {
            lock (typeof(LiberationFontResolver))
            {
                if (!(GlobalFontSettings.FontResolver is LiberationFontResolver))
                {
                    GlobalFontSettings.FontResolver = new LiberationFontResolver();
                }
            }
        }
    }

    /// <summary>
    /// Records drawing in caller units and replays it on pages. At replay one unit is 72/dpi
    /// points; a font sized in pixels is scaled the same way, one sized in points is not.
    /// </summary>
    public class PdfGraphics : IDisposable
    {
        private const float DefaultDpi = 96;
        private readonly List<Action<XGraphics, double>> _operations = new List<Action<XGraphics, double>>();
        private static XGraphics _measure;

        internal PdfGraphics()
        {
            LiberationFontResolver.Register();
        }

        internal static XFont ToXFont(Font font, double scale)
        {
            double size = font.Unit == GraphicsUnit.Pixel ? font.Size * scale : font.SizeInPoints;
            return new XFont(font.Name, size, (XFontStyleEx)(int)font.Style, XPdfFontOptions.UnicodeDefault);
        }

        private static XPen ToXPen(Pen pen, double scale)
        {
            return new XPen(XColor.FromArgb(pen.Color.ToArgb()), pen.Width * scale);
        }

        private static XBrush ToXBrush(Brush brush)
        {
            var solid = brush as SolidBrush;
            return new XSolidBrush(XColor.FromArgb(solid == null ? Color.Black.ToArgb() : solid.Color.ToArgb()));
        }

        private static XRect Scaled(RectangleF rect, double scale)
        {
            return new XRect(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
        }

        public SizeF MeasureString(string text, Font font, PdfStringFormat format, float dpiX, float dpiY)
        {
            lock (typeof(PdfGraphics))
            {
                if (_measure == null)
                {
                    _measure = XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards, null);
                }
                XSize size = _measure.MeasureString(text, ToXFont(font, 72.0 / dpiX));
                return new SizeF((float)(size.Width * dpiX / 72), (float)(size.Height * dpiY / 72));
            }
        }

        public void DrawString(string text, Font font, Brush brush, PointF point, PdfStringFormat format)
        {
            _operations.Add((g, s) => g.DrawString(text, ToXFont(font, s), ToXBrush(brush), new XPoint(point.X * s, point.Y * s), XStringFormats.TopLeft));
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF rect, PdfStringFormat format)
        {
            _operations.Add((g, s) =>
            {
                XFont xfont = ToXFont(font, s);
                XRect box = Scaled(rect, s);
                string shown = text;
                if (format.Trimming == PdfStringTrimming.EllipsisCharacter || format.Trimming == PdfStringTrimming.EllipsisWord)
                {
                    // Both ellipsis modes drop one character at a time until the text plus "..."
                    // fits the box width, so EllipsisWord can cut inside a word. For example, a
                    // 20-character string that fits at 14 characters is shown as those 14 plus
                    // "...". Character and Word trimming and all FormatFlags values do nothing
                    // here.
                    while (shown.Length > 0 && g.MeasureString(shown + (shown == text ? "" : "..."), xfont).Width > box.Width)
                    {
                        shown = shown.Substring(0, shown.Length - 1);
                    }
                    shown = shown == text ? text : shown + "...";
                }
                var xformat = new XStringFormat { LineAlignment = XLineAlignment.Near,
                    Alignment = format.Alignment == PdfStringAlignment.Center ? XStringAlignment.Center : format.Alignment == PdfStringAlignment.Far ? XStringAlignment.Far : XStringAlignment.Near };
                // PDFsharp draws the string on one line, so text wider than the box is never
                // wrapped here. DevExpress wraps text in a layout rectangle unless NoWrap is set.
                g.DrawString(shown, xfont, ToXBrush(brush), box, xformat);
            });
        }

        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            _operations.Add((g, s) => g.DrawLine(ToXPen(pen, s), x1 * s, y1 * s, x2 * s, y2 * s));
        }

        public void DrawRectangle(Pen pen, RectangleF rect)
        {
            _operations.Add((g, s) => g.DrawRectangle(ToXPen(pen, s), Scaled(rect, s)));
        }

        public void FillRectangle(Brush brush, RectangleF rect)
        {
            _operations.Add((g, s) => g.DrawRectangle(ToXBrush(brush), Scaled(rect, s)));
        }

        /// <summary>Draws an image at its size in pixels, one pixel a unit.</summary>
        public void DrawImage(Image image, PointF point)
        {
            DrawImage(image, new RectangleF(point, new SizeF(image.Width, image.Height)));
        }

        public void DrawImage(Image image, RectangleF rect)
        {
            byte[] data = ImageData(image);
            _operations.Add((g, s) =>
            {
                using (var stream = new MemoryStream(data))
                using (XImage ximage = XImage.FromStream(stream))
                {
                    g.DrawImage(ximage, Scaled(rect, s));
                }
            });
        }

        /// <summary>The image as PNG when it has transparency, else as JPEG.</summary>
        private static byte[] ImageData(Image image)
        {
            using (var stream = new MemoryStream())
            {
                if (Image.IsAlphaPixelFormat(image.PixelFormat))
                {
                    image.Save(stream, ImageFormat.Png);
                }
                else
                {
                    ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 92L);
                    image.Save(stream, jpeg, parameters);
                }
                return stream.ToArray();
            }
        }

        public void AddToPageForeground(PdfPage page)
        {
            AddToPageForeground(page, DefaultDpi, DefaultDpi);
        }

        public void AddToPageForeground(PdfPage page, float dpiX, float dpiY)
        {
            Replay(page.Page, XGraphicsPdfPageOptions.Append, dpiX);
        }

        public void AddToPageBackground(PdfPage page, float dpiX, float dpiY)
        {
            Replay(page.Page, XGraphicsPdfPageOptions.Prepend, dpiX);
        }

        internal void Replay(SharpPage page, XGraphicsPdfPageOptions options, float dpi)
        {
            using (XGraphics graphics = XGraphics.FromPdfPage(page, options))
            {
                foreach (Action<XGraphics, double> operation in _operations)
                {
                    // Only dpiX sets the scale for both axes and dpiY is ignored here, unlike
                    // DevExpress. At 96 dpi one unit is 72/96 = 0.75 point, so x = 96 lands 72
                    // points, one inch, from the left edge.
                    operation(graphics, 72.0 / dpi);
                }
            }
        }

        public void Dispose()
        {
            _operations.Clear();
        }
    }
}
