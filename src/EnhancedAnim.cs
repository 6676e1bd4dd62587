/*
 * Shows the stat boosts one part receives as a stack of EnhancedInfo rows under this object.
 * ShowEnhancedInfo hides every pooled row, builds a list of the boosted stats, then fills rows
 * from the pool and creates more as needed. A single boost shows one static row; two or more rows
 * receive their index and the last index so they cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhancedAnim : MonoBehaviour {
    [SerializeField] private GameObject infoPrefab;
    private List<EnhancedInfo> infoList = new List<EnhancedInfo>();

    public struct Enhanced {
        public readonly string Type;
        public readonly float Value;

        public Enhanced(string type, float value) {
            this.Type  = type;
            this.Value = value;
        }
    }

    public void ShowEnhancedInfo(Mech.Data.EnhancedValue value) {
        for (int i = 0; i < infoList.Count; i++) {
            infoList[i].gameObject.SetActive(false);
        }

        var list = new List<Enhanced>();

        // Armor is floored and reload rounded to one decimal before display; a reload of -0.34
        // shows as -0.3.
        if (value.Armor > 0f) list.Add(new Enhanced("armor", (float) System.Math.Floor(value.Armor)));

        if (value.Power > 0f) list.Add(new Enhanced("power", value.Power));

        if (value.ReloadTime < 0f) list.Add(new Enhanced("reload", (float) System.Math.Round(value.ReloadTime, 1)));

        if (value.Ammo > 0) list.Add(new Enhanced("ammo", value.Ammo));

        // Only the first list.Count rows are filled; the rest stay hidden from the loop above.
        if (list.Count > 1) {
            var max = list.Count - 1;

            for (int i = 0; i < list.Count; i++) {
                if (i >= infoList.Count) CreateInfo();

                infoList[i].SetupMostInfo(list[i].Type, list[i].Value, i, max);
            }
        } else {
            if (infoList.Count <= 0) CreateInfo();

            infoList[0].SetupSingleInfo(list[0].Type, list[0].Value);
        }

        gameObject.SetActive(true);
    }

    private void CreateInfo() {
        var go = Instantiate(infoPrefab, transform);
        go.transform.localScale = Vector3.one;
        infoList.Add(go.GetComponent<EnhancedInfo>());
    }
}
