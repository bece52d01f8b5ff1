using UnityEngine;

/// <summary>
/// Names to show for the opponents flicking by while the random battle grid looks for one: a
/// person's name for a social avatar, a fighter's nickname for the others.
/// </summary>
public class BotNames
{
	private static readonly string[] socialNames = new string[]
	{
		"Alex", "Maria", "Ivan", "Anna", "John", "Kate", "Mike", "Olga", "Peter", "Julia",
		"David", "Elena", "Max", "Sofia", "Leo", "Nina", "Paul", "Eva", "Tom", "Lisa"
	};

	private static readonly string[] botNames = new string[]
	{
		"IronFist", "Blade", "Crusher", "Shadow", "Viking", "Hunter", "Spartan", "Wolf", "Raven", "Titan",
		"Bear", "Storm", "Falcon", "Knight", "Ronin", "Hammer", "Thorn", "Flint", "Rex", "Striker"
	};

	public static string GetRandomName(AvatarData.Type avatarType)
	{
		string[] names = avatarType == AvatarData.Type.FACEBOOK ? socialNames : botNames;
		return names[Random.Range(0, names.Length)];
	}
}
