/*
 * Plain data record for one gameplay object: type, line, slot, timing, speed, tag.
 */
using UnityEngine;

public class GameplayObject {

    public float timeFromLastObject;
    public GameplayObjectType type;
    public LineChanceType line;
    public int lineIndex;
    public float speed = -1;
    public float tag;
}
