using UnityEngine;

public class CardController : MonoBehaviour
{
    [Tooltip("The card's confirm/cancel button, where it stands while the card is tilted toward its side.")]
    [SerializeField] private RectTransform _assistButton;
    public static CardController instance;

    private void Awake()
    {
        instance = this;
    }

    // How far, in screen pixels, from the screen's center the confirm/cancel button reaches while the card is
    // tilted toward its side.
    public float AssistEngagedReachPixels()
    {
        return (System.Math.Abs(_assistButton.anchoredPosition.x) + _assistButton.rect.width / 2f) *
               UIManager.instance.GetCanvas().scaleFactor;
    }
}
