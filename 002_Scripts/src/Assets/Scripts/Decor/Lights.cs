/*
 * Positions, colors and sways the three pairs of lights that belong to a level's three lines, and
 * swaps two lines on request. ArrangeLights places each group on its line's circle and hands the
 * group, its animator and both lights to the current level's line. Update then rotates each pair's
 * transforms in opposite directions around the line's groupDegree. FirstLegSwitch and
 * SecondLegSwitch pick two lines and animate their groups into each other's places; when the move
 * ends, switched trades their colors and lights.
 */
using UnityEngine;

public class Lights : MonoBehaviour {


    /// <summary>
    /// Lights and their transforms are stored in pairs: group i owns entries i*2 and i*2+1.
    /// </summary>
    public Transform[] lightsGroups = new Transform[3];
    public GOAnimator[] lightsGroupsAnimator = new GOAnimator[3];
    public NSpriteBase[] lights = new NSpriteBase[6];
    public Transform[] lightsTransform = new Transform[6];

    Vector2 lightDefaultSize;
    Vector2 lightLargeSize;

    /// <summary>
    /// lambaların ışık açılarını belirler
    /// </summary>
    float[] degrees = new float[3];
    public float speed;
    public float degreeLimit;
    bool toleft = false;
    float totalRotate;

    Line firstLeg;
    Line secondLeg;

    bool moving;

    public void ArrangeLights(int levelIndex)
    {
        ArrangeLights(GameController.Main.levels[levelIndex]);
    }

    public void Start()
    {
        lightDefaultSize = lights[0].Size;
        // Start must run before EnlargeLights, ReduceLightsSize or CenterPoint, which read these
        // sizes.
        lightLargeSize = lightDefaultSize * 2;
    }

	public void ArrangeLights(Level level)
    {
        Color[] lineColors = new Color[3];
        Color[] spiderColors = new Color[] { Color.red, Color.blue, Color.yellow };

        for (int i = 0; i < 3; i++)
            lineColors[i] = spiderColors[(int)level.lines[i].LineColor];

        for (int i = 0; i < 3; i++)
        {
            Line line = level.lines[i];
            // The group sits past the line's finish point by the web margin, read on the line's
            // circle.
            float degree = line.MyFinishDegree + Settings.Main.SmartWebMargin;
            Vector2 point = line.GetPointOnCirlceArea(degree);

            lightsGroups[i].position = new Vector3(point.x, point.y, lightsGroups[i].position.z);

            // Clockwise lines point their lights the opposite way, 180 degrees from the finish
            // degree.
            if (!line.IsClockwise)
                degrees[i] = line.FinishDegree;
            else
                degrees[i] = line.FinishDegree + 180;


            lights[i*2].SetColor(lineColors[i]);
            lights[i*2+1].SetColor(lineColors[i]);

            lights[i*2].SetAlpha(0);
            lights[i*2+1].SetAlpha(0);

            GameController.Main.CurrentLevel.lines[i].SetLights(degrees[i], lightsGroups[i], lightsGroupsAnimator[i], lights[i * 2], lights[i * 2 + 1], lightsTransform[i * 2], lightsTransform[i * 2 + 1]);

        }


        // Resets the sway so each transform starts at its group's base angle.
        totalRotate = 0;

        for (int i = 0; i < 3; i++)
        {
            if (GameController.Main.CurrentLevel.lines[i].l1Transform != null)
                GameController.Main.CurrentLevel.lines[i].l1Transform.rotation = Quaternion.AngleAxis(GameController.Main.CurrentLevel.lines[i].groupDegree, Vector3.forward);

            if (GameController.Main.CurrentLevel.lines[i].l2Transform != null)
                GameController.Main.CurrentLevel.lines[i].l2Transform.rotation = Quaternion.AngleAxis(GameController.Main.CurrentLevel.lines[i].groupDegree, Vector3.forward);


        }

    }


    void Update()
    {
        if (Gameplay.Main.Paused)
            return;

        // l1 gets groupDegree minus the sway and l2 gets it plus the sway, so the two lights of a
        // pair fan out and close in together.
        for (int i = 0; i < 3; i++)
        {
            if (GameController.Main.CurrentLevel.lines[i].l1Transform != null)
                GameController.Main.CurrentLevel.lines[i].l1Transform.rotation = Quaternion.AngleAxis(GameController.Main.CurrentLevel.lines[i].groupDegree - totalRotate, Vector3.forward);
            
            if (GameController.Main.CurrentLevel.lines[i].l2Transform != null)
                GameController.Main.CurrentLevel.lines[i].l2Transform.rotation = Quaternion.AngleAxis(GameController.Main.CurrentLevel.lines[i].groupDegree + totalRotate, Vector3.forward);


        }

        float move = Time.deltaTime * speed;
        
        if (toleft)
            totalRotate += move;
        else
            totalRotate -= move;

        // The sway bounces between -degreeLimit and degreeLimit: with speed 20 and limit 10, it
        // takes half a second to go from 0 to -10, is clamped, then heads back up.
        if (Mathf.Abs(totalRotate) >= degreeLimit)
        {
            toleft = !toleft;
            totalRotate = Mathf.Clamp(totalRotate, -degreeLimit, degreeLimit);
        }
    }

