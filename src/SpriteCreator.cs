using UnityEngine;

/// <summary>
/// Builds the objects of the old sprite interface, seen by the orthographic camera: sprites from
/// the atlases ("Atlases/..." folders in Resources, one sprite a file), textured quads and text
/// labels, sized in world units. The getReal* helpers measure the camera's view: 0 is its left or
/// bottom edge, 1 its right or top edge.
/// </summary>
public class SpriteCreator
{
	private static Camera camera;

	/// <summary>
	/// The camera of the sprite interface: the scene's main camera.
	/// </summary>
	public static Camera orthoCamera
	{
		get
		{
			if (camera == null)
			{
				camera = Camera.main;
			}
			return camera;
		}
	}

	private static float ViewHeight
	{
		get { return orthoCamera.orthographicSize * 2f; }
	}

	private static float ViewWidth
	{
		get { return ViewHeight * Screen.width / Screen.height; }
	}

	/// <summary>
	/// That share of the view's width, in world units.
	/// </summary>
	public static float getRealSizeX(float part)
	{
		return ViewWidth * part;
	}

	/// <summary>
	/// That share of the view's height, in world units.
	/// </summary>
	public static float getRealSizeY(float part)
	{
		return ViewHeight * part;
	}

	/// <summary>
	/// The x of that share of the view's width from its left edge, the view's centre being 0.
	/// </summary>
	public static float getRealXCoordinate(float part)
	{
		return -ViewWidth / 2f + ViewWidth * part;
	}

	/// <summary>
	/// The sprite's own size in world units.
	/// </summary>
	public static Vector2 GetSpriteSize(string atlasName, string spriteName)
	{
		Sprite sprite = LoadSprite(atlasName, spriteName);
		return new Vector2(sprite.rect.width, sprite.rect.height) / sprite.pixelsPerUnit;
	}

	public static GameObject CreateSpriteFromAtlas(string objectName, string atlasName, string spriteName)
	{
		return CreateSpriteFromAtlas(objectName, atlasName, spriteName, new Vector2(0.5f, 0.5f));
	}

	public static GameObject CreateSpriteFromAtlas(string objectName, string atlasName, string spriteName, float scale)
	{
		return CreateSpriteFromAtlas(objectName, atlasName, spriteName, new Vector2(0.5f, 0.5f), scale);
	}

	/// <summary>
	/// A sprite object placed by its pivot (0,0 the lower left corner, 1,1 the upper right), its own
	/// size times scale; a width or height above zero sets that side's size instead. A mirrored
	/// sprite is flipped left to right and keeps its place. On the "Interface" layer unless
	/// isInterfaceLayer is false (the caller then sets the layer).
	/// </summary>
	public static GameObject CreateSpriteFromAtlas(string objectName, string atlasName, string spriteName, Vector2 pivot, float scale = 1f,
		bool isInterfaceLayer = true, bool isMirrored = false, float width = -1f, float height = -1f)
	{
		Sprite source = LoadSprite(atlasName, spriteName);
		GameObject spriteObject = new GameObject(objectName);
		SpriteRenderer spriteRenderer = spriteObject.AddComponent<SpriteRenderer>();
		// Flipped by a negative x scale about the mirrored pivot, the sprite covers the same place.
		Vector2 spritePivot = isMirrored ? new Vector2(1f - pivot.x, pivot.y) : pivot;
		spriteRenderer.sprite = Sprite.Create(source.texture, source.rect, spritePivot, source.pixelsPerUnit);
		Vector2 size = new Vector2(source.rect.width, source.rect.height) / source.pixelsPerUnit;
		float scaleX = width > 0f ? width / size.x : scale;
		float scaleY = height > 0f ? height / size.y : scale;
		spriteObject.transform.localScale = new Vector3(isMirrored ? -scaleX : scaleX, scaleY, 1f);
		if (isInterfaceLayer)
		{
			MakeInterfaceLayer(spriteObject, "Interface");
		}
		return spriteObject;
	}

	/// <summary>
	/// A quad of that size drawn with the material: the object is scaled to the size, so one unit
	/// of its own is the whole quad, and the quad lies about the object's position by its pivot.
	/// </summary>
	public static GameObject createTexturedSprite(string objectName, Vector2 size, Material material, bool isInterfaceLayer, Vector2 pivot)
	{
		GameObject spriteObject = new GameObject(objectName);
		GameObject quad = new GameObject("Quad");
		quad.transform.parent = spriteObject.transform;
		quad.transform.localPosition = new Vector3(0.5f - pivot.x, 0.5f - pivot.y, 0f);
		SpriteRenderer quadRenderer = quad.AddComponent<SpriteRenderer>();
		quadRenderer.sharedMaterial = material;
		Texture2D texture = material != null ? material.mainTexture as Texture2D : null;
		if (texture != null)
		{
			// One unit wide; the quad's own scale makes it one unit high as well.
			quadRenderer.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), texture.width);
			quad.transform.localScale = new Vector3(1f, (float)texture.width / texture.height, 1f);
		}
		spriteObject.transform.localScale = new Vector3(size.x, size.y, 1f);
		if (isInterfaceLayer)
		{
			MakeInterfaceLayer(spriteObject, "Interface");
		}
		return spriteObject;
	}

	/// <summary>
	/// A text label (TextMesh) with characters of that size, in the font given or the game's font.
	/// </summary>
	public static GameObject createTextLabel(string objectName, string text, float characterSize, TextAnchor anchor, TextAlignment alignment, Color color, Font font = null)
	{
		GameObject label = new GameObject(objectName);
		TextMesh textMesh = label.AddComponent<TextMesh>();
		textMesh.text = text;
		textMesh.characterSize = characterSize;
		textMesh.anchor = anchor;
		textMesh.alignment = alignment;
		textMesh.color = color;
		textMesh.font = font != null ? font : Resources.Load<Font>("Fonts/LT_53664_big");
		if (textMesh.font != null)
		{
			label.GetComponent<MeshRenderer>().sharedMaterial = textMesh.font.material;
		}
		return label;
	}

	/// <summary>
	/// Puts the object and everything under it on that layer.
	/// </summary>
	public static void MakeInterfaceLayer(GameObject target, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		foreach (Transform part in target.GetComponentsInChildren<Transform>(true))
		{
			part.gameObject.layer = layer;
		}
	}

	private static Sprite LoadSprite(string atlasName, string spriteName)
	{
		return Resources.Load<Sprite>(atlasName + "/" + System.IO.Path.GetFileNameWithoutExtension(spriteName));
	}
}
