/*
 * Keeps the player's tutorial entries as an array of level, chapter name and step, and answers
 * queries about them. The first entry is the current chapter, gated by the player's level from
 * GameMain. A null or empty array means every tutorial counts as complete. Chapters are matched as
 * strings, either against an enum's ToString or against a given name.
 */
using UnityEngine;
using System;

namespace TurboSquad
{
    [Serializable]
    public struct TutorialData
    {
        public int Level;
        public string TutorialChapter;
        public int Step;

        public TutorialData(int level, string chapter, int step)
        {
            this.Level = level;
            this.TutorialChapter = chapter;
            this.Step = step;
        }
    }

    public class Tutorial
    {
        TutorialData[] tutorialDatas;

        public void SetupTutorial(TutorialData[] datas)
        {
            // Stores the caller's array reference without copying it, so later edits to that array
            // are visible here.
            this.tutorialDatas = datas;
        }

        public string GetCurrentChapter()
        {
            if(tutorialDatas == null || tutorialDatas.Length == 0)
            {
                return string.Empty;
            }

            // Only index 0 is checked. For example, if the first entry needs level 5 and the
            // player is level 3, the result is empty even when a later entry needs a lower level.
            if(tutorialDatas[0].Level <= GameMain.Instance.Player.Level)
            {
                return tutorialDatas[0].TutorialChapter;
            }
            else
            {
                return string.Empty;
            }
        }

        public bool HaveTutorial(TutorialChapter chapter)
        {
            if (tutorialDatas == null || tutorialDatas.Length == 0)
            {
                return false;
            }

            for(int i = 0; i < tutorialDatas.Length; i++)
            {
                // Returns true on the first matching name, ignoring level and step.
                if(tutorialDatas[i].TutorialChapter == chapter.ToString())
                {
                    return true;
                }
            }

            return false;       
        }

        public bool CompletedTutorial()
        {
            if(tutorialDatas == null || tutorialDatas.Length == 0)
            {
                // Completion depends only on emptiness, so any non-empty array counts as
                // unfinished.
                return true;
            }
            return false;
        }

        public TutorialData[] GetTutorialArray()
        {
            return tutorialDatas;
        }

        public TutorialData GetTutorialData(string chapter)
        {
            // When the chapter is null or empty, the array is missing, or nothing matches, the
            // result is the default: Level and Step are 0 and the chapter name is null.
            if(string.IsNullOrEmpty(chapter) || tutorialDatas == null)
            {
                return default(TutorialData);
            }

            for(int i = 0; i < tutorialDatas.Length; i++)
            {
                if(tutorialDatas[i].TutorialChapter == chapter)
                {
                    return tutorialDatas[i];
                }
            }

            return default(TutorialData);
        }
    }
}
