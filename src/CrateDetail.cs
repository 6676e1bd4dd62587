/*
 * Shows one crate's possible rewards and lets the player spend the crate's usage amount to open
 * it. Init stores the crate id and usage amount, recolors the amount and button through
 * CheckEnough, fills a reusable list of CrateItem rows, then shows itself and craftPanel. Clicking
 * a row calls back into ShowItemDetail, which keeps one row selected and opens or closes the
 * attachment detail. OpenCrate checks the player's items again before calling ClaimItem, and a
 * successful claim logs an analytics event and refreshes the colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Mech.Data;

public class CrateDetail : MonoBehaviour
{
    [SerializeField]
    CrateItemDetail itemDetail;
    [SerializeField]
    GameObject prefab;
    [SerializeField]
    ScrollRect scroll;
    [SerializeField]
    RectTransform root;
    [SerializeField]
    GameObject craftPanel;
    [SerializeField]
    Image icon;
    [SerializeField]
    Text amount;
    [SerializeField]
    Button openCrateBtn;

    [SerializeField]
    Color enoughColor = Color.white;
    [SerializeField]
    Color notEnoughColor = Color.red;

    [SerializeField]
    Sprite defaultIcon;

    List<CrateItem> items;
    CrateItem currentItem;

    SwitchColor buttonColor;

    int id;
    int usageAmount;

    void Start()
    {
        openCrateBtn.onClick.AddListener(OpenCrate);
    }

    public void Init(Crate crate, string iconName)
    {
        // An empty icon name falls back to defaultIcon instead of asking UIController for a
        // sprite.
        icon.sprite = iconName == String.Empty ? defaultIcon : UIController.Instance.GetMaterialsIcon(iconName);
        amount.text = string.Format("x {0}", crate.UsageAmount.ToString());
        id = crate.ID;
        usageAmount = crate.UsageAmount;
        // CheckEnough reads id and usageAmount, so it must run after they are set.
        CheckEnough();

        if (items == null)
        {
            items = new List<CrateItem>();            
        }
        // Rows are pooled across calls: all of them are hidden, then the first Rewards.Length are
        // reinitialized, and CrateItem.Init reactivates them. With 5 old rows and 3 rewards, rows
        // 3 and 4 stay hidden; with 7 rewards, two rows are instantiated.
        int count = crate.Rewards.Length;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {
            if (i >= items.Count)
            {
                GameObject newItem = Instantiate(prefab, root);
                // Resets the instantiated row's local scale to one under root.
                newItem.transform.localScale = Vector3.one;
                CrateItem item = newItem.GetComponent<CrateItem>();
                items.Add(item);
            }
            items[i].Init(crate.Rewards[i].RewardId, ShowItemDetail);            
        }

        // Scrolls the reward list back to the top for each crate shown.
        scroll.verticalNormalizedPosition = 1;

        gameObject.SetActive(true);
        craftPanel.SetActive(true);
    }

    public void Close()
    {  
        gameObject.SetActive(false);
        craftPanel.SetActive(false);
        itemDetail.CallClose();
    }

    void OpenCrate()
    {
        // Checks again when clicked, because the player's items may change after Init colored the
        // button.
        if(!GameMain.Instance.Player.IsEnoughItem(id, usageAmount))
        {
            UIController.Instance.FadeOutModal.ShowWarningMsg("Not Enough Items");
            return;
        }
        GameSparksManager.Instance.ClaimItem(id, CrateCallback);
    }

    void ShowItemDetail(CrateItem item)
    {
        // Deselects the previous row so only one row shows a selection.
        if(currentItem != null)
        {
            currentItem.SelectItem(false);
        }
        currentItem = item;
        currentItem.SelectItem(true);
        if (item.Attachment != null)
        {
            itemDetail.InitAttachment(item.Attachment);
        }
        else
        {
            // Rewards without an attachment close any detail left open by an earlier selection.
            itemDetail.CallClose();
        }
    }

    void CheckEnough()
    {
        bool enough = GameMain.Instance.Player.IsEnoughItem(id, usageAmount);
        amount.color = enough ? enoughColor : notEnoughColor;
        // The SwitchColor component is looked up on first use and cached.
        if (buttonColor == null)
        {
            buttonColor = openCrateBtn.GetComponent<SwitchColor>();
         }
        buttonColor.Switch(enough);
    }

    void CrateCallback(bool success)
    {
        if (!success)
        {
            return;
        }
        // Logs usageAmount of "Material" as a sink under "Crafting", with the crate id as the item
        // id.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Material", usageAmount,
                    "Crafting", id.ToString());
        CheckEnough();
    }
}