    public void TurnOn(Animator.HandleAnimatorEvent func)
    {
        for (int i = 0; i < 6; i++)
        {
            lights[i].Visible = true;

            // Only the last light carries the callback, so func runs once, when that light's fade
            // ends.
            if (i < 5)
                lights[i].animator.FadeTo(Settings.Main.LightsAlpha, new ActionSetting(Settings.Main.LightsTurnOnTime, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));
            else
                lights[i].animator.FadeTo(Settings.Main.LightsAlpha, new ActionSetting(Settings.Main.LightsTurnOnTime, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, func));
        }

    }

    public void TurnOff()
    {
        for (int i = 0; i < 6; i++)
        {
            lights[i].SetAlpha(0);
            lights[i].Visible = false;
        }
    }

    public Line FirstLeg
    {
        get { return firstLeg; }
    }

    public bool Moving
    {
        get { return moving; }
    }

    public void FirstLegSwitch(Line line)
    {
        line.BlinkLights();
        firstLeg = line;
    }

    public void SecondLegSwitch(Line line)
    {

        // Choosing the same line twice, or a second line with no first, is ignored.
        if (firstLeg == null || firstLeg == line)
            return;

        secondLeg = line;

        moving = true;

        ActionSetting setting = new ActionSetting(.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null);

        firstLeg.StopBlinkingLights();
        // Transforms are swapped before the moves start; each group's animator then moves toward
        // the other line's lightsGroupTransform local position over half a second, and only the
        // second move calls switched.
        secondLeg.SwapLightTransforms(firstLeg);

        firstLeg.groupAnimator.MoveTo(secondLeg.lightsGroupTransform.localPosition, setting);
        secondLeg.groupAnimator.MoveTo(firstLeg.lightsGroupTransform.localPosition, new ActionSetting(.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, switched));
    }

    public void StopBlinkingAllLines()
    {
        for (int i = 0; i < 3; i++)
            GameController.Main.CurrentLevel.lines[i].StopBlinkingLights();
    }

    void switched(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            SpiderColor color = firstLeg.LineColor;
            firstLeg.LineColor = secondLeg.LineColor;
            secondLeg.LineColor = color;

            secondLeg.SwapLightsWith(firstLeg);

            // secondLeg keeps its value; clearing firstLeg and moving ends the switch so a new one
            // can begin.
            firstLeg = null;
            moving = false;
        }
    }

    public void CancelSwitch()
    {
        // Expects FirstLegSwitch to have set firstLeg.
        firstLeg.StopBlinkingLights();
        firstLeg = null;
        moving = false;
    }


    public bool IsLightsInNormalsize
    {
        get { return lights[0].Size == lightDefaultSize; }
    }

    public void EnlargeLights()
    {
        for (int i = 0; i < 6; i++)
            lights[i].animator.ScaleTo(lightLargeSize, new ActionSetting(.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));

    }

    public void ReduceLightsSize()
    {
        for (int i = 0; i < 6; i++)
            lights[i].animator.ScaleTo(lightDefaultSize, new ActionSetting(.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));
    }

    public Vector2 CenterPoint(int index)
    {
        // Each light is shifted by an offset sized from the default light size and chosen by the
        // level's direction; then the two shifted points are averaged. With a default size of 10
        // by 10 on a counter-clockwise level, the offset is (-20, 8), so a light at (100, 50) maps
        // to (80, 42).
        Vector2 offset = Vector2.zero;

        if(!GameController.Main.CurrentLevel.IsClockwise)
            offset = new Vector2(-lightDefaultSize.x * 2, lightDefaultSize.y * .8f);
        else
            offset = new Vector2(lightDefaultSize.x * .8f, lightDefaultSize.y * .8f);

        Vector2 v1 = new Vector2(lightsTransform[index*2].position.x, lightsTransform[index*2].position.y);
        Vector2 one = new Vector2(v1.x + offset.x, v1.y - offset.y);

        Vector2 v2 = new Vector2(lightsTransform[index * 2 + 1].position.x, lightsTransform[index * 2 + 1].position.y);
        Vector2 two = new Vector2(v2.x + offset.x, v2.y - offset.y);

        return (one + two) / 2;
    }

}
