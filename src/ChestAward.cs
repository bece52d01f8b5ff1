using System.Collections;

/// <summary>
/// The prizes of a chest, as the server sends them: one count per prize type under the type's
/// name in lower case, e.g. {"gold": 500, "skill14": 2}.
/// </summary>
public class ChestAward
{
	/// <summary>
	/// Gold, crystals and battles, then the skill cards by skill id.
	/// </summary>
	public enum AwardType
	{
		Gold,
		Crystals,
		Battles,
		Skill13,
		Skill14,
		Skill15,
		Skill16,
		Skill17,
		Skill18,
		Skill19,
		Skill20,
		Skill21
	}

	public class Award
	{
		public AwardType type;
		public int count;
	}

	public class Awards
	{
		public Award[] awards = new Award[0];
	}

	/// <summary>
	/// The prizes in the order of AwardType.
	/// </summary>
	public static Awards ParseAwards(IDictionary awardsData)
	{
		ArrayList list = new ArrayList();
		foreach (AwardType type in System.Enum.GetValues(typeof(AwardType)))
		{
			string key = type.ToString().ToLower();
			if (awardsData.Contains(key))
			{
				Award award = new Award();
				award.type = type;
				award.count = (int)((double)awardsData[key]);
				list.Add(award);
			}
		}

		Awards result = new Awards();
		result.awards = (Award[])list.ToArray(typeof(Award));
		return result;
	}
}
