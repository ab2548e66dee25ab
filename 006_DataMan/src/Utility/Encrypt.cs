/*
 * EncryptString and DecryptString both return their input unchanged, and neither reads the key or
 * IV constants.
 */
using System.Security.Cryptography;

namespace DataMan.Utility
{
  public static class Encrypt
  {
    private const string strKey = "<ENCRYPTION_KEY>";  // key
    private const string strIV = "<ENCRYPTION_IV>";    // IV

    public static string EncryptString(string InputText)
    {
      return InputText;
    }

    public static string DecryptString(string InputText)
    {
      return InputText;
    }
  }
}
