// Test helper: prints one setting of the program's INI file, read through NiwInfoManager in a process of its own.
// Usage: mono NiwIniRead.exe <section> <key>
static class Program
{
    static void Main(string[] args)
    {
        System.Console.Write(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(args[0], args[1]));
    }
}
