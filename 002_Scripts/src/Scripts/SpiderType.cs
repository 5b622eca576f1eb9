/*
 * Four spider types: Good 0, Bad 1, Big 2, Fast 3.
 */
using UnityEngine;

public enum SpiderType
{
    Good,
    Bad,
    Big,
    Fast
}
