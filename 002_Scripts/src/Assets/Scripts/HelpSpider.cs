using UnityEngine;

/// <summary>
/// Helper spider that drops on its web, talks through window, carries bad spiders onto a line and
/// tells jokes. While isBusy is true no commands are accepted.
/// </summary>
public class HelpSpider : MonoBehaviour
{
    public delegate void textLineEvent(bool textfinished); // if first alert because of time elapse then textfinished is false
    private string[][] jokes;
    public NSpriteBase web;
    public NSpriteBase spiderSprite;
    public Transform myTransform;
    public Transform spiderTransform;
    public Transform HeadTransform;
    public Window window;
    public HelpSpiderArm rightArm, leftArm;
    public float duration;
    private bool isTalking; // if text is displaying
    private bool isBusy; // if something is happening no commands are accepted
    private textLineEvent textFinishMethod; // this method will call after showing text
    private Lock.breakingFinished finishMethod; // this method will be called when animation completly finished
    public BitwiseFlag toldJokes; // if bit is 1 means that joke already told
    private float defaultZ; // default distance between spider and camera
    public BoxCollider myCollider;
    private ActionSetting setting;
    private int speakSoundIndex;
    public bool IsTalking { get { return isTalking; } }
    public bool IsBusy { get { return isBusy; } }

    #region unity methods

    private void Start()
    {
        // One setting is shared by ComeForIntro and ComeIn. Its IsInScene callback runs
        // finishMethod when the arrival animation ends.
        setting = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, IsInScene);
        defaultZ = myTransform.position.z;
        window.ShowingTextCompleted += new Window.textfinished(window_ShowingTextCompleted);
        window.TextFinished += new Window.textfinished(window_TextFinished);

        toldJokes = new BitwiseFlag();
        // PlayerPrefs.GetInt returns 0 for a missing key, so on first run every joke counts as
        // untold.
        toldJokes.FromInt(PlayerPrefs.GetInt("ToldJokes"));

        jokes = new string[5][];
        jokes[0] = new string[] { "One day a lonely spider goes to", "a cave and cries. Really? You", "want to listen it all?", "Common, tap on me!" };
        jokes[1] = new string[] { "Hey, my wife is leaving me. I", "dont know why? I just keep", "telling her how ugly she is!" }; 
        jokes[2] = new string[] { "Hey, do you want to hear a joke?", "I am in mood of telling joke.", "No, I changed my mind!" }; 
        jokes[3] = new string[] { "Hi friend, Whats up?", "How dealing with spiders? I loved", "a red one for a while. Forget it..." }; 
        jokes[4] = new string[] { "Hey man, you hurt my feelings.", "do you know anything about spiders", "at all? Oh God!!!" }; 

