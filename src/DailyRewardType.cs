/// <summary>
/// Daily reward kinds. The names are also the language keys of their labels.
/// </summary>
public enum DailyRewardType
{
	GOLD,
	MISSILE,
	DIGEST_POTION,
	EVO_POTION,
	ENCHANT_STONE,
	GEM
}
