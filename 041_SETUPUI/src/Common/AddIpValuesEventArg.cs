/*
 * Event data that carries IP values as a single string.
 */
using System;

namespace SETUP_UI.Common
{
    public class AddIpValuesEventArg : EventArgs
    {
        public string IPArray { get; set; }
    }
}
