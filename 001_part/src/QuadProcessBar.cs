/*
 * Cycles a single highlighted quad through quadsImages as a busy indicator. StartAnimation clears
 * every quad, lights the first and begins a Timer chain. In that chain RecursiveAnimation moves
 * the highlight one step at a time and reschedules itself while the object stays active.
 */
using UnityEngine;

public class QuadProcessBar : MonoBehaviour {
    public UnityEngine.UI.Image[] quadsImages;
    public float quadSize = 24f;
    public static UnityEngine.Color fillColor = Color.white;
    public static UnityEngine.Color emptyColor = new Color(1f, 1f, 1f, 0);

    private bool isNeedStartAnimation;
    private int highlightedIndex;
    private float delayTime = 0.15f;

    void Start() {
        // With exactly five quads, their parents are resized to 20x20 and spaced 70 apart around
        // the center: x = -140, -70, 0, 70, 140.
        if (quadsImages.Length == 5) {
            for (int i = 0; i < quadsImages.Length; i++) {
                RectTransform parentRect = quadsImages[i].rectTransform.parent as RectTransform;
                parentRect.sizeDelta = new Vector2(20, 20);
                parentRect.anchoredPosition = new Vector2((i - 2) * 70, 0);
            }
        }
        delayTime = 0.15f;
        StartAnimation();
    }

	public void StartAnimation() {
        // The flag keeps a second chain from starting while one is running; with fewer than three
        // quads there is no animation.
        if (!isNeedStartAnimation) {
            if (quadsImages != null && quadsImages.Length > 2) {
                isNeedStartAnimation = true;
                highlightedIndex = 0;
                for (int i = 0; i < quadsImages.Length; i++) {
                    quadsImages[i].color = emptyColor;
                }
                quadsImages[highlightedIndex].color = fillColor;
                RecursiveAnimation();
            }
        }
    }

    public void RecursiveAnimation() {
        // The interval is delayTime * 2, which is 0.3 s with the default 0.15; the index wraps
        // from the last quad back to 0.
        Timer.Add(delayTime * 2f, () => {
            if (quadsImages[highlightedIndex] != null) {
                quadsImages[highlightedIndex].color = emptyColor;
                highlightedIndex++;
                
                if (highlightedIndex >= quadsImages.Length) {
                    highlightedIndex = 0;
                }
                quadsImages[highlightedIndex].color = fillColor;


                // Once the object is inactive, the chain stops and the flag is cleared, so a later
                // StartAnimation can restart it.
                if (isNeedStartAnimation && gameObject.activeInHierarchy) {
                    RecursiveAnimation();
                } else {
                    isNeedStartAnimation = false;
                }
            }
        });
    }
}
