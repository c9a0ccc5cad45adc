namespace XGXTCrocodile
{
    /// <summary>
    /// The encodings in which a GXT file may hold its texts.
    /// </summary>
    public enum EncodingType
    {
        Code_Page_437,
        UTF_16
    }
}
