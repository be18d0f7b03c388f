/*
 * Widens the centered card text: AddMaxWidth adds to a running screen-width fraction and
 * re-centres the x anchors on 0.5, keeping the y anchors. For example, 0.6 plus 0.1 gives 0.15 to
 * 0.85.
 */
using TMPro;
using UnityEngine;

public class TextMeshProSizeController : MonoBehaviour
{
    [SerializeField] private TMP_Text _centeredText;
    [Tooltip("The widest the centered card text may be, as a fraction of the screen's width.")]
    [SerializeField] private float _maxWidth = 0.6f;
    public static TextMeshProSizeController instance;

    private void Awake()
    {
        instance = this;
    }

    public void AddMaxWidth(float extraWidth)
    {
        _maxWidth += extraWidth;
        RectTransform target = _centeredText.rectTransform;
        target.anchorMin = new Vector2(0.5f - _maxWidth / 2f, target.anchorMin.y);
        target.anchorMax = new Vector2(0.5f + _maxWidth / 2f, target.anchorMax.y);
    }
}
