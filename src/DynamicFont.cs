using UnityEngine;

/// <summary>
/// Font sizes that follow the screen's aspect.
/// </summary>
public class DynamicFont
{
	/// <summary>
	/// The size for this screen, from its size at 4:3 and at 16:9.
	/// </summary>
	public static int GetFontSizeByAspect(float at4x3, float at16x9)
	{
		return Mathf.RoundToInt(BaseLayer.GetValByAspect(at4x3, at16x9));
	}
}
