/*
 * Gameplay object kinds valued 0 to 20 by position, so inserting or reordering members shifts
 * every later value, such as Champagne's 20.
 */
using UnityEngine;

public enum GameplayObjectType
{
    SideLeftSpider,
    CenterGoodSpider,
    SideRightSpider,
    BigSpider,
    NormalSpider,
    FastSpider,
    SideLeftCandy,
    CenterCandy,
    SideRightCandy,
    GoldenStar,
    SilverStar,
    BronzeStar,

    
    RandomGoodSpider,
    RandomBadSpider,
    RandomStar,
    RandomCandy,

    SideGoodSpider,
    SideCandy,
    
    BigSickSpider,

    Gift,
    Champagne
}
