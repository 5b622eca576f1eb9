/*
 * Five inventory items, Ice 0 through Heart 4, in declared order.
 */
using UnityEngine;

public enum InventoryItem
{
    Ice,
    Bomb,
    Wind,
    Color,
    Heart
}
