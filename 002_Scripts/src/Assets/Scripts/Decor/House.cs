/*
 * Blinks three lamps on fixed periods: the first lamp's visibility flips every 50 seconds, and the
 * enabled flag of the second and third flips every 75 and 90 seconds.
 */
using UnityEngine;

public class House : MonoBehaviour {

    public NSpriteBase[] lamps;
    int[] lampIndex;
    float time;

	void Start () {

        lampIndex = new int[lamps.Length];
	
	}
	
	void Update () {

        time += Time.deltaTime;

        // lampIndex counts flips, so with time starting at 0 each lamp flips on the first frame.
        if (time >= lampIndex[0] * 50)
        {
            lampIndex[0]++;

            lamps[0].Visible = !lamps[0].Visible;
        
        }

        if (time >= lampIndex[1] * 75)
        {
            lampIndex[1]++;
            lamps[1].enabled = !lamps[1].enabled;

        }

        if (time >= lampIndex[2] * 90)
        {
            lampIndex[2]++;
            lamps[2].enabled = !lamps[2].enabled;
            
        }

	}
}
