namespace XGXTCrocodile
{
    /// <summary>
    /// The games whose GXT files are known.
    /// </summary>
    public enum Game
    {
        Unknown,
        GTA_SA,
        GTA_IV
    }
}
