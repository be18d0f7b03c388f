/*
 * Exposes four per-slot inventory flags through a static instance set by the copy that woke last.
 */
using UnityEngine;

public class CardManager : MonoBehaviour
{
    [Tooltip("One per tooltip slot 0-3: true while the cards are passed through, false while the inventory is open.")]
    public bool[] ActiveInventories = new bool[4];
    public static CardManager instance;

    private void Awake()
    {
        instance = this;
    }
}
