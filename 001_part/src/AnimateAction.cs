/// <summary>
/// Callback that takes one float argument t and returns nothing.
/// </summary>
public delegate void AnimateAction(float t);
