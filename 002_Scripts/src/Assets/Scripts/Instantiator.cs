using UnityEngine;

public class Instantiator : MonoBehaviour
{
    public Settings settings;
    public Gameplay gameplay;
    public GameObject goodSpiderPrefab, BigBadSpiderPrefab, NormalBadSpiderPrefab,FastBadSpiderPrefab,speedEffectPrefab ,IceCubePrefab,CandyPrefab,WebPrefab,FlyingScorePrefab,ItemEffectPrefab,GoldenStarPrefab,soundBombPrefab,GiftPrefab,ChampagnePrefab,brushPrefab,leafPrefab;
    public Transform WebPoolTransform,SpidersPoolTransform,ItemsPoolTransform,FlyingScoresParentTransform,CandiesPoolTransform;
    /// <summary>
    /// This method fill all spiders and items pool 
    /// </summary>
    private void Start()
    {


        gameplay.GoodSpiders = new Spider[settings.SpiderPoolSize];
        for (int i = 0; i < settings.SpiderPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(goodSpiderPrefab);
            obj.transform.parent = SpidersPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.GoodSpiders[i] = obj.GetComponent<Spider>();
        }

        gameplay.BigBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(BigBadSpiderPrefab);
            obj.transform.parent = SpidersPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.BigBadSpiders[i] = obj.GetComponent<Spider>();
        }

        gameplay.NormalBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(NormalBadSpiderPrefab);
            obj.transform.parent = SpidersPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.NormalBadSpiders[i] = obj.GetComponent<Spider>();
        }

        gameplay.fastBadSpiders = new Spider[settings.EachTypeOfBadSpidersPoolSize];
        for (int i = 0; i < settings.EachTypeOfBadSpidersPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(FastBadSpiderPrefab);
            obj.transform.parent = SpidersPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.fastBadSpiders[i] = obj.GetComponent<Spider>();
        }

        gameplay.allWebs = new Web[settings.WebPoolSize];
        for (int i = 0; i < settings.WebPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(WebPrefab);
            obj.transform.parent = WebPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.allWebs[i] = obj.GetComponent<Web>();
        }

        gameplay.iceCubes = new IceCube[settings.IceCubePoolSize];
        for (int i = 0; i < settings.IceCubePoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(IceCubePrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, -7);
            gameplay.iceCubes[i] = obj.GetComponent<IceCube>();
        }

        gameplay.speedEffects = new SpeedEffect[settings.SpeedEffectPoolSize];
        for (int i = 0; i < settings.SpeedEffectPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(speedEffectPrefab);
            obj.transform.parent = SpidersPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.speedEffects[i] = obj.GetComponent<SpeedEffect>();
        }

        gameplay.itemEffects = new SimpleItemEffect[settings.ItemEffectPoolSize];
        for (int i = 0; i < settings.ItemEffectPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(ItemEffectPrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 1);
            gameplay.itemEffects[i] = obj.GetComponent<SimpleItemEffect>();
        }

        gameplay.candies = new Candy[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(CandyPrefab);
            obj.transform.parent = CandiesPoolTransform;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            gameplay.candies[i] = obj.GetComponent<Candy>();
        }

        gameplay.leaves = new Leaf[settings.LeavesPoolSize];
        for (int i = 0; i < settings.LeavesPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(leafPrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.leaves[i] = obj.GetComponent<Leaf>();
        }

        gameplay.flyingScores = new FlyingScore[settings.FlyingScoresPoolSize];
        for (int i = 0; i < settings.FlyingScoresPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(FlyingScorePrefab);
            obj.transform.parent = FlyingScoresParentTransform;
            obj.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.flyingScores[i] = obj.GetComponent<FlyingScore>();
        }

        gameplay.stars = new SoundStar[settings.StarsPoolSize * 3]; // all star(3) can be come so it should be * 3
        for (int i = 0; i < settings.StarsPoolSize * 3; i++)
        {
            GameObject obj = (GameObject)Instantiate(GoldenStarPrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.stars[i] = obj.GetComponent<SoundStar>();
            gameplay.stars[i].type = StarType.Golden;
        }

        gameplay.soundBomb = new SoundBomb[settings.SoundBombsPoolSize];
        for (int i = 0; i < settings.SoundBombsPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(soundBombPrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(1000, 0, 1);
            gameplay.soundBomb[i] = obj.GetComponent<SoundBomb>();
        }

        gameplay.gifts = new GiftChampagne[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(GiftPrefab);
            obj.transform.parent = CandiesPoolTransform;
            obj.transform.localPosition = new Vector3(100, 0, 0);
            gameplay.gifts[i] = obj.GetComponent<GiftChampagne>();
        }

        gameplay.champagnes = new GiftChampagne[settings.CandiesPoolSize];
        for (int i = 0; i < settings.CandiesPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(ChampagnePrefab);
            obj.transform.parent = CandiesPoolTransform;
            obj.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.champagnes[i] = obj.GetComponent<GiftChampagne>();
        }

        gameplay.brushes = new Brush[settings.BrushesPoolSize];
        for (int i = 0; i < settings.BrushesPoolSize; i++)
        {
            GameObject obj = (GameObject)Instantiate(brushPrefab);
            obj.transform.parent = ItemsPoolTransform;
            obj.transform.localPosition = new Vector3(-100, 0, 0);
            gameplay.brushes[i] = obj.GetComponent<Brush>();
        }
    }
}
