/*
 * ShowMessage writes one line per requirement, stores both callbacks and shows the panel. The
 * buttons are wired once in Awake and run whichever callback is stored at click time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static TurboSquad.Constants;

/// <summary>Asks whether to go on for the listed resources: confirm or cancel, each closing it first.</summary>
public class ResourceModalView : MonoBehaviour
{
    [SerializeField] private Text itemsText;
    [SerializeField] private Button confirmBtn;
    [SerializeField] private Button cancelBtn;

    private Action onConfirm;
    private Action onCancel;

    void Awake()
    {
        // The lambdas read the fields when clicked, not in Awake, so they use callbacks set by a
        // later ShowMessage.
        confirmBtn.onClick.AddListener(() => Answer(onConfirm));
        cancelBtn.onClick.AddListener(() => Answer(onCancel));
    }

    public void ShowMessage(CraftRequirementItem[] items, Action onConfirm, Action onCancel)
    {
        // Each line formats only the item's Amount; an empty array gives empty text.
        itemsText.text = string.Join("\n", items.Select(x => string.Format(StringFormat.AmountFormat, x.Amount)));
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void Answer(Action action)
    {
        // Closed before the callback runs, so a callback that opens the modal again leaves it
        // shown.
        Close();
        action?.Invoke();
    }
}
