/*
 * Level thresholds that introduce features, items and rate prompts, reached through the static
 * SettingsLevels.Main, which Awake assigns.
 */
using UnityEngine;

public class SettingsLevels : MonoBehaviour
{
	public static SettingsLevels Main;
	void Awake()
	{
		Main = this;
	}

	public int ComboIntroLevel;
	public int CandyIntroLevel;
	public int StarIntroLevel;
	public int GiftChampagneIntroLevel;

	/// <summary>
	/// Linear scan that returns true if waveIndex appears in RateSuggestFullVersionLevel.
	/// </summary>
	public bool FullVersionRateReviewLevelsContain(int waveIndex)
	{
		for (int i = 0; i < RateSuggestFullVersionLevel.Length; i++)
			if (waveIndex == RateSuggestFullVersionLevel[i])
				return true;

		return false;
	}

	/// <summary>
	/// Returns the first matching position, or -1 when there is no match.
	/// </summary>
	public int FullVersionRateReviewLevelsIndex(int waveIndex)
	{
		for (int i = 0; i < RateSuggestFullVersionLevel.Length; i++)
			if (waveIndex == RateSuggestFullVersionLevel[i])
				return i;

		return -1;
	}

	public int[] ItemIntroLevel;

	/// <summary>
	/// Returns the smallest ItemIntroLevel plus one, with the search starting at 100. For {5, 8} it
	/// gives 6, and an empty array gives 101.
	/// </summary>
	public int StoreIntroLevel
	{
		get
		{
			int min = 100;
			for (int i = 0; i < ItemIntroLevel.Length; i++)
				if (ItemIntroLevel[i] < min)
					min = ItemIntroLevel[i];

			return min + 1;
		}
	}

	public int[] BadSpidersIntroLevel;

	public int[] RateSuggestFullVersionLevel;

	// Lite version
	public int LiteVersionEndWave;

	public int RateSuggestFreeVersionLevel;
}
