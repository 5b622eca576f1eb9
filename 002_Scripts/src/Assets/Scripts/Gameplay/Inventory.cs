/*
 * Runs the four-slot item bar (Ice, Bomb, Wind, Color). It keeps per-item counts and visibility in
 * PlayerPrefs and turns touches on each slot's collider into an item use. A release on the slot
 * that was touched checks the count and the lock, updates stats and the suggestion state, then
 * plays ButtonAnimation. DoItem runs after animDuration to spend one item and call into Gameplay.
 * The shared lockButtons flag stays set from ButtonAnimation until BackToNormal's final move ends
 * and UnlockButtons clears it, so uses cannot overlap. SaveLevelHUD and LoadLastLevelHUD keep a
 * per-level snapshot of the counts for restoring them.
 */
using UnityEngine;

public class Inventory : MonoBehaviour {

    [SerializeField]
    public Transform[] iconTransforms;
    [SerializeField]
    public Transform[] backIconTransforms;
    [SerializeField]
    public NSpriteBase[] icons;
    [SerializeField]
    public NSpriteBase[] backIcons;
    [SerializeField]
    public BoxCollider[] colliders;
    [SerializeField]
    public TextMesh[] texts;

    [SerializeField]
    public NSpriteBase[] mainIcons;
    [SerializeField]
    public Transform[] mainIconsTransforms;
    [SerializeField]
    public Transform[] textsTransforms;
    [SerializeField]
    public int iconsMoveAmount;

    /// <summary>
    /// Visibility bits for the four slots, loaded from and saved to the "ItemsVisible" PlayerPrefs
    /// key as one int.
    /// </summary>
    private BitwiseFlag itemsVisible;

    private int itemsHitted;
    /// <summary>
    /// Every assignment updates the field, but only values up to 6 are written to
    /// "InventoryItemsHitted". Higher counts last only until the next load.
    /// </summary>
    public int ItemsHitted { 
        get { return itemsHitted; }
        set { 
            itemsHitted = value;
            if (itemsHitted <= 6) {
                PlayerPrefs.SetInt("InventoryItemsHitted", itemsHitted);
            }
        }
    }

    [SerializeField]
    public float duration;
    [SerializeField]
    public float animDuration;
    [SerializeField]
    public Vector2[] originalSizes;

    /// <summary>
    /// Item counts indexed by (int)InventoryItem. SetRemainingItem and SetRemainingItemInLoad clamp
    /// them to zero or more.
    /// </summary>
    private int[] remainingItems;

    private Vector2[] iconDefaultSizes;
    private Vector3[] mainIconDefaultPos;

    private ActionSetting animSettings;
    private ActionSetting animSettingsThenUnlock;

    private InventoryItem suggestingItem;
    private bool suggesting;

    /// <summary>
    /// Reads the count directly; writes go through SetRemainingItem, so a set also clamps, tints
    /// the icon and refreshes the label. For example, this[Bomb]-- at 0 stays 0.
    /// </summary>
    public int this[InventoryItem index] {
        get {
            return remainingItems[(int)index];
        }
        set { SetRemainingItem(index, value); }
    }

    InventoryItem touchingItem;
    InventoryItem itemInProgress;
    bool lockButtons;
    int buttonIndex;

