/*
 * Holds the blackjack button's RectTransform, reachable through the static instance that the most
 * recently awakened copy sets.
 */
using UnityEngine;

public class BlackjackManager : MonoBehaviour
{
    [SerializeField] private RectTransform _blackJackButton;
    public static BlackjackManager instance;

    private void Awake()
    {
        instance = this;
    }

    public RectTransform GetBlackJackButtonRectTransform()
    {
        return _blackJackButton;
    }
}
