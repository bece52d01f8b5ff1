/// <summary>
/// Called when an asset bundle has finished loading.
/// </summary>
public delegate void OnFinishLoad();
