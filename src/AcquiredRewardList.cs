/*
 * Lays out the full reward list as a pool of AcquireItem tiles under root, revealing one tile
 * every 0.1 seconds through a coroutine. Tiles are instantiated only when the pool is smaller than
 * the reward count, and they are hidden, not destroyed, between lists.
 */
using Mech.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class AcquiredRewardList : MonoBehaviour
{
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private Transform root;

    private List<AcquireItem> itemList;
    private WaitForSeconds waitForSeconds;

    public void InitRewardList(RewardData[] datas) 
    {
        ClearRewards();
        if (itemList == null) { itemList = new List<AcquireItem>(); }

        this.gameObject.SetActive(true);
        StartCoroutine(ShowRewardList(datas));
    }

    IEnumerator ShowRewardList(RewardData[] datas)
    {
        // One WaitForSeconds is cached and yielded at each step instead of allocating one per
        // tile.
        if (waitForSeconds == null) { waitForSeconds = new WaitForSeconds(0.1f); }
        for (int i = 0; i < datas.Length; i++)
        {
            if (i >= itemList.Count)
            {
                GameObject item = Instantiate(itemPrefab, root);
                item.transform.localScale = Vector3.one;
                itemList.Add(item.GetComponent<AcquireItem>());
            }
            itemList[i].Init(datas[i]);
            yield return waitForSeconds;
        }
    }

    private void ClearRewards()
    {
        if (itemList == null) return;

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].gameObject.SetActive(false);
        }
    }
}
