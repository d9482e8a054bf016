/*
 * Carries an operation's outcome: Code 0 means success, which IsOk reports, and Text holds the
 * failure message otherwise.
 */
using System;
using System.Web;

namespace SelviNex.M3ServicesLib.M3EForm
{
    class StdResult
    {
        public Boolean IsOk
        {
            get
            {
                if (Code == 0)
                {
                    return true;
                }
                return false;

        }


        }
        public int Code;
        public string Text = "";
    }
}
