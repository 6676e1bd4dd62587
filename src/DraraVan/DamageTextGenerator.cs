/*
 * Spawn places a label at the screen point of a world position, coloured by target kind. The Rise
 * coroutine moves it up for lifeTime seconds, then hides it. Hidden labels stay in texts and are
 * reused by later spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DraraVan
{
    /// <summary>Pops up the damage dealt where a hit landed: a label that rises and goes; labels are reused.</summary>
    public class DamageTextGenerator : MonoBehaviour
    {
        public enum DamageTarget
        {
            SpaceEntity,
            AttachmentOrExo
        }

        public static DamageTextGenerator Instance;

        [SerializeField]
        private Text textTemplate;
        /// <summary>The label's colour for each DamageTarget.</summary>
        [SerializeField]
        private Color[] targetColors;
        [SerializeField]
        private float lifeTime = 1f;
        [SerializeField]
        private float riseSpeed = 60f;

        private readonly List<Text> texts = new List<Text>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void Spawn(int damage, Vector3 pos, int damageTarget)
        {
            // Takes the first inactive label; only when all are in use is the template cloned
            // under this object and added to the pool. The pool never shrinks.
            Text text = texts.Find(t => !t.gameObject.activeSelf);
            if (text == null)
            {
                text = Instantiate(textTemplate, transform);
                texts.Add(text);
            }

            text.text = damage.ToString();
            // damageTarget indexes targetColors, so passing (int)DamageTarget.AttachmentOrExo
            // reads entry 1.
            text.color = targetColors[damageTarget];
            text.transform.position = Camera.main.WorldToScreenPoint(pos);
            text.gameObject.SetActive(true);
            StartCoroutine(Rise(text));
        }

        private IEnumerator Rise(Text text)
        {
            // Moves the label up riseSpeed pixels per second, so the defaults move it about 60
            // pixels over 1 second before hiding it.
            for (float time = 0; time < lifeTime; time += Time.deltaTime)
            {
                text.transform.position += Vector3.up * (riseSpeed * Time.deltaTime);
                yield return null;
            }

            text.gameObject.SetActive(false);
        }
    }
}
