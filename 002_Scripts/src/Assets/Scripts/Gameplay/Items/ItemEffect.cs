/*
 * Runs a two-part effect at a position for a limited time. Activate starts one SingeItemEffect
 * clockwise and one counterclockwise, and Update deactivates both once the duration has passed.
 */
using UnityEngine;

public class ItemEffect : MonoBehaviour {
    private Transform myTransform;
    private Vector3 defaultPos;
    private float duration;
    private bool isActive;
    private float time;

    public SingeItemEffect[] items = new SingeItemEffect[2];

    public bool IsActive {
        get { return isActive; }
    }
    public void Activate(Vector3 pos) {
        Activate(pos, Settings.Main.ItemActiveTime);
    }
    /// <summary>
    /// Takes only x and y from pos and keeps its own z. The one-argument form uses ItemActiveTime
    /// as the duration.
    /// </summary>
    public void Activate(Vector3 pos, float duration) {
        items[0].Activate(true);
        items[1].Activate(false);
        myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
        time = 0;
        this.duration = duration;
        isActive = true;
    }
    public void Deactive() {
        items[0].Deactive();
        items[1].Deactive();
        myTransform.position = defaultPos;
        isActive = false;
    }

    // Use this for initialization
    void Start() {
        myTransform = transform;
        defaultPos = myTransform.position;
    }

    // Update is called once per frame
    void Update() {
        if (isActive) {
            time += Time.deltaTime;
            if (time >= duration) Deactive();
        }
    }
}
