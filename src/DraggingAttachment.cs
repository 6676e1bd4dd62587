/*
 * Displays one attachment part on the hangar parts layout as a draggable grid shape, and handles
 * moving or removing it. SetAttachment builds the view from the part's grid cells. A click on an
 * enhancer toggles its selection and highlights the parts it boosts. A drag unequips the part from
 * the layout; the drop then either re-equips it through the layout manager's callback or sends an
 * unequip to the server and destroys the view. SetEquipPart records the side and grid the part
 * held, and CheckEquipStateChanged compares the part's current state against them.
 */
using System.Collections.Generic;
using System.Linq;
using Mech.Data;
using static TurboSquad.Constants;
using uGUIPanelManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using Color = UnityEngine.Color;

public class DraggingAttachment : DraggableAttachment {
    [SerializeField] private GameObject gridPrefab;
    [SerializeField] private GameObject areaBuffPrefab;
    [SerializeField] private GameObject enhancedInfoPrefab;
    [SerializeField] private Transform buffParent;
    [SerializeField] private Transform gridParent;
    [SerializeField] private Transform enhancedInfoParent;
    [SerializeField] private Image orthoIcon;
    [SerializeField] private Text lvText;

    private GameObject levelTag;
    private UIFXColorRGBControl shinyEffect;
    /// <summary>
    /// Side and grid recorded by the last SetEquipPart call; CheckEquipStateChanged compares the
    /// part's current values with these.
    /// </summary>
    private EquipSide lastEquippedSide;
    private GridAxis lastEquippedAxis;
    private List<Image> gridList = new List<Image>();
    /// <summary>
    /// Views of the parts this enhancer currently tints, kept so that EnableEnhancedInfo(false) can
    /// restore their Equipped colour.
    /// </summary>
    private List<DraggingAttachment> enhancedDragging;
    /// <summary>
    /// Pool of info popups reused across calls; entries beyond the number shown in a call stay
    /// inactive.
    /// </summary>
    private List<EnhancedAnim> enhancedAnims = new List<EnhancedAnim>();
    /// <summary>
    /// Scale from grid coordinates to the icon's centre offset; SetAttachment multiplies the sum of
    /// the extreme X and Y values by it.
    /// </summary>
    private float orthoUnit = 31.5f;
    private CanvasGroup canvasGroup;
    private EquipSide side;
    /// <summary>
    /// True while a click has selected this enhancer and its area buff is shown; the next click, a
    /// drag start or EnableAreaBuff(false) clears it.
    /// </summary>
    private bool isShowAreaBuff;

    /// <summary>
    /// Subscribes to upgrade success so the level label follows upgrades; the matching removal in
    /// OnDestroy stops the event from reaching a destroyed view.
    /// </summary>
    private void Start() {
        GameMain.Instance.Player.PlayerUpgrade.OnUpgradeAttachmentSuccess += UpgradeCompletedEvent;
    }

    private void OnDestroy() {
        GameMain.Instance.Player.PlayerUpgrade.OnUpgradeAttachmentSuccess -= UpgradeCompletedEvent;
    }

    public void SetAttachment(EquippableAttachment part, Sprite icon, bool enableAreaBuff = true) {
        // Old cells are removed first, so reusing this view for another part does not stack two
        // shapes.
        if (gridParent.childCount > 0) ClearGrids();
        if (upgradeIconObj != null) upgradeIconObj.SetActive(false);
        SetEquipPart(part);
        CheckUpgradeState();
        mechIndex        = UIController.Instance.VehicleId;
        mech             = GameMain.Instance.Player.Mechs[mechIndex];
        attachmentTransform = transform as RectTransform;

        // maxX and maxY are the largest cell coordinates, while minX and minY start at 0 and so
        // end as the smaller of 0 and the lowest coordinate.
        int maxX = part.Grids.Max(x => x.X);
        int maxY = part.Grids.Max(y => y.Y);

        var minX = 0;
        var minY = 0;

        for (int i = 0; i < part.Grids.Length; i++) {
            if (minX > part.Grids[i].X) minX = part.Grids[i].X;

            if (minY > part.Grids[i].Y) minY = part.Grids[i].Y;

            var grid = Instantiate(gridPrefab, gridParent);
            grid.transform.localScale    = Vector3.one;
            grid.transform.localPosition = new Vector3(part.Grids[i].X * unit, part.Grids[i].Y * unit);
            gridList.Add(grid.GetComponent<Image>());
        }

        orthoIcon.sprite = icon;
        orthoIcon.color  = Color.white;
        orthoIcon.SetNativeSize();
        // The icon is centred on the shape: for cells with X from 0 to 2 and Y from 0 to 1, minX
        // and minY stay 0 and the icon sits at (63, 31.5).
        orthoIcon.transform.localPosition = new Vector3((maxX + minX) * orthoUnit, (maxY + minY) * orthoUnit);


        // Enhancers also get one marker per cell they boost, placed under buffParent on the same
        // grid spacing; enableAreaBuff decides whether the markers and the enhanced info start
        // visible.
        if (Part is AttachmentEnhancer) {
            ClearBuffGrid();
            EnableAreaBuff(enableAreaBuff);
            EnableEnhancedInfo(enableAreaBuff);
            var enhanceGrids = ((AttachmentEnhancer) Part).EnhanceGrids;

            for (int i = 0; i < enhanceGrids.Length; i++) {
                var areaBuff = Instantiate(areaBuffPrefab);
                areaBuff.transform.SetParent(buffParent);
                areaBuff.transform.localScale    = Vector3.one;
                areaBuff.transform.localPosition = new Vector3(enhanceGrids[i].X * unit, enhanceGrids[i].Y * unit);
            }
        }

        if (Part is WeaponAttachment) SetGridColor(DragState.Equipped);
    }

