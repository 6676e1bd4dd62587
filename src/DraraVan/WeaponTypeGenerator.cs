/*
 * Keeps a scene-wide Instance that is set in Awake and cleared in OnDestroy. AddWeapon clones the
 * template under this object, names it after the model, labels it and shows it, then tracks it so
 * that ClearTypes can destroy every clone and empty the list.
 */
using System.Collections.Generic;
using Mech.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    /// <summary>Builds the player's weapon widgets in the HUD, one for each gun of the mech, from a template.</summary>
    public class WeaponTypeGenerator : MonoBehaviour
    {
        public static WeaponTypeGenerator Instance;

        [SerializeField]
        private WeaponStatusHandler typeTemplate;
        private readonly List<WeaponStatusHandler> types = new List<WeaponStatusHandler>();

        private void Awake()
        {
            // The instance that woke most recently is the one Instance refers to.
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void ClearTypes()
        {
            foreach (WeaponStatusHandler type in types)
                Destroy(type.gameObject);
            types.Clear();
        }

        public WeaponStatusHandler AddWeapon(string model, Firearm gun, WeaponAttachment weapon)
        {
            WeaponStatusHandler type = Instantiate(typeTemplate, transform);
            type.name = model;
            // Inactive children are searched because the clone is shown only on the next line; the
            // first Text found gets weapon.Name, while the object itself is named after the model.
            type.GetComponentInChildren<Text>(true).text = weapon.Name;
            type.gameObject.SetActive(true);
            types.Add(type);
            return type;
        }
    }
}
