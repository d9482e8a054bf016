/*
 * Exposes three fixed string settings as static read-only properties: an activation code, a
 * company name and a printer name.
 */
namespace SelviNex.M3ServicesLib.M3EForm
{
    public static class Amyuni
    {
        internal static string ActivationCode
        {
            get { return "YOUR_AMYUNI_ACTIVATION_CODE"; }
        }
        internal static string CompanyName
        {
            get { return "SelviNex, Inc."; }
        }
        public static string PrinterName
        {
            get { return "M3 PDF"; }
        }
    }
}