    /// <summary>
    /// Counts are loaded before the size captures below. SetRemainingItemInLoad already touches
    /// mainIcons and texts, and it reads the level direction for the label format.
    /// </summary>
    void Start() {        
        itemsVisible = new BitwiseFlag();
        itemsVisible.FromInt(PlayerPrefs.GetInt("ItemsVisible"));
        itemsHitted = PlayerPrefs.GetInt("InventoryItemsHitted");

        lastRemainingItems = new int[4];

        remainingItems = new int[4];
        for (int i = 0; i < 4; i++) {
            SetRemainingItemInLoad((InventoryItem)i, PlayerPrefs.GetInt("item" + (i + 1)));
            // Starts the level snapshot equal to the loaded counts, so LoadLastLevelHUD restores
            // them until SaveLevelHUD runs.
            lastRemainingItems[i] = remainingItems[i];
        }
        SharedManager.TouchManager.RegisterColliderListener(IceTouched, colliders[(int)InventoryItem.Ice]);
        SharedManager.TouchManager.RegisterColliderListener(BombTouched, colliders[(int)InventoryItem.Bomb]);
        SharedManager.TouchManager.RegisterColliderListener(WindTouched, colliders[(int)InventoryItem.Wind]);
        SharedManager.TouchManager.RegisterColliderListener(ColorTouched, colliders[(int)InventoryItem.Color]);

        animSettings = new ActionSetting(animDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null);
        // Same tween as animSettings, but its end callback clears lockButtons. BackToNormal uses
        // it for the used icon's final move.
        animSettingsThenUnlock = new ActionSetting(animDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, UnlockButtons);

        iconDefaultSizes = new Vector2[4];
        for (int i = 0; i < 4; i++) {
            iconDefaultSizes[i] = mainIcons[i].Size;
        }

        mainIconDefaultPos = new Vector3[4];

        // Replaces any serialized originalSizes with the sizes present at Start. Suggestions
        // always pulse from the same base as iconDefaultSizes.
        originalSizes = new Vector2[4];
        for (int i = 0; i < 4; i++) {
            mainIconDefaultPos[i] = mainIconsTransforms[i].localPosition;
            originalSizes[i] = mainIcons[i].Size;
        }
    }

    public bool GetItemVisible(InventoryItem item) {
        // Heart is always reported visible, whatever its stored bit.
        if (item == InventoryItem.Heart) return true;
        return itemsVisible[(int)item];
    }

    public void SetItemVisible(InventoryItem item, bool state) {
        itemsVisible[(int)item] = state;
        PlayerPrefs.SetInt("ItemsVisible", itemsVisible.ToInt());
        ArrangeIcons(false);
    }

