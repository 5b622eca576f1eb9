/*
 * Shows the player's saved game statistics on a paged tablet. Start registers touch handlers for
 * the previous, next and share colliders with the shared touch manager. ComeIn saves scores,
 * writes every statistic into the text meshes and opens the first page. Setting PageIndex shows
 * only the matching page and hides the previous or next button at either end. GetTime turns a
 * second count into words such as "1 hour and 2 minutes and 5 seconds".
 */
using System.Text;
using UnityEngine;

public class StatisticsTablet : Tablet
{
    public GameObject[] pages;
    public GameObject prevButton;
    public GameObject nextButton;
    public BoxCollider prevButtonCollider;
    public BoxCollider nextButtonCollider;
    public BoxCollider facebookCollider;

    public TextMesh[] texts;

    /// <summary>
    /// Backing field for PageIndex; set it through the property so pages and buttons stay in step.
    /// </summary>
    private int pageIndex;

    public int PageIndex
    {
        get
        { return pageIndex; }
        // Nothing clamps the value here: page turning stays in range only because the previous
        // button is hidden on page 0 and the next button on the last page.
        set
        {
            pageIndex = value;
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].SetActiveRecursively(i == pageIndex);
            }
            prevButton.SetActiveRecursively(pageIndex != 0);
            nextButton.SetActiveRecursively(pageIndex != pages.Length - 1);
        }
    }

	// Use this for initialization
	void Start()
	{
        
        // Each handler receives every touch event on its collider and acts only on Touched.
        SharedManager.TouchManager.RegisterColliderListener(
            new FingerManager.handleTouchColliderEvent(PrevButtonHitted), prevButtonCollider);

        SharedManager.TouchManager.RegisterColliderListener(
            new FingerManager.handleTouchColliderEvent(NextButtonHitted), nextButtonCollider);

        SharedManager.TouchManager.RegisterColliderListener(
            new FingerManager.handleTouchColliderEvent(ShareOnFacebookHitted), facebookCollider);

	    // The base setup runs after the three listeners are registered.
	    base.Start();
	}

    public void ComeIn()
    {
        // Scores are saved before the texts are filled, so the tablet reads GameController.Main
        // after that call.
        GameController.Main.SaveScores();

        ShowData();
        // Set after ShowData so each opening starts on the first page with the previous button
        // hidden.
        PageIndex = 0;

        base.ComeIn();
    }

    private void ShowData()
    {
        // texts is indexed up to 24, so the array needs at least 25 entries in this exact order.
        texts[0].text = string.Format("Good Spiders: {0} leaded - {1} lost", GameController.Main.goodHappySpiders, GameController.Main.goodSadSpiders);
        texts[1].text = string.Format("Bad Spiders: {0} killed - {1} stayed alive", GameController.Main.NormalBadKilled, GameController.Main.normalBadSurvived);
        texts[2].text = string.Format("Big Bad Spiders: {0} killed - {1} stayed alive", GameController.Main.bigBadKilled, GameController.Main.bigBadSurvived);
        texts[3].text = string.Format("Fast Bad Spiders: {0} killed - {1} stayed alive", GameController.Main.FastBadKilled, GameController.Main.fastBadSurvived);
        texts[4].text = string.Format("Devil Bad Spiders: {0} killed - {1} stayed alive", GameController.Main.sickBadKilled, GameController.Main.sickBadSurvived);
        texts[5].text = "Total Used: " + GameController.Main.websUsed;
        texts[6].text = "Useless webs: " + GameController.Main.uselessWebs;
        texts[7].text = "Max Combo: " + GameController.Main.WebsReachedToMaxCombo;
        texts[8].text = string.Format("Golden: {0} Collected - {1} Lost", GameController.Main.collectedGoldenStar, GameController.Main.lostGoldenStar);
        texts[9].text = string.Format("Silver: {0} Collected - {1} Lost", GameController.Main.collectedSilverStar, GameController.Main.lostSilverStar);
        texts[10].text = string.Format("Bronze: {0} Collected - {1} Lost", GameController.Main.collectedBronzeStar, GameController.Main.lostBronzeStar);
        texts[11].text = string.Format("Ice: {0} time(s) used. Freezed {1} spider(s)", GameController.Main.IceUsed, GameController.Main.iceSpiders);
        texts[12].text = string.Format("Bomb: {0} time(s) used. Killed {1} bad spider(s)", GameController.Main.BombsUsed, GameController.Main.bombSpiders);
        texts[13].text = string.Format("Wind: {0} time(s) used. Effects on {1} spider(s)", GameController.Main.WindUsed, GameController.Main.windSpiders);
        texts[14].text = string.Format("Paint bucket: {0} time(s) used. Paints {1} spider(s)", GameController.Main.ColorUsed, GameController.Main.colorSpiders);
        texts[15].text = string.Format("{0} collected - {1} Lost", GameController.Main.CandiesEated, GameController.Main.candyEscaped);
        texts[16].text = string.Format("{0} Collected / {1} Lost", GameController.Main.ChampagneEaten, GameController.Main.champagneEscaped);
        texts[17].text = string.Format("{0} Delivered / {1} not", GameController.Main.champagnesDelivered, GameController.Main.champagnesWrong);
        texts[18].text = string.Format("{0} Collected / {1} Lost", GameController.Main.GiftEaten, GameController.Main.giftEscaped);
        texts[19].text = string.Format("{0} Delivered / {1} not", GameController.Main.giftsDelivered, GameController.Main.giftsWrong);

        // A value of zero or less means no level has been timed yet, so a placeholder is shown
        // instead of an empty GetTime result.
        if (GameController.Main.fastestWave > 0f)
        {
            texts[20].text = "Fastest Level: " + GetTime(GameController.Main.fastestWave);
        }
        else
        {
            texts[20].text = "Fastest Level: [Not yet]";
        }

        if (GameController.Main.longestWave > 0f)
        {
            texts[21].text = "Longest Level: " + GetTime(GameController.Main.longestWave);
        }
        else
        {
            texts[21].text = "Longest Level: [Not yet]";
        }

        texts[22].text = "Successful Levels: " + GameController.Main.victoryWaves;
        texts[23].text = "Loses: " + GameController.Main.losedWaves;

        // Total play time with no label; GetTime returns an empty string when it is zero.
        texts[24].text = GetTime(GameController.Main.TimePlayed);
    }

    /// <summary>
    /// Breaks seconds into hours, minutes and seconds, joining the parts with " and ". For 3725: 1
    /// hour, 125 left; 2 minutes, 5 left; 5 seconds. Zero or negative input gives an empty string.
    /// </summary>
    public static string GetTime(float seconds)
    {
        StringBuilder sb = new StringBuilder();

        // The test is strictly greater, so exactly 3600 falls through and is written as "60
        // minutes"; likewise exactly 60 becomes "60 seconds".
        if (seconds > 3600)
        {
            // The cast comes before the division, so this is integer division on whole seconds.
            int hours = (int)seconds / (60 * 60);
            if (hours > 1)
            {
                sb.AppendFormat("{0} hours", hours);
            }
            else
            {
                sb.Append("1 hour");
            }
            // The float remainder keeps fractions for the later steps.
            seconds = seconds % 3600;
        }
        if (seconds > 60)
        {
            int minutes = (int)seconds / (60);
            if (sb.Length > 0)
            {
                sb.Append(" and ");
            }
            if (minutes > 1)
            {
                sb.AppendFormat("{0} minutes", minutes);
            }
            else
            {
                sb.Append("1 minute");
            }
            seconds = seconds % 60;
        }
        // Any fraction above zero but not above one is written as "1 second"; larger values are
        // truncated to whole seconds.
        if (seconds > 0)
        {
            if (sb.Length > 0)
            {
                sb.Append(" and ");
            }
            if (seconds > 1)
            {
                sb.AppendFormat("{0} seconds", (int)seconds);
            }
            else
            {
                sb.Append("1 second");
            }
        }

        return sb.ToString();
    }

    private void PrevButtonHitted(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            // Goes back one page, which also updates page visibility and both buttons.
            PageIndex--;
        }
    }

    private void NextButtonHitted(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            PageIndex++;
        }
    }

    private void ShareOnFacebookHitted(TouchColliderEvent e, TouchData t)
    {
        if (e == TouchColliderEvent.Touched)
        {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
            // Plays the same click sound as the page buttons before handing sharing to
            // GameController.Main.
            GameController.Main.ShareStatsOnfacebook();
        }
    }

    
}