    public void SetEquipPart(EquippableAttachment part) {
        Part  = part;
        side = part.EquippedSide;
        // The guards only skip a redundant write; after this call the recorded side and grid match
        // the part, which is the baseline CheckEquipStateChanged measures from.
        if (!lastEquippedAxis.Equals(part.EquippedGrid)) lastEquippedAxis = part.EquippedGrid;

        if (lastEquippedSide != side) lastEquippedSide = side;

        if (Part is WeaponAttachment) {
            SetGridColor(DragState.Equipped);
            lvText.text = part.Level + "";
        } else {
            lvText.text = part.Level + "";
        }

        // Both overlays are switched off on every refresh; SetAttachment turns them back on
        // afterwards when asked.
        EnableAreaBuff(false);
        EnableEnhancedInfo(false);
    }

    public void EnableCanvasRaycast(bool enable) {
        // The CanvasGroup is fetched on first use and cached.
        if (canvasGroup == null) canvasGroup = gameObject.GetComponent<CanvasGroup>();

        // Turning raycasts off lets pointer events pass through this view; OnBeginDrag does this
        // while the part is carried and OnEquipCB undoes it once the part is fitted.
        canvasGroup.interactable   = enable;
        canvasGroup.blocksRaycasts = enable;
    }

    public override void OnPointerDown(PointerEventData eventData) {
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData pointerEventData) {
        // A release without a drag counts as a click. On an enhancer the first click selects it
        // and brings it to the front; a second click, or any click on another kind of part,
        // cancels the selection and passes the release to the base class.
        if (!isDrag) {
            if (Part is AttachmentEnhancer && !isShowAreaBuff) {
                isShowAreaBuff = true;
                transform.SetAsLastSibling();
                UIController.Instance.HangarScreen.PartsLayoutManager.SelectPart(this);
            } else {
                isShowAreaBuff = false;
                UIController.Instance.HangarScreen.PartsLayoutManager.CancelPart();
                base.OnPointerUp(pointerEventData);
            }

            UIController.Instance.AudioControl.ClickBtnAudio();
        }

        currentPointerObj = null;
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        base.OnBeginDrag(eventData);

        // While IsWaitToBattle holds, only the warning is shown and the layout is left untouched.
        if (IsWaitToBattle()) {
            UIController.Instance.FadeOutModal.ShowWarningMsg("Wait To Battle");
            return;
        }

        // Starting a drag clears any click selection, draws the view above its siblings, hides the
        // level tag and enhanced info, shows the area buff and stops the view from catching
        // raycasts. It then unequips the part from the layout under the side it held.
        isShowAreaBuff = false;
        UIController.Instance.HangarScreen.PartsLayoutManager.CancelPart();
        transform.SetAsLastSibling();
        EnableLevelTag(false);
        EnableAreaBuff(true);
        EnableEnhancedInfo(false);
        EnableCanvasRaycast(false);

        if (Part is WeaponAttachment) SetGridColor(DragState.Dragging);

        UIController.Instance.HangarScreen.PartsLayoutManager.UnEquip(side, Part);

        // checking Tutorial ?
        if (TutorialController.Instance != null) TutorialController.Instance.SetDragEndPrompt();
    }

