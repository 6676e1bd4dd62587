/*
 * Fills one enhance-stat row of an item detail panel: an icon, a title label (MOD or BONUS MOD)
 * and a text line of the type name followed by a coloured value. The three value setters build the
 * value in valueStrBuilder the same way: sign, number, optional "%", then an optional uppercased
 * weapon target in parentheses. They then wrap it in a colour tag and join it to the type through
 * strValueFormat. The builders and strValue are shared fields, so each setter clears them first,
 * and every setter ends by activating the GameObject.
 */
using System.Text;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailEnhanceStat : MonoBehaviour
{
    StringBuilder typeStrBuilder     = new StringBuilder();
    StringBuilder valueStrBuilder    = new StringBuilder();
    /// <summary>
    /// {0} takes the type name and {1} the colour-wrapped value, separated by one space.
    /// </summary>
    string strValueFormat            = "{0} {1}";
    /// <summary>
    /// Appended after the value only when a target weapon type is set, giving for example "+5
    /// (NAME)" with the enum name uppercased.
    /// </summary>
    string specifiedSymbol           = " ({0})";
    string additionSymbol            = "+";
    string rangeSymbol               = "~";
    string titleMod                  = "MOD";
    string titleBonus                = "BONUS MOD";
    string randomEnhanceType         = "RANDOM ENHANCE";
    /// <summary>
    /// Unity rich-text wrappers: white is used for beneficial values, red when SetEnhanceInfo gets
    /// isBeneficial false.
    /// </summary>
    string strValueColorWhite        = "<color=#ffffffff>{0}</color>";
    string strValueColorRed          = "<color=#ff0000ff>{0}</color>";

    [SerializeField] private Text    typeTitleText = null;
    [SerializeField] private Text    typeText      = null;
    [SerializeField] private Image   icon          = null;

    string strValue;

    public void SetEnhanceInfo(bool isMain, string type, EnhanceAttribute enhance, bool isBeneficial = true)
    {
        icon.sprite = UIController.Instance.GetAttachmentPropertyIcon("enhance");

        // The builders persist between calls, so setting Length to zero drops the previous row's
        // text; without it each call would append onto the last.
        typeStrBuilder.Length  = 0;
        valueStrBuilder.Length = 0;
        strValue = string.Empty;


        typeTitleText.text = isMain ? titleMod : titleBonus;

        // Only positive values get "+"; a negative value already prints its own "-" (for example
        // -3 shows "-3"), and zero shows "0" with no sign.
        if (enhance.Value > 0)
        {
            valueStrBuilder.Append(additionSymbol);
        }

        if (enhance.Type == ValueType.Percent)
        {
            // A percent value of 10 becomes "+10%"; flat values show the bare number.
            valueStrBuilder.Append(enhance.Value.ToString()).Append("%");
        }
        else
        {
            valueStrBuilder.Append(enhance.Value.ToString());
        }

        if (enhance.TargetType != MechWeaponType.None)
        {
            valueStrBuilder.AppendFormat(specifiedSymbol, enhance.TargetType.ToString().ToUpper());
        }

        if (isBeneficial)
        {
            strValue = string.Format(strValueColorWhite, valueStrBuilder.ToString());
        }
        else
        {
            strValue = string.Format(strValueColorRed, valueStrBuilder.ToString());
        }


        // typeStrBuilder was just cleared, so it holds only the type string here.
        typeText.text = string.Format(strValueFormat, typeStrBuilder.Append(type).ToString(), strValue);

        gameObject.SetActive(true);
    }

    public void SetMinEnhanceInfo(string type, float minValue, ValueType valueType, MechWeaponType targetType)
    {
        icon.sprite = UIController.Instance.GetAttachmentPropertyIcon("enhance");

        typeStrBuilder.Length  = 0;
        valueStrBuilder.Length = 0;
        strValue = string.Empty;


        typeTitleText.text = titleMod;


        // Unlike SetEnhanceInfo, "+" is added whatever the sign of minValue, and the colour below
        // is always white.
        valueStrBuilder.Append(additionSymbol);


        if (valueType == ValueType.Percent)
        {
            valueStrBuilder.Append(minValue.ToString()).Append("%");
        }
        else
        {
            valueStrBuilder.Append(minValue.ToString());
        }


        if (targetType != MechWeaponType.None)
        {
            valueStrBuilder.AppendFormat(specifiedSymbol, targetType.ToString().ToUpper());
        }

        strValue = string.Format(strValueColorWhite, valueStrBuilder.ToString());

        typeText.text = string.Format(strValueFormat, typeStrBuilder.Append(type).ToString(), strValue);

        gameObject.SetActive(true);
    }

    public void SetEnhanceRangeInfo(string type, MinMaxValue minMax, ValueType valueType, MechWeaponType targetType)
    {
        icon.sprite = UIController.Instance.GetAttachmentPropertyIcon("enhance");

        typeStrBuilder.Length = 0;
        valueStrBuilder.Length = 0;
        strValue = string.Empty;


        typeTitleText.text = titleMod;


        valueStrBuilder.Append(additionSymbol);


        if (valueType == ValueType.Percent)
        {
            // Each end of the range gets its own "%", so Min 2 and Max 5 read "+2%~5%".
            valueStrBuilder.Append(minMax.Min.ToString()).Append("%").Append(rangeSymbol).Append(minMax.Max.ToString()).Append("%");
        }
        else
        {
            valueStrBuilder.Append(minMax.Min.ToString()).Append(rangeSymbol).Append(minMax.Max.ToString());
        }

        if (targetType != MechWeaponType.None)
        {
            valueStrBuilder.AppendFormat(specifiedSymbol, targetType.ToString().ToUpper());
        }

        strValue = string.Format(strValueColorWhite, valueStrBuilder.ToString());

        typeText.text = string.Format(strValueFormat, typeStrBuilder.Append(type).ToString(), strValue);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Setting RandomType Information For Bonus Mod Slot UI
    /// </summary>
    public void SetRandomInfo()
    {
        // Uses a different icon key from the other setters and leaves the builders and strValue
        // untouched.
        icon.sprite = UIController.Instance.GetAttachmentPropertyIcon("enhance2");


        typeTitleText.text = titleBonus;
        typeText.text = randomEnhanceType;

        gameObject.SetActive(true);
    }
}
