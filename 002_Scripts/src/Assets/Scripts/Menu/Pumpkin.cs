/*
 * Flashes the pumpkin's lights. StartDancing fades them from full to zero over duration times n,
 * and each fade's end restarts the fade on every light, so the flashing loops. Nextshot is a
 * second pattern: it alternates between low and high target alphas with random durations, chaining
 * itself through NextLevel.
 */
using UnityEngine;

public class Pumpkin : MonoBehaviour {
    public NSpriteBase[] lights;

    private float duration;

    public float n;
    void Start() {
        

    }

    public void StartDancing() {
        duration = 0.5825243f;
        foreach (NSpriteBase l in lights) {
            l.SetAlpha(1);
            l.animator.FadeTo(0, new ActionSetting(duration * n, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, BeatFinished));
        }
    }

    private void BeatFinished(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            foreach (NSpriteBase l in lights) {
                l.SetAlpha(1);
                l.animator.FadeTo(0, new ActionSetting(duration * n, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, BeatFinished));
            }
        }
    }

    private void t_TimerFinished() {
        Nextshot();
    }

    private float targetAlpha;
    private bool lowAlpha;
    private void Nextshot() {
        if (lowAlpha) targetAlpha = UnityEngine.Random.Range(0.1f, 0.3f); else targetAlpha = UnityEngine.Random.Range(0.7f, 0.9f);
        // Both patterns share duration, so Nextshot replaces the beat length.
        lowAlpha = !lowAlpha;
        duration = UnityEngine.Random.Range(Settings.Main.PumpkinMinLightsTime, Settings.Main.PumpkinMaxLightsTime);
        foreach (NSpriteBase l in lights) l.animator.FadeTo(targetAlpha, new ActionSetting(duration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));
    }

    private void NextLevel(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) Nextshot();
    }
}
