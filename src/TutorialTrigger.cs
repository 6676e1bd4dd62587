using System;
using System.Linq;
using TurboSquad;
using UnityEngine;

/// <summary>
/// Starts the player's pending tutorial chapter in the lobby and keeps a running one pointing at the open
/// screen's control. A chapter's steps are keywords that the screens resolve (ScreenBase.HelpTutorialSearch).
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
    [Serializable]
    public class ChapterSteps
    {
        public TutorialChapter Chapter;
        public string[] Keywords;
    }

    [SerializeField] private ChapterSteps[] chapters;
    [SerializeField] private GameObject tutorialPrefab;
    [SerializeField] private Transform tutorialRoot;
    [SerializeField] private GameObject equipTutorialAnim;

    /// <summary>A new tutorial starts only in the lobby, at the chapter's saved step; elsewhere a running one prompts again.</summary>
    public void CheckTutorial(bool isLobby)
    {
        if (TutorialController.Instance != null)
        {
            TutorialController.Instance.ShowStep();
            return;
        }

        Tutorial tutorial = GameMain.Instance.Player.Tutorial;
        string chapter = tutorial.GetCurrentChapter();
        ChapterSteps steps = chapters.FirstOrDefault(c => c.Chapter.ToString() == chapter);
        if (!isLobby || steps == null)
            return;

        TutorialPack pack = new TutorialPack(chapter, steps.Keywords.Select(k => new TutorialStepBase(k)).ToArray());
        Instantiate(tutorialPrefab, tutorialRoot).GetComponent<TutorialController>().SetupTutorial(pack, tutorial.GetTutorialData(chapter).Step);
    }

    /// <summary>Ends a running tutorial whose chapter the player no longer has pending.</summary>
    public void CheckDestroyTutorial()
    {
        TutorialController controller = TutorialController.Instance;
        if (controller != null && GameMain.Instance.Player.Tutorial.GetTutorialData(controller.GetCurrentTutorialName()).TutorialChapter == null)
            controller.Close();
    }

    /// <summary>The drag-to-equip hint shows while the SetupVehicle chapter runs.</summary>
    public void CheckShowEquipTutorialAnim()
    {
        TutorialController controller = TutorialController.Instance;
        equipTutorialAnim.SetActive(controller != null && controller.GetCurrentTutorialName() == TutorialChapter.SetupVehicle.ToString());
    }

    /// <summary>The index of the keyword among the chapter's steps, or -1.</summary>
    public int GetStep(TutorialChapter chapter, string content)
    {
        ChapterSteps steps = chapters.FirstOrDefault(c => c.Chapter == chapter);
        return steps == null ? -1 : Array.IndexOf(steps.Keywords, content);
    }
}
