using UnityEngine;

public enum IntroduceScenario
{
    BadSpider,
    BigBadSpider,
    FastBadSpider,
    SickBadSpider,
    Ice,
    Bomb,
    ColorPallete,
    Wind,
    Stars,
    AllStarsMinigame,
    NoBroomstickMinigame,
    CandiesMinigame,
    SwitchLightsMinigame,
    Combo,
    Candy,
    GiftAndChampagne,
    Store
}