    public override void OnDrag(PointerEventData eventData) {
        // A drag begins only once the pointer passes the threshold; until then OnDrag returns
        // without moving the view, so a small wobble still ends as a click in OnPointerUp.
        if (!isDrag) {
            if (!IsOutDragThreshold()) return;

            OnBeginDrag(eventData);
        }

        if (IsWaitToBattle()) return;

        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        // The end of a drag that never began does nothing here.
        if (!isDrag) return;

        base.OnEndDrag(eventData);

        if (IsWaitToBattle()) return;

        // A drop on an equippable grid re-equips through a callback; any other drop unequips a
        // fitted part on the server and destroys this view.
        if (hit.collider != null && IsEquippable(hit.collider.gameObject)) {
            // OnEquipCB receives the position the layout manager settled on, or Vector3.zero when
            // the part was not placed.
            UIController.Instance.HangarScreen.PartsLayoutManager.Equip(currentSide, potentialEquippableGrids,
                attachmentTransform, Part, OnEquipCB);
        } else {
            if (exoError != null) Debug.LogWarning(exoError.Message);
            // unequip Attachment
            UIController.Instance.HangarScreen.PartsLayoutManager.DisplayAllPartsLayout(false, null);
            // A part taken up from the inventory was never fitted: there is nothing to take off.
            if (side == EquipSide.None) {
                DestroyImmediate(gameObject);
                return;
            }
            // Refreshes the inventory's view of this part; for weapons, the gun capacity display
            // is then reset from the vehicle's attachment energy.
            UIController.Instance.HangarScreen.InventoryManager.CheckEquippedPart(Part.PlayerPartId);

            if (Part is WeaponAttachment) {
                UIController.Instance.TopBarController.GunCapControl
                    .SetGunCapReady((int) mech.Vehicle.AttachmentsEnergy, false);
            }

            // The server is told that the part now has no side and uses the unequip axis;
            // DestroyImmediate then removes the view at once rather than at frame end.
            GameSparksManager.Instance.UpdAttachment(Part.PlayerPartId, mech.Vehicle.PlayerPartId, EquipSide.None,
                Attachment.UnequipAxis);

            // Checking Tutorial ?
            if (TutorialController.Instance != null) {
                TutorialController.Instance.SendTrackEvent("UnequipGun;10101:Inventory");
                TutorialController.Instance.CallNext(null);
                GameSparksManager.Instance.TutorialProgress(null, true, TutorialChapter.Craft.ToString(), 12);
            }

            DestroyImmediate(gameObject);
        }
    }

    public void EnableLevelTag(bool enable) {
        // The level tag is the parent of lvText, found on first use.
        if (levelTag == null) levelTag = lvText.transform.parent.gameObject;

        levelTag.SetActive(enable);
    }

    public void EnableAreaBuff(bool enable) {
        buffParent.gameObject.SetActive(enable);

        // Hiding the area buff also clears the click selection; showing it leaves the flag as it
        // is.
        if (!enable) isShowAreaBuff = enable;
    }

