/*
 * Draws debug controls with immediate-mode GUI on every OnGUI call. The controls can skip the
 * wave, toggle a static GODMode flag, unlock an achievement by number, give five of each inventory
 * item, and assign a set minigame to each of the first five wave tablets. Skip, God and Items only
 * appear while gameplay is active and the flow is in its Free state. Main holds the first instance
 * that runs Awake.
 */
using UnityEngine;

public class GUIHelper : MonoBehaviour 
{

    public static GUIHelper Main = null;
    public static bool GODMode;
    private string text = string.Empty;
    private void Awake()
    {
        // Later instances leave Main pointing at the first one.
        if (Main == null)
            Main = this;
    }

    private bool IsConditionsTrue
    {
        get
        {
            return Gameplay.Main.IsActive && GameplayFlow.Main.State == GamePlayFlowState.Free;
        }
    }

    private void OnGUI()
    {
        if (Gameplay.Main == null || GameplayFlow.Main == null)
            return;

        if(IsConditionsTrue && GUI.Button(new Rect(110, 5, 100, 30), "Skip Level"))
            Skip();

        // Because && short-circuits, GODMode is reset to false on any frame where the conditions
        // fail.
        GODMode = IsConditionsTrue && GUI.Toggle(new Rect(215, 10, 40, 30), GODMode, "God");



        // Stored in a field so the typed text stays between frames.
        text = GUI.TextField(new Rect(260, 5, 35, 30), text);
        
        if (GUI.Button(new Rect(335, 5, 50, 30), "Reset"))
        {
            // Reset appears whatever the state, and it gives tablets 0 to 4 one minigame each, all
            // with 0.
            GameController.Main.waveDetailsTablet[0].ActivateAsMinigame(MiniGameType.AllEvils ,0);
            GameController.Main.waveDetailsTablet[1].ActivateAsMinigame(MiniGameType.AllStars, 0);
            GameController.Main.waveDetailsTablet[2].ActivateAsMinigame(MiniGameType.Candy, 0);
            GameController.Main.waveDetailsTablet[3].ActivateAsMinigame(MiniGameType.Lights, 0);
            GameController.Main.waveDetailsTablet[4].ActivateAsMinigame(MiniGameType.BroomStick, 0);
            Debug.Log("Activated");
        }

        if (GUI.Button(new Rect(300, 5, 30, 30), "Do"))
        {
            int achievementId = 0;
            // Text that is not a number is ignored; only 0 to 24 unlocks, and the field is cleared
            // only after an unlock.
            if (int.TryParse(text, out achievementId))
            {
                if (achievementId > 24 || achievementId < 0)
                    Debug.Log("Invalid Achivement");
                else
                {
                    text = string.Empty;
                    GameController.Main.UnlockAchivement((AchievementIDs)achievementId);
                }
            }
        }

        if (IsConditionsTrue && GUI.Button(new Rect(390, 5, 45, 30), "Items"))
        {
            GameController.Main.hud.inventory.SetRemainingItem(InventoryItem.Bomb, 5);
            GameController.Main.hud.inventory.SetRemainingItem(InventoryItem.Color, 5);
            GameController.Main.hud.inventory.SetRemainingItem(InventoryItem.Ice, 5);
            GameController.Main.hud.inventory.SetRemainingItem(InventoryItem.Wind, 5);
        }


    }
    /// <summary>
    /// Lets Skip run from the component's context menu in the Inspector.
    /// </summary>
    [ContextMenu("Skip")]
    public void Skip()
    {
        GameplayFlow.Main.SkipWave();
    }
}
