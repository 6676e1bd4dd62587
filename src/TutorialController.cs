using System.Collections.Generic;
using GameAnalyticsSDK;
using TurboSquad;
using UnityEngine;

/// <summary>
/// Runs a tutorial pack: the prompt points at the current step's control, and a press of that control goes on
/// to the next step; after the last one the chapter is reported done and the controller goes. Instance is set
/// only while a tutorial runs. A chapter's branch may take a step over with a pack of its own.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController Instance;

    static readonly Dictionary<string, ITutorialBranch> branches = new Dictionary<string, ITutorialBranch>
    {
        { TutorialChapter.TokenChest.ToString(), new TokenChestBranch() }
    };

    [SerializeField] private RectTransform prompt;

    private TutorialPack pack;
    private int step;
    private Transform target;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void SetupTutorial(TutorialPack pack, int startStep)
    {
        this.pack = pack;
        step = startStep;
        ShowStep();
    }

    /// <summary>Points the prompt at the current step's control on the open screen, hidden when there is none.</summary>
    public void ShowStep()
    {
        if (branches.TryGetValue(pack.ChapterName, out ITutorialBranch branch) && branch.BranchProcess(step))
            return;

        target = pack.Steps[step].GetTarget();
        if (target != null)
            SetPromptPos(target);
        else
            prompt.gameObject.SetActive(false);
    }

    /// <summary>Goes on when the pressed object is the prompted control (null: at once).</summary>
    public void CallNext(GameObject clicked)
    {
        if (clicked != null && (target == null || clicked.transform != target))
            return;

        step++;
        if (step < pack.Steps.Length)
        {
            ShowStep();
            return;
        }

        GameSparksManager.Instance.TutorialProgress(null, true, pack.ChapterName, step);
        Close();
    }

    /// <summary>Ends the tutorial where it is, without reporting the chapter done.</summary>
    public void Stop()
    {
        Close();
    }

    public void Close()
    {
        Instance = null;
        Destroy(gameObject);
    }

    public string GetCurrentTutorialName()
    {
        return pack.ChapterName;
    }

    public void SendTrackEvent(string evt)
    {
        GameAnalytics.NewDesignEvent($"Tutorial:{pack.ChapterName}:{evt}", 1f);
    }

    /// <summary>While a part is dragged, points at where it goes: the next step's control.</summary>
    public void SetDragEndPrompt()
    {
        Transform end = step + 1 < pack.Steps.Length ? pack.Steps[step + 1].GetTarget() : null;
        if (end != null)
            SetPromptPos(end);
    }

    public void SetPromptPos(Transform target)
    {
        prompt.position = target.position;
        prompt.gameObject.SetActive(true);
    }
}
