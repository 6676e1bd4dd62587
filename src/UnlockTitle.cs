/*
 * Sets one unlock section header, activating it and choosing the vehicle or parts caption from the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockTitle : MonoBehaviour
{
    [SerializeField] Text title;

    readonly string vehicleTitle = "NEW VEHICLE";
    readonly string attachmentTitle = "NEW PARTS";

    public void SetTitle(bool isVehicle)
    {
        gameObject.SetActive(true);
        if (isVehicle)
        {
            title.text = vehicleTitle;
        }
        else
        {
            title.text = attachmentTitle;
        }
    }
}
