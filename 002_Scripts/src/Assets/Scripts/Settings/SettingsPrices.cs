/*
 * Store prices, award amounts and coin packs, reached through the static SettingsPrices.Main,
 * which each Awake overwrites.
 */
using UnityEngine;

public class SettingsPrices : MonoBehaviour
{
	public static SettingsPrices Main;
	void Awake()
	{
		Main = this;
	}

	public int CoinsPerPoints;

	public int HeartPrice;

	public int ColorPrice;
	public int WindPrice;
	public int IcePrice;
	public int BombPrice;

	public int FacebookShareAward;

	public int RateAward;

	public int[] DollarCoins;
}
