/*
 * Shows the running score and the best score. The displayed number moves toward the target by at
 * most step per frame, and the component tracks time spent in the current wave while gameplay is
 * not paused. Reading CurrentScore adds the scores of active flying scores in Gameplay.Main to the
 * stored total, so it counts points still in flight. The setter and AddScore change only the
 * stored total and start the count. The best label switches to "You!" once the stored score
 * reaches the best.
 */
using UnityEngine;

public class ScoreTablet : MonoBehaviour
{
    public TextMesh scoreText;
    public TextMesh bestScoreText;

    public Transform myTransform;
    public GOAnimator animator;
    float visibleY;

    /// <summary>
    /// This flag is true after BestScore is set to 0 and stops the CurrentScore setter from showing
    /// "You!".
    /// </summary>
    private bool noHighScoreYet = false;
    private int bestScore;
    public int BestScore
    {
        get
        {
            return bestScore;
        }
        set
        {
            bestScore = value;

            if (bestScore == 0)
            {
                noHighScoreYet = true;
                bestScoreText.text = "Best: Not yet!";
            }
            else
            {
                noHighScoreYet = false;

                // This comparison uses CurrentScore, so in-flight flying scores count toward
                // beating the best.
                if (CurrentScore <= bestScore)
                    bestScoreText.text = "Best: " + bestScore;
                else
                    bestScoreText.text = "Best: " + "You!";
            }
        }
    }

    private int displayingScore;
    public int DisplayingScore
    {
        get
        {
            return displayingScore;
        }
        set
        {
            displayingScore = value;

            scoreText.text = displayingScore.ToString();
		}
	}

    public Vector3 Position
    {
        get
        {
            return new Vector3(myTransform.position.x + 20, myTransform.position.y, myTransform.position.z);
        }
    }

	private int currentScore;
    public int CurrentScore
    {
        get
        {
            int flyingScores = 0;
            foreach (FlyingScore fs in Gameplay.Main.flyingScores)
            {
                if (fs.IsActive)
                    flyingScores += fs.Score;
            }

            return currentScore + flyingScores;
        }
        set
        {
            currentScore = value;
            changing = true;

            if (!noHighScoreYet && currentScore >= bestScore)
                bestScoreText.text = "Best: You!";
        }
    }

    private bool changing = false;

    public int step;

	void Start()
	{
		myTransform = transform;
		visibleY = myTransform.localPosition.y;
	}

	void Update()
	{
		if (changing)
		{
			// The check runs before the step, so the flag clears one frame after the target is
			// reached. Example: target 105, shown 100, step 3 gives 103, then 105, then the flag
			// clears.
			if (currentScore == DisplayingScore)
			{
				changing = false;
			}

			if (currentScore > DisplayingScore)
			{
				DisplayingScore += Mathf.Min(currentScore - DisplayingScore, step);
			}
			else if (currentScore < DisplayingScore)
			{
				DisplayingScore -= Mathf.Min(DisplayingScore - currentScore, step);
			}
		}

		if (!Gameplay.Main.Paused)
			currentLevelTime += Time.deltaTime;
	}

    public void SetScore(int pts)
    {
        // Sets the number instantly with no count and leaves the changing flag alone.
        currentScore = displayingScore = pts;
        scoreText.text = pts.ToString();
    }

    private bool isVisible = false;
    public bool IsVisible { get { return isVisible; } }

    public void SetVisibleOff()
    {

    }

    public void SetVisibleOn()
    {

    }
    public void AddScore(int pts)
    {
        // Adds to the stored total rather than to CurrentScore, so flying scores are not folded
        // in.
        CurrentScore = currentScore + pts;
    }

    private float currentLevelTime;
    public void CurrentWaveStarted()
    {
        currentLevelTime = 0f;
    }

    public int CurrentLevelScore
    {
        get { return CurrentScore; }
    }

    public float CurrentLevelTime { get { return currentLevelTime; } }

    public void SetPosition(float x, float y)
    {
        // The y offset is relative to the local y captured in Start.
        myTransform.localPosition = new Vector3(x, y + visibleY, myTransform.localPosition.z);
    }

    public void SetAlign(TextAnchor textAnchor)
    {
        scoreText.anchor = bestScoreText.anchor = textAnchor;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActiveRecursively(active);
    }
}
