/*
 * Event arguments holding an e-mail name and its description as two settable strings.
 */
using System;

namespace SETUP_UI.Common
{
    public class EmailNameCheckEventArg : EventArgs
    {
        public String EventEmailName
        {
            get;
            set;
        }

        public String EventEmailDescription
        {
            get;
            set;
        }
    }
}
