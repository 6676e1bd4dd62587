/*
 * Presents two ItemDetailStat rows side by side and forwards each setter unchanged to the left or
 * right one, so formatting, units, enhancement value and capping all follow ItemDetailStat's own
 * rules.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailDoubleStat : MonoBehaviour {
    [SerializeField]
    private ItemDetailStat lStat;
    [SerializeField]
    private ItemDetailStat rStat;
    [SerializeField]
    private Image lBg;
    [SerializeField]
    private Image rBg;

    /// <summary>
    /// Tints both halves' backgrounds with one color so the pair reads as a single row.
    /// </summary>
    public void SetBgColor(Color color)
    {
        this.lBg.color = color;
        this.rBg.color = color;
    }

    #region // Left & Right
    //Int
    public void SetLeftIntStat(string title, int value, float enhanceValue = 0, bool isCapped = false)
    {
        this.lStat.SetIntStat(title, value, enhanceValue, isCapped);
    }
    public void SetRightIntStat(string title, int value, float enhanceValue = 0, bool isCapped = false)
    {
        this.rStat.SetIntStat(title, value, enhanceValue, isCapped);
    }

    /// <summary>
    /// Overloads that take strUnit pass a unit string for the stat to show with its value, such as
    /// "s" for reload time.
    /// </summary>
    public void SetLeftIntStat(string title, int value, string strUnit, float enhanceValue = 0, bool isCapped = false)
    {
        this.lStat.SetIntStat(title, value, strUnit, enhanceValue, isCapped);
    }
    public void SetRightIntStat(string title, int value, string strUnit, float enhanceValue = 0, bool isCapped = false)
    {
        this.rStat.SetIntStat(title, value, strUnit, enhanceValue, isCapped);
    }

    //Float
    public void SetLeftFloatStat(string title, float value, float enhanceValue = 0, bool isCapped = false)
    {
        this.lStat.SetFloatStat(title, value, enhanceValue, isCapped);
    }
    public void SetRightFloatStat(string title, float value, float enhanceValue = 0, bool isCapped = false)
    {
        this.rStat.SetFloatStat(title, value, enhanceValue, isCapped);
    }

    /// <summary>
    /// The float overloads keep fractional values; the part detail uses them for reload seconds and
    /// for fire rate in rpm.
    /// </summary>
    public void SetLeftFloatStat(string title, float value, string strUnit, float enhanceValue = 0, bool isCapped = false)
    {
        this.lStat.SetFloatStat(title, value, strUnit, enhanceValue, isCapped);
    }
    public void SetRightFloatStat(string title, float value, string strUnit, float enhanceValue = 0, bool isCapped = false)
    {
        this.rStat.SetFloatStat(title, value, strUnit, enhanceValue, isCapped);
    }

    /// <summary>
    /// Quest setup goes to one side only, through ItemDetailStat.SetupQuestBtn with the given
    /// message.
    /// </summary>
    public void SetupLeftQuest(string msg)
    {
        this.lStat.SetupQuestBtn(msg);
    }

    public void SetupRightQuest(string msg)
    {
        this.rStat.SetupQuestBtn(msg);
    }
    #endregion // Left & Right
}
