using System;

namespace XGXTCrocodile
{
    /// <summary>
    /// Information about a search made in a GXT file.
    /// </summary>
    [Serializable]
    public class SearchInfo
    {
    }
}
