/*
 * Point values for scoring events, reached through the static SettingsPoints.Main, which Awake
 * assigns. The three array fields start with three elements, which inspector data can replace.
 */
using UnityEngine;

public class SettingsPoints : MonoBehaviour
{
	public static SettingsPoints Main;
	void Awake()
	{
		Main = this;
	}

	public int EachSpiderPoints;

	public int[] StarPoints = new int[3];
	public int[] BadSpiderPositivePoints = new int[3];
	public int[] BadSpiderNegativePoints = new int[3];
	public int GoodSpiderNegative;

	public int CandyPoints;
	public int GiftPoints;
	public int ChampagnePoints;

	public int MaxCombo;
	public int ComboUnit;

	public int MelodyPoints;
	public int HeartPoints;
}
