/*
 * Shows a level number, a word or a minigame icon with details on a spider hanging from a web. The
 * web is lowered in, held for a set time, raised out, and control then goes back through
 * GameplayFlow.Main.WaveTextGone. Each Activate overload fills the text and icons and then calls
 * the parameterless Activate, which starts the descent. The animator's end callback NextLevel and
 * the timer in Update move state from goingDown to Delay to goingUp. While the spider hangs in
 * Delay the player can pull it to stretch and swing the web; letting go ends the stay at once and
 * flings the web away faster.
 */
using UnityEngine;
using Assets.Scripts;

public class WaveSpider : MonoBehaviour {
    public GameObject[] minigameIcons;

    public Transform WebTransform;
    public NSpriteBase WebSprite;
    Transform myTransform;
    public TextMesh text;
    public TextMesh details;
    /// <summary>
    /// Goes goingDown, Delay, goingUp once per showing; Touched ignores every event outside Delay.
    /// </summary>
    WaveTextState state;
    Vector3 defaultPos;
    Vector3 defaultLocalPos;

    MenuSpider menuSpider;

    Vector2 originalSize;

    bool dragging = false;
    /// <summary>
    /// Set once the player grabs the spider during a showing; read when the exit animation ends to
    /// unlock HurryTrophy.
    /// </summary>
    bool unlockAvhievement = false;
    /// <summary>
    /// Touch-to-anchor distance at grab time, or -1 from Activate while the spider has not been
    /// grabbed; Update uses -1 to pick the slow exit.
    /// </summary>
    float firstLength;
    Vector2 offset;
    float offsetAngle;
    float angle;
    bool isActive = false;

    float time = 0;

    void Start() {
        if(text == null) text = GetComponent<TextMesh>();
        myTransform = transform;
        defaultPos = new Vector3(0, 2000, WebTransform.position.z);
        defaultLocalPos = new Vector3(0, 600, WebTransform.position.z);

        // Touched receives the touch events for this object's BoxCollider from the shared touch
        // manager.
        SharedManager.TouchManager.RegisterColliderListener(Touched, GetComponent<BoxCollider>());
        menuSpider = GetComponent<MenuSpider>();
        originalSize = WebSprite.Size;
    }

    void Touched(TouchColliderEvent ev, TouchData t) {
        if (state != WaveTextState.Delay) return;
        if (!dragging && ev == TouchColliderEvent.Touched) {
            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Spidering, true);
            Vector2 spiderCenter = new Vector2(WebTransform.position.x, WebTransform.position.y);
            // Stretch is measured against this first distance, so the web does not jump when
            // grabbed.
            firstLength = (t.TouchPos - spiderCenter).magnitude;

            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Spidering, true);
            dragging = true;
            unlockAvhievement = true;

