/*
 * Keeps walking spiders on the same line from bunching up. Each ControlTraffic call compares every
 * pair of controllable spiders that share a lineIndex. When their Degree values are closer than
 * Settings.Main.TrafficDegreeDifference, it picks one by direction and type and calls CommonFaster
 * on it. Spiders join or leave only through a queue that is applied at the end of the call, so the
 * list never changes while it is being scanned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.MyScripts
{

    /// <summary>
    /// A queued add or remove request; this struct is separate from the global SpiderState enum
    /// that HasNotConditionToControl compares against.
    /// </summary>
    struct SpiderState
    {
        public Spider spider;
        public bool add;
        public SpiderState(Spider spider, bool add)
        {
            this.spider = spider;
            this.add = add;
        }
    }

    public class TrafficController
    {           

        public static TrafficController Main;

        List<Spider> spiders = new List<Spider>();
        /// <summary>
        /// Pending changes in request order. A spider added and then removed in the same call ends
        /// up absent, and adding the same spider twice lists it twice.
        /// </summary>
        List<SpiderState> addRemoveSpiders = new List<SpiderState>();
       
        public TrafficController()
        {
            Main = this;
        }
                
        public void AddSpider(Spider spider)
        {
            addRemoveSpiders.Add(new SpiderState(spider, true));
        }

        public void RemoveSpider(Spider spider)
        {
            addRemoveSpiders.Add(new SpiderState(spider, false));
        }

        /// <summary>
        /// The whole call is skipped while Gameplay.Main.ItIsWind is true, so queued adds and
        /// removes wait for a later call.
        /// </summary>
        public void ControlTraffic()
        {

            if (Gameplay.Main.ItIsWind)
                return;

            for (int i = 0; i < 3; i++)
            {
                foreach (Spider s1 in spiders)
                {
                    if (HasNotConditionToControl(s1))
                        continue;

                    // Only s1 must be active. When both spiders of a close pair are active, the
                    // pair is met from both sides, so CommonFaster can run for it twice in one
                    // call.
                    if (s1.IsActive && s1.lineIndex == i)
                    {
                        foreach (Spider s2 in spiders)
                        {
                            if (HasNotConditionToControl(s2))
                                continue;

                            if (s2.lineIndex == i && s2 != s1 && Math.Abs(s2.Degree - s1.Degree) < Settings.Main.TrafficDegreeDifference)
                            {
                                Spider furtherSpider = GetFurtherSpider(s1, s2);
                                if (furtherSpider != null)
                                {
                                    furtherSpider.CommonFaster();
                                }
                            }
                        }
                    }
                }
            }

            // The queue is applied after the scans because changing a List inside its foreach
            // throws InvalidOperationException; removing a spider that is not listed does nothing.
            foreach (SpiderState s in addRemoveSpiders)
            {
                if (s.add)
                    spiders.Add(s.spider);
                else
                    spiders.Remove(s.spider);
            }
            addRemoveSpiders.Clear();
        }

        private bool HasNotConditionToControl(Spider spider)
        {
            // Returns true for frozen spiders, for spiders with either lock flag set, and for any
            // state other than Walking; such spiders are ignored on both sides of a pair.
            return spider.freezed || spider.IsLock || spider.Locked || spider.state != global::SpiderState.Walking;
        }

        /// <summary>
        /// find further spider between speeds based on spider types.
        /// </summary>
        /// <param name="firstSpider">first spider</param>
        /// <param name="secondSpider">second spider</param>
        private Spider GetFurtherSpider(Spider firstSpider, Spider secondSpider)
        {            

            Spider s1, s2;
            Spider furtherSpider = null;
            // s1 is the lower Degree when the level is not clockwise and the higher Degree when it
            // is, and equal Degrees put secondSpider in s1. Example: not clockwise, with Degrees
            // 30 and 40, s1 is the 30 spider.
            if (!GameController.Main.CurrentLevel.IsClockwise){
                if (firstSpider.Degree < secondSpider.Degree){
                    s1 = firstSpider;
                    s2 = secondSpider;
                }
                else{
                    s1 = secondSpider;
                    s2 = firstSpider;
                }
            }
            else{
                if (firstSpider.Degree > secondSpider.Degree){
                    s1 = firstSpider;
                    s2 = secondSpider;
                }
                else{
                    s1 = secondSpider;
                    s2 = firstSpider;
                }
            }

            // A Good, Bad or Big s1 returns s2, except that a Good or Bad s1 against a Big s2
            // returns s1. A Fast s1 returns s1 unless s2 is also Fast. Any other type leaves the
            // result null, which ControlTraffic skips.
            switch (s1.type)
            {
                case SpiderType.Good:
                case SpiderType.Bad:
                    switch (s2.type)
                    {
                        case SpiderType.Good:
                        case SpiderType.Bad:
                            furtherSpider = s2;
                            break;
                        case SpiderType.Big:
                            furtherSpider = s1;
                            break;
                        case SpiderType.Fast:
                            furtherSpider = s2;
                            break;
                    }
                    break;
                case SpiderType.Big:
                    switch (s2.type)
                    {
                        case SpiderType.Good:
                        case SpiderType.Bad:
                            furtherSpider = s2;
                            break;
                        case SpiderType.Big:
                            furtherSpider = s2;
                            break;
                        case SpiderType.Fast:
                            furtherSpider = s2;
                            break;
                    }
                    break;
                case SpiderType.Fast:
                    switch (s2.type)
                    {
                        case SpiderType.Good:
                        case SpiderType.Bad:
                            furtherSpider = s1;
                            break;
                        case SpiderType.Big:
                            furtherSpider = s1;
                            break;
                        case SpiderType.Fast:
                            furtherSpider = s2;
                            break;
                    }
                    break;
            }

            return furtherSpider;
        }
    }
}
