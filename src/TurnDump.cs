using System.Collections.Generic;

/// <summary>
/// What the server sends of one hit of a round: for each player (index 0 the local player) the
/// hit's values by name, as strings. The striker's entry holds "damage", the damage of the strike
/// before the striker's cards; either entry may hold "rage", the rage that player gains from the
/// hit, and the struck player's entry may hold "health", that player's health after the hit as
/// the server counts it.
/// </summary>
public class TurnDump
{
	public Dictionary<string, string>[] players = new Dictionary<string, string>[2]
	{
		new Dictionary<string, string>(),
		new Dictionary<string, string>()
	};

	public int GetInt(int playerIndex, string key, int defaultValue = 0)
	{
		string value;
		if (players[playerIndex].TryGetValue(key, out value))
		{
			// The values were written with the current culture (BattleManager), so they are read back with it.
			return (int)System.Math.Round(double.Parse(value));
		}
		return defaultValue;
	}
}
