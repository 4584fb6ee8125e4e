namespace TALTALOR.Common.ResultHandling
{
    /// <summary>
    /// The outcome of a wafer test
    /// </summary>
    public enum ResultStatus
    {
        Success,
    }
}
