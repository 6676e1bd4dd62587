/*
 * Shows one tip from the serialized tips array, picking a random one at start and, when carousel
 * mode is on, moving to the next one every tipStayTime seconds. NextTip and PreviousTip step
 * through the tips in a loop. GoTip draws each tip, hides the image when the tip has no texture
 * and keeps the previous text when the tip's text is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TurboSquad
{
	public class LoadingScreenGameTip : MonoBehaviour
	{
		[SerializeField]
		private GameTipPack[] tips;
		[SerializeField]
		private RawImage displayTexture;
		[SerializeField]
		private Text displayTip;

		[SerializeField]
		private float tipStayTime = 5;
		[SerializeField]
		private bool isCarousel = true;

		private float carouselTimer;
		private int currentTipIndex;
        #region Unity Life Cycle
		void Start()
		{
			// With integers, Random.Range excludes the upper bound, so the index stays inside the
			// array. With no tips it is 0 and GoTip returns early.
			currentTipIndex = Random.Range(0, tips.Length);
			GoTip(currentTipIndex);
		}

		void Update()
		{
			if(!isCarousel)
				return;
			
			carouselTimer += Time.deltaTime;
			if (carouselTimer < tipStayTime)
				return;

			carouselTimer = 0;

			NextTip();
		}
		#endregion
		#region Public Method
		public void NextTip()
		{
			currentTipIndex++;
			if(currentTipIndex >= tips.Length)
			{
				currentTipIndex = 0;
			}

			GoTip(currentTipIndex);
		}

		public void PreviousTip()
		{
			currentTipIndex--;
			if(currentTipIndex < 0)
			{
				currentTipIndex = tips.Length - 1;
			}

			GoTip(currentTipIndex);
		}
		#endregion
		#region Private Method
		private void GoTip(int index)
		{
			if(tips.Length == 0)
				return;
		
			// Resetting here makes manual Next and Previous calls restart the full display time.
			carouselTimer = 0;

			if(tips[index].Texture != null)
			{
				displayTexture.texture = tips[index].Texture;
				if(displayTexture.enabled == false)
				{
					displayTexture.enabled = true;
				}
			}
			else
			{
				if (displayTexture.enabled == true)
				{
					displayTexture.enabled = false;
				}
			}

			if (displayTip != null && !string.IsNullOrEmpty(tips[index].Tip))
			{
				displayTip.text = tips[index].Tip;
			}
		}
        #endregion
    }

	[System.Serializable]
	public class GameTipPack
	{
		public Texture Texture;
		public string Tip;
	}
}
