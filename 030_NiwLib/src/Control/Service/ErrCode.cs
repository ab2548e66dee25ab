/*
 * Negative integer error codes from -1 to -4, held as named constants.
 */
namespace NiwLib.Control.Service
{
    public static class ErrCode
    {
        public const int StorageInstallError = -1;
        public const int Exception = -2;
        public const int NotSupport = -3;
        public const int TimeOut = -4;
    }
}
