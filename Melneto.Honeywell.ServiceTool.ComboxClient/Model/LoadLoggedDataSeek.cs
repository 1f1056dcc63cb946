namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    /// <summary>
    /// default(LoadLoggedDataSeek) is Begin, which is 0.
    /// </summary>
    internal enum LoadLoggedDataSeek
    {
        /// <summary>
        ///  Set SeekPointer to begin of DataStream
        /// </summary>
        Begin = 0,
        /// <summary>
        ///  request 32kb chunk of data
        /// </summary>
        NextChunk = 1
    }
}
