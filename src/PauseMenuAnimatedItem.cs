/*
 * Each time the element is enabled it jumps back to its starting anchored position at double
 * scale. Every frame after that, it eases toward targetAnchoredPosition and unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuAnimatedItem : MonoBehaviour
{
    private Vector2 startAnchoredPosition;
    private RectTransform rectTransform;

    [SerializeField]
    private Vector2 targetAnchoredPosition;

    private void Awake()
    {
        rectTransform = transform as RectTransform;
        // Awake runs before the first OnEnable, so the start position is captured before any reset
        // uses it.
        startAnchoredPosition = rectTransform.anchoredPosition;
    }

    private void OnEnable()
    {
        rectTransform.anchoredPosition = startAnchoredPosition;
        rectTransform.localScale = Vector3.one * 2;
    }

    private void Update()
    {
        // Each frame closes a fraction of the gap; at 60 fps, 7 × 1/60 is about 0.12 of the
        // remaining distance.
        rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, targetAnchoredPosition, Time.deltaTime * 7f);
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 5f);
    }
}
