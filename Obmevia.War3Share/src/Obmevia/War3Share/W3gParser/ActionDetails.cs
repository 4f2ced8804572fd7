/*
 * Records one player's actions as parallel lists of times and types, and derives
 * actions-per-minute figures from them. Times are in milliseconds, which the 1000 * 60 factor
 * assumes. GetAPMCurve walks the times once and needs them added in ascending order.
 * GetTypedApmCurve rescans every action for each point and groups the counts by type.
 * GetTypedActionCounts totals the whole list by type.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    public class ActionDetails
    {
        private readonly List<int> actionTimes;
        private readonly List<ActionType> actionTypes;

        public ActionDetails()
        {
            this.actionTimes = new List<int>();
            this.actionTypes = new List<ActionType>();
        }

        /// <summary>
        /// Both lists are appended together, so index i in each describes the same action.
        /// </summary>
        public void AddAction(int time, ActionType type)
        {
            actionTimes.Add(time);
            actionTypes.Add(type);
        }

        /// <summary>
        /// Returns one value per interval. The loop keeps a cursor into the sorted times and
        /// consumes each action once.
        /// </summary>
        public List<float> GetAPMCurve(int interval, int totalTime)
        {
            List<float> retval = new List<float>();

            int halfSlot = interval / 2;
            int otherHalf = interval - halfSlot;


            int pos = 0;

            for (int time = otherHalf; time < totalTime; time += interval)
            {
                int apm = 0;
                if (pos < this.actionTimes.Count)
                {
                    int actionTime = this.actionTimes[pos];
                    // The test reduces to actionTime <= time + halfSlot, so each slot takes every
                    // unconsumed action up to the end of its window. With interval 60000 the first
                    // point at 30000 counts actions up to 60000.
                    while (actionTime < time || actionTime - halfSlot <= time)
                    {
                        apm++;
                        pos += 1;
                        if (pos >= this.actionTimes.Count)
                        {
                            break;
                        }
                        actionTime = this.actionTimes[pos];
                    }
                }
                // Scales the slot count to a per-minute rate; for example 10 actions in a 30000 ms
                // slot give 10 * 60000 / 30000 = 20.
                retval.Add(apm * 1000f * 60 / interval);
            }

            return retval;
        }

        /// <summary>
        /// Produces points spaced totalTime / pointsToGenerate apart, each an ApmEntry over a
        /// window one interval wide. Windows overlap when step is less than interval. A
        /// pointsToGenerate of zero throws DivideByZeroException.
        /// </summary>
        public List<ApmEntry> GetTypedApmCurve(int interval, int pointsToGenerate, int totalTime, out int step)
        {
            List<ApmEntry> retval = new List<ApmEntry>(pointsToGenerate);

            int halfSlot = interval / 2;
            int otherHalf = interval - halfSlot;

            step = totalTime / pointsToGenerate;

            for (int time = otherHalf; time < totalTime; time += step)
            {
                ApmEntry entry = new ApmEntry(interval);
                for (int pos = 0; pos < actionTimes.Count; pos++)
                {
                    int actionTime = this.actionTimes[pos];
                    // Open window (time - otherHalf, time + halfSlot); with interval 60000 and
                    // time 30000 it takes actions strictly between 0 and 60000. Order of the times
                    // does not matter here.
                    if (actionTime > time - otherHalf && actionTime < time + halfSlot)
                    {
                        entry.RecordAction(this.actionTypes[pos]);
                    }
                }
                retval.Add(entry);
            }

            return retval;
        }

        /// <summary>
        /// Every listed type is seeded with 0 so it appears even with no actions; an action whose
        /// type is not seeded would throw KeyNotFoundException at the increment.
        /// </summary>
        public Dictionary<ActionType, int> GetTypedActionCounts()
        {
            Dictionary<ActionType, int> retval = new Dictionary<ActionType, int>();

            retval.Add(ActionType.HeroSkill, 0);
            retval.Add(ActionType.BasicSkill, 0);
            retval.Add(ActionType.ItemSkill, 0);
            retval.Add(ActionType.ChangeSelection, 0);
            retval.Add(ActionType.AssignGroup, 0);
            retval.Add(ActionType.SelectGroup, 0);
            retval.Add(ActionType.Build, 0);
            retval.Add(ActionType.Move, 0);
            retval.Add(ActionType.Rightclick, 0);
            retval.Add(ActionType.Keyboard, 0);
            retval.Add(ActionType.Other1, 0);
            retval.Add(ActionType.Other2, 0);
            retval.Add(ActionType.OtherObsolete, 0);

            for (int i = 0; i < actionTimes.Count; i++)
            {
                retval[actionTypes[i]] += 1;
            }

            return retval;
        }
    }
}
