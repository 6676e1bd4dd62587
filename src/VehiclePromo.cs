/*
 * Shows a promo title and a countdown that ticks down each frame, and hides the promo when the
 * time runs out. Init sets the timer and activates the object so that Update runs, while
 * ClosePromo deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VehiclePromo : MonoBehaviour
{
    [SerializeField] private Text promoTitle = default;
    [SerializeField] private Text promoTime = default;

    private string strTime;
    private string strOneMinLeft = "< 1M";

    public TimeSpan PromoTime { get; private set; }

    private double promoTimeLeft;

    public void Init(string title, double time) {
        this.promoTitle.text = title;
        this.promoTime.text = this.GetTimeString(time);
        this.promoTimeLeft = time;
        this.gameObject.SetActive(true);
    }

    public void ClosePromo() {
        this.gameObject.SetActive(false);
    }

    private void Update() {
        // Once the remaining time reaches zero or below, the object is deactivated, which also
        // stops further Update calls.
        if (this.promoTimeLeft <= 0f) {
            this.ClosePromo();
            return;
        }

        this.promoTimeLeft -= Time.deltaTime;
        this.promoTime.text = this.GetTimeString(promoTimeLeft);
    }

    /// <summary>
    /// Joins day, hour and minute parts, skipping any that are zero and dropping seconds. 90061
    /// seconds gives 1D 1H 1M with a trailing space, 3600 gives 1H, and anything under 60 gives the
    /// one-minute text. The span is also stored in PromoTime.
    /// </summary>
    private string GetTimeString(double seconds) {
        this.PromoTime = TimeSpan.FromSeconds(seconds);
        this.strTime = string.Empty;
        if (this.PromoTime.TotalMinutes < 1) {
            return this.strOneMinLeft;
        }

        var tempValue = this.PromoTime.Days;
        if (tempValue > 0) {
            this.strTime += $"{tempValue.ToString()}D ";
        }

        tempValue = this.PromoTime.Hours;
        if (tempValue > 0) {
            this.strTime += $"{tempValue.ToString()}H ";
        }

        tempValue = this.PromoTime.Minutes;
        if (tempValue > 0) {
            this.strTime += $"{tempValue.ToString()}M ";
        }

        return this.strTime;
    }
}
