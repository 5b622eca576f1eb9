/*
 * Six items valued 0 to 5; Heart and Ice differ from their InventoryItem values.
 */
using UnityEngine;

public enum Items
{
    Heart, TNT , Ice, GoldenStar, SilverStar, BronzeStar
}
