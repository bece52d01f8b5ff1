using UnityEngine;

/// <summary>
/// Buttons of the old sprite interface drawn with a sprite of the interface atlas; a button shrinks
/// a little while it is held down.
/// </summary>
public class SkinButton
{
	private const string atlasName = "Atlases/Interface2";
	private const float pressedScale = 0.9f;

	/// <summary>
	/// A button of the sprite's own size, handing its presses and releases to onClick.
	/// </summary>
	public static GameObject CreateSmall(string objectName, string spriteName, MouseInput.ButtonClickDelegate onClick)
	{
		GameObject button = SpriteCreator.CreateSpriteFromAtlas(objectName, atlasName, spriteName);
		Vector2 size = SpriteCreator.GetSpriteSize(atlasName, spriteName);
		MouseInput.MakeButton(button, size.x, size.y, delegate (GameObject clickedObject, MouseInput.MouseState currentMouseState)
		{
			clickedObject.transform.localScale = Vector3.one * (currentMouseState == MouseInput.MouseState.ButtonDown ? pressedScale : 1f);
			if (onClick != null)
			{
				onClick(clickedObject, currentMouseState);
			}
		});
		return button;
	}
}
