/*
 * A level-select tile that shows one of four faces, a level wave, a minigame, the story entry or
 * tutorials, by activating one of four child objects and deactivating the other three. Each
 * Activate variant sets the lock state, the labels and waveIndex; level waves get the flat index
 * levelIndex * 10 + waveIndex and every other face gets -1. A touch and release counts as a tap
 * only when it is short and nearly still, and a tap on an unlocked tile is forwarded as
 * ButtonTapped through SharedManager. Point and StopPointing start and cancel a shrinking, fading
 * highlight on haale.
 */
using UnityEngine;
using Assets.Scripts.MyScripts;

public class WaveDetailsTablet : UIEvent
{
    public Renderer[] textRenderers;

    public TextMesh levelNumber;
    public TextMesh points;
    public TextMesh time;
    public TextMesh levelText;

    public NSpriteBase lockSprite;
    public NSpriteBase haale;

    public GameObject levelObject;
    public GameObject minigameObject;
    public GameObject storyGameObject;
    public GameObject tutorialsGameObject;

    public GameObject[] minigameIcons;

    public NSpriteBase[] stars = new NSpriteBase[3];
    public NSpriteBase[] underStars = new NSpriteBase[3];

    ActionSetting haaleSettings;

    GameObject myGameObject;

    bool loaded;

    //could be a level or a minigame
    public bool IsActive
    {
        get 
        { 
            // Before Start has run, myGameObject is null; Start is called here to cache it, and
            // the result is whether any Activate variant has run yet.
            if(myGameObject == null)
            {
                Start();
                return loaded;
            }
            return myGameObject.active;
        }
    }

    //this index contains just the level index, that should have in this class (first level is index 0)
    int waveIndex;

    public int WaveIndex
    {
        get { return waveIndex; }
    }

    void Start()
    {
        myGameObject = gameObject;
        base.Start();
    }

    protected override void handleColliderTouched(TouchColliderEvent type, TouchData data)
    {
        // Runs for every touch event type, before the type is checked.
        GameController.Main.LevelSelectTouched();
        if (type == TouchColliderEvent.Touched)
        { 
            touchPos = data.TouchPos;
            touchTime = Time.time;
        }

        if (type == TouchColliderEvent.Detouched)
        {
            // Example: touched at (100, 200) and released at (106, 208) is a drag of exactly 10,
            // so it is not a tap; a hold of 0.5 or longer also cancels the tap.
            float dragDistance = (data.TouchPos - touchPos).magnitude;
            float touchDuration = Time.time - touchTime;
            if (dragDistance < 10 && touchDuration < 0.5f)
            {
                if (!IsLocked)
                    SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
                else
                    Debug.Log("It is locked");
            }
        }
    }

    Vector2 touchPos;
    float touchTime;

    public void ActivateAsStory() 
    {
        levelObject.SetActiveRecursively(false);
        minigameObject.SetActiveRecursively(false);
        storyGameObject.SetActiveRecursively(true);
        tutorialsGameObject.SetActiveRecursively(false);

        lockSprite.Visible = false;

        // -1 marks a tile that is not a level wave.
        waveIndex = -1;
        loaded = true;
        levelText.text = string.Empty;
        levelNumber.text = string.Empty;
    }


    public void ActivateAsTutorials()
    {
        levelObject.SetActiveRecursively(false);
        minigameObject.SetActiveRecursively(false);
        storyGameObject.SetActiveRecursively(false);
        tutorialsGameObject.SetActiveRecursively(true);

        lockSprite.Visible = false;

        waveIndex = -1;
        loaded = true;
        levelText.text = string.Empty;
        levelNumber.text = string.Empty;
    }

