/*
 * Runs an endless mini game that keeps spawning bad spiders on three lines. Each line has its own
 * timer and fires every 0.9 seconds; the start values 0, 0.4 and 0.8 stagger the lines. Every 5
 * seconds both speed bounds rise by 0.5. When play stops, it finishes the mini game and reports
 * the current level score to the leaderboard. After a win, it first waits until no creature is
 * left in the scene.
 */
using UnityEngine;

public class AllEvils : MiniGame
{
    float time;    
    float totalTime;
    float minSpiderSpeed;
    float maxSpiderSpeed;
    /// <summary>
    /// Per-line time since the last spawn; the unequal start values keep the three lines from
    /// firing together.
    /// </summary>
    float[] lastSpiderReaveledOnLine = new float[3] { 0, 0.4f, 0.8f};

    public override void Start()
    {
        
    }

    public override void OnScreenTouchEvent(TouchEvent e, TouchData t)
    {
        
    }

    public override void Update()
    {
        if (Gameplay.Main.Paused)
            return;

        if (ContinueMinigame)
        {
            totalTime += Time.deltaTime;
            if (totalTime >= 5)
            {
                minSpiderSpeed += 0.5f;
                maxSpiderSpeed += 0.5f;
                totalTime = 0;
            }
            SendSpiders();
        }
        else if (UserWins)
        {
            if (!GameplayFlow.Main.IsAnyCreatureInScene)
            {
                FinishMinigame();
                LeaderboardManager.main.ReportElement(LeaderboardIDMap.EvilsAttack, GameController.Main.hud.scoreboard.CurrentLevelScore);
            }
        }
        else
        {
            FinishMinigame();
            LeaderboardManager.main.ReportElement(LeaderboardIDMap.EvilsAttack, GameController.Main.hud.scoreboard.CurrentLevelScore);
        }
    }

    void SendSpiders()
    {
        time += Time.deltaTime;
        for (int i = 0; i < 3; i++)
        {
            lastSpiderReaveledOnLine[i] += Time.deltaTime;
            if (lastSpiderReaveledOnLine[i] >= 0.9f)
            {
                bool isSick = false;
                BadSpiderType badspiderType = GetBadSpiderType(out isSick);
                SendBadSpider(badspiderType, i, isSick);
                lastSpiderReaveledOnLine[i] = 0;
            }
        }
    }

    /// <summary>
    /// Roll bands: below 0.45 gives Normal, below 0.9 gives Fast, below 0.99 gives Big. The top 1%
    /// also gives Big, and that spider is sick once the first open level reaches the fourth entry
    /// of BadSpidersIntroLevel.
    /// </summary>
    BadSpiderType GetBadSpiderType(out bool isSick)
    {
        isSick = false;
        float rnd = UnityEngine.Random.value;
        if (rnd < 0.45f)
            return BadSpiderType.Normal;
        else if (rnd < 0.9f)
            return BadSpiderType.Fast;
        else if (rnd < 0.99f)
            return BadSpiderType.Big;
        else
        {
            if (GameController.Main.FirstOpenLevel >= SettingsLevels.Main.BadSpidersIntroLevel[3])
                isSick = true;

            return BadSpiderType.Big;
        }
    }

    void SendBadSpider(BadSpiderType type, int lineIndex, bool isSick)
    {
        // The count rises even when every pooled spider is busy and nothing is sent.
        ItemSended++;
        Spider spider = FirstAvailableBadSpider(type);
        if (spider != null)
        {
            if (type == BadSpiderType.Fast)
            {
                // Fast spiders get both speed bounds raised by 4.
                float speed = UnityEngine.Random.Range(minSpiderSpeed + 4, maxSpiderSpeed + 4);
                spider.SetNewRandomSettings(lineIndex, speed);
            }
            else
            {
                // Every type other than Fast is handled as BadBigSpider, including Normal.
                BadBigSpider s = (BadBigSpider)spider;
                float speed = UnityEngine.Random.Range(minSpiderSpeed, maxSpiderSpeed);
                s.SetNewRandomSettings(lineIndex, speed, isSick);
            }
        }
    }

    /// <summary>
    /// Returns the first inactive spider from the matching pool, or null when all are active.
    /// </summary>
    Spider FirstAvailableBadSpider(BadSpiderType type)
    {
        Spider[] badSpiders = null;
        switch (type)
        {
            case BadSpiderType.Big: badSpiders = Gameplay.Main.BigBadSpiders; break;
            case BadSpiderType.Normal: badSpiders = Gameplay.Main.NormalBadSpiders; break;
            case BadSpiderType.Fast: badSpiders = Gameplay.Main.fastBadSpiders; break;
        }

        foreach (Spider s in badSpiders)
        {
            if (!s.IsActive)
                return s;
        }
        return null;
    }

    protected override void _Reset()
    {
        minSpiderSpeed = Settings.Main.MinSpiderSpeed;
        maxSpiderSpeed = Settings.Main.MaxSpiderSpeed;
        // On iPad the starting speeds are 0.5 higher.
        if (SharedManager.Device.iPadDevice)
        {
            minSpiderSpeed += 0.5f;
            maxSpiderSpeed += 0.5f;
        }
        foreach (Web w in Gameplay.Main.allWebs)
            w.Deactivate();

        enabled = true;
    }
}
