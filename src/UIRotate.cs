/*
 * Spins a UI element at a fixed rate per second, restarting from zero rotation each time it is
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRotate : MonoBehaviour
{
    private RectTransform rectTransform;

    [SerializeField] private Vector3 perRotateAngle = Vector3.zero;

    private Vector3 rotateAngle; // 활성화할 때마다 회전값을 0으로 고정

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        rotateAngle = Vector3.zero;
        // Null on the first enable, which runs before Start.
        if (rectTransform != null)
        {
            rectTransform.localRotation = Quaternion.identity; // 계속 회전하던 UI오브젝트가 활성화/비활성화 되면 회전값이 유지되는 문제 수정
        }
    }

    void Update()
    {
        if (rectTransform == null)
        {
            return;
        }

        // E.g. (0,0,90) over a 0.02 s frame adds 1.8 degrees.
        rotateAngle += perRotateAngle * Time.deltaTime;
        rectTransform.localRotation = Quaternion.Euler(rotateAngle);
    }
}
