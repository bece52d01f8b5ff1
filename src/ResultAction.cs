/// <summary>
/// What to do once an operation has ended.
/// </summary>
public delegate void ResultAction();