    /// <summary>
    /// Same save as SetItemVisible, but only this slot moves. It is snapped to the hidden x (-600
    /// counter-clockwise, 0 clockwise) and then slides to -340 over GiveNewPowerTime, instead of
    /// ArrangeIcons repositioning everything.
    /// </summary>
    public void SetItemVisibleAnimation(InventoryItem item, bool state) {
        itemsVisible[(int)item] = state;
        PlayerPrefs.SetInt("ItemsVisible", itemsVisible.ToInt());

        float xPosition = 0; float xPositionHide = 0;
        if (!GameController.Main.CurrentLevel.IsClockwise) {
            xPosition = -340f;
            xPositionHide = -600f;
        } else {
            xPosition = -340f;
            xPositionHide = 0f;
        }

        int intItem = (int)item;

        iconTransforms[intItem].localPosition = new Vector3(xPositionHide, iconTransforms[intItem].localPosition.y, iconTransforms[intItem].localPosition.z);
        Vector3 nextValue = new Vector3(xPosition, iconTransforms[intItem].localPosition.y, iconTransforms[intItem].localPosition.z);
        icons[intItem].animator.MoveTo(nextValue, new ActionSetting(Settings.Main.GiveNewPowerTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
    }

    public InventoryItem SuggestingItem {
        get { return suggestingItem; }
    }
    public bool Suggesting {
        get { return suggesting; }
    }
    public bool IsSuggestingThisItem(InventoryItem item) {
        if (suggesting) {
            return suggestingItem == item;
        } else return false;
    }
    /// <summary>
    /// Does nothing if the item count is zero, a suggestion is already running, or a button
    /// animation holds the lock.
    /// </summary>
    public void Suggest(InventoryItem item) {
        if (GameController.Main.hud.inventory[item] == 0) return;
        if (Suggesting || lockButtons) return;
        

        suggestingItem = item;
        int intItem = (int)suggestingItem;

        suggesting = true;

        mainIcons[intItem].Size = originalSizes[intItem];
        // The icon is reset to its base size before the 1.5x pulse so repeated suggestions start
        // from the same scale. EndSuggesting fires when this animation ends.
        mainIcons[intItem].animator.ScaleTo(
            originalSizes[intItem] * 1.5f, 
            new ActionSetting(0.2f, 4, true, EaseMode.CubicOut, AnimatorEndAct.Nothing, EndSuggesting)
            );
    }

    /// <summary>
    /// Clears the flag at once and shrinks the icon back to its base size over 0.25 s.
    /// </summary>
    public void CancelSuggestion() {
        suggesting = false;
        
        int intItem = (int)suggestingItem;
        mainIcons[intItem].animator.ScaleTo(originalSizes[intItem]
            , new ActionSetting(0.25f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null)
            );
    }

    void EndSuggesting(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            // The suggesting flag stays set for 3 more seconds after the pulse ends, which blocks
            // a new Suggest during that time.
            Timer.Main.Set(3f, EndSuggest);
        }
    }

    void EndSuggest() {
        suggesting = false;
    }

    /// <summary>
    /// Snaps the main icons back to their Start sizes with no tween, cutting off any scale
    /// animation's end result.
    /// </summary>
    public void Reset() {
        for (int i = 0; i < 4; i++) {
            mainIcons[i].Size = iconDefaultSizes[i];
        }
    }

    public void ArrangeIcons(bool forStore) {

        float xPosition = 0; float xPositionHide = 0;
        // Slots are hidden while a minigame is active unless the layout is for the store.
        bool active = !GameController.Main.minigames.IsActive
            || forStore;

        if (!GameController.Main.CurrentLevel.IsClockwise) {
            xPosition = -340f;
            xPositionHide = -600f;
        } 
        else {
            xPosition = -340f;
            xPositionHide = 0f;
        }

        // A slot shows only if its bit is set and the layout is active. Clockwise levels hide at
        // x=0, others at x=-600.
        for (int i = 0; i < 4; i++) {
            if (itemsVisible[i] && active) {
                iconTransforms[i].localPosition = new Vector3(xPosition, iconTransforms[i].localPosition.y, iconTransforms[i].localPosition.z);
            } 
            else {
                iconTransforms[i].localPosition = new Vector3(xPositionHide, iconTransforms[i].localPosition.y, iconTransforms[i].localPosition.z);
            }
        }

        // Per-slot x offsets for the main icon. Clockwise uses xTextPositions and
        // counter-clockwise uses xPositionIcons; for example, slot 1 sits at -2 clockwise and 21
        // otherwise.
        int[] xPositionIcons = new int[] { 15, 21, 15, 6 };
        int[] xTextPositions = new int[] { -10, -2, -5, -6 };

        for (int i = 0; i < 4; i++) {
            if (GameController.Main.CurrentLevel.IsClockwise) {
                mainIconsTransforms[i].localPosition = new Vector3(xTextPositions[i], mainIconsTransforms[i].localPosition.y, mainIconsTransforms[i].localPosition.z);
                // The count text is mirrored to the icon's side: -65 right-anchored for clockwise
                // levels, +65 left-anchored otherwise.
                textsTransforms[i].localPosition = new Vector3(-65f, textsTransforms[i].localPosition.y, textsTransforms[i].localPosition.z);
                texts[i].anchor = TextAnchor.UpperRight;
            } 
            else {
                mainIconsTransforms[i].localPosition = new Vector3(xPositionIcons[i], mainIconsTransforms[i].localPosition.y, mainIconsTransforms[i].localPosition.z);
                textsTransforms[i].localPosition = new Vector3(65f, textsTransforms[i].localPosition.y, textsTransforms[i].localPosition.z);
                texts[i].anchor = TextAnchor.UpperLeft;
            }
            // The label is rebuilt because its format ("3x" or "x3") depends on the level
            // direction.
            SetTextLabel(i);
        }
    }

    /// <summary>
    /// Adding persists all counts and moves the level snapshot, so a later LoadLastLevelHUD keeps
    /// the added item.
    /// </summary>
    public void AddOneToItem(InventoryItem item) {
        SetRemainingItem(item, remainingItems[(int)item] + 1);
        SaveLevelHUD();
    }

    /// <summary>
    /// Unlike AddOneToItem, this does not write to PlayerPrefs or the snapshot.
    /// </summary>
    public void RemoveOneFromItem(InventoryItem item) {
        SetRemainingItem(item, remainingItems[(int)item] - 1);
    }
    #region TouchingManagement
    void IceTouched(TouchColliderEvent e, TouchData t) {
        DoButton(InventoryItem.Ice, e);
    }
    void BombTouched(TouchColliderEvent e, TouchData t) {
        DoButton(InventoryItem.Bomb, e);
    }
    void WindTouched(TouchColliderEvent e, TouchData t) {
        DoButton(InventoryItem.Wind, e);
    }
    void ColorTouched(TouchColliderEvent e, TouchData t) {
        DoButton(InventoryItem.Color, e);
    }

    public bool ButtonsDonotReact {
        get;
        set;
    }

    /// <summary>
    /// Use fires on release, not on touch. A Detouched counts only if the last Touched slot is the
    /// same item, so dragging off to another slot does nothing.
    /// </summary>
    void DoButton(InventoryItem inventoryItem, TouchColliderEvent e) {
        if (GameController.Main.introducer.JustIntroducing) {
            // During an introduction, only the slot matching the current scenario responds, and
            // none respond while ButtonsDonotReact is set.
            if (ButtonsDonotReact || !Match(inventoryItem, GameController.Main.introducer.Scenario)) {
                return;
            }
        }

        if (e == TouchColliderEvent.Touched) {
            Gameplay.Main.InventoryTouched();
            touchingItem = inventoryItem;
        }
        else if (e == TouchColliderEvent.Detouched) {
            if (touchingItem == inventoryItem) {
                var index = (int)inventoryItem;
                // A locked or empty slot ignores the release; an empty one also plays sound effect
                // 81.
                if (lockButtons || remainingItems[index] == 0) {
                    if (remainingItems[index] == 0) {
                        SharedManager.SoundManager.PlaySFXSound(81);
                    }
                    return;
                }
                Stats(inventoryItem);

                if (inventoryItem != InventoryItem.Bomb) {
                    GameController.PauseMusic(0.5f);
                }

                // Using the suggested item just clears the flag and lets its pulse finish. Using a
                // different item cancels the suggestion with a shrink.
                if (Suggesting) {
                    if (suggestingItem == inventoryItem) {
                        suggesting = false;
                    } else {
                        CancelSuggestion();
                    }
                }

              
                ItemsHitted++;

                itemInProgress = inventoryItem;
                // The item is spent after the button animation's duration, not at release.
                // itemInProgress carries which item DoItem acts on.
                Timer.Main.Set(animDuration, DoItem);

                if (GameController.Main.introducer.JustIntroducing) {
                    GameController.Main.introducer.ItemHitted();
                }
                ButtonAnimation(index);
            }
        }
    }

    /// <summary>
    /// Pairs each item with its introduction scenario; Color pairs with ColorPallete. Any other
    /// combination returns false.
    /// </summary>
    bool Match(InventoryItem inventoryItem, IntroduceScenario introduceScenario) {
        if (inventoryItem == InventoryItem.Bomb) {
            if (introduceScenario == IntroduceScenario.Bomb) {
                return true;
            }
        } else if (inventoryItem == InventoryItem.Wind) {
            if (introduceScenario == IntroduceScenario.Wind) {
                return true;
            }
        } else if (inventoryItem == InventoryItem.Ice) {
            if (introduceScenario == IntroduceScenario.Ice) {
                return true;
            }
        } else if (inventoryItem == InventoryItem.Color) {
            if (introduceScenario == IntroduceScenario.ColorPallete) {
                return true;
            }
        }
        return false;
    }

    private void Stats(InventoryItem inventoryItem) {
        switch (inventoryItem) {
            case InventoryItem.Ice:
                GameController.Main.IceUsed++;
                break;
            case InventoryItem.Bomb:
                GameController.Main.BombsUsed++;
                break;
            case InventoryItem.Wind:
                GameController.Main.WindUsed++;
                break;
            case InventoryItem.Color:
                GameController.Main.ColorUsed++;
                break;
        }
    }
    #endregion
    #region BelongingToLocking
    /// <summary>
    /// Decrements through the indexer, so the count stays at zero or more and the icon turns black
    /// when it reaches zero.
    /// </summary>
    void DoItem() {
        int index = (int)itemInProgress;
        this[itemInProgress]--;
        SetTextLabel(index);
        switch (itemInProgress) {
            case InventoryItem.Ice:
                Gameplay.Main.Ice();
                break;
            case InventoryItem.Bomb:
                Gameplay.Main.Boom(Vector3.zero);
                break;
            case InventoryItem.Wind:
                Gameplay.Main.Wind();
                break;
            case InventoryItem.Color:
                // During an introduction, painting waits 0.95 s via PaintSpidersHelper instead of
                // running at once.
                if(GameController.Main.introducer.Introducing) {
                    Timer.Main.Set(0.95f, PaintSpidersHelper);
                }
                else Gameplay.Main.PaintSpiders();
                break;
        }
    }

    void PaintSpidersHelper() {
        Gameplay.Main.PaintSpiders();
    }

    
    /// <summary>
    /// Sets lockButtons until BackToNormal's last move ends. Only the used slot grows to 1.8x its
    /// default size, shifts by iconsMoveAmount and gets local z -1.
    /// </summary>
    void ButtonAnimation(int index) {
        lockButtons = true;
        buttonIndex = index;
        for (int i = 0; i < 4; i++) {
            if (i == index) {
                mainIcons[i].animator.ScaleTo(iconDefaultSizes[i] * 1.8f, animSettings);
                mainIconsTransforms[i].localPosition = new Vector3(mainIconsTransforms[i].localPosition.x, mainIconsTransforms[i].localPosition.y, -1f);
                backIcons[i].Visible = true;
                backIcons[i].SetAlpha(.5f);
                if (!GameController.Main.CurrentLevel.IsClockwise) {
                    mainIcons[i].animator.MoveTo(new Vector3(mainIconsTransforms[i].localPosition.x + iconsMoveAmount
                        , mainIconsTransforms[i].localPosition.y, mainIconsTransforms[i].localPosition.z), animSettings);
                    // Counter-clockwise levels start the half-transparent back icon at x=-140 and
                    // shift the main icon right; clockwise levels mirror this with +140 and a left
                    // shift.
                    backIconTransforms[i].localPosition = new Vector3(-140f, backIconTransforms[i].localPosition.y, backIconTransforms[i].localPosition.z);
                } 
                else {
                    mainIcons[i].animator.MoveTo(new Vector3(mainIconsTransforms[i].localPosition.x - iconsMoveAmount, 
                        mainIconsTransforms[i].localPosition.y, mainIconsTransforms[i].localPosition.z), animSettings);
                    backIconTransforms[i].localPosition = new Vector3(140f, backIconTransforms[i].localPosition.y, backIconTransforms[i].localPosition.z);
                }

                float backIconDuration = GetDuration(touchingItem);
                // The back icon slides to x=0 over GetDuration of the touched item, which is the
                // used item at release. Its end runs BackToNormal.
                backIcons[i].animator.MoveTo(new Vector3(0, backIconTransforms[i].localPosition.y, backIconTransforms[i].localPosition.z),
                    new ActionSetting(backIconDuration, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, BackToNormal));
            }
        }
    }

    /// <summary>
    /// Color holds the back icon for 2.7 s and Wind for 3 s; all other items use the inspector
    /// duration.
    /// </summary>
    float GetDuration(InventoryItem item) {
        switch (item) {
            case InventoryItem.Color:
                return 2.7f;
            case InventoryItem.Wind:
                return 3f;
        }
        return duration;
    }

    /// <summary>
    /// Only the slot and back-icon animators stop, so main-icon tweens keep running. A running
    /// suggestion is cancelled rather than paused.
    /// </summary>
    public void Pause() {
        for (int i = 0; i < 4; i++) {
            icons[i].animator.enabled = false;
            backIcons[i].animator.enabled = false;
        }
        if (Suggesting) {
            CancelSuggestion();
        }
    }

    public void Resume() {
        for (int i = 0; i < 4; i++) {
            icons[i].animator.enabled = true;
            backIcons[i].animator.enabled = true;
        }
    }

    void UnlockButtons(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            lockButtons = false;
        }
    }

