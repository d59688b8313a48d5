namespace InsuranceHelper
{
    /// <summary>
    /// Called when an upload window is done, so the caller can refresh its 批量上传 button.
    /// </summary>
    public delegate void Handler();
}