            menuSpider.CloseEyes();
        }

        if (dragging && ev == TouchColliderEvent.Moved) {
            Vector2 spiderCenter = new Vector2(WebTransform.position.x, WebTransform.position.y);
            
            float nAngle = MathHelper.AngleBetween(t.TouchPos, spiderCenter, true) + 90;
            // The web turns around its anchor to follow the finger.
            WebTransform.rotation = Quaternion.AngleAxis(nAngle, Vector3.forward);

            float distance = (t.TouchPos - spiderCenter).magnitude;
            float difference = distance - firstLength;

            // Every 50 units of stretch thins the web by 1, down to 0.5. For example, with an
            // original width of 4, a stretch of 100 gives width 2 and height originalSize.y + 100,
            // and the spider's local y becomes -580.
            float widthOfLine = Mathf.Max(originalSize.x - difference / 50, 0.5f);

            WebSprite.Size = new Vector2(widthOfLine, originalSize.y + difference);
            myTransform.localPosition = new Vector3(0, -480 - difference, -1);
        }

        if (dragging)
            if (ev == TouchColliderEvent.Detouched || ev == TouchColliderEvent.Exited) {
                SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.Spidering);
                SharedManager.SoundManager.PlaySFXOneShot(GameSoundIndexes.ClickSpider);

                // Setting time to the full stay time makes the next Update start the exit at once
                // instead of waiting.
                time = Settings.Main.WaveSpiderStayTime;
                menuSpider.OpenEyes();
                dragging = false;
            }
    }

    public void Activate(int waveIndex) {
        text.characterSize = 15;
        // waveIndex is zero-based, so index 0 shows "Level 1".
        text.text = "Level " + (waveIndex+1);
        details.text = string.Empty;
        ClearAllIcons();
        Activate();
    }

    public void Activate(string wordOnTablet) {
        details.text = string.Empty;
        text.text = wordOnTablet;
        ClearAllIcons();
        Activate();
    }

    public void Activate(MiniGameType minigame, string details) {
        this.details.text = details;
        text.text = string.Empty;
        ClearAllIconsExcept(minigame);
        Activate();
    }

    void ClearAllIcons() {
        foreach (GameObject go in minigameIcons) {
            if (go.active) go.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// The enum value of type is used as an index into minigameIcons, so the array must follow
    /// MiniGameType's order; each object is toggled only when its state differs.
    /// </summary>
    void ClearAllIconsExcept(MiniGameType type) {
        for (int i = 0; i < minigameIcons.Length; i++) {
            if (i != (int) type && minigameIcons[i].active) minigameIcons[i].SetActiveRecursively(false);
            if (i == (int) type && !minigameIcons[i].active) minigameIcons[i].SetActiveRecursively(true);
        }
    }

    public void Activate() {
        LayerManager.SetLayer(Layers.WaveSpider);
        unlockAvhievement = false;
        // -1 marks "not grabbed yet" for Update's choice of exit.
        firstLength = -1;

        myTransform.localPosition = new Vector3(0, -480, -1);
        WebTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        WebSprite.Size = new Vector2(4, 615);

        dragging = false;
        state = WaveTextState.goingDown;
        // The web starts at y 1500 and is animated toward defaultLocalPos; NextLevel runs when
        // that move ends.
        WebTransform.position = new Vector3(0, 1500, WebTransform.position.z);
        isActive = true;
        time = 0;
        WebSprite.animator.MovePosTo(defaultLocalPos, 1.2f, new ActionSetting(Settings.Main.WaveSpiderCommingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, NextLevel));
    }

    void NextLevel(object sender, AnimatorEvent ev) {
        // After the descent this only enters Delay. After the ascent it ends the showing, restores
        // the Gameplay layer and notifies GameplayFlow.
        if (ev == AnimatorEvent.Ended)
            if (state == WaveTextState.goingDown) {
                state = WaveTextState.Delay;
            }
            else {
                if (unlockAvhievement)
                    GameController.Main.UnlockAchivement(AchievementIDs.HurryTrophy);
                isActive = false;
                LayerManager.SetLayer(Layers.Gameplay);

                GameplayFlow.Main.WaveTextGone();
            }
    }

    void Update() {
        if (isActive)
            if (!dragging)
                if (state == WaveTextState.Delay) {
                    // The stay timer does not advance while dragging, because the outer checks
                    // skip it.
                    time += Time.deltaTime;
                    if (time >= Settings.Main.WaveSpiderStayTime) {
                        if (firstLength == -1) {
                            // Never grabbed: rise at the normal speed to defaultPos at y 2000.
                            WebSprite.animator.MovePosTo(defaultPos, new ActionSetting(Settings.Main.WaveSpiderCommingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, NextLevel));
                        }
                        else {
                            // Grabbed: the target is twice (web position minus the spider's offset
                            // from it), so a spider pulled below the anchor sends the web the
                            // other way. For example, web at (0,600) and spider at (0,100) give
                            // offset (0,-500), then (0,1100), then (0,2200). This move takes a
                            // third of the normal time.
                            Vector3 half = myTransform.position - WebTransform.position;
                            half = WebTransform.position - half;
                            half = new Vector3(half.x * 2, half.y * 2, WebTransform.position.z);
                            
                            WebSprite.animator.MovePosTo(half, new ActionSetting(Settings.Main.WaveSpiderCommingTime / 3, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, NextLevel));
                        }

                        state = WaveTextState.goingUp;
                    }
                }
    }

}
