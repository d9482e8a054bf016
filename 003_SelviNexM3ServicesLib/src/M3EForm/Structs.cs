using System;
using System.Xml.Serialization;

namespace SelviNex.M3ServicesLib.M3EForm
{
    public class M3EFormRequest
    {
        // Operations: Append/Merge          PathIn1 + PathIn2 + PathOut + PrinterName + PrintCopies
        //             AddImage              PathIn1 + PathIn2 + [ImageDpi] + [ImageHeight] [ImageWidth] [ImageTop] [ImageLeft] [ImagePages]
        //             Multi                 TempPath + [InputData] + [PathIn1] + [PathIn2] + [FillForm ("FIELDS" returns the form fields)]
        //                                      + [ImagePath / EncodedImage] + [AppendPaths] + [EncodeDoc]
        public M3EFormAction Action { get; set; } = M3EFormAction.Merge;
        public int MergeOptions { get; set; } = 1;  // currently unused

        // full path / base header + data
        public string PathIn1 { get; set; } = "";   // base PDF; blank in Multi creates the PDF from the input data
        public string PathIn2 { get; set; } = "";   // combined files
        public string PathOut { get; set; } = "";   // output file
        /// <summary>
        /// Multi derives sibling files by adding "A" (decoded input) and "X" (decoded image). After
        /// a form fill it reads TempPath + ".pdf".
        /// </summary>
        public string TempPath { get; set; } = "";  // temp path for this type of execution

        // print options
        public int PrintCopies { get; set; }
        public string PrinterName { get; set; } = "";

        // image overlay
        public float ImageDpi { get; set; }
        public int ImageHeight { get; set; }
        public int ImageWidth { get; set; }
        public int ImageTop { get; set; }
        public int ImageLeft { get; set; }
        public string ImagePages { get; set; } = "";
        public string AppendPaths { get; set; } = ""; // comma-separated PDFs appended in turn to the document
        public string ImagePath { get; set; } = ""; // path of image to be applied to the doc
        public string EncodedImage { get; set; } = ""; // Single base64/gzipped encoded image that is opened and has image location referenced to it
        /// <summary>
        /// When this is empty, Multi reads the input from the file at TempPath instead.
        /// </summary>
        public string InputData { get; set; } = ""; // base64 encoded PCL/txt input data
        public string EncodeDoc { get; set; } = ""; // Y returns the output as a base64/gzipped encoded doc
        public string FillForm { get; set; } = ""; // form field data, or "FIELDS" to return the form fields
        /// <summary>
        /// Serialized as the element "ResizeSuppress", so renaming the property does not change the
        /// XML, but changing this name does.
        /// </summary>
        [XmlElement(ElementName = "ResizeSuppress")]
        public M3EFormResizeOption ResizeOption { get; set; } = M3EFormResizeOption.AddImage;
        public string PaperSize { get; set; } = "Letter"; // paper size used when creating the PDF
        /// <summary>
        /// Accepts TRUE, Y, FALSE or N in any case. Null or empty reads as false.
        /// </summary>
        public string DeletePassedImagePath { get; set; }
       
        /// <summary>
        /// Kept out of XML so only the string form travels. Reading it with any other value throws
        /// FormatException, and the setter writes "Y" or "N".
        /// </summary>
        [XmlIgnore]
        public bool DeletePassedImagePathBool
        {
            get
            {
                if (string.IsNullOrEmpty(DeletePassedImagePath)) return false;
                switch (DeletePassedImagePath.ToUpper())
                {
                    case "TRUE":
                    case "Y":
                        return true;
                    case "FALSE":
                    case "N":
                        return false;
                    default:
                        throw new FormatException("Invalid boolean value");
                }
            }
            set
            {
                DeletePassedImagePath = value ? "Y" : "N";
            }
        }
    }

    public class M3EFormResponse
    {
        // StatusCode == "1" on failure, StatusDesc then holds the reason
        // Document holds the base64/gzipped document when one is returned
        public string StatusCode { get; set; } = "";
        public string StatusDesc { get; set; } = "";
        public string Document { get; set; } = "";
    }

    public enum M3EFormAction {
        Append,
        Merge,
        AddImage,
        Multi
    }

    /// <summary>
    /// Values are explicit, and the default 0 is AddImage.
    /// </summary>
    public enum M3EFormResizeOption
    {
        AddImage = 0,
        AllowResize = 1
    }
}
