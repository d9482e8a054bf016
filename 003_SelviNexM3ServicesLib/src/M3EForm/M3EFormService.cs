/*
 * Turns one M3EFormRequest into an M3EFormResponse. It copies paper size, output path and printer
 * settings onto a fresh M3EForm, runs the method matching Action, and maps a failed StdResult or
 * any exception to StatusCode "1" with the message in StatusDesc. On success StatusCode keeps its
 * initial value, and only the Multi action fills Document.
 */
using System;

namespace SelviNex.M3ServicesLib.M3EForm
{
    public class M3EFormService
    {
        public M3EFormResponse ProcessRequest(M3EFormRequest m3Request)
        {
            M3EFormResponse response = new M3EFormResponse();
            try
            {
                M3EForm eForm = new M3EForm();
                if (!String.IsNullOrEmpty(m3Request.PaperSize))
                {
                    eForm.PaperSize = m3Request.PaperSize;
                }
                else
                {
                    eForm.PaperSize = "Letter";
                }

                // A blank PathOut is skipped so M3EForm keeps its empty-string default, which its
                // methods compare against.
                if (!String.IsNullOrEmpty(m3Request.PathOut))
                {
                    eForm.PathOut = m3Request.PathOut;
                }
                // The copy count is taken only when a printer name is given; otherwise PrinterName
                // stays null and PrinterCopies stays 0.
                if (!String.IsNullOrEmpty(m3Request.PrinterName))
                {
                    eForm.PrinterName = m3Request.PrinterName;
                    eForm.PrinterCopies = m3Request.PrintCopies;
                }
                eForm.ResizeOption = m3Request.ResizeOption;

                StdResult eFormResponse = new StdResult();

                switch (m3Request.Action)
                {
                    case M3EFormAction.Append:
                        eFormResponse = eForm.Append(m3Request.PathIn1, m3Request.PathIn2);
                        break;
                    case M3EFormAction.Merge:
                        eFormResponse = eForm.Merge(m3Request.PathIn1, m3Request.PathIn2, m3Request.MergeOptions);
                        break;
                    case M3EFormAction.AddImage:
                        eFormResponse = eForm.AddImage(m3Request.PathIn1, m3Request.PathIn2, m3Request.ImageDpi, m3Request.ImageHeight, m3Request.ImageWidth, m3Request.ImageTop, m3Request.ImageLeft, m3Request.ImagePages);
                        break;
                    case M3EFormAction.Multi:
                        eFormResponse = eForm.Multi(m3Request);
                        // Document receives the encoded PDF or the field list, or an empty string
                        // when Multi produced neither.
                        response.Document = eForm.ReturnDocument;
                        break;
                    // An unknown action leaves eFormResponse as a fresh StdResult with Code 0, so
                    // the check below does not overwrite this message.
                    default:
                        response.StatusCode = "1";
                        response.StatusDesc = "Invalid action: " + m3Request.Action.ToString();
                        break;
                }

                if (!eFormResponse.IsOk)
                {
                    response.StatusCode = "1";
                    response.StatusDesc = eFormResponse.Text;
                }

            }
            catch (Exception ex)
            {
                response.StatusCode = "1";
                response.StatusDesc = string.Format("M3EFormService exception: {0}", ex.Message);
            }

            return response;
        }
    }
}
