/*
 * Holds the timed sequence of gameplay objects for one wave of a level, together with the player's
 * running stats, the score ceiling used for star grading and the saved best results. A wave comes
 * from CreateNew, which either builds a fresh instance and loads its best stars, time and points
 * from PlayerPrefs, or empties a reused one, and then sets the speed range from GameplayFlow.
 * Builder methods append or insert GameplayObject entries: single adds, timed inserts, and random
 * or indexed packages. Every one of these paths runs AnalyseType, so maximumScore and
 * goodSpidersCount grow with the list. During play NextItem moves itemIndex forward and counts
 * passed good spiders, which drive Progress and CurrentSpeed; at the end AnalyseAndSaveNewScores
 * grades the run with HowManyStars and writes improved records back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Scripts.MyScripts
{
    /// <summary>
    /// Each entry's timeFromLastObject is a gap measured from the previous entry, not an absolute
    /// time, so the insert methods shorten the following entry's gap to keep later entries where
    /// they were. Instances come only from CreateNew and CreateEmpty because the constructor is
    /// private.
    /// </summary>
    public class WaveDetails
    {
        /// <summary>
        /// Position of the entry the player currently faces. NextItem advances it, and ResetAll and
        /// Reset zero it. It may run past the end, which CurrentObject absorbs by returning the
        /// last entry.
        /// </summary>
        public int itemIndex = 0;
        /// <summary>
        /// Ordered wave content. New entries go to the end or, through InsertItem, at a given
        /// index; ResetAll clears the list but never replaces it.
        /// </summary>
        public List<GameplayObject> gameplayObjects;
        /// <summary>
        /// A value other than -1 overrides both CurrentSpeed and GetProgressIndex; SetStaticSpeed
        /// sets it, and SetStaticSpeed(-1) turns it off again.
        /// </summary>
        int staticSpeed = -1;

        /// <summary>
        /// In-play counters, all zeroed by Reset; callers update them through the matching
        /// properties.
        /// </summary>
        int usedWebs;
        int fastSpidersDone;
        int websWithMaxCombo;

        bool broomStickUsed;
        /// <summary>
        /// Highest value UsedWebs has ever been set to. Reset writes the usedWebs field directly,
        /// so this maximum survives a Reset.
        /// </summary>
        public int MaximumWebUsed = 0;
        /// <summary>
        /// Set from outside; while true HowManyStars cannot return three stars, and Reset clears
        /// it.
        /// </summary>
        public bool AGoodSpiderGoesWrong = false;


        /// <summary>
        /// Only stores the indices and creates the empty list; speeds, saved records and content
        /// are filled in by CreateNew or the builder methods.
        /// </summary>
        private WaveDetails(int levelIndex, int waveIndex)
        {
            this.levelIndex = levelIndex;
            this.waveIndex = waveIndex;
            gameplayObjects = new List<GameplayObject>();
        }

        /// <summary>
        /// True when FastSpidersDone exactly equals the good-spider count gathered by AnalyseType;
        /// with no good spiders and the counter at zero it is already true.
        /// </summary>
        public bool FastSpidersAchievementDone()
        {
            return FastSpidersDone == goodSpidersCount;
        }
        /// <summary>
        /// Setting eight or more calls UnlockAchivement(ComboGod) on every such assignment, so each
        /// further value of eight or more requests the unlock again; Reset assigns 0 through this
        /// setter, which does not trigger it.
        /// </summary>
        public int WebsWithMaxCombo
        {
            get { return websWithMaxCombo; }
            set
            {
                websWithMaxCombo = value;
                if (websWithMaxCombo >= 8)
                {
                    GameController.Main.UnlockAchivement(AchievementIDs.ComboGod);
                }
            }
        }

        /// <summary>
        /// Number of good-spider entries counted by AnalyseType as content was added. It is the
        /// denominator for Progress and ProgressValue and is zeroed only by ResetAll.
        /// </summary>
        int goodSpidersCount;
        public int FastSpidersDone
        {
            get { return fastSpidersDone; }
            set { fastSpidersDone = value; }
        }


        /// <summary>
        /// Good spiders the player has moved past, incremented by NextItem; zeroed by Reset but not
        /// by ResetAll.
        /// </summary>
        int goodSpidersPassed;


        public int UsedWebs
        {
            get { return usedWebs; }
            set
            {
                usedWebs = value;
                // Keeps a running maximum: setting 3, then 5, then 2 leaves MaximumWebUsed at 5.
                MaximumWebUsed = Mathf.Max(usedWebs, MaximumWebUsed);
            }
        }

        public bool BroomStickUsed
        {
            get { return broomStickUsed; }
            set { broomStickUsed = value; }
        }

        /// <summary>
        /// Upper bound of points for the current content, accumulated by AnalyseType and zeroed by
        /// ResetAll; HowManyStars and GetPointsOfStars grade against it.
        /// </summary>
        int maximumScore = 0;

        /// <summary>
        /// Cached MaxSpeed minus MinSpeed, recalculated whenever either setter runs, so the two may
        /// be set in any order and the final value still matches.
        /// </summary>
        float differenceSpeed;
        float minSpeed;
        float maxSpeed;
        public float MinSpeed { get { return minSpeed; } set { minSpeed = value; CalculateDifference(); } }
        public float MaxSpeed { get { return maxSpeed; } set { maxSpeed = value; CalculateDifference(); } }

        /// <summary>
        ///  0 to 100
        /// </summary>
        /// <returns></returns>
        public float Progress
        {
            get
            {
                // Percentage of good spiders passed, capped at 99.9 so it never reads as a full
                // 100; for example, 3 of 8 passed gives 37.5. With goodSpidersCount at zero the
                // division is by zero, and 0/0 gives NaN, which Mathf.Min passes through.
                return Mathf.Min(99.9f, ((float)goodSpidersPassed / goodSpidersCount) * 100);
            }
        }

        public float ProgressValue
        {
            get
            {
                // Same ratio as Progress but as a 0 to 1 fraction and without the cap, so it
                // reaches 1 once all good spiders are passed; 3 of 8 gives 0.375.
                return ((float)goodSpidersPassed / goodSpidersCount);
            }
        }


        /// <summary>
        /// Speed for the current moment of the wave, derived from progress unless a static speed is
        /// set.
        /// </summary>
        public float CurrentSpeed
        {
            get
            {
                // -1 is the unset value; any other static speed is returned as is, converted from
                // int.
                if (staticSpeed != -1)
                {
                    return staticSpeed;
                }
                // Linear interpolation between MinSpeed and MaxSpeed by progress: with MinSpeed 2,
                // MaxSpeed 4 and 3 of 8 good spiders passed, 0.375 * 2 + 2 = 2.75.
                return ProgressValue * differenceSpeed + MinSpeed;
            }
        }

        /// <summary>
        /// bestTime, bestPoints and bestStars are the saved records, loaded by LoadFromDisk and
        /// written by SaveOnDisk. bestTime must stay below 1000 to survive being packed into the
        /// stars key.
        /// </summary>
        int bestTime;
        int bestPoints;

        public int BestTime
        {
            get { return bestTime; }
            set { bestTime = value; }
        }

        public int BestPoints
        {
            get { return bestPoints; }
            set { bestPoints = value; }
        }

        int bestStars;

        public int BestStars
        {
            get { return bestStars; }
            set { bestStars = value; }
        }


        /// <summary>
        /// Set once in the constructor and read-only afterwards. levelIndex * 10 + waveIndex is the
        /// combined index used for the speed lookup, difficulty progress and the combo rule, and
        /// the two are joined as text for PlayerPrefs keys.
        /// </summary>
        int levelIndex;
        int waveIndex;


        public int LevelIndex { get { return levelIndex; } }
        public int WaveIndex { get { return waveIndex; } }

        /// <summary>
        /// Never throws on an index past the end: it falls back to the last entry, and returns null
        /// only when the list is empty.
        /// </summary>
        public GameplayObject CurrentObject
        {
            get
            {
                if (itemIndex < gameplayObjects.Count)
                {
                    return gameplayObjects[itemIndex];
                }
                else
                {
                    if (gameplayObjects.Count > 0)
                    {
                        return gameplayObjects[gameplayObjects.Count - 1];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Called from both speed setters, so differenceSpeed always matches the latest pair.
        /// </summary>
        void CalculateDifference()
        {
            differenceSpeed = MaxSpeed - MinSpeed;
        }

        /// <summary>
        /// When currentObject is given it is reused. Its list is emptied and its score ceiling
        /// zeroed, but its saved records, the play counters cleared by Reset, and its own level and
        /// wave indices stay as they were. In that case the levelIndex and waveIndex arguments only
        /// choose the speeds. A new instance, by contrast, also loads its records from disk.
        /// </summary>
        static public WaveDetails CreateNew(WaveDetails currentObject, int levelIndex, int waveIndex)
        {
            // Combined index, for example level 2 wave 3 gives 23, which GameplayFlow maps to the
            // starting speed.
            int targetLevelIndex = levelIndex * 10 + waveIndex;
            float minSpeed = GameplayFlow.Main.GetSpeed(targetLevelIndex);
            // Speed rises from minSpeed toward minSpeed plus a fixed per-level step as the player
            // passes good spiders.
            float maxSpeed = minSpeed + GameplayFlow.Main.DifferenceSpeedInEachLevel;
            if (currentObject == null)
            {
                WaveDetails details = new WaveDetails(levelIndex, waveIndex);
                // Records are loaded before the speeds are set; the order does not matter because
                // the two touch separate fields.
                details.LoadFromDisk();
                details.MinSpeed = minSpeed;
                details.MaxSpeed = maxSpeed;
                return details;
            }
            else
            {
                // ResetAll does not clear goodSpidersPassed, FastSpidersDone or the other play
                // counters; only Reset zeroes those.
                currentObject.ResetAll();
                currentObject.MinSpeed = minSpeed;
                currentObject.MaxSpeed = maxSpeed;
                return currentObject;
            }
        }
        /// <summary>
        /// Uses indices -1 and -1, skips the disk load and leaves both speeds at zero, so
        /// CurrentSpeed is 0 unless a static speed is set. Saving it would write keys such as
        /// wts-1-1.
        /// </summary>
        static public WaveDetails CreateEmpty()
        {
            return new WaveDetails(-1, -1);
        }


        /// <summary>
        /// Maps Progress onto max equal buckets. With max 5 each bucket is 20 percent, so 37.5
        /// gives 1, and the 99.9 cap keeps the top result at 4 rather than 5. When a static speed
        /// is set it is returned in place of a bucket.
        /// </summary>
        public int GetProgressIndex(int max)
        {
            if (staticSpeed != -1)
            {
                return staticSpeed;
            }
            else
            {
                // The division is in float, so a max of zero gives an infinite unit and a result
                // of 0 rather than an exception.
                float maxUnit = 100f / max;
                return (int)(Progress / maxUnit);
            }


        }


        #region static positions

        /// <summary>
        /// Fractions of maximumScore needed for one, two and three stars, indexed by star count
        /// minus one. It is a public static array, so changing an element changes the grading of
        /// every wave.
        /// </summary>
        public static float[] starsPercent = new float[] { 0f, 0.9f, 1f };

        #endregion

        /// <summary>
        /// return if it is last or not
        /// </summary>
        /// <returns></returns>
        public bool NextItem()
        {
            // Only the five good-spider kinds advance progress; candies, stars and bad spiders do
            // not. CurrentObject is dereferenced, so calling this on an empty list throws a
            // NullReferenceException.
            if ((CurrentObject.type == GameplayObjectType.RandomGoodSpider || CurrentObject.type == GameplayObjectType.SideLeftSpider ||
                    CurrentObject.type == GameplayObjectType.CenterGoodSpider || CurrentObject.type == GameplayObjectType.SideRightSpider ||
                    CurrentObject.type == GameplayObjectType.SideGoodSpider))
            {

                // Feeds Progress, ProgressValue and therefore CurrentSpeed.
                goodSpidersPassed++;
            }
            itemIndex++;

            // True once the step moves past the last entry; with 4 entries, the fourth call
            // returns true.
            return (itemIndex >= gameplayObjects.Count);
        }

        /// <summary>
        /// Clears the in-play counters so the same content can be replayed. The list, maximumScore,
        /// goodSpidersCount and MaximumWebUsed are left intact, so progress and grading still refer
        /// to the loaded wave.
        /// </summary>
        public void Reset()
        {
            // Chained assignment: usedWebs is written directly rather than through UsedWebs, so
            // MaximumWebUsed is not lowered, while WebsWithMaxCombo receives 0 through its setter.
            WebsWithMaxCombo = FastSpidersDone = usedWebs = 0;
            BroomStickUsed = AGoodSpiderGoesWrong = false;
            // Zeroing both restarts traversal and progress, so CurrentSpeed drops back to
            // MinSpeed.
            itemIndex = goodSpidersPassed = 0;
        }
        /// <summary>
        /// Same effect as ResetAll, exposed publicly.
        /// </summary>
        public void Clear()
        {
            ResetAll();
        }

        /// <summary>
        /// Appends a candy whose kind is chosen by colour. For the three concrete candy kinds it
        /// then appends a follow-up entry six enum positions earlier, which is scored as a good
        /// spider. The candy uses the given line rule and the follow-up uses spiderLineChance.
        /// </summary>
        public void AddCandy(SpiderColor color, float time, LineChanceType line, LineChanceType spiderLineChance)
        {
            GameplayObject go = new GameplayObject();
            // Relies on enum ordering: the colour value is an offset from SideLeftCandy, so
            // colours and candy kinds must stay in matching order.
            go.type = (GameplayObjectType)((int)GameplayObjectType.SideLeftCandy + (int)color);
            go.timeFromLastObject = time;
            // Lane index -1 is paired with a line rule, whereas the int overload of
            // AddGameplayObject pairs a real lane from 0 to 2 with LineChanceType.Static.
            go.lineIndex = -1;
            go.line = line;
            gameplayObjects.Add(go);

            // The candy is scored before the follow-up is added, so maximumScore gets CandyPoints
            // here and spider points below.
            AnalyseType(go.type);

            if (go.type == GameplayObjectType.SideLeftCandy || go.type == GameplayObjectType.CenterCandy || go.type == GameplayObjectType.SideRightCandy)
            {
                GameplayObject spiderGameplayObject = new GameplayObject();
                // Enum arithmetic: the follow-up's kind is the value six below the candy's kind,
                // so each candy kind and its paired kind must stay six apart.
                spiderGameplayObject.type = go.type - 6;
                // The follow-up's gap comes from Settings rather than the caller, so it always
                // trails the candy by the same configured delay.
                spiderGameplayObject.timeFromLastObject = Settings.Main.CandySpiderDifferenceTime;
                spiderGameplayObject.line = spiderLineChance;
                gameplayObjects.Add(spiderGameplayObject);
                // Scored as RandomGoodSpider whatever its actual kind, which adds one to
                // goodSpidersCount and good-spider points to maximumScore.
                AnalyseType(GameplayObjectType.RandomGoodSpider);
            }
        }

        /// <summary>
        /// Lanes 0, 1 and 2 are fixed placements. Any other value is handed to the line-rule
        /// overload with LineChanceType.Random, so lane 3 or -1 becomes a random line.
        /// </summary>
        public void AddGameplayObject(GameplayObjectType type, float time, int lineIndex)
        {
            if (lineIndex > 2 || lineIndex < 0)
            {
                lineIndex = -1;
                AddGameplayObject(type, time, LineChanceType.Random);
                return;
            }
            GameplayObject go = new GameplayObject();
            go.type = type;
            go.timeFromLastObject = time;
            go.lineIndex = lineIndex;
            // A fixed lane is paired with the Static rule.
            go.line = LineChanceType.Static;
            gameplayObjects.Add(go);

            AnalyseType(type);


            // A candy given a fixed lane gets a follow-up on a random line. RandomCandy is not
            // resolved in this overload, so it matches none of the three kinds and gets no
            // follow-up.
            if (type == GameplayObjectType.SideLeftCandy || type == GameplayObjectType.CenterCandy || type == GameplayObjectType.SideRightCandy)
            {
                GameplayObject spiderGameplayObject = new GameplayObject();
                // Same six-below rule as AddCandy.
                spiderGameplayObject.type = type - 6;
                spiderGameplayObject.timeFromLastObject = Settings.Main.CandySpiderDifferenceTime;
                spiderGameplayObject.line = LineChanceType.Random;
                gameplayObjects.Add(spiderGameplayObject);
                AnalyseType(GameplayObjectType.RandomGoodSpider);
            }
        }

        /// <summary>
        /// Line-rule overload used by most builders. RandomCandy is first turned into one concrete
        /// candy kind, then the entry is appended and scored, and concrete candies get an automatic
        /// follow-up on a random line.
        /// </summary>
        public void AddGameplayObject(GameplayObjectType type, float time, LineChanceType line)
        {

            if (type == GameplayObjectType.RandomCandy)
            {
                // Random.Range with ints excludes the upper bound, so this picks SideLeftCandy or
                // one of the next two enum values, each with equal chance.
                type = (GameplayObjectType)((int)GameplayObjectType.SideLeftCandy + Random.Range(0, 3));
            }

            GameplayObject go = new GameplayObject();
            go.type = type;
            go.timeFromLastObject = time;
            // No fixed lane is recorded; only the line rule is stored.
            go.lineIndex = -1;
            go.line = line;
            gameplayObjects.Add(go);

            AnalyseType(type);


            if (type == GameplayObjectType.SideLeftCandy || type == GameplayObjectType.CenterCandy || type == GameplayObjectType.SideRightCandy)
            {
                GameplayObject spiderGameplayObject = new GameplayObject();
                spiderGameplayObject.type = type - 6;
                spiderGameplayObject.timeFromLastObject = Settings.Main.CandySpiderDifferenceTime;
                spiderGameplayObject.line = LineChanceType.Random;
                gameplayObjects.Add(spiderGameplayObject);
                AnalyseType(GameplayObjectType.RandomGoodSpider);
            }
        }

        /// <summary>
        /// Same as the line-rule overload but without the automatic follow-up, and it returns the
        /// new entry so callers can set more fields. The Left, Center and RightCandy helpers use it
        /// to set tag and add their own spiders.
        /// </summary>
        private GameplayObject _AddGameplayObject(GameplayObjectType type, float time, LineChanceType line)
        {

            if (type == GameplayObjectType.RandomCandy)
            {
                type = (GameplayObjectType)((int)GameplayObjectType.SideLeftCandy + Random.Range(0, 3));
            }

            GameplayObject go = new GameplayObject();
            go.type = type;
            go.timeFromLastObject = time;
            go.lineIndex = -1;
            go.line = line;
            gameplayObjects.Add(go);

            AnalyseType(type);

            return go;
        }

        /// <summary>
        /// Thin wrapper over the line-rule overload.
        /// </summary>
        public void AddRandomGoodSpider(float time, LineChanceType line)
        {
            AddGameplayObject(GameplayObjectType.RandomGoodSpider, time, line);
        }

        /// <summary>
        /// Adds count random-line good spiders spaced interval apart. On an empty list the first
        /// gap is 0, so the wave starts at once; otherwise it is interval from whatever came
        /// before. The first add sits outside the loop, so count 3 adds three and a count of 0 or
        /// less still adds one.
        /// </summary>
        public void RandomSpiders(int count, float interval)
        {
            float time = (gameplayObjects.Count == 0) ? 0 : interval;

            AddGameplayObject(GameplayObjectType.RandomGoodSpider, time, LineChanceType.Random);
            for (int i = 0; i < count - 1; i++)
            {
                AddGameplayObject(GameplayObjectType.RandomGoodSpider, interval, LineChanceType.Random);
            }

        }

        /// <summary>
        /// Passes -1 as the per-entry speed.
        /// </summary>
        public void InsertItem(int placeIndex, GameplayObjectType type, float time, LineChanceType line)
        {
            InsertItem(placeIndex, type, time, line, -1f);
        }

        /// <summary>
        /// Inserts a new entry before placeIndex with gap time and shortens the following entry's
        /// gap by the same amount, keeping that entry's absolute time. For example, with a
        /// following gap of 2, inserting with 0.5 leaves 0.5 then 1.5, still 2 in total. lineIndex
        /// is not set here, so the entry keeps whatever a new GameplayObject holds.
        /// </summary>
        public void InsertItem(int placeIndex, GameplayObjectType type, float time, LineChanceType line, float speed)
        {
            GameplayObject go = new GameplayObject();
            go.type = type;
            go.timeFromLastObject = time;
            go.line = line;

            // The adjustment runs before placeIndex is clamped, so an index past the end adjusts
            // nothing and the entry is appended; a negative index throws on the list access.
            if (placeIndex < gameplayObjects.Count)
            {
                // Takes the new gap out of the following entry's gap so that entry keeps its
                // absolute time.
                gameplayObjects[placeIndex].timeFromLastObject -= time;
                // Only a negative result is replaced by 0.1; an exact 0 is kept. When the inserted
                // gap exceeds the following one, say 3 against 2, that entry and everything after
                // it move later, here by 1.1.
                if (gameplayObjects[placeIndex].timeFromLastObject < 0)
                {
                    gameplayObjects[placeIndex].timeFromLastObject = 0.1f;
                }
            }
            // An index beyond the end is treated as an append.
            if (placeIndex > gameplayObjects.Count)
            {
                placeIndex = gameplayObjects.Count;
            }
            // Stored on the entry as given; the overloads without speed pass -1.
            go.speed = speed;

            gameplayObjects.Insert(placeIndex, go);

            // Scored like any appended entry, but no candy follow-up is added here.
            AnalyseType(type);
        }

        public void InsertItem(int placeIndex, GameplayObjectType type, float time, int lineIndex)
        {
            InsertItem(placeIndex, type, time, lineIndex, -1);
        }

        /// <summary>
        /// Lane-index variant of InsertItem. It clamps placeIndex first and shortens the following
        /// gap only when that entry is a good spider or candy, so bad spiders, stars and other
        /// items after the insert point keep their gap and move later by time. Unlike the int
        /// AddGameplayObject, it does not range-check lineIndex, and it does not set line.
        /// </summary>
        public void InsertItem(int placeIndex, GameplayObjectType type, float time, int lineIndex, float speed)
        {
            GameplayObject go = new GameplayObject();
            go.type = type;
            go.timeFromLastObject = time;
            go.lineIndex = lineIndex;

            // Clamped before the adjustment check, so an index past the end simply appends with
            // nothing adjusted.
            if (placeIndex > gameplayObjects.Count)
            {
                placeIndex = gameplayObjects.Count;
            }

            if (placeIndex < gameplayObjects.Count)
            {
                // Limits the time-keeping adjustment to the kinds listed in IsGoodSpiderOrCandy.
                if (IsGoodSpiderOrCandy(gameplayObjects[placeIndex].type))
                {
                    gameplayObjects[placeIndex].timeFromLastObject -= time;
                    // Here a zero gap is also raised to 0.1, unlike the line-rule variant, which
                    // keeps 0.
                    if (gameplayObjects[placeIndex].timeFromLastObject <= 0)
                    {
                        gameplayObjects[placeIndex].timeFromLastObject = 0.1f;
                    }
                }
            }
            go.speed = speed;

            gameplayObjects.Insert(placeIndex, go);

            AnalyseType(type);
        }

        /// <summary>
        /// Matches the ten listed good-spider and candy kinds, including the Random and Side forms.
        /// NextItem's check is narrower and leaves out the candies.
        /// </summary>
        private bool IsGoodSpiderOrCandy(GameplayObjectType type)
        {
            return type == GameplayObjectType.CenterCandy || type == GameplayObjectType.CenterGoodSpider ||
                type == GameplayObjectType.RandomCandy || type == GameplayObjectType.RandomGoodSpider ||
                type == GameplayObjectType.SideCandy || type == GameplayObjectType.SideGoodSpider ||
                type == GameplayObjectType.SideLeftCandy || type == GameplayObjectType.SideLeftSpider ||
                type == GameplayObjectType.SideRightCandy || type == GameplayObjectType.SideRightSpider;
        }


        #region InTime Commands

        /// <summary>
        /// Takes an int, so only whole-number speeds can be fixed; passing -1 restores the
        /// interpolated speed.
        /// </summary>
        public void SetStaticSpeed(int speed)
        {
            staticSpeed = speed;
        }
        public void InsertInTime(float time, GameplayObjectType type, float afterTime, LineChanceType line)
        {
            InsertInTime(time, type, afterTime, line, -1f);
        }

        /// <summary>
        /// Places an entry at absolute wave time by walking the cumulative gaps and inserting
        /// before the first entry whose interval from the previous entry contains it. For example,
        /// gaps 1, 2 and 3 give intervals [0,1], [1,3] and [3,6]. Time 2.5 lands in the second, so
        /// the new entry goes at index 1 with gap 1.5 and the old entry's gap drops to 0.5.
        /// </summary>
        public void InsertInTime(float time, GameplayObjectType type, float afterTime, LineChanceType line, float speed)
        {
            float objectStartTime = 0;
            // A time later than the sum of all gaps matches no interval, so nothing is inserted;
            // on an empty list the loop does not run either.
            for (int i = 0; i < gameplayObjects.Count; i++)
            {
                // Both ends are inclusive, so a time equal to an entry's own time matches that
                // entry's interval and is inserted just before it, leaving that entry a gap of 0.
                if (time >= objectStartTime && time <= objectStartTime + gameplayObjects[i].timeFromLastObject)
                {
                    // The gap is measured from objectStartTime, the absolute time of the previous
                    // entry.
                    InsertItem(i, type, time - objectStartTime, line, speed);
                    return;
                }
                // Running sum of gaps, which is the absolute time of entry i and the start of the
                // next interval.
                objectStartTime += gameplayObjects[i].timeFromLastObject;
            }
        }

        public void InsertInTime(float time, GameplayObjectType type, float afterTime, int lineIndex)
        {
            InsertInTime(time, type, afterTime, lineIndex, -1);
        }
        /// <summary>
        /// Same search as the line-rule version, but insertion goes through the lane-index
        /// InsertItem, so the next entry's gap is shortened only for good spiders and candies.
        /// </summary>
        public void InsertInTime(float time, GameplayObjectType type, float afterTime, int lineIndex, float speed)
        {
            float objectStartTime = 0;
            for (int i = 0; i < gameplayObjects.Count; i++)
            {
                if (time >= objectStartTime && time <= objectStartTime + gameplayObjects[i].timeFromLastObject)
                {
                    InsertItem(i, type, time - objectStartTime, lineIndex, speed);
                    return;
                }
                objectStartTime += gameplayObjects[i].timeFromLastObject;
            }
        }

        #endregion


        /// <summary>
        /// distance is cast straight to LineChanceType, so its value must match an enum member; the
        /// packages pass -1, 0 and 1 here.
        /// </summary>
        public void CenterSpider(int distance, float time)
        {
            AddGameplayObject(GameplayObjectType.CenterGoodSpider, time, (LineChanceType)distance);
        }

        /// <summary>
        /// Forces distance to zero or positive before the cast, so LeftSpider(-2, t) and
        /// LeftSpider(2, t) store the same line rule.
        /// </summary>
        public void LeftSpider(int distance, float time)
        {
            if (distance < 0)
            {
                distance = -distance;
            }
            AddGameplayObject(GameplayObjectType.SideLeftSpider, time, (LineChanceType)distance);
        }

        /// <summary>
        /// Mirror of LeftSpider: distance is forced to zero or negative, so RightSpider(2, t) is
        /// stored as (LineChanceType)(-2).
        /// </summary>
        public void RightSpider(int distance, float time)
        {
            if (distance > 0)
            {
                distance = -distance;
            }
            AddGameplayObject(GameplayObjectType.SideRightSpider, time, (LineChanceType)distance);
        }

        /// <summary>
        /// The candy helpers apply the same sign rules as the spider helpers and store pos in tag.
        /// They add no follow-up spider, because _AddGameplayObject skips it.
        /// </summary>
        public void CenterCandy(int distance, int pos, float time)
        {
            GameplayObject go = _AddGameplayObject(GameplayObjectType.CenterCandy, time, (LineChanceType)distance);
            go.tag = pos;
        }

        public void LeftCandy(int distance, int pos, float time)
        {
            if (distance < 0)
            {
                distance = -distance;
            }
            GameplayObject go = _AddGameplayObject(GameplayObjectType.SideLeftCandy, time, (LineChanceType)distance);
            go.tag = pos;
        }

        public void RightCandy(int distance, int pos, float time)
        {
            if (distance > 0)
            {
                distance = -distance;
            }
            GameplayObject go = _AddGameplayObject(GameplayObjectType.SideRightCandy, time, (LineChanceType)distance);
            go.tag = pos;
        }


        /// <summary>
        /// Inserts a random number of entries of the given type at random interior positions.
        /// Random.Range with ints excludes max, so min 1 and max 3 gives 1 or 2 entries. Each entry
        /// gets a random gap from 0.1 to 2 and a random line. Count grows after each insert, which
        /// widens later position choices.
        /// </summary>
        public void AddKind(GameplayObjectType type, int min, int max)
        {
            int count = (UnityEngine.Random.Range(min, max));
            for (int i = 0; i < count; i++)
            {
                // Random.Range(1, Count - 1) picks from 1 to Count minus 2, so an insert never
                // lands before the first entry.
                InsertItem(UnityEngine.Random.Range(1, gameplayObjects.Count - 1), type, UnityEngine.Random.Range(0.1f, 2f), LineChanceType.Random);
            }
        }
        /// <summary>
        /// Like AddKind, but positions start at place; for example, place 5 on a 20-entry list
        /// picks from 5 to 18 for the first insert.
        /// </summary>
        public void InsertKind(GameplayObjectType type, int min, int max, int place)
        {
            int count = (UnityEngine.Random.Range(min, max));
            for (int i = 0; i < count; i++)
            {
                InsertItem(UnityEngine.Random.Range(place, gameplayObjects.Count - 1), type, UnityEngine.Random.Range(0.1f, 2f), LineChanceType.Random);
            }
        }

        /// <summary>
        /// Exact-count variant of AddKind.
        /// </summary>
        public void AddKind(GameplayObjectType type, int count)
        {
            for (int i = 0; i < count; i++)
            {
                InsertItem(UnityEngine.Random.Range(1, gameplayObjects.Count - 1), type, UnityEngine.Random.Range(0.1f, 2f), LineChanceType.Random);
            }
        }

        #region Packages

        /// <summary>
        /// Appends one random pattern per listed level, in order. The 0.1 passed as beforeTime only
        /// marks the gap as non-zero; AddPackage recomputes both times from the wave index.
        /// </summary>
        public void AddPackages(params int[] levels)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                AddPackage(levels[i], 0.1f, 0.1f);
            }
        }

        /// <summary>
        /// Appends one randomly chosen spider pattern for difficulty levels 1 to 10; other levels
        /// add nothing. The first spider of a pattern is spaced by beforeTime and the rest by fixed
        /// gaps or multiples of kTime. Both times shrink from their Max to their Min settings as
        /// the combined wave index grows.
        /// </summary>
        public void AddPackage(int level, float beforeTime, float kTime)
        {
            // Same combined index as CreateNew.
            int targetLevelIndex = levelIndex * 10 + waveIndex;
            // Difficulty fraction over a span of 50: level 3 wave 5 is 35, giving 0.7. Mathf.Lerp
            // clamps t to 0..1, so every index from 50 up uses the Min settings.
            float progress = (float)targetLevelIndex / 50;
            // An empty list, or a caller passing 0, starts the pattern with no lead-in; otherwise
            // the passed value is ignored and replaced by the interpolated one.
            if (gameplayObjects.Count == 0 || beforeTime == 0)
            {
                beforeTime = 0;
            }
            else
            {
                // Runs from MaxBeforeTime at progress 0 to MinBeforeTime at 1; with settings 2 and
                // 1 and progress 0.7 this gives 1.3.
                beforeTime = Mathf.Lerp(SettingsHardness.Main.MaxBeforeTime, SettingsHardness.Main.MinBeforeTime, progress);
            }

            // The kTime argument is always overwritten. With MaxKTime 1, MinKTime 0.5 and progress
            // 0.7 this gives 0.65, so a 0.5 * kTime gap becomes 0.325.
            kTime = Mathf.Lerp(SettingsHardness.Main.MaxKTime, SettingsHardness.Main.MinKTime, progress);

            // Each inner Random.Range upper bound equals its level's number of cases, so every
            // pattern of a level can be chosen.
            switch (level)
            {
                case 1:
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            LeftSpider(0, beforeTime);
                            // Gaps after the first are relative to the previous spider, so these
                            // three arrive beforeTime, then 0.5 * kTime, then another 0.5 * kTime
                            // apart.
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(0, 0.5f * kTime);
                            break;
                        case 1:
                            LeftSpider(0, beforeTime);
                            // Fixed 1.5 gaps do not shrink with progress, unlike multiples of
                            // kTime.
                            LeftSpider(0, 1.5f);
                            LeftSpider(0, 1.5f);
                            CenterSpider(0, 1.5f);
                            break;
                        case 2:
                            RightSpider(0, beforeTime);
                            RightSpider(0, 1.5f);
                            CenterSpider(0, 1.5f);
                            break;
                    }
                    break;
                case 2:
                    switch (UnityEngine.Random.Range(0, 9))
                    {
                        case 0: //spider from under
                            // Uses the lane-index overload with lane 1 and the Static rule,
                            // whereas the other patterns use line rules.
                            AddGameplayObject(GameplayObjectType.SideGoodSpider, beforeTime, 1);
                            break;
                        case 1:
                            LeftSpider(1, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                        case 2:
                            LeftSpider(1, beforeTime);
                            LeftSpider(2, kTime);
                            break;
                        case 3:
                            LeftSpider(2, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                        case 4:
                            LeftSpider(1, beforeTime);
                            // The plain gap of 1 used in patterns 4 to 7 stays the same at every
                            // difficulty, while kTime in patterns 1 to 3 shrinks.
                            CenterSpider(-1, 1);
                            break;
                        case 5:
                            RightSpider(1, beforeTime);
                            CenterSpider(1, 1);
                            break;
                        case 6:
                            RightSpider(0, beforeTime);
                            CenterSpider(-1, 1);
                            break;
                        case 7:
                            LeftSpider(0, beforeTime);
                            CenterSpider(1, 1);
                            break;
                        case 8:
                            LeftSpider(1, beforeTime);
                            LeftSpider(1, 1.5f);
                            LeftSpider(1, 1.5f);
                            CenterSpider(0, 1.5f);
                            break;
                    }
                    break;
                case 3:
                    switch (UnityEngine.Random.Range(0, 9))
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            RightSpider(0, kTime);
                            LeftSpider(0, kTime);
                            break;
                        case 2:
                            RightSpider(1, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            LeftSpider(2, 0.1f * kTime);

                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            CenterSpider(1, 0.1f * kTime);
                            break;
                        case 6:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            break;
                        case 7:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            CenterSpider(1, 0.1f * kTime);
                            break;
                        case 8:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.5f * kTime);
                            LeftSpider(2, 0.5f * kTime);
                            break;
                    }
                    break;
                case 4:
                    switch (UnityEngine.Random.Range(0, 8))
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            RightSpider(1, 1f * kTime);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 1f * kTime);
                            break;
                        case 2:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(2, 0.1f);
                            RightSpider(1, 1f * kTime);
                            break;
                        case 3:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(1, beforeTime);
                            LeftSpider(1, 0.5f * kTime);
                            CenterSpider(-1, 0.2f * kTime);
                            LeftSpider(0, 0.3f * kTime);
                            break;
                        case 5:
                            RightSpider(1, beforeTime);
                            RightSpider(1, 0.4f * kTime);
                            RightSpider(0, 0.4f);
                            CenterSpider(1, 0.2f * kTime);
                            break;
                        case 6:
                            LeftSpider(1, beforeTime);
                            RightSpider(1, 0.25f * kTime);
                            CenterSpider(0, 0.25f * kTime);
                            LeftSpider(0, 0.25f * kTime);
                            break;
                        case 7:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            break;
                    }
                    break;
                case 5:
                    switch (UnityEngine.Random.Range(0, 5))
                    {
                        case 0:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            RightSpider(0, 0.8f * kTime);
                            LeftSpider(0, 0.1f);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.8f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(0, 0.9f * kTime);
                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.1f);
                            LeftSpider(2, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.25f * kTime);
                            RightSpider(2, 0.25f * kTime);
                            LeftSpider(2, 0.25f * kTime);
                            CenterSpider(0, 0.25f * kTime);
                            break;
                    }
                    break;
                case 6:
                    switch (UnityEngine.Random.Range(0, 6))
                    {
                        case 0:
                            LeftSpider(2, beforeTime);
                            LeftSpider(2, 0.3f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.3f * kTime);
                            break;
                        case 1:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            RightSpider(2, 0.3f * kTime);
                            CenterSpider(0, 0.1f);
                            LeftSpider(2, 0.3f * kTime);
                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            LeftSpider(1, beforeTime);
                            LeftSpider(1, 0.2f * kTime);
                            RightSpider(2, 0.1f);
                            CenterSpider(1, 0.3f * kTime);
                            CenterSpider(0, 0.5f * kTime);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(-1, 0.5f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.4f * kTime);
                            break;
                    }
                    break;
                case 7:
                    switch (UnityEngine.Random.Range(0, 8))
                    {
                        case 0:
                            LeftSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(2, 0.5f * kTime);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            LeftSpider(2, 0.5f * kTime);
                            break;
                        case 3:
                            LeftSpider(2, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            LeftSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 6:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            CenterSpider(-1, 0.1f * kTime);
                            break;
                        case 7:
                            RightSpider(2, beforeTime);
                            RightSpider(0, 0.1f);
                            LeftSpider(0, 0.5f * kTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(-1, 0.4f * kTime);
                            CenterSpider(0, 0.1f);
                            break;
                    }
                    break;
                case 8:
                    switch (UnityEngine.Random.Range(0, 7))
                    {
                        case 0:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(0, 0.1f);
                            CenterSpider(1, 0.1f);
                            break;
                        case 1:
                            RightSpider(0, beforeTime);
                            RightSpider(2, 0.2f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            break;
                        case 2:
                            LeftSpider(0, beforeTime);
                            LeftSpider(2, 0.2f * kTime);
                            LeftSpider(2, 0.4f * kTime);
                            break;
                        case 3:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(0, 0.1f);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 4:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            RightSpider(2, 0.3f * kTime);
                            RightSpider(1, 0.3f * kTime);
                            RightSpider(0, 0.3f * kTime);
                            break;
                        case 5:
                            RightSpider(0, beforeTime);
                            RightSpider(2, 0.1f);
                            RightSpider(2, 0.5f * kTime);
                            LeftSpider(0, 0.4f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 6:
                            LeftSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            CenterSpider(1, 0.1f);
                            break;
                    }
                    break;
                case 9:
                    switch (UnityEngine.Random.Range(0, 5))
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(0, 0.9f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 1:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            break;
                        case 2:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.1f);
                            RightSpider(2, 0.1f);
                            break;
                        case 3:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.1f);
                            break;
                        case 4:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            RightSpider(0, 0.3f * kTime);
                            RightSpider(1, 0.3f * kTime);
                            RightSpider(2, 0.3f * kTime);
                            break;
                    }
                    break;
                case 10:
                    switch (UnityEngine.Random.Range(0, 5))
                    {
                        case 0:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(0, 0.1f);
                            break;
                        case 1:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.1f);
                            RightSpider(2, 0.1f);
                            LeftSpider(2, 0.9f * kTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(0, 0.1f);

                            break;
                        case 2:
                            CenterSpider(0, beforeTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(-1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            RightSpider(0, 0.1f);
                            break;
                        case 3:
                            RightSpider(2, beforeTime);
                            RightSpider(0, 0.2f * kTime);
                            LeftSpider(0, 0.2f * kTime);
                            LeftSpider(2, 0.2f * kTime);
                            CenterSpider(1, 0.2f * kTime);
                            CenterSpider(-1, 0.2f * kTime);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(1, 0.1f);
                            RightSpider(1, 0.9f * kTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.1f);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Deterministic twin of the random AddPackage: the caller picks the pattern by index, and
        /// beforeTime starts from 0.1. Levels 2 to 10 hold the same patterns in the same order as
        /// the random version. Level 1 swaps the last two spiders of pattern 1 and adds patterns 3
        /// and 4. An unknown level or index adds nothing.
        /// </summary>
        public void AddPackage(int level, int index)
        {
            int targetLevelIndex = levelIndex * 10 + waveIndex;
            float progress = (float)targetLevelIndex / 50;
            // Starts non-zero, so only an empty list makes the first gap 0.
            float beforeTime = 0.1f;
            if (gameplayObjects.Count == 0 || beforeTime == 0)
            {
                beforeTime = 0;
            }
            else
            {
                beforeTime = Mathf.Lerp(SettingsHardness.Main.MaxBeforeTime, SettingsHardness.Main.MinBeforeTime, progress);
            }

            // Interpolated exactly as in the random AddPackage.
            float kTime = Mathf.Lerp(SettingsHardness.Main.MaxKTime, SettingsHardness.Main.MinKTime, progress);

            switch (level)
            {
                case 1:
                    switch (index)
                    {
                        case 0:
                            LeftSpider(0, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(0, 0.5f * kTime);
                            break;
                        case 1:
                            LeftSpider(0, beforeTime);
                            LeftSpider(0, 1.5f);
                            CenterSpider(0, 1.5f);
                            LeftSpider(0, 1.5f);
                            break;
                        case 2:
                            RightSpider(0, beforeTime);
                            RightSpider(0, 1.5f);
                            CenterSpider(0, 1.5f);
                            break;
                        // Patterns 3 and 4 exist only in this indexed version and use a fixed gap
                        // of 2.
                        case 3:
                            LeftSpider(0, beforeTime);
                            RightSpider(0, 2);
                            break;
                        case 4:
                            CenterSpider(0, beforeTime);
                            RightSpider(0, 2);
                            break;
                    }
                    break;
                case 2:
                    switch (index)
                    {
                        case 0: //spider from under
                            AddGameplayObject(GameplayObjectType.SideGoodSpider, beforeTime, 1);
                            break;
                        case 1:
                            LeftSpider(1, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                        case 2:
                            LeftSpider(1, beforeTime);
                            LeftSpider(2, kTime);
                            break;
                        case 3:
                            LeftSpider(2, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                        case 4:
                            LeftSpider(1, beforeTime);
                            CenterSpider(-1, 1);
                            break;
                        case 5:
                            RightSpider(1, beforeTime);
                            CenterSpider(1, 1);
                            break;
                        case 6:
                            RightSpider(0, beforeTime);
                            CenterSpider(-1, 1);
                            break;
                        case 7:
                            LeftSpider(0, beforeTime);
                            CenterSpider(1, 1);
                            break;
                        case 8:
                            LeftSpider(1, beforeTime);
                            LeftSpider(1, 1.5f);
                            LeftSpider(1, 1.5f);
                            CenterSpider(0, 1.5f);
                            break;
                    }
                    break;
                case 3:
                    switch (index)
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            RightSpider(0, kTime);
                            LeftSpider(0, kTime);
                            break;
                        case 2:
                            RightSpider(1, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            LeftSpider(2, 0.1f * kTime);

                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            CenterSpider(1, 0.1f * kTime);
                            break;
                        case 6:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            break;
                        case 7:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            CenterSpider(1, 0.1f * kTime);
                            break;
                        case 8:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.5f * kTime);
                            LeftSpider(2, 0.5f * kTime);
                            break;
                    }
                    break;
                case 4:
                    switch (index)
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            RightSpider(1, 1f * kTime);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 1f * kTime);
                            break;
                        case 2:
                            CenterSpider(-1, beforeTime);
                            LeftSpider(2, 0.1f);
                            RightSpider(1, 1f * kTime);
                            break;
                        case 3:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(1, beforeTime);
                            LeftSpider(1, 0.5f * kTime);
                            CenterSpider(-1, 0.2f * kTime);
                            LeftSpider(0, 0.3f * kTime);
                            break;
                        case 5:
                            RightSpider(1, beforeTime);
                            RightSpider(1, 0.4f * kTime);
                            RightSpider(0, 0.4f);
                            CenterSpider(1, 0.2f * kTime);
                            break;
                        case 6:
                            LeftSpider(1, beforeTime);
                            RightSpider(1, 0.25f * kTime);
                            CenterSpider(0, 0.25f * kTime);
                            LeftSpider(0, 0.25f * kTime);
                            break;
                        case 7:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            break;
                    }
                    break;
                case 5:
                    switch (index)
                    {
                        case 0:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            RightSpider(0, 0.8f * kTime);
                            LeftSpider(0, 0.1f);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.8f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(0, 0.9f * kTime);
                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            RightSpider(1, 0.1f);
                            LeftSpider(2, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.25f * kTime);
                            RightSpider(2, 0.25f * kTime);
                            LeftSpider(2, 0.25f * kTime);
                            CenterSpider(0, 0.25f * kTime);
                            break;
                    }
                    break;
                case 6:
                    switch (index)
                    {
                        case 0:
                            LeftSpider(2, beforeTime);
                            LeftSpider(2, 0.3f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.3f * kTime);
                            break;
                        case 1:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            RightSpider(2, 0.3f * kTime);
                            CenterSpider(0, 0.1f);
                            LeftSpider(2, 0.3f * kTime);
                            break;
                        case 3:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(1, 0.1f);
                            break;
                        case 4:
                            LeftSpider(1, beforeTime);
                            LeftSpider(1, 0.2f * kTime);
                            RightSpider(2, 0.1f);
                            CenterSpider(1, 0.3f * kTime);
                            CenterSpider(0, 0.5f * kTime);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(-1, 0.5f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.4f * kTime);
                            break;
                    }
                    break;
                case 7:
                    switch (index)
                    {
                        case 0:
                            LeftSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(2, 0.5f * kTime);
                            break;
                        case 1:
                            RightSpider(2, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            break;
                        case 2:
                            RightSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            LeftSpider(2, 0.5f * kTime);
                            break;
                        case 3:
                            LeftSpider(2, beforeTime);
                            CenterSpider(-1, 0.9f * kTime);
                            LeftSpider(1, 0.1f);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            break;
                        case 5:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 6:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            CenterSpider(-1, 0.1f * kTime);
                            break;
                        case 7:
                            RightSpider(2, beforeTime);
                            RightSpider(0, 0.1f);
                            LeftSpider(0, 0.5f * kTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(-1, 0.4f * kTime);
                            CenterSpider(0, 0.1f);
                            break;
                    }
                    break;
                case 8:
                    switch (index)
                    {
                        case 0:
                            CenterSpider(-1, beforeTime);
                            CenterSpider(0, 0.1f);
                            CenterSpider(1, 0.1f);
                            break;
                        case 1:
                            RightSpider(0, beforeTime);
                            RightSpider(2, 0.2f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            break;
                        case 2:
                            LeftSpider(0, beforeTime);
                            LeftSpider(2, 0.2f * kTime);
                            LeftSpider(2, 0.4f * kTime);
                            break;
                        case 3:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(0, 0.1f);
                            CenterSpider(-1, 0.1f);
                            break;
                        case 4:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            RightSpider(2, 0.3f * kTime);
                            RightSpider(1, 0.3f * kTime);
                            RightSpider(0, 0.3f * kTime);
                            break;
                        case 5:
                            RightSpider(0, beforeTime);
                            RightSpider(2, 0.1f);
                            RightSpider(2, 0.5f * kTime);
                            LeftSpider(0, 0.4f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 6:
                            LeftSpider(2, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            RightSpider(2, 0.4f * kTime);
                            CenterSpider(1, 0.1f);
                            break;
                    }
                    break;
                case 9:
                    switch (index)
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(0, 0.9f * kTime);
                            LeftSpider(2, 0.1f);
                            break;
                        case 1:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            break;
                        case 2:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.1f);
                            RightSpider(2, 0.1f);
                            break;
                        case 3:
                            CenterSpider(1, beforeTime);
                            CenterSpider(1, 0.9f * kTime);
                            CenterSpider(0, 0.1f);
                            RightSpider(2, 0.1f);
                            break;
                        case 4:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            RightSpider(0, 0.3f * kTime);
                            RightSpider(1, 0.3f * kTime);
                            RightSpider(2, 0.3f * kTime);
                            break;
                    }
                    break;
                case 10:
                    switch (index)
                    {
                        case 0:
                            LeftSpider(0, beforeTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.9f * kTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(0, 0.1f);
                            break;
                        case 1:
                            RightSpider(0, beforeTime);
                            RightSpider(1, 0.1f);
                            RightSpider(2, 0.1f);
                            LeftSpider(2, 0.9f * kTime);
                            LeftSpider(1, 0.1f);
                            LeftSpider(0, 0.1f);

                            break;
                        case 2:
                            CenterSpider(0, beforeTime);
                            CenterSpider(1, 0.1f);
                            CenterSpider(-1, 0.1f);
                            RightSpider(2, 0.9f * kTime);
                            RightSpider(1, 0.1f);
                            RightSpider(0, 0.1f);
                            break;
                        case 3:
                            RightSpider(2, beforeTime);
                            RightSpider(0, 0.2f * kTime);
                            LeftSpider(0, 0.2f * kTime);
                            LeftSpider(2, 0.2f * kTime);
                            CenterSpider(1, 0.2f * kTime);
                            CenterSpider(-1, 0.2f * kTime);
                            break;
                        case 4:
                            RightSpider(2, beforeTime);
                            LeftSpider(1, 0.1f);
                            CenterSpider(1, 0.1f);
                            RightSpider(1, 0.9f * kTime);
                            LeftSpider(2, 0.1f);
                            CenterSpider(-1, 0.1f);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds one candy followed by one spider on the same side, chosen at random for levels 1 to
        /// 4. Unlike the other packages, beforeTime and kTime are used exactly as passed, with no
        /// interpolation and no special case for an empty list. pos is stored in each candy's tag.
        /// </summary>
        public void AddOneSpiderOneCandyPackage(int level, float beforeTime, float kTime, int pos)
        {
            switch (level)
            {
                case 1:
                    // The Random.Range ends match the case counts: 8, 10, 4 and 2 patterns for
                    // levels 1 to 4.
                    switch (UnityEngine.Random.Range(0, 8))
                    {
                        case 0:
                            // The candy comes first with beforeTime, and the spider follows kTime
                            // later.
                            LeftCandy(0, pos, beforeTime);
                            LeftSpider(1, kTime);
                            break;
                        case 1:
                            LeftCandy(1, pos, beforeTime);
                            LeftSpider(1, kTime);
                            break;

                        case 2:
                            RightCandy(0, pos, beforeTime);
                            RightSpider(1, kTime);
                            break;
                        case 3:
                            RightCandy(1, pos, beforeTime);
                            RightSpider(1, kTime);
                            break;

                        case 4:
                            CenterCandy(-1, pos, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                        case 5:
                            CenterCandy(0, pos, beforeTime);
                            CenterSpider(-1, kTime);
                            break;

                        case 6:
                            CenterCandy(0, pos, beforeTime);
                            CenterSpider(1, kTime);
                            break;
                        case 7:
                            CenterCandy(1, pos, beforeTime);
                            CenterSpider(1, kTime);
                            break;
                    }
                    break;
                case 2:
                    switch (UnityEngine.Random.Range(0, 10))
                    {
                        case 0:
                            LeftCandy(1, pos, beforeTime);
                            LeftSpider(0, kTime);
                            break;
                        case 1:
                            LeftCandy(0, pos, beforeTime);
                            LeftSpider(2, kTime);
                            break;
                        case 2:
                            LeftCandy(1, pos, beforeTime);
                            LeftSpider(2, kTime);
                            break;
                        case 3:
                            LeftCandy(2, pos, beforeTime);
                            LeftSpider(2, kTime);
                            break;

                        case 4:
                            RightCandy(1, pos, beforeTime);
                            RightSpider(0, kTime);
                            break;
                        case 5:
                            RightCandy(0, pos, beforeTime);
                            RightSpider(2, kTime);
                            break;
                        case 6:
                            RightCandy(1, pos, beforeTime);
                            RightSpider(2, kTime);
                            break;
                        case 7:
                            RightCandy(2, pos, beforeTime);
                            RightSpider(2, kTime);
                            break;

                        case 8:
                            CenterCandy(-1, pos, beforeTime);
                            CenterSpider(0, kTime);
                            break;
                        case 9:
                            CenterCandy(1, pos, beforeTime);
                            CenterSpider(0, kTime);
                            break;
                    }
                    break;
                case 3:
                    switch (UnityEngine.Random.Range(0, 4))
                    {
                        case 0:
                            RightCandy(2, pos, beforeTime);
                            RightSpider(1, kTime);
                            break;
                        case 1:
                            LeftCandy(2, pos, beforeTime);
                            LeftSpider(1, kTime);
                            break;
                        case 2:
                            CenterCandy(-1, pos, beforeTime);
                            CenterSpider(1, kTime);
                            break;
                        case 3:
                            CenterCandy(1, pos, beforeTime);
                            CenterSpider(-1, kTime);
                            break;
                    }
                    break;
                case 4:
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            LeftCandy(2, pos, beforeTime);
                            LeftSpider(0, kTime);
                            break;
                        case 1:
                            RightCandy(2, pos, beforeTime);
                            RightSpider(0, kTime);
                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// Candy-and-spider patterns for levels 1 to 5, timed with the same beforeTime and kTime
        /// interpolation as AddPackage. Candies come from the tag-setting helpers, so spiders
        /// appear only where a pattern lists them.
        /// </summary>
        public void AddCandyPackage(int level, float beforeTime, float kTime)
        {
            int targetLevelIndex = levelIndex * 10 + waveIndex;
            float progress = (float)targetLevelIndex / 50;
            if (gameplayObjects.Count == 0 || beforeTime == 0)
            {
                beforeTime = 0;
            }
            else
            {
                beforeTime = Mathf.Lerp(SettingsHardness.Main.MaxBeforeTime, SettingsHardness.Main.MinBeforeTime, progress);
            }

            // Same interpolation as AddPackage; the passed kTime is discarded.
            kTime = Mathf.Lerp(SettingsHardness.Main.MaxKTime, SettingsHardness.Main.MinKTime, progress);

            switch (level)
            {
                case 1:
                    switch (UnityEngine.Random.Range(0, 5))
                    {
                        case 0:
                            // The second argument is the pos stored in the candy's tag.
                            LeftCandy(0, 1, beforeTime);
                            LeftSpider(0, 0.1f);
                            CenterCandy(0, 1, 0.4f * kTime);
                            CenterSpider(0, 0.1f);
                            RightCandy(0, 1, 0.4f * kTime);
                            RightSpider(0, 0.1f);
                            break;
                        case 1:
                            CenterCandy(-1, 1, beforeTime);
                            CenterSpider(-1, 1f * kTime);
                            break;
                        case 2:
                            LeftCandy(2, 2, beforeTime);
                            LeftSpider(0, 1f * kTime);
                            break;
                        case 3:
                            CenterCandy(1, 1, beforeTime);
                            CenterSpider(0, 1f * kTime);
                            break;
                        case 4:
                            RightCandy(1, 1, beforeTime);
                            RightSpider(0, 1f * kTime);
                            break;
                    }
                    break;
                case 2:
                    // Random.Range(0, 1) always yields 0, so level 2 has a single pattern.
                    switch (UnityEngine.Random.Range(0, 1))
                    {
                        case 0:
                            CenterCandy(0, 2, beforeTime);
                            LeftCandy(1, 1, 0.5f * kTime);
                            LeftSpider(2, 0.25f * kTime);
                            CenterSpider(-1, 0.25f * kTime);
                            break;
                    }
                    break;
                case 3:
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            RightCandy(2, 0, beforeTime);
                            RightCandy(1, 1, 0.1f);
                            RightSpider(2, 0.3f * kTime);
                            RightCandy(0, 2, 0.3f * kTime);
                            RightSpider(1, 0.3f * kTime);
                            RightSpider(0, 0.1f);
                            break;
                        case 1:
                            CenterCandy(1, 1, beforeTime);
                            CenterSpider(0, 0.5f * kTime);
                            CenterCandy(-1, 2, 0.4f * kTime);
                            break;
                    }
                    break;
                case 4:
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            RightSpider(2, beforeTime);
                            RightSpider(1, 0.1f * kTime);
                            RightSpider(0, 0.3f * kTime);
                            RightCandy(0, 0, 0.3f * kTime);
                            RightCandy(1, 1, 0.3f);
                            RightCandy(2, 2, 0.3f * kTime);
                            break;
                        case 1:
                            LeftCandy(1, 2, beforeTime);
                            RightCandy(1, 1, 0.3f * kTime);
                            RightSpider(2, 0.2f * kTime);
                            LeftSpider(2, 0.3f * kTime);
                            break;
                    }
                    break;
                case 5:
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            RightCandy(2, 0, beforeTime);
                            RightCandy(0, 0, 0.3f * kTime);
                            RightSpider(0, 0.6f * kTime);
                            break;
                        case 1:
                            LeftCandy(0, 2, beforeTime);
                            RightCandy(0, 2, 0.1f);
                            LeftSpider(2, 0.3f * kTime);
                            RightSpider(2, 0.3f * kTime);
                            CenterCandy(0, 0, 0.1f);
                            CenterSpider(0, 0.3f * kTime);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Linear scan that stops at the first match; returns false on an empty list.
        /// </summary>
        public bool HasThisType(GameplayObjectType targetType)
        {
            foreach (var gameplayObject in gameplayObjects)
            {
                if (gameplayObject.type == targetType)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Clears the content and everything AnalyseType accumulated. This must happen before
        /// rebuilding, because maximumScore and goodSpidersCount only ever grow as entries are
        /// added. Play counters and saved records are untouched.
        /// </summary>
        void ResetAll()
        {
            itemIndex = maximumScore = goodSpidersCount = 0;
            gameplayObjects.Clear();
        }

        /// <summary>
        /// Grades a score against maximumScore: three stars need the full threshold and
        /// AGoodSpiderGoesWrong false, two stars need 90 percent, and one star needs 0 percent.
        /// With maximumScore 1000, a score of 1000 gives 3, or 2 if AGoodSpiderGoesWrong is set;
        /// 950 gives 2; 500 gives 1; only a negative score gives 0.
        /// </summary>
        public int HowManyStars(int earnedPoints)
        {
            int fullPointsToStars = 0;
            // After the combo intro level the three-star threshold goes through starsPercent[2]
            // and an int cast; with that value at 1 it equals maximumScore apart from float
            // rounding.
            if ((levelIndex * 10 + waveIndex) > SettingsLevels.Main.ComboIntroLevel)
            {
                fullPointsToStars = (int)(maximumScore * starsPercent[2]);
            }
            else
            {
                fullPointsToStars = maximumScore;
            }
            if (earnedPoints >= fullPointsToStars && AGoodSpiderGoesWrong == false)
            {
                return 3;
            }
            else
            {
                // (int) truncates: 0.9 of 1005 is 904.5, so 904 points earn two stars.
                int twoStarPointsLess = (int)(maximumScore * starsPercent[1]);
                if (earnedPoints >= twoStarPointsLess)
                {
                    return 2;
                }
                else
                {
                    // With starsPercent[0] at 0 the threshold is 0, so any non-negative score
                    // earns at least one star.
                    int oneStarPointsLess = (int)(maximumScore * starsPercent[0]);
                    if (earnedPoints >= oneStarPointsLess)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// Threshold points for a given star count, computed the same way as in HowManyStars; the
        /// AGoodSpiderGoesWrong condition for three stars is not part of it.
        /// </summary>
        public int GetPointsOfStars(int stars)
        {
            switch (stars)
            {
                case 3:
                    if ((levelIndex * 10 + waveIndex) > SettingsLevels.Main.ComboIntroLevel)
                    {
                        return (int)(maximumScore * starsPercent[2]);
                    }
                    else
                    {
                        return maximumScore;
                    }
                case 2:
                    return (int)(maximumScore * starsPercent[1]);
                case 1:
                    return (int)(maximumScore * starsPercent[0]);
                // Any star count other than 1, 2 or 3 gives 0.
                default:
                    return (int)((float)maximumScore * 0);
            }
        }

        /// <summary>
        /// Adds the best possible points for one entry of the given type to maximumScore and counts
        /// good spiders. Every add and insert path calls it, so the ceiling reflects the list built
        /// since the last ResetAll. Kinds not listed, such as Gift, Champagne or BigSickSpider, add
        /// nothing.
        /// </summary>
        void AnalyseType(GameplayObjectType type)
        {
            switch (type)
            {
                case GameplayObjectType.SideLeftSpider:
                case GameplayObjectType.CenterGoodSpider:
                case GameplayObjectType.SideRightSpider:
                case GameplayObjectType.RandomGoodSpider:
                case GameplayObjectType.SideGoodSpider:
                    // Base value for any good spider, which is also counted in goodSpidersCount
                    // below.
                    maximumScore += SettingsPoints.Main.EachSpiderPoints;
                    // Past the combo intro level each good spider can also earn a full combo, so
                    // the ceiling grows by ComboUnit * MaxCombo. For example, 10 base points with
                    // ComboUnit 2 and MaxCombo 5 makes 20 per good spider.
                    if ((levelIndex * 10 + waveIndex) > SettingsLevels.Main.ComboIntroLevel)
                    {
                        maximumScore += SettingsPoints.Main.ComboUnit * SettingsPoints.Main.MaxCombo;
                    }
                    goodSpidersCount++;
                    break;
                case GameplayObjectType.BigSpider:
                case GameplayObjectType.NormalSpider:
                case GameplayObjectType.FastSpider:
                    // Indexed by the offset from BigSpider, so BadSpiderPositivePoints must be
                    // ordered like the enum values starting at BigSpider.
                    maximumScore += SettingsPoints.Main.BadSpiderPositivePoints[(int)type - (int)GameplayObjectType.BigSpider];
                    break;
                case GameplayObjectType.RandomBadSpider:
                    // A random bad spider is valued at element 2 of the same array.
                    maximumScore += SettingsPoints.Main.BadSpiderPositivePoints[2];
                    break;
                case GameplayObjectType.SideLeftCandy:
                case GameplayObjectType.CenterCandy:
                case GameplayObjectType.SideRightCandy:
                case GameplayObjectType.RandomCandy:
                    // RandomCandy is priced like a concrete candy. It reaches this case through
                    // paths that do not resolve it first, such as the insert methods and the
                    // lane-index add.
                    maximumScore += SettingsPoints.Main.CandyPoints;
                    break;
                case GameplayObjectType.GoldenStar:
                case GameplayObjectType.SilverStar:
                case GameplayObjectType.BronzeStar:
                    // Same offset scheme as the bad spiders, starting at GoldenStar; RandomStar
                    // uses element 2.
                    maximumScore += SettingsPoints.Main.StarPoints[(int)type - (int)GameplayObjectType.GoldenStar];
                    break;
                case GameplayObjectType.RandomStar:
                    maximumScore += SettingsPoints.Main.StarPoints[2];
                    break;
            }
        }

        public int GetFullPoints()
        {
            return maximumScore;
        }
        /// <summary>
        /// percent is a 0 to 1 fraction, not 0 to 100: 0.5 of 1000 gives 500, and the result is
        /// truncated.
        /// </summary>
        public int GetScoreOfPercent(float percent)
        {
            return (int)(percent * maximumScore);
        }

        #region HIGH SCORES

        /// <summary>
        /// Stars and best time share one int, stars * 1000 + time; 2 stars and time 87 store 2087.
        /// This round-trips only while bestTime stays between 0 and 999. Keys are built by joining
        /// text, so level 1 wave 2 writes wts12 and wp12.
        /// </summary>
        public void SaveOnDisk()
        {
            string starsKeyTime = "wts" + levelIndex + waveIndex;
            PlayerPrefs.SetInt(starsKeyTime, (bestStars * 1000) + bestTime);
            PlayerPrefs.SetInt("wp" + levelIndex + waveIndex, bestPoints);
        }
        /// <summary>
        /// Unpacks the stars-and-time int written by SaveOnDisk. A missing key reads as 0, so a
        /// wave never played has zero stars, time and points.
        /// </summary>
        public void LoadFromDisk()
        {
            string starsKeyTime = "wts" + levelIndex + waveIndex;
            int gettedStarsTime = PlayerPrefs.GetInt(starsKeyTime, 0);
            // Integer division and remainder undo the packing: 2087 gives 2 stars and time 87.
            bestStars = gettedStarsTime / 1000;
            bestTime = gettedStarsTime % 1000;
            bestPoints = PlayerPrefs.GetInt("wp" + levelIndex + waveIndex, 0);
        }


        /// <summary>
        /// Grades the run and merges it into the saved records, then writes them. Stars only
        /// improve outside minigames, points improve in both modes, and any improvement over an
        /// existing non-zero record unlocks NeverEnough.
        /// </summary>
        public void AnalyseAndSaveNewScores(int time, int points)
        {
            int pointsStars = HowManyStars(points);
            // While a minigame is active the star record is left alone.
            if (GameController.Main.minigames.IsActive == false)
            {
                if (pointsStars > bestStars)
                {
                    if (bestStars > 0)
                    {
                        GameController.Main.UnlockAchivement(AchievementIDs.NeverEnough);
                    }
                    bestStars = pointsStars;
                }
            }
                // Runs in both modes; a first non-zero score is recorded without the achievement
                // because bestPoints is still 0.
                if (points > bestPoints)
                {
                    if (bestPoints > 0)
                    {
                        GameController.Main.UnlockAchivement(AchievementIDs.NeverEnough);
                    }
                    bestPoints = points;
                }



            // A stored 0 stands for no time yet, so the first run's time is taken whatever it is.
            if (bestTime == 0)
            {
                bestTime = time;
            }
            else
            {
                // In minigames the larger time is kept; otherwise the smaller time wins.
                if (GameController.Main.minigames.IsActive)
                {
                    bestTime = Mathf.Max(time, bestTime);
                }
                else
                {
                    bestTime = Mathf.Min(time, bestTime);
                }
            }

            // Every call writes both keys, even when nothing changed.
            SaveOnDisk();
        }

        /// <summary>
        /// Zeroes the three records and saves them, so LoadFromDisk afterwards reads the wave as
        /// never played.
        /// </summary>
        public void ResetHighscores()
        {
            bestTime = 0;
            bestStars = 0;
            bestPoints = 0;
            SaveOnDisk();
        }


        #endregion

        #region INTROS
        /// <summary>
        /// Adds one or two gifts from index 5 and one or two champagnes from index 6. It then puts
        /// a fixed opening of gift, champagne and a right-side spider ahead of the old first entry.
        /// The old first gap is set to 10 before these inserts so their gaps come out of it: if
        /// that entry is a good spider or candy, its gap goes 9.9, 9.8 and finally 8.8, so it still
        /// arrives 10 after the start. The list must not be empty.
        /// </summary>
        public void AddGiftAndChampagneIntroPackage()
        {
            // Random.Range(1, 3) gives one or two of each, at random indices starting from 5 and 6
            // and ending at Count minus 2.
            InsertKind(GameplayObjectType.Gift, 1, 3, 5);
            InsertKind(GameplayObjectType.Champagne, 1, 3, 6);

            gameplayObjects[0].timeFromLastObject = 10;
            InsertItem(0, GameplayObjectType.Gift, 0.1f, 1);
            InsertItem(1, GameplayObjectType.Champagne, 0.1f, 2);
            InsertItem(2, GameplayObjectType.SideRightSpider, 1, LineChanceType.OneLineDistanceLeft);
        }
        /// <summary>
        /// Moves the old first entry to 10 after the start and slips a centre candy and a centre
        /// spider in front of it. Both inserts use the line-rule variant, which always subtracts,
        /// so the old first gap ends at 9.8. InsertItem adds no automatic follow-up, which is why
        /// the spider is inserted explicitly.
        /// </summary>
        public void AddCandyIntroPackage()
        {
            gameplayObjects[0].timeFromLastObject = 10;
            InsertItem(0, GameplayObjectType.CenterCandy, 0.1f, LineChanceType.SameColor);
            InsertItem(1, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.SameColor);
        }
        /// <summary>
        /// Puts a single centre spider 0.1 after the start; the old first entry's gap becomes 9.9.
        /// </summary>
        public void AddComboIntroPackage()
        {
            gameplayObjects[0].timeFromLastObject = 10;
            InsertItem(0, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.OneLineDistanceLeft);
        }
        /// <summary>
        /// Each index refers to the list as it stands after the earlier inserts, so every star
        /// shifts later targets by one, and indices past the end append. Through the lane-index
        /// insert, the following gap is shortened only when the entry after a star is a good spider
        /// or candy.
        /// </summary>
        public void AddStarIntroPackage()
        {
            InsertItem(3, GameplayObjectType.GoldenStar, 2, 1);
            InsertItem(6, GameplayObjectType.SilverStar, 2, 1);
            InsertItem(9, GameplayObjectType.GoldenStar, 2, 1);
            InsertItem(11, GameplayObjectType.BronzeStar, 2, 1);
        }
        /// <summary>
        /// Inserts a fixed layout of one bad-spider kind chosen by type 0 to 3; other values add
        /// nothing. Types 0, 1 and 3 use random lines and shorten the following gap
        /// unconditionally. Type 2 places fast spiders in fixed lanes through the lane-index
        /// insert.
        /// </summary>
        public void AddBadSpiderIntroPackage(int type)
        {
            switch (type)
            {
                case 0:
                    InsertItem(1, GameplayObjectType.NormalSpider, 3, LineChanceType.Random);
                    InsertItem(2, GameplayObjectType.NormalSpider, 10, LineChanceType.Random);
                    InsertItem(5, GameplayObjectType.NormalSpider, 3, LineChanceType.Random);
                    InsertItem(10, GameplayObjectType.NormalSpider, 3, LineChanceType.Random);
                    break;
                case 1:
                    InsertItem(2, GameplayObjectType.BigSpider, 6, LineChanceType.Random);
                    InsertItem(5, GameplayObjectType.BigSpider, 3, LineChanceType.Random);
                    InsertItem(10, GameplayObjectType.BigSpider, 3, LineChanceType.Random);
                    InsertItem(12, GameplayObjectType.BigSpider, 3, LineChanceType.Random);
                    InsertItem(16, GameplayObjectType.BigSpider, 3, LineChanceType.Random);
                    break;
                case 2:
                    // These are lane-index inserts, so each following gap is shortened only when
                    // that entry is a good spider or candy.
                    InsertItem(3, GameplayObjectType.FastSpider, 1, 1);
                    InsertItem(4, GameplayObjectType.FastSpider, 5, 0);
                    InsertItem(7, GameplayObjectType.FastSpider, 2, 1);
                    InsertItem(10, GameplayObjectType.FastSpider, 3, 2);
                    InsertItem(12, GameplayObjectType.FastSpider, 4, 1);
                    break;
                case 3:
                    // BigSickSpider is not among the kinds AnalyseType scores, so these entries
                    // leave maximumScore unchanged.
                    InsertItem(4, GameplayObjectType.BigSickSpider, 6, LineChanceType.Random);
                    InsertItem(5, GameplayObjectType.BigSickSpider, 10, LineChanceType.Random);
                    InsertItem(10, GameplayObjectType.BigSickSpider, 3, LineChanceType.Random);
                    break;
            }
        }
        #endregion
    }
}
