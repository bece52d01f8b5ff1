/*
 * RewardTypeContent lists reward contents numbered 0 to 6; RewardTypeImage holds sixteen
 * underscore names, most of them a kind plus a number.
 */
using UnityEngine;

public enum RewardTypeContent
{
	Gold,
	Crystals,
	Battles, //Free Battles
    Subscription,
	Skill,
	Outfit,
	Wheel
}

/// <summary>
/// Suffixes such as _1 or _10 are only part of each identifier; the enum's own values still run 0
/// to 15.
/// </summary>
public enum RewardTypeImage
{
	gold_1,
	gold_2,
	gold_3,
	gold_4,
	crystals_1,
	crystals_2,
	crystals_3,
	crystals_4,
	battle_1,
	battle_3,
	battle_10,
	subscription_1,
	subscription_3,
	free_skill,
	free_item,
	one_more
}