    public void EnableEnhancedInfo(bool enable) {
        // Switching off hides the popups and returns every tinted part to its Equipped colour.
        if (!enable) {
            enhancedInfoParent.gameObject.SetActive(false);

            if (enhancedDragging != null && enhancedDragging.Count > 0) {
                for (int i = 0; i < enhancedDragging.Count; i++) {
                    enhancedDragging[i].SetGridColor(DragState.Equipped);
                }
            }

            return;
        }

        // Pooled popups are hidden first, so only those used in this call reappear.
        for (int i = 0; i < enhancedAnims.Count; i++) {
            enhancedAnims[i].gameObject.SetActive(false);
        }

        // Only a fitted enhancer with at least one boosted part shows info.
        if (enable && Part.EquippedSide != EquipSide.None && Part is AttachmentEnhancer) {
            if (((AttachmentEnhancer) Part).EnhancedAttachmentList.Count <= 0) return;

            int count = 0;

            if (enhancedDragging == null) enhancedDragging = new List<DraggingAttachment>();

            enhancedDragging.Clear();

            // The list is copied to an array, and the loop reads from the copy.
            EnhancedAttachment[]
                attachments = new EnhancedAttachment[((AttachmentEnhancer) Part).EnhancedAttachmentList.Count];

            ((AttachmentEnhancer) Part).EnhancedAttachmentList.CopyTo(attachments);


            for (int i = 0; i < attachments.Length; i++) {
                var hasEnhanced = false;
                var enhancedAttachment = attachments[i];

                // A boost counts when armor, power or ammo rise or reload time falls.
                // EnhancedAnim.ShowEnhancedInfo uses the same tests, so every popup it is given
                // has at least one entry.
                if (enhancedAttachment.EnhancedValue.Armor > 0f || enhancedAttachment.EnhancedValue.Power > 0 || enhancedAttachment.EnhancedValue.ReloadTime < 0 ||
                    enhancedAttachment.EnhancedValue.Ammo > 0) {
                    hasEnhanced = true;
                }

                if (hasEnhanced) {
                    var equippedTF = UIController.Instance.HangarScreen.PartsLayoutManager.GetEquippedTransform(enhancedAttachment.PlayerPartId);

                    // Boosted parts with no view on the layout are skipped and take no popup slot.
                    if (equippedTF == null) continue;

                    var dragging = equippedTF.GetComponent<DraggingAttachment>();
                    enhancedDragging.Add(dragging);
                    dragging.SetGridColor(DragState.Enhanced);

                    // count indexes the pool by popups shown so far, so a new popup is created
                    // only when every pooled one is already in use this call; with two shown and a
                    // pool of one, the second pass adds a popup.
                    if (count >= enhancedAnims.Count) {
                        var info = Instantiate(enhancedInfoPrefab, enhancedInfoParent);
                        info.transform.localScale = Vector3.one;
                        EnhancedAnim enhancedAnim = info.GetComponent<EnhancedAnim>();
                        enhancedAnims.Add(enhancedAnim);
                    }

                    enhancedAnims[count].transform.position = equippedTF.position;
                    enhancedAnims[count].ShowEnhancedInfo(enhancedAttachment.EnhancedValue);
                    count += 1;
                }
            }

            enhancedInfoParent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reports whether the part has moved to another side or grid since the last SetEquipPart,
    /// comparing the grid by Equals.
    /// </summary>
    public bool CheckEquipStateChanged() {
        if (lastEquippedSide != Part.EquippedSide) return true;

        if (!lastEquippedAxis.Equals(Part.EquippedGrid)) return true;

        return false;
    }

    /// <summary>
    /// Returns the first grid cell built by SetAttachment; at least one cell must exist, as
    /// GetChild(0) fails on an empty parent.
    /// </summary>
    public Transform GetGridStartingPoint() {
        return gridParent.GetChild(0);
    }

    public Vector3 GetOrthoIconPos() {
        return orthoIcon.transform.position;
    }

    public void EnhancedShiny() {
        if (shinyEffect == null) shinyEffect = orthoIcon.GetComponent<UIFXColorRGBControl>();

        shinyEffect.Play();
    }

    private void SetGridColor(DragState state) {
        // The alpha tween runs only while a weapon is being dragged, so any other state stops it.
        tweenCGAlpha.enabled = state == DragState.Dragging && Part is WeaponAttachment;
        if (gridList == null) {
            Debug.LogWarning("gridList == null");
            return;
        }

        for (int i = 0; i < gridList.Count; i++) {
            // The Enhanced tint is set by an enhancer's EnableEnhancedInfo and reverted to
            // Equipped when that enhancer hides its info.
            if (state == DragState.Equipped) {
                gridList[i].color = blackColor;
            } else if (state == DragState.Dragging) {
                gridList[i].color = greenColor;
            } else if (state == DragState.Enhanced) {
                gridList[i].color = enhancedColor;
            }
        }
    }

    private void OnEquipCB(Vector3 equipPos) {
        // Vector3.zero marks a failed placement: the layout is hidden and the view removed.
        if (equipPos == Vector3.zero) {
            UIController.Instance.HangarScreen.PartsLayoutManager.DisplayAllPartsLayout(false, null);
            Destroy(gameObject);
            return;
        }

        transform.position = equipPos;
        // Re-running SetEquipPart records the part's new side and grid, so CheckEquipStateChanged
        // starts from the fitted state.
        SetEquipPart(Part);
        EnableCanvasRaycast(true);
        if (Part is WeaponAttachment) EnableLevelTag(true);
    }

    private void ClearGrids() {
        gridList.Clear();

        // Destroy takes effect at the end of the frame, so childCount stays fixed while the loop
        // runs; gridList is emptied first so colour updates never reach the removed images.
        for (int i = 0; i < gridParent.childCount; i++) {
            Destroy(gridParent.GetChild(i).gameObject);
        }
    }

    private void ClearBuffGrid() {
        // The count is read once before destroying, and the deferred Destroy keeps every index
        // valid through the loop.
        int count = buffParent.childCount;
        if (count <= 0) return;

        for (int i = 0; i < count; i++) {
            Destroy(buffParent.GetChild(i).gameObject);
        }
    }

    private void UpgradeCompletedEvent(int playerPartId) {
        // Upgrade events for other parts are ignored; for this part the upgrade icon is hidden and
        // the level label refreshed.
        if (playerPartId != Part.PlayerPartId) return;

        if (upgradeIconObj != null) upgradeIconObj.SetActive(false);

        lvText.text = Part.Level + "";
    }
}
