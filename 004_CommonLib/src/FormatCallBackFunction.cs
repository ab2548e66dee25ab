/*
 * Declares an unsafe callback: command, modifier and raw pointer in, byte out.
 */
namespace CommonLib
{
    internal unsafe delegate byte FormatCallBackFunction(CALLBACKCOMMAND Command, uint Modifier, void* Argument);
}
