/*
 * Builds every object pool the gameplay uses, all inside Start. Each block reads a count from
 * Settings, sizes an array on the Gameplay component, instantiates that many copies of one prefab,
 * parents each copy under a pool transform at a fixed local position, and stores the prefab's
 * component in the array. The arrays only hold objects once Start has run. A count of zero gives
 * an empty array and creates nothing.
 */
using UnityEngine;

public class Instantiator : MonoBehaviour
{
    public Settings settings;
    public Gameplay gameplay;
    /// <summary>
    /// Prefabs assigned in the inspector. Each one is instantiated by exactly one loop in Start.
    /// </summary>
    public GameObject goodSpiderPrefab, BigBadSpiderPrefab, NormalBadSpiderPrefab,FastBadSpiderPrefab,speedEffectPrefab ,IceCubePrefab,CandyPrefab,WebPrefab,FlyingScorePrefab,ItemEffectPrefab,GoldenStarPrefab,soundBombPrefab,GiftPrefab,ChampagnePrefab,brushPrefab,leafPrefab;
    /// <summary>
    /// Parents that group the pooled copies. Webs go under WebPool. Spiders and speed effects go
    /// under SpidersPool. Ice cubes, item effects, leaves, stars, sound bombs and brushes go under
    /// ItemsPool. Candies, gifts and champagnes go under CandiesPool, and flying scores under
    /// FlyingScoresParent.
    /// </summary>
    public Transform WebPoolTransform,SpidersPoolTransform,ItemsPoolTransform,FlyingScoresParentTransform,CandiesPoolTransform;
    /// <summary>
    /// This method fill all spiders and items pool 
    /// </summary>
    private void Start()
    {


        // Good spiders have their own count. The three bad kinds below share
        // EachTypeOfBadSpidersPoolSize, so a value of 4 creates 12 bad spiders in total.
        gameplay.GoodSpiders = new Spider[settings.SpiderPoolSize];
        for (int i = 0; i < settings.SpiderPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(goodSpiderPrefab);
            // Setting the parent before localPosition makes the position relative to the pool
            // transform, not the world.
            instance.transform.parent = SpidersPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            // If the prefab lacks a Spider component, GetComponent returns null and this slot
            // stays null.
            gameplay.GoodSpiders[i] = instance.GetComponent<Spider>();
        }

        // Big, normal and fast bad spiders are all stored as Spider, so each array is told apart
        // only by the prefab it was filled from.
        gameplay.BigBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(BigBadSpiderPrefab);
            instance.transform.parent = SpidersPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.BigBadSpiders[i] = instance.GetComponent<Spider>();
        }

        gameplay.NormalBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(NormalBadSpiderPrefab);
            instance.transform.parent = SpidersPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.NormalBadSpiders[i] = instance.GetComponent<Spider>();
        }

        gameplay.fastBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(FastBadSpiderPrefab);
            instance.transform.parent = SpidersPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.fastBadSpiders[i] = instance.GetComponent<Spider>();
        }

        gameplay.allWebs = new Web[settings.WebPoolSize];
        for (int i = 0; i < settings.WebPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(WebPrefab);
            instance.transform.parent = WebPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.allWebs[i] = instance.GetComponent<Web>();
        }

        gameplay.iceCubes = new IceCube[settings.IceCubePoolSize];
        for (int i = 0; i < settings.IceCubePoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(IceCubePrefab);
            instance.transform.parent = ItemsPoolTransform;
            // Ice cubes start at local z -7, and item effects at z 1. These differ from the z 0
            // used by most other pools, which changes their depth relative to siblings under the
            // same parent.
            instance.transform.localPosition = new Vector3(0, 0, -7);
            gameplay.iceCubes[i] = instance.GetComponent<IceCube>();
        }

        gameplay.speedEffects = new SpeedEffect[settings.SpeedEffectPoolSize];
        for (int i = 0; i < settings.SpeedEffectPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(speedEffectPrefab);
            instance.transform.parent = SpidersPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.speedEffects[i] = instance.GetComponent<SpeedEffect>();
        }

        gameplay.itemEffects = new SimpleItemEffect[settings.ItemEffectPoolSize];
        for (int i = 0; i < settings.ItemEffectPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(ItemEffectPrefab);
            instance.transform.parent = ItemsPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 1);
            gameplay.itemEffects[i] = instance.GetComponent<SimpleItemEffect>();
        }

        gameplay.candies = new Candy[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(CandyPrefab);
            instance.transform.parent = CandiesPoolTransform;
            instance.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.candies[i] = instance.GetComponent<Candy>();
        }

        gameplay.leaves = new Leaf[settings.LeavesPoolSize];
        for (int i = 0; i < settings.LeavesPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(leafPrefab);
            instance.transform.parent = ItemsPoolTransform;
            // Leaves, brushes and champagnes start at local x -100, gifts at x 100, and flying
            // scores, stars and sound bombs at x 1000. The other pools start at the parent's
            // origin.
            instance.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.leaves[i] = instance.GetComponent<Leaf>();
        }

        gameplay.flyingScores = new FlyingScore[settings.FlyingScoresPoolSize];
        for (int i = 0; i < settings.FlyingScoresPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(FlyingScorePrefab);
            instance.transform.parent = FlyingScoresParentTransform;
            instance.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.flyingScores[i] = instance.GetComponent<FlyingScore>();
        }

        // The loop bound repeats the same product as the array size, so the two stay equal. For
        // example, a StarsPoolSize of 2 creates six stars.
        gameplay.stars = new SoundStar[settings.StarsPoolSize * 3]; // all star(3) can be come so it should be * 3
        for (int i = 0; i < settings.StarsPoolSize * 3; i++)
        {
            GameObject instance = (GameObject)Instantiate(GoldenStarPrefab);
            instance.transform.parent = ItemsPoolTransform;
            instance.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.stars[i] = instance.GetComponent<SoundStar>();
            // Every pooled star is set to Golden right after it is created, so this pool holds
            // only golden stars whatever the prefab's own setting.
            gameplay.stars[i].type = StarType.Golden;
        }

        gameplay.soundBomb = new SoundBomb[settings.SoundBombsPoolSize];
        for (int i = 0; i < settings.SoundBombsPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(soundBombPrefab);
            instance.transform.parent = ItemsPoolTransform;
            instance.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.soundBomb[i] = instance.GetComponent<SoundBomb>();
        }

        // Gifts reuse CandiesPoolSize rather than a count of their own. A value of 5 creates five
        // gifts alongside the five candies.
        gameplay.gifts = new GiftChampagne[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(GiftPrefab);
            instance.transform.parent = CandiesPoolTransform;
            instance.transform.localPosition = new Vector3(100, 0, 0);
            gameplay.gifts[i] = instance.GetComponent<GiftChampagne>();
        }

        // Champagnes also use CandiesPoolSize, so candies, gifts and champagnes always have equal
        // counts. With 5, fifteen objects end up under CandiesPoolTransform.
        gameplay.champagnes = new GiftChampagne[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(ChampagnePrefab);
            instance.transform.parent = CandiesPoolTransform;
            instance.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.champagnes[i] = instance.GetComponent<GiftChampagne>();
        }

        // Brushes are the last pool filled. Any Gameplay code that needs every array set must
        // therefore run after this Start has finished.
        gameplay.brushes = new Brush[settings.BrushesPoolSize];
        for (int i = 0; i < settings.BrushesPoolSize; i++)
        {
            GameObject instance = (GameObject)Instantiate(brushPrefab);
            instance.transform.parent = ItemsPoolTransform;
            instance.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.brushes[i] = instance.GetComponent<Brush>();
        }
    }
}
