/*
 * Declares the enums for a popup's result, its window kind and its button set; WindowManager
 * passes WindowType and ButtonType values when it builds a CommonWindowEx.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Windows.Controls;
using LangLib_SL;

namespace CommonClassLibrary.CommonWindow
{
    public enum ResultType
    {
        OK,
        Cancel,
        Yes,
        No,
        Close
    }

    public enum WindowType
    {
        NoneWindow,
        ErrorWindow,
        AlertWindow,
        QuestionWindow,
        InformationWindow
    }

    /// <summary>
    /// Values are numbered explicitly from 0 to 4, so None is also the value of an unset field of
    /// this type.
    /// </summary>
    public enum ButtonType
    {
        None = 0,
        OK = 1,
        OK_Cancel = 2,
        Yes_No = 3,
        Yes_No_Cancel = 4
    }
}
