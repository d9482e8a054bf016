/*
 * Pairs a code string with a description string; both response types use it for their Alerts
 * lists, and both values start as empty strings, not null.
 */
namespace SelviNex.M3ServicesLib.M3UPS
{
    public class CodeDesc
    {
        private string _code = "";
        private string _desc = "";

        public CodeDesc()
        {
        }

        public CodeDesc(string newCode, string newDesc)
        {
            _code = newCode;
            _desc = newDesc;
        }

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }
    }
}
