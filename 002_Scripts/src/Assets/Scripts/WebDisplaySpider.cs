/*
 * Shows how many webs remain, both as a number and as height. A spider hangs one fixed step lower
 * below its starting y for each remaining web, and the web above it is scaled to match. Both moves
 * use one shared ActionSetting.
 */
using System.Linq;
using UnityEngine;

public class WebDisplaySpider : MonoBehaviour {
    public Transform myTransform;
    public NSpriteBase web;
    public TextMesh text;
    NSpriteBase sprite;
    /// <summary>
    /// Step per remaining web: the platform's move amount divided by MaxWebs, or 0 when MaxWebs is
    /// 0. For example, 300 and 10 give 30.
    /// </summary>
    float everyMoveAmount;
    float defaultY;
    ActionSetting actS;
    int remainsItem = 0;
    /// <summary>
    /// The getter never reports below 0, while the setter stores the raw value and redraws through
    /// Change.
    /// </summary>
    public int RemainsItem { get { return Mathf.Max(remainsItem, 0); } set { remainsItem = value; Change(); } }

    void Start() {
        sprite = GetComponent<NSprite>();
        myTransform = transform;
        defaultY = myTransform.localPosition.y;
        actS = new ActionSetting(Settings.Main.DisplaySpidersTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
    }

    void CalculateMoves() {
        if (GameController.Main.hud.MaxWebs == 0) everyMoveAmount = 0;
        else if (SharedManager.Device.iPadDevice)
            everyMoveAmount = Settings.Main.IPadDisplaySpidersMoveAmount / GameController.Main.hud.MaxWebs;
        else
            everyMoveAmount = Settings.Main.IPhoneDisplaySpidersMoveAmount / GameController.Main.hud.MaxWebs;
    }

    public void Change() {
        text.text = remainsItem.ToString();
        // With a step of 30 and 4 remaining, the target y is defaultY - 120.
        sprite.animator.MoveTo(new Vector3(myTransform.localPosition.x, -everyMoveAmount * remainsItem + defaultY, myTransform.localPosition.z), actS);
        web.animator.ScaleTo(new Vector2(2, everyMoveAmount * remainsItem - defaultY + 16), actS);
    }

    public void ChangeToDefault() {        
        // The setter already calls Change with the old step, so Change runs again after
        // CalculateMoves to use the new one.
        RemainsItem = GameController.Main.hud.MaxWebs;
        CalculateMoves();
        Change();
    }

    public void Change(int remains) {
        RemainsItem = remains;
    }

    public Vector3 GetHeartPosition() {
        return new Vector3(myTransform.position.x, myTransform.position.y + everyMoveAmount * remainsItem, myTransform.position.z);
    }

    public void AddOne() {
        if (RemainsItem < GameController.Main.hud.MaxWebs)
            RemainsItem++;
    }

    public void Minus() {
        if (RemainsItem > 0)
            RemainsItem--;
    }
}
