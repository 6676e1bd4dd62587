using Mech.Data;
using TurboSquad;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A part's view that the pointer presses, taps and drags: it follows the pointer once the drag threshold
/// is passed, and on the drop finds the vehicle side's grids under the pointer and where the part fits there.
/// </summary>
public abstract class DraggableAttachment : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public enum DragState {
        None,
        Dragging,
        Equipped,
        Enhanced
    }

    [SerializeField] protected GameObject upgradeIconObj;
    /// <summary>Plays (blinks the view) while a gun is dragged.</summary>
    [SerializeField] protected Behaviour tweenCGAlpha;
    [SerializeField] protected Color blackColor = new Color(0, 0, 0, 0.6f);
    [SerializeField] protected Color greenColor = new Color(0, 1, 0, 0.6f);
    [SerializeField] protected Color enhancedColor = new Color(1, 0.8f, 0, 0.6f);
    /// <summary>Pixels the pointer moves from the press before it counts as a drag.</summary>
    [SerializeField] protected float dragThreshold = 15f;

    protected EquippableAttachment Part { get; set; }
    protected int mechIndex;
    protected PlayerMech mech;
    protected RectTransform attachmentTransform;
    /// <summary>The grid pitch, as the sides' grids lay out their cells.</summary>
    protected float unit = 65;
    protected bool isDrag;
    protected GameObject currentPointerObj;
    protected RaycastHit2D hit;
    protected EquipSide currentSide;
    protected PotentialEquippableGrids potentialEquippableGrids;
    protected ExoError exoError;

    /// <summary>The pointer of this press; the event system hands the same data to every event of it.</summary>
    PointerEventData pointer;
    Vector3 grabOffset;

    public virtual void OnPointerDown(PointerEventData eventData) {
        pointer = eventData;
        currentPointerObj = eventData.pointerPress;
        grabOffset = transform.position - new Vector3(eventData.position.x, eventData.position.y);
    }

    /// <summary>A tap (released on the part, no drag) shows the part's detail.</summary>
    public virtual void OnPointerUp(PointerEventData eventData) {
        if (!isDrag && currentPointerObj == gameObject)
            UIController.Instance.HangarScreen.ItemDetailPanel.Init(Part);
    }

    public virtual void OnBeginDrag(PointerEventData eventData) {
        isDrag = true;
    }

    public virtual void OnDrag(PointerEventData eventData) {
        attachmentTransform.position = new Vector3(eventData.position.x, eventData.position.y) + grabOffset;
    }

    /// <summary>Finds the side under the drop point and the cells where the part fits on it; ends the drag.</summary>
    public virtual void OnEndDrag(PointerEventData eventData) {
        hit = Physics2D.Raycast(eventData.position, Vector2.zero);
        currentSide = hit.collider != null ? UIController.Instance.HangarScreen.PartsLayoutManager.GetSide(hit.collider.gameObject) : EquipSide.None;
        potentialEquippableGrids = null;
        exoError = null;
        if (currentSide != EquipSide.None) {
            potentialEquippableGrids = mech.GetPotentialEquippableGrids(currentSide, Part);
            if (potentialEquippableGrids.EquippableGrids.Count == 0)
                exoError = new ExoError(1, "No room for " + Part.Name + " on " + currentSide);
        }
        isDrag = false;
    }

    /// <summary>Whether the part was dropped on a side's grids with room for it.</summary>
    protected bool IsEquippable(GameObject hitObj) {
        return UIController.Instance.HangarScreen.PartsLayoutManager.GetSide(hitObj) != EquipSide.None
            && potentialEquippableGrids != null && potentialEquippableGrids.EquippableGrids.Count > 0;
    }

    protected bool IsOutDragThreshold() {
        return pointer != null && (pointer.position - pointer.pressPosition).magnitude >= dragThreshold;
    }

    /// <summary>Parts stay as they are while the player waits in a battle room.</summary>
    protected bool IsWaitToBattle() {
        return PhotonNetwork.inRoom;
    }

    /// <summary>The upgrade mark shows while the part is being upgraded.</summary>
    protected void CheckUpgradeState() {
        if (upgradeIconObj != null)
            upgradeIconObj.SetActive(GameMain.Instance.Player.PlayerUpgrade.IsUpgrading(Part.PlayerPartId));
    }
}