        SharedManager.TouchManager.RegisterColliderListener(Touched, myCollider);
    }

    // if user tap on spider it will skip phrase and go out 
    private void Touched(TouchColliderEvent e, TouchData t)
    {
        // Tapping only skips while a joke is running. Other phrases go through Skip or Silence
        // instead.
        if (e == TouchColliderEvent.Touched && tellingJoke)
        {
            window.Hide();
            GoOutFast(CommonFinishJoking);
        }
    }


    /// <summary>
    /// Reports false here and true from TextFinished, matching the textLineEvent contract.
    /// </summary>
    private void window_ShowingTextCompleted()
    {
        if (textFinishMethod != null)
            textFinishMethod(false);
    }

    private void window_TextFinished()
    {
        if (textFinishMethod != null)
        {
            // -1 means Speak was given no sound, so there is nothing to stop.
            if (speakSoundIndex != -1)
                SharedManager.SoundManager.StopSFXSound(speakSoundIndex);
            textFinishMethod(true);
        }
    }

    #endregion

    #region actions in

    public void ComeForIntro(Lock.breakingFinished finishMethod)
    {
        isBusy = true;
        this.finishMethod = finishMethod;
        myTransform.position = new Vector3(-270, 700, defaultZ);
        web.animator.ScaleTo(new Vector2(web.Size.x, 650), setting);
        spiderSprite.animator.MoveTo(new Vector3(0, -645, spiderTransform.localPosition.z), setting);
    }

    public void ComeIn(float x, float y, Lock.breakingFinished finishMethod)
    {
        ComeIn(x, y, defaultZ, finishMethod);
    }

    public void ComeIn(float x, float y, float z, Lock.breakingFinished finishMethod)
    {
        isBusy = true;
        this.finishMethod = finishMethod;
        myTransform.position = new Vector3(x, 700, z);
        // The web hangs down from y 700 to the target, so its height is 700 - y. For y = 200 the
        // web is 500 long.
        web.animator.ScaleTo(new Vector2(web.Size.x, 700 - y), setting);
        window.SetZ(z);
        spiderSprite.animator.MovePosTo(new Vector3(myTransform.position.x, y, spiderTransform.position.z), setting);
    }

    private void IsInScene(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended && finishMethod != null)
            finishMethod();
    }

    #endregion

    #region actions out

    public void GoOut(Lock.breakingFinished finishMethod) // this method ignore isBusy because player may want to skip a phrase that spider is speaking
    {
        ActionSetting offSetting = new ActionSetting(1, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, OffScene);
        this.finishMethod = finishMethod;
        // Retracts to the same resting pose that GoOutImmediately sets: web height 40, spider
        // local y -45. isBusy is cleared only in OffScene.
        web.animator.ScaleTo(new Vector2(web.Size.x, 40), offSetting);
        spiderSprite.animator.MoveTo(new Vector3(0, -45, spiderTransform.localPosition.z), offSetting);
    }

    /// <summary>
    /// This method will be called when any spider get out of nest and user want to go to next level
    /// </summary>
    public void GoOutFast(Lock.breakingFinished finishMethod)
    {
        ActionSetting offSetting = new ActionSetting(0.4f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, OffScene);
        this.finishMethod = finishMethod;
        web.animator.ScaleTo(new Vector2(web.Size.x, 40), offSetting);
        spiderSprite.animator.MoveTo(new Vector3(0, -45, spiderTransform.localPosition.z), offSetting);
    }

    /// <summary>
    /// This method use mainly for tutorial and if for any purpose it is needed to get out immediately
    /// </summary>
    public void GoOutImmediately()
    {
        // No animation runs here, so OffScene never fires. isBusy is cleared directly and
        // finishMethod is not called.
        web.Size = new Vector2(web.Size.x,40);
        spiderTransform.localPosition = new Vector3(0, -45, spiderTransform.localPosition.z);
        isBusy = false;
    }

    #endregion

    #region talk

    public void Speak(string[] lines)
    {
        Speak(null, lines);
    }

    public void Speak(textLineEvent finishMethod, params string[] lines)
    {
        Speak(finishMethod, lines, -1);
    }

    /// <summary>
    /// This method has a parameter sound file index that is used if window text has music
    /// It should be -1 if window has not music
    /// </summary>
    public void Speak(textLineEvent finishMethod, string[] lines, int soundFileIndex)
    {
        // Each call replaces the previous finish callback. A null callback is allowed, and the
        // window events check for it.
        isTalking = true;
        textFinishMethod = finishMethod;
        // The speech window sits 60 units right of the head and 25 units above it.
        window.SetPosition(HeadTransform.position.x + 60, HeadTransform.position.y + 25);
        speakSoundIndex = soundFileIndex;
        if (soundFileIndex != -1)
        {
            window.DisplayText(lines, true); // if text has music source then window should wait until its on repeat mode
            SharedManager.SoundManager.PlaySFXSound(soundFileIndex);
        }
        else
            window.DisplayText(lines);
    }
    #endregion


    private void OffScene(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            isBusy = false;
            if (finishMethod != null)
                finishMethod();
        }
    }

    public void Silence()
    {
        isTalking = false;
        window.Skip();
        window.Hide();
    }
    // when user skip tape and want to go to next window this method will call
    public void Skip()
    {
        isTalking = false;
        window.Skip();
    }

    #region Take and Release bad spider

    Line currentLine;
    int lineIndex;
    float degrees;
    float spiderSpeed;
    BadBigSpider currentSpider;
    bool spiderIsSick;

    /// <summary>
    /// This method for bad spider that will go randomly in line
    /// </summary>
    public void TakeBadSpider(BadBigSpider spider,int lineIndex, float speed, bool isSick)
    {
        // This local shadows the degrees field. The overload below stores it.
        float degrees = GameController.Main.CurrentLevel.lines[lineIndex].RandomDegreeNearCenter(3);
        TakeBadSpider(spider, lineIndex, speed, isSick,degrees);
    }

    /// <summary>
    /// This method called when bad spider should hold by spider with a specific degree
    /// </summary>
    public void TakeBadSpider(BadBigSpider spider, int lineIndex, float speed, bool isSick, float degrees)
    {
        this.lineIndex = lineIndex;
        this.degrees = degrees;
        spiderSpeed = speed;
        spiderIsSick = isSick;
        currentLine = GameController.Main.CurrentLevel.lines[lineIndex];
        Vector2 mySpot = currentLine.GetPointOnCirlceArea(degrees);
        currentSpider = spider;
        currentSpider.gAnim.StopWalking();
        // Parenting makes the bad spider travel with the helper's sprite. It is detached again in
        // Ended.
        currentSpider.myTransform.parent = spiderTransform;
        currentSpider.GetByHelpSpider();
        currentSpider.Sickness(isSick);
        currentSpider.myTransform.localPosition = new Vector3(currentSpider.myTransform.localPosition.x, currentSpider.myTransform.localPosition.y, 0.1f);

        if (GameController.Main.CurrentLevel.IsClockwise)
            currentSpider.myTransform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        else
            currentSpider.myTransform.rotation = Quaternion.AngleAxis(-90, Vector3.forward);

        Vector2 catchSpot = Vector2.zero;

        // The catch point is in the helper's local space. Big spiders hang 5 units further right.
        if (spider.IsBig)
            catchSpot = new Vector2(17, -75);
        else
            catchSpot = new Vector2(12, -75);

        currentSpider.RefreshFace();
        currentSpider.myTransform.localPosition = new Vector3(catchSpot.x, catchSpot.y, currentSpider.myTransform.localPosition.z);
        // The target is offset by the catch point so the carried spider lands near mySpot. For
        // mySpot (300, 100) with a big spider this is ComeIn(283, 175). ReleaseSpider then runs
        // when the arrival ends.
        ComeIn(mySpot.x - catchSpot.x, mySpot.y - catchSpot.y, ReleaseSpider);
    }

    public void ReleaseSpider()
    {
        rightArm.Raise(0.22f);
        currentSpider.RevealedByHelpSpider();

        // Counter-clockwise levels face the spider the opposite way, so 180 is added.
        if(GameController.Main.CurrentLevel.IsClockwise)
        currentSpider.animator.RotateZTo(degrees, new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, Ended));
        else
            currentSpider.animator.RotateZTo(180f + degrees, new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, Ended));
    }

    private void Ended(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            currentSpider.myTransform.parent = null;
            currentSpider.SetNewSettings(lineIndex, degrees, spiderIsSick, spiderSpeed);
            // Leaves without a callback. The released spider is already handed back to its line.
            GoOut(null);
        }
    }
    #endregion

    #region Smile

    #region jokes
    
    int jokeIndex;
    bool tellingJoke;

    public void Joke()
    {
        bool untoldLeft = false;
        // Once every joke is told the flags reset. Without this the do-while below would never
        // end.
        for (int i = 0; i < jokes.Length; i++)
            if (!toldJokes[i])
            {
                untoldLeft = true;                
                break;
            }
        if (!untoldLeft)
            toldJokes.FromInt(0);

        jokeIndex = -1;
        do
        {
            // Random.Range with ints excludes the max, so the index is 0 to 4.
            jokeIndex = Random.Range(0, jokes.Length);
        } while (toldJokes[jokeIndex]);

        toldJokes[jokeIndex] = true;
        
        // Saved right away so the next session still skips told jokes.
        PlayerPrefs.SetInt("ToldJokes", toldJokes.ToInt());

        ComeForIntro(TellJoke);
        // Set after the intro starts. Touched checks this flag to allow skipping.
        tellingJoke = true;
        LayerManager.SetLayers(Layers.Gameplay, Layers.Baloon);
    }

    private void TellJoke()
    {
        Speak(FinishJoking, jokes[jokeIndex]);
    }

    private void FinishJoking(bool finished)
    {
        // The spider leaves only when the user skipped. Otherwise it stays until tapped.
        if (window.UserSkipped)
        {
            window.Hide();
            GoOutFast(CommonFinishJoking);
        }
    }

    private void CommonFinishJoking()
    {
        tellingJoke = false;
        window.Hide();
        LayerManager.SetLayer(Layers.Gameplay);
    }
    #endregion

    #endregion
}
