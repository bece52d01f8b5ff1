/// <summary>
/// Callback that takes one bool named result and returns nothing.
/// </summary>
public delegate void DownloadProcessResult(bool result);