    public void Point()
    {
        // Captured on the first call only, with width 0 meaning not yet set, so repeated Point
        // calls restart from the full size instead of shrinking further.
        if (haaleOriginalSize.x == 0)
            haaleOriginalSize = haale.Size;

        haaleSettings = new ActionSetting(0.4f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        pointing = true;
        haale.Size = haaleOriginalSize;
        haale.animator.ScaleTo(haaleOriginalSize * 0.75f, haaleSettings);
        haale.SetAlpha(0.75f);
        haale.animator.FadeTo(0, haaleSettings);
        haale.Visible = true;
    }

    public void StopPointing()
    {
        if (pointing)
        {
            haale.animator.StopAll();
            haale.Visible = pointing = false;
        }
    }

    Vector2 haaleOriginalSize;

    bool pointing;

    bool locked;

    public bool IsLocked
    {
        get { return locked; }
    }

    public void ActivateAsMinigame(MiniGameType type, int waveIndex)
    {
        levelObject.SetActiveRecursively(false);
        minigameObject.SetActiveRecursively(true);
        storyGameObject.SetActiveRecursively(false);
        tutorialsGameObject.SetActiveRecursively(false);

        // Example: with FirstOpenWave 12, a minigame at index 15 is locked and one at 12 is not.
        locked = Level.FirstOpenWave < waveIndex;

        // The icon slot is the enum value, except BroomStick and Final, which use slots 4 and 5;
        // while locked, no icon is shown.
        int index = (int)type;
        if(type == MiniGameType.BroomStick)
        {
            index = 4;
        }
        if (type == MiniGameType.Final)
        {
            index = 5;
        }

        loaded = true;

        for (int i = 0; i < minigameIcons.Length; i++)
        {
            if(locked)
                minigameIcons[i].SetActiveRecursively(false);
            else
                minigameIcons[i].SetActiveRecursively(i == index);
        }

        lockSprite.Visible = locked;

        this.waveIndex = -1;
        levelText.text = string.Empty;
        // Locked minigames show "?" in place of a number.
        levelNumber.text = locked ? "?" : string.Empty;
    }


    /// <summary>
    /// it takes a level and a wave as parameters and sets these things:
    /// 1.) is the wave locked or not
    /// 2.) sets the level text and the level number
    /// 3.) sets the points, the time and the stars
    /// </summary>
    /// <param name="levelIndex"></param>
    /// <param name="waveIndex"></param>
    /// <param name="wave"></param>
    public void Activate(int levelIndex, int waveIndex, WaveDetails wave)
    {
        //everything is done with indexes - levels as well as waves start with 0

        locked = false;

        // A Locked level locks every wave and AllPassed unlocks every wave. In an Unlocked level,
        // the flat index is compared with Level.FirstOpenWave: waves after it are locked and
        // earlier ones open. The wave equal to it is locked only when a minigame sits there and
        // Level.MinigameAdvanced is false.
        switch (GameController.Main.levels[levelIndex].LevelState)
        {
            case LevelState.Locked:
                locked = true;
                break;
            case LevelState.Unlocked:
                if (Level.FirstOpenWave < levelIndex * 10 + (waveIndex))
                    locked = true;
                else if(Level.FirstOpenWave > levelIndex * 10 + (waveIndex))
                        locked = false;
                else
                {
                    MiniGameType miniGameType;

                    if (GameController.Main.minigames.CheckForMiniGame(levelIndex * 10 + (waveIndex), out miniGameType))
                        locked = Level.MinigameAdvanced ? false : true;
                    else
                        locked = false;
                }

                break;
            case LevelState.AllPassed:
                locked = false;
                break;
        }

        levelText.text = "Level";

        // Shown one-based: levelIndex 2 and waveIndex 3 give the flat index 23 and the label 24.
        levelNumber.text = (levelIndex * 10 + waveIndex + 1).ToString();

        if (!locked)
        {
            points.text = wave.BestPoints + " pts";


            int bestTime = wave.BestTime;

            // Example: bestTime 125 gives 2 and 5, shown as "2:05".
            int min = bestTime / 60;
            int sec = bestTime % 60;

            time.text = min + ":" + sec.ToString("00");


            // All three under-stars are shown with the first BestStars stars over them; BestStars
            // 2 lights stars 0 and 1.
            for (int i = 0; i < 3; i++)
            {
                underStars[i].Visible = true;
                stars[i].Visible = i < wave.BestStars;
            }


            foreach (Renderer r in textRenderers)
                r.enabled = true;

            lockSprite.Visible = false;
        }
        else
        {
            // A locked wave hides all stars and every renderer in textRenderers and shows the
            // lock.
            for (int i = 0; i < 3; i++)
                underStars[i].Visible = stars[i].Visible = false;


            foreach (Renderer r in textRenderers)
                r.enabled = false;
            lockSprite.Visible = true;
        }

        this.waveIndex = (levelIndex * 10 + waveIndex);
        loaded = true;

        minigameObject.SetActiveRecursively(false);
        levelObject.SetActiveRecursively(true);
        storyGameObject.SetActiveRecursively(false);
        tutorialsGameObject.SetActiveRecursively(false);
    }

    public override void OnDetouch(TouchData d)
    {
        
    }

    public override void OnTouched(TouchData d)
    {
        
    }

    public override void OnTouchExit(TouchData d)
    {
        
    }

    public override void OnTouchMoved(TouchData d)
    {
        
    }

    internal void SetActiveRecursively(bool state)
    {
        // Caches gameObject lazily, since this can be called before Start.
        if (myGameObject == null)
            myGameObject = gameObject;

        myGameObject.SetActiveRecursively(state);
        
    }
}
