/*
 * Holds the jousting button's RectTransform, reachable through the static instance set by the last
 * copy to awake.
 */
using UnityEngine;

public class Jousting : MonoBehaviour
{
    [SerializeField] private RectTransform _joustingButton;
    public static Jousting instance;

    private void Awake()
    {
        instance = this;
    }

    public RectTransform GetJoustingButtonRectTransform()
    {
        return _joustingButton;
    }
}
