namespace ServiceManagerApp
{
    /// <summary>
    /// Marks in the first (type) column of the product key list.
    /// </summary>
    public static class DongleKeyType
    {
        public const string MasterKey = "M";
        public const string AdditionalKey = "A";
    }
}
