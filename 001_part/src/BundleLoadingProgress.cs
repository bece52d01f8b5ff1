/// <summary>
/// Callback that takes one float named progress and returns nothing.
/// </summary>
public delegate void BundleLoadingProgress(float progress);
