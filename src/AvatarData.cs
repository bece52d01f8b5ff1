using System.Collections;

/// <summary>
/// Which portrait an avatar shows: its kind, the picture number within the kind and, for monsters,
/// the colour variant. A value type, so copies never share changes.
/// </summary>
public struct AvatarData
{
	/// <summary>
	/// The number of each kind is what the server sends as "type".
	/// </summary>
	public enum Type
	{
		BOT,
		FACEBOOK,
		/// <summary>
		/// An overlord's portrait; id is the title index less two.
		/// </summary>
		Title,
		/// <summary>
		/// A monster's portrait; id is the monster, colorId its colour variant.
		/// </summary>
		Monster,
		Gold
	}

	public Type type;
	public int id;
	public int colorId;

	public AvatarData(Type _type, int _id, int _colorId = 0)
	{
		type = _type;
		id = _id;
		colorId = _colorId;
	}

	/// <summary>
	/// From server data: "type", "id" and "color", each 0 when missing.
	/// </summary>
	public AvatarData(IDictionary data)
	{
		type = (Type)Catalogs.GetIntField(data, "type", 0);
		id = Catalogs.GetIntField(data, "id", 0);
		colorId = Catalogs.GetIntField(data, "color", 0);
	}

	public bool IsEqual(AvatarData other)
	{
		return type == other.type && id == other.id && colorId == other.colorId;
	}

	/// <summary>
	/// The portrait's sprite in the titles atlas, e.g. "lord_2" or "monster_5". The gold portrait
	/// is the one resource picture.
	/// </summary>
	public string GetAvatarSpriteName()
	{
		switch (type)
		{
		case Type.Title:
			return "lord_" + id;
		case Type.Monster:
			return "monster_" + id;
		case Type.Gold:
			return "resources_gold";
		case Type.FACEBOOK:
			return "facebook_" + id;
		default:
			return "bot_" + id;
		}
	}
}
