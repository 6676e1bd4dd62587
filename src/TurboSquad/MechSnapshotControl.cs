/*
 * Keeps one persistent camera that renders a mech into a chosen render texture, and Awake keeps
 * the first instance across scene loads and destroys later copies. TakeSnapshot moves the camera
 * under the target at the set offset and rotation and renders into snapshots[index]. It then waits
 * for the end of the frame and returns the camera to this object.
 */
using UnityEngine;
using System.Collections;

namespace TurboSquad
{
	public class MechSnapshotControl : MonoBehaviour
	{
		#region Monobehaviour
		void Awake()
		{
			if (MechSnapshotControl.Instance == null)
			{
				MechSnapshotControl.Instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (MechSnapshotControl.Instance != this)
			{
				Destroy(gameObject);
			}
		}
		#endregion
		public static MechSnapshotControl Instance;

		[SerializeField]
		private RenderTexture[] snapshots;
		[SerializeField]
		private Camera mechCamera;
		[SerializeField]
		private Vector3 cameraOffset = Vector3.zero;
		[SerializeField]
		private Vector3 cameraRotation = Vector3.zero;

		public IEnumerator TakeSnapshot(int index, Transform target)
		{
			mechCamera.transform.parent = target;
			mechCamera.transform.localScale = Vector3.one;
			mechCamera.transform.localPosition = cameraOffset;
            mechCamera.transform.localEulerAngles = cameraRotation;

            mechCamera.targetTexture = snapshots[index];
			mechCamera.Render();
			yield return new WaitForEndOfFrame();
			mechCamera.transform.parent = transform;
		}
	}
}
