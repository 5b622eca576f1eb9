/*
 * Shows a score popup at a world position. Update grows it over 0.3, holds it for 0.5 and then
 * adds the score to the HUD scoreboard once. It then shrinks the popup over 0.3 and deactivates
 * it. Enabling and disabling the component starts and stops this cycle, and Deactivate moves the
 * popup back to its startup position.
 */
using UnityEngine;
using Assets.Scripts;

public class FlyingScore : MonoBehaviour
{

    public Transform myTransform;
    public GOAnimator sprite;
    public TextMesh text;

    private int score;

    private Vector3 defaultPos;
    private string description;

    private bool scaling;
    private bool waiting;
    private float time;
    private float flow;

    public int Score
    {
        get { return score; }
    }
    public bool IsActive
    {
        get { return enabled; }
        set { enabled = value; }
    }

    private void Start()
    {
        // The startup position is where Deactivate parks the popup.
        defaultPos = myTransform.position;
    }

    public void Activate(Vector3 pos, int score)
    {
        Activate(pos, score, string.Empty);
    }

    public void Activate(Vector3 pos, int score, string description)
    {
        // Only x and y are taken from the caller, so the popup keeps its own depth.
        myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
        this.score = score;
        // Positive scores get a "+", so 5 shows as "+5", -5 as "-5" and 0 as "0".
        if (score > 0)
        {
            text.text = "+" + score;
        }
        else
        {
            text.text = score.ToString();
        }

        time = 0;
        // The scale starts at zero, and Update grows it while scaling is true.
        myTransform.localScale = new Vector3(0, 0, 1);
        scaling = true;

        IsActive = true;
    }

    private void ItIsUp(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
            Reached(null, AnimatorEvent.Ended);
    }

    private void GoToScores()
    {
        sprite.MovePosTo(
            GameController.Main.hud.ScorePosition, new ActionSetting(Settings.Main.FlyingScoreMoveTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, Reached));
    }

    private void Reached(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
            Deactivate();
    }

    private void Update()
    {
        time += Time.deltaTime;

        if (waiting)
        {
            // After 0.5 of waiting, the score is added to the scoreboard once and reset to zero,
            // so Score reads 0 during the shrink.
            if (time >= 0.5f)
            {
                time = 0;
                waiting = scaling = false;
                GameController.Main.hud.scoreboard.AddScore(score);
                score = 0;
            }
            return;
        }
        // Eases time / 0.3, so each grow or shrink phase lasts 0.3.
        flow = MathHelper.Ease(time / .3f, EaseMode.CubicOut);

        // At full grow the popup waits; at the end of the shrink it finishes through Reached.
        if (flow >= 1)
        {
            flow = 1;
            time = 0;
            if (scaling)
            {
                waiting = true;
            }
            else
                Reached(null, AnimatorEvent.Ended);
        }
        if (scaling)
            myTransform.localScale = new Vector3(flow, flow, 1);
        else
            myTransform.localScale = new Vector3(1 - flow, 1 - flow, 1);

    }

    public void Deactivate()
    {
        myTransform.position = defaultPos;
        // Disabling the component stops Update until Activate is called again.
        IsActive = false;
    }

}