    /// <summary>
    /// Reverses ButtonAnimation after the back icon's slide ends. The used icon shrinks to its
    /// default size, shifts back by iconsMoveAmount and returns to z 0 with the unlocking settings.
    /// </summary>
    void BackToNormal(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            backIcons[buttonIndex].animator.FadeTo(0, animSettings);

            for (int i = 0; i < 4; i++) {
                if (i != buttonIndex) {
                    if (remainingItems[i] > 0) {
                        // Other slots with stock are tweened to white; empty ones stay black.
                        mainIcons[i].animator.VertexColorTo(Color.white, animSettings);
                    }
                }
                else {
                    mainIcons[i].animator.ScaleTo(iconDefaultSizes[i], animSettings);
                    if (!GameController.Main.CurrentLevel.IsClockwise) {
                        mainIcons[i].animator.MoveTo(new Vector3(mainIconsTransforms[i].localPosition.x - iconsMoveAmount,
                            mainIconsTransforms[i].localPosition.y, 0), animSettingsThenUnlock);
                    }  
                    else {
                        mainIcons[i].animator.MoveTo(new Vector3(mainIconsTransforms[i].localPosition.x + iconsMoveAmount,
                            mainIconsTransforms[i].localPosition.y, 0), animSettingsThenUnlock);
                    }
                }
            }
        }
    }
    #endregion
    #region ItemsProcess
    /// <summary>
    /// Tints only when crossing zero. For example, 2→0 tweens to black, 0→3 tweens to white, 2→5
    /// tints nothing, and setting the current value returns early without touching the label.
    /// </summary>
    public void SetRemainingItem(InventoryItem item, int count) {
        int i = (int)item;
        if (count < 0) count = 0;
        if (remainingItems[i] == count) return;
        if (count == 0) {
            mainIcons[i].animator.VertexColorTo(Color.black, animSettings);
        } 
        else if (remainingItems[i] == 0) {
            mainIcons[i].animator.VertexColorTo(Color.white, animSettings);
        }
        remainingItems[i] = count;
        SetTextLabel(i, count);
    }

    public void WriteItem(InventoryItem item) {
        int i = (int)item;
        // Counts persist under keys "item1" to "item4", one above the enum index.
        PlayerPrefs.SetInt("item" + (i + 1), remainingItems[i]);
    }

    public void WriteAllItems() {
        for (int i = 0; i < 4; i++) {
            PlayerPrefs.SetInt("item" + (i + 1), remainingItems[i]);
        }
    }

    /// <summary>
    /// Load-time variant. It does not check for no change, sets black at once with no tween, never
    /// sets white, and writes the clamped count straight back to PlayerPrefs.
    /// </summary>
    public void SetRemainingItemInLoad(InventoryItem item, int count) {
        int intItem = (int)item;
        if (count < 0) count = 0;
        if (count == 0) {
            mainIcons[intItem].SetColor(Color.black);
        }
        remainingItems[intItem] = count;
        PlayerPrefs.SetInt("item" + (intItem + 1), count);
        SetTextLabel(intItem, count);
    }

    /// <summary>
    /// Clockwise levels show the count before the "x", as in "3x"; others show "x3".
    /// </summary>
    void SetTextLabel(int index, int count) {
        if (GameController.Main.CurrentLevel.IsClockwise) {
            texts[index].text = count + "x";
        } else {
            texts[index].text = "x" + count;
        }
    }

    /// <summary>
    /// Same format as the two-argument overload, but reads the stored count.
    /// </summary>
    void SetTextLabel(int index) {
        if (GameController.Main.CurrentLevel.IsClockwise) {
            texts[index].text = remainingItems[index] + "x";
        }
        else {
            texts[index].text = "x" + remainingItems[index];
        }
    }

    /// <summary>
    /// Heart is forced visible in GetItemVisible, so if it falls in indices 0–3 this is always
    /// true.
    /// </summary>
    public bool IsAtLeastOneOfItemsVisible {
        get {
            for (int i = 0; i < 4; i++) {
                if (GetItemVisible((InventoryItem)i))
                    return true;
            }
            return false;
        }
    }
    #endregion
    #region HelpSaveLoad
    /// <summary>
    /// Counts as of the last SaveLevelHUD or Start, used by LoadLastLevelHUD.
    /// </summary>
    int[] lastRemainingItems;

    public void SaveLevelHUD() {
        WriteAllItems();

        for (int i = 0; i < remainingItems.Length; i++)
            lastRemainingItems[i] = remainingItems[i];
    }

    /// <summary>
    /// Restores through the indexer, so icons re-tint and labels update, but nothing is written to
    /// PlayerPrefs until the next save.
    /// </summary>
    public void LoadLastLevelHUD() {
        for (int i = 0; i < remainingItems.Length; i++) {
            this[(InventoryItem)i] = lastRemainingItems[i];
        }
    }
    #endregion
}
