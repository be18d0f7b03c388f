/*
 * Slides the game's side bars, menu panel, black screen edges, minigame buttons and a rotating
 * menu button by animating only the horizontal anchors of RectTransforms, and shows a text tooltip
 * beside UI slots. Each anchor array holds two layouts, indexed by _barsCurrentState or
 * _minigamesCurrentState (0 or 1). The menu panel and black screens have no arrays of their own
 * and take their edges from the bar anchors. At load, a one-frame-delayed Start widens the state-0
 * layout to fit the card's buttons. The running flags keep bar and menu animations from
 * overlapping, and the ESC action and a UI button both reach the same menu toggle.
 */
using System.Collections;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private RectTransform _leftBar;
    [SerializeField] private RectTransform _rightBar;
    [SerializeField] private RectTransform _leftMinigame;
    [SerializeField] private RectTransform _rightMinigame;
    [SerializeField] private RectTransform _menu;
    /// <summary>
    /// Each entry is a (min, max) pair of horizontal anchors, where x is anchorMin.x and y is
    /// anchorMax.x, not a 2D point; index 0 and 1 are the two layouts.
    /// </summary>
    [SerializeField] private Vector2[] _leftBarAnchors;
    [SerializeField] private Vector2[] _rightBarAnchors;
    [SerializeField] private Vector2[] _leftMinigameAnchors;
    [SerializeField] private Vector2[] _rightMinigameAnchors;
    /// <summary>
    /// Index 0 covers the screen from its left edge to the left bar, and index 1 covers it from the
    /// right bar to the right edge.
    /// </summary>
    [SerializeField] private RectTransform[] _blackScreens = new RectTransform[2];
    [SerializeField] private float[] _minigamesVerticalAnchors = new float[2];
    [SerializeField] private RectTransform _menuButton;
    /// <summary>
    /// Tooltip reads this array with the same targetIndex it is given, so each tooltip index needs
    /// an entry here.
    /// </summary>
    [SerializeField] private RectTransform[] _tooltipsRectTransforms = new RectTransform[4];
    [SerializeField] private RTLTextMeshPro _tooltipText;
    [Tooltip("Extra gap, as a fraction of screen height, kept between a side bar and the card's confirm/cancel buttons " +
             "while the card is tilted toward that side. At load, on narrow screens, the card-state bars move outward " +
             "just enough to keep it; on wide screens they stay where they were authored.")]
    [SerializeField] private float _assistButtonsBarMargin = 0.01f;
    [Header("SFX")]
    [SerializeField] private AudioClip _menuButtonSFX;
    
    private CardTextData[] _tooltipCardTexts = new CardTextData[9];
    /// <summary>
    /// Only 0 or 1, flipped by BarsAnimationRoutine and used as the index into every bar anchor
    /// array.
    /// </summary>
    private int _barsCurrentState;
    // The minigame anchors' entry that the buttons last moved to; closing the menu returns them there.
    private int _minigamesCurrentState;
    /// <summary>
    /// Each flag is set for one second by its routine, and both block new toggles while they are
    /// set.
    /// </summary>
    private bool _isBarAnimationRunning;
    private bool _isMenuAnimationRunning;
    private bool _isMenuOpen;
    /// <summary>
    /// Records whether opening the menu disabled CardController, so closing it re-enables only a
    /// controller the menu turned off.
    /// </summary>
    private bool _wasCardControllerActive;

    private PlayerInputActions _playerInputActions;
    private InputAction _escButton;
    public static UIManager instance;

    // Moves the card-state side bars outward just enough to keep them clear of the card's confirm/cancel buttons
    // while the card is tilted toward that side (see CardController.AssistEngagedReachPixels). Applied once at load;
    // on screens where the buttons already fit, the bars stay where they were authored.
    private void FitCardStateBars()
    {
        // Without the card there is no button reach to measure, so the authored layout stays.
        if (CardController.instance == null)
        {
            return;
        }

        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        // What the left bar leaves uncovered at its own authored edge. It must clear the button but must not grow
        // past that width, or it would overlap the card.
        float gapAtAuthoredEdge = screenWidth * (0.5f - _leftBarAnchors[0].y);

        // The result is a fraction of screen width, clamped between 0 and the left bar's outer
        // anchor so the bar never moves past the screen edge. Example: 1000x2000 screen, left bar
        // (0.1, 0.3), reach 190 px, margin 0.01: gap = 200, (190 + 20 - 200) / 1000 = 0.01.
        float extra = Mathf.Clamp(( CardController.instance.AssistEngagedReachPixels() + _assistButtonsBarMargin * screenHeight - gapAtAuthoredEdge) / screenWidth, 0f,
            _leftBarAnchors[0].x);

        // The clamp's lower bound makes a too-wide gap come out as 0, which leaves the layout
        // untouched.
        if (extra <= 0f)
        {
            return;
        }

        // Only state 0 is widened, so the other layout keeps its authored anchors.
        _leftBarAnchors[0]  -= Vector2.one * extra; // left bar moves outward
        _rightBarAnchors[0] += Vector2.one * extra; // right bar too
        _leftMinigameAnchors[0]  -= Vector2.one * extra; // minigames still stay out of the new bar width
        _rightMinigameAnchors[0] += Vector2.one * extra;
        TextMeshProSizeController.instance.AddMaxWidth(2f * extra); // keep the centered text out of the bars' reach too
        SetAnchorsHorizontal(_leftBar,  _leftBarAnchors[0]);
        SetAnchorsHorizontal(_rightBar, _rightBarAnchors[0]);
        // The menu keeps its closed position from the left bar's outer edge x, spanning (3x - 1,
        // x). With x = 0.1 it sits at (-0.7, 0.1), off screen except where it meets the bar.
        SetAnchorsHorizontal(_menu,               new Vector2(_leftBarAnchors[0].x * 3f - 1f, _leftBarAnchors[0].x));
        SetAnchorsHorizontal(_blackScreens[0],    new Vector2(0f, _leftBarAnchors[0].x));
        SetAnchorsHorizontal(_blackScreens[1],    new Vector2(_rightBarAnchors[0].y, 1f));

        // Minigames may still be mid-entry animation, so only snap them if they're currently at their old anchor.
        if (Mathf.Approximately(_leftMinigame.anchorMin.x, _leftMinigameAnchors[0].x + extra))
        {
            // The old anchorMin.x was the new one plus extra for the left button and minus extra
            // for the right one, because of the shifts above.
            SetAnchorsHorizontal(_leftMinigame, _leftMinigameAnchors[0]);
        }
        if (Mathf.Approximately(_rightMinigame.anchorMin.x, _rightMinigameAnchors[0].x - extra))
        {
            SetAnchorsHorizontal(_rightMinigame, _rightMinigameAnchors[0]);
        }
    }

    /// <summary>
    /// Keeps both vertical anchors and zeroes anchoredPosition, so the rect is placed by its
    /// anchors alone.
    /// </summary>
    private static void SetAnchorsHorizontal(RectTransform target, Vector2 anchors)
    {
        target.anchorMin = new Vector2(anchors.x, target.anchorMin.y);
        target.anchorMax = new Vector2(anchors.y, target.anchorMax.y);
        target.anchoredPosition = Vector2.zero;
    }
    
    /// <summary>
    /// Unity runs Awake before OnEnable, so _playerInputActions already exists when this enables
    /// it.
    /// </summary>
    private void OnEnable()
    {
        _playerInputActions.Enable();
        _playerInputActions.Player.MenuButtonESC.performed += OnESCPerformed; // Subscribe to the performed event
    }

    private void OnDisable()
    {
        _playerInputActions.Player.MenuButtonESC.performed -= OnESCPerformed; // Cleanup
        _playerInputActions.Disable(); // Good practice to disable actions
    }
    
    /// <summary>
    /// The first UIManager becomes the shared instance, and any later one destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
        }
        _playerInputActions = new PlayerInputActions();
        Debug.Log("esc Initialized");
    }

    // FitCardStateBars reads CardController.instance, so it waits one frame until every Awake has run.
    private IEnumerator Start()
    {
        yield return null;
        FitCardStateBars();
    }
    
    /// <summary>
    /// Stores the caller's array itself; Tooltip reads entries from it by index.
    /// </summary>
    public void SetCardTextName(CardTextData[] cardTexts)
    {
        _tooltipCardTexts = cardTexts;
    }
    
    /// <summary>
    /// Showing moves both buttons to layout 0 over 1.5 s, and hiding moves them to layout 1 over 1
    /// s. The recorded state is where closing the menu puts them back.
    /// </summary>
    public void ShowMinigamesButton(bool isShow)
    {
        _minigamesCurrentState = isShow ? 0 : 1;
        if (isShow)
        {
            StartCoroutine(AnimateAnchorsHorizontal(_rightMinigame, _rightMinigameAnchors[0],  1.5f));
            StartCoroutine(AnimateAnchorsHorizontal(_leftMinigame,  _leftMinigameAnchors[0],   1.5f));
        }
        else
        {
            StartCoroutine(AnimateAnchorsHorizontal(_rightMinigame, _rightMinigameAnchors[1], 1));
            StartCoroutine(AnimateAnchorsHorizontal(_leftMinigame,  _leftMinigameAnchors[1], 1));
        }
    }
    
    /// <summary>
    /// Menu toggles check only the running flags, but bar toggles also wait while the menu is open.
    /// </summary>
    public void StartBarsAnimation()
    {
        // This check blocks bar toggling for the reasons given in StartMenuAnimation.
        if (_isBarAnimationRunning || _isMenuOpen || _isMenuAnimationRunning)
        {
            return;
        }
        
        StartCoroutine(BarsAnimationRoutine());
    }

    /// <summary>
    /// The flag stays set for one second, which covers the longest of the animations started here.
    /// </summary>
    private IEnumerator BarsAnimationRoutine()
    {
        _isBarAnimationRunning = true;
        // The state flips before the animations start, so every target below is read from the new
        // layout.
        _barsCurrentState = 1 - _barsCurrentState;
        _minigamesCurrentState = _barsCurrentState;

        StartCoroutine(AnimateAnchorsHorizontal(_leftBar,       _leftBarAnchors[_barsCurrentState],  0.5f));
        StartCoroutine(AnimateAnchorsHorizontal(_rightBar,      _rightBarAnchors[_barsCurrentState], 0.5f));
        StartCoroutine(AnimateAnchorsHorizontal(_menu,          new Vector2(_leftBarAnchors[_barsCurrentState].x * 3f - 1f, _leftBarAnchors[_barsCurrentState].x), 0.5f));
        StartCoroutine(AnimateAnchorsHorizontal(_blackScreens[0], new Vector2(0f, _leftBarAnchors[_barsCurrentState].x), 0.5f));
        StartCoroutine(AnimateAnchorsHorizontal(_blackScreens[1], new Vector2(_rightBarAnchors[_barsCurrentState].y, 1f), 0.5f));
        // The minigame buttons follow the bars' layout index and take twice as long as the bars.
        StartCoroutine(AnimateAnchorsHorizontal(_leftMinigame,  _leftMinigameAnchors[_barsCurrentState],  1f));
        StartCoroutine(AnimateAnchorsHorizontal(_rightMinigame, _rightMinigameAnchors[_barsCurrentState], 1f));

        yield return new WaitForSeconds(1);

        _isBarAnimationRunning = false;
    }
    
    /// <summary>
    /// Bound in OnEnable to the ESC action, it goes through the same guard as the UI button.
    /// </summary>
    private void OnESCPerformed(InputAction.CallbackContext context)
    {
        Debug.Log("esc Performed");
        StartMenuAnimation();
    }
    
    // Triggered by a button
    public void StartMenuAnimation()
    {
        // While the menu is open this call closes it, so only a running animation blocks it.
        if (_isBarAnimationRunning || _isMenuAnimationRunning)
        {
            return;
        }
        
        // The sound plays only when the toggle is accepted.
        AudioManager.instance.PlaySFX(_menuButtonSFX);
        StartCoroutine(MenuAnimationRoutine());
    }

    /// <summary>
    /// The open state flips right away, before the one-second animation ends, so StartBarsAnimation
    /// is blocked from the start of an open.
    /// </summary>
    private IEnumerator MenuAnimationRoutine()
    {
        _isMenuAnimationRunning = true;
        
        // Menu Close
        if (_isMenuOpen)
        {
            // Closing returns the left bar and menu to positions derived from the current bar
            // layout.
            StartCoroutine(AnimateAnchorsHorizontal(_leftBar, _leftBarAnchors[_barsCurrentState], 0.8f));
            StartCoroutine(AnimateAnchorsHorizontal(_menu, new Vector2(_leftBarAnchors[_barsCurrentState].x * 3f - 1f, _leftBarAnchors[_barsCurrentState].x),
                0.8f));
            StartCoroutine(MenuButtonAnimation(Vector3.zero, 0.7f, 0.1f));
            // The buttons are fetched from the Jousting and BlackjackManager singletons and return
            // to the minigame state last recorded by ShowMinigamesButton or a bar toggle.
            StartCoroutine(AnimateAnchorsHorizontal(Jousting.instance.GetJoustingButtonRectTransform(), _leftMinigameAnchors[_minigamesCurrentState], 1f));
            StartCoroutine(AnimateAnchorsHorizontal(BlackjackManager.instance.GetBlackJackButtonRectTransform(), _rightMinigameAnchors[_minigamesCurrentState], 1f));
            _isMenuOpen = false;
            if (_wasCardControllerActive)
            {
                _wasCardControllerActive = false;
                CardController.instance.enabled = true;
            }
        }
        // Menu Open
        else
        {
            // The left bar takes the current right bar anchors, each shifted by layout 1's max.
            // Example: right bar (0.7, 0.9) and layout 1 max 0.05 give (0.75, 0.95).
            StartCoroutine(AnimateAnchorsHorizontal(_leftBar,
                new Vector2(_leftBarAnchors[1].y, _leftBarAnchors[1].y) + _rightBarAnchors[_barsCurrentState], 0.8f));
            // The open menu spans from the left bar's outer edge to the right bar's outer edge in
            // the current layout.
            StartCoroutine(AnimateAnchorsHorizontal(_menu, new Vector2(_leftBarAnchors[_barsCurrentState].x, _rightBarAnchors[_barsCurrentState].y),
                0.8f));
            // The button moves left by the menu width plus the left bar's width divided by 1.2.
            // Its y comes from localPosition rather than anchoredPosition.
            StartCoroutine(MenuButtonAnimation(new Vector3((_menuButton.anchoredPosition.x - _menu.rect.width - _leftBar.rect.width / 1.2f), _menuButton.transform.localPosition.y)
                , 0.7f, 0.1f));
            // Layout 1 is the same entry ShowMinigamesButton(false) uses to hide the buttons.
            StartCoroutine(AnimateAnchorsHorizontal(Jousting.instance.GetJoustingButtonRectTransform(), _leftMinigameAnchors[1], 1f));
            StartCoroutine(AnimateAnchorsHorizontal(BlackjackManager.instance.GetBlackJackButtonRectTransform(), _rightMinigameAnchors[1], 1f));
            _isMenuOpen = true;
            // Card input is turned off while the menu is open, and only a controller that was
            // enabled gets recorded.
            if (CardController.instance.enabled)
            {
                _wasCardControllerActive = true;
                CardController.instance.enabled = false;
            }
        }

        // One second covers the longest animation here: the minigame buttons at 1 s, and the menu
        // button at 0.1 s of delay plus 0.7 s.
        yield return new WaitForSeconds(1);
        _isMenuAnimationRunning = false;
    }
    
    /// <summary>
    /// Eases with SmoothStep over duration seconds of Time.deltaTime, so the speed does not depend
    /// on frame rate. A zero duration skips the loop and snaps at once.
    /// </summary>
    private IEnumerator AnimateAnchorsHorizontal(RectTransform target, Vector2 targetAnchors, float duration)
    {
        Vector2 startMin = target.anchorMin;
        Vector2 startMax = target.anchorMax;

        // Preserve Y anchors!
        Vector2 endMin = new Vector2(targetAnchors.x, startMin.y);
        Vector2 endMax = new Vector2(targetAnchors.y, startMax.y);

        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // Clamp01 keeps t at 1 when the last frame overshoots duration.
            float t = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(elapsed / duration));

            target.anchorMin = Vector2.Lerp(startMin, endMin, t);
            target.anchorMax = Vector2.Lerp(startMax, endMax, t);
            target.anchoredPosition = Vector2.zero;
            yield return null;
        }

        // Snap to exact final values
        target.anchorMin = endMin;
        target.anchorMax = endMax;
        target.anchoredPosition = Vector2.zero;
    }
    
    /// <summary>
    /// Moves both vertical anchors to the same value and keeps the horizontal ones, with the same
    /// easing and final snap as the horizontal version.
    /// </summary>
    private IEnumerator AnimateAnchorsVertical(RectTransform target, float targetAnchors, float duration)
    {
        Vector2 startMin = target.anchorMin;
        Vector2 startMax = target.anchorMax;

        // Preserve X anchors!
        Vector2 endMin = new Vector2(startMin.x, targetAnchors);
        Vector2 endMax = new Vector2(startMax.x, targetAnchors);

        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(elapsed / duration));

            target.anchorMin = Vector2.Lerp(startMin, endMin, t);
            target.anchorMax = Vector2.Lerp(startMax, endMax, t);
            target.anchoredPosition = Vector2.zero;
            yield return null;
        }

        // Snap to exact final values
        target.anchorMin = endMin;
        target.anchorMax = endMax;
        target.anchoredPosition = Vector2.zero;

    }

    /// <summary>
    /// Each call turns the button to the opposite of its current side: positive angles go to -90
    /// and others to +90, so open and close flip it back and forth.
    /// </summary>
    private IEnumerator MenuButtonAnimation(Vector3 targetLocalPosition, float duration, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        
        float elapsed = 0f;
        // anchoredPosition is a Vector2 widened to Vector3, so z is 0 and is dropped again when
        // assigned back.
        Vector3 startPosition = _menuButton.anchoredPosition;

        // Get initial Z rotation (normalize to -180 to 180)
        float startAngle = _menuButton.localEulerAngles.z;
        
        // localEulerAngles reports 0 to 360. Folding into -180..180 makes 270 read as -90, so the
        // lerp to +90 passes through 0 instead of the long way round.
        if (startAngle > 180f)
        {
            startAngle -= 360f;
        }
            
        // Determine direction: counter-clockwise if rotated positive, clockwise if negative
        float endAngle = startAngle > 0f ? -90f : 90f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            t = Mathf.SmoothStep(0f, 1f, t);

            // Interpolate position
            _menuButton.anchoredPosition = Vector3.Lerp(startPosition, targetLocalPosition, t);

            // Interpolate rotation
            _menuButton.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startAngle, endAngle, t));

            yield return null;
        }

        // Final snaps
        _menuButton.anchoredPosition = targetLocalPosition;
        _menuButton.localEulerAngles = new Vector3(0, 0, endAngle);

    }

    /// <summary>
    /// Only toggles the GameObject; anchors and the bar state are left as they are.
    /// </summary>
    public void ShowHideLeftBar(bool isShow)
    {
        _leftBar.gameObject.SetActive(isShow);
    }
    
    /// <summary>
    /// Index 0 to 3 put the panel to the right of its slot rect, and higher indices put it to the
    /// left.
    /// </summary>
    public void Tooltip(byte targetIndex, bool isShow)
    {
        switch (isShow)
        {
            case true:
                if (targetIndex < 4)
                {
                    // A closed inventory slot always shows the question from card text 0. An open
                    // one maps to a card below.
                    switch (CardManager.instance.ActiveInventories[targetIndex])
                    {
                        // When we open inventory
                        case false when _tooltipCardTexts[0] == null:
                            // The panel is activated only below, once it has the slot's text.
                            return;
                        // The case above returns when card text 0 is missing, so the panel is
                        // never shown empty here.
                        case false:
                            _tooltipText.text = _tooltipCardTexts[0].question;
                            break;
                        // When we pass through cards
                        case true:
                        {
                            // Integer division pairs the indices: 0 and 1 map to card 0, 2 and 3
                            // to card 1, and 4 and 5 to card 2. For example, 2 gives card 1 and
                            // its question.
                            byte index = (byte)((targetIndex + 1) / 3); // Converts to corresponding card indexes
                            if (index >= _tooltipCardTexts.Length || _tooltipCardTexts[index] == null)
                            {
                                return;
                            }
                            // The remainder picks the field: 0 the right answer, 1 the left
                            // answer, 2 the question. For example, 3 gives card 1's right answer.
                            switch (targetIndex % 3)
                            {
                                case 0:
                                    _tooltipText.text = _tooltipCardTexts[index].rightAnswer;
                                    break;
                                case 1:
                                    _tooltipText.text = _tooltipCardTexts[index].leftAnswer;
                                    break;
                                case 2:
                                    _tooltipText.text = _tooltipCardTexts[index].question;
                                    break;
                            }

                            break;
                        }
                    }

                    _tooltipText.transform.parent.gameObject.SetActive(true);
                    // The mesh and layout are rebuilt now so that the width read below matches the
                    // new text rather than the previous one.
                    _tooltipText.ForceMeshUpdate();
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_tooltipText.rectTransform.parent.GetComponent<RectTransform>());
                    // The panel's center is offset by half its width plus half the slot's width,
                    // so their edges touch. The canvas scaleFactor turns these canvas-unit widths
                    // into the units of the world position.
                    _tooltipText.rectTransform.parent.transform.position =
                        _tooltipsRectTransforms[targetIndex].position + new Vector3(_tooltipText.rectTransform.rect.width / 2 + _tooltipsRectTransforms[targetIndex].rect.width / 2,0,0) * _canvas.scaleFactor;
                }
                else
                {
                    // The same pairing runs here: 4 maps to card 1 and its left answer, and 8 to
                    // card 3 and its question. The bounds check stops indices past the end of the
                    // text array.
                    byte index = (byte)((targetIndex + 1) / 3);
                    if (index >= _tooltipCardTexts.Length || _tooltipCardTexts[index] == null)
                    {
                        return;
                    }
                    switch (targetIndex%3)
                    {
                        case 0:
                            _tooltipText.text = _tooltipCardTexts[index].rightAnswer;
                            break;
                        case 1:
                            _tooltipText.text = _tooltipCardTexts[index].leftAnswer;
                            break;
                        case 2:
                            _tooltipText.text = _tooltipCardTexts[index].question;
                            break;
                    }
                    
                    _tooltipText.transform.parent.gameObject.SetActive(true);
                    _tooltipText.ForceMeshUpdate();
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_tooltipText.rectTransform.parent.GetComponent<RectTransform>());
                    // The offset is subtracted, so the panel sits flush against the slot's left
                    // side.
                    _tooltipText.rectTransform.parent.transform.position =
                        _tooltipsRectTransforms[targetIndex].position - new Vector3(_tooltipText.rectTransform.rect.width / 2+  _tooltipsRectTransforms[targetIndex].rect.width / 2,0,0) * _canvas.scaleFactor;
                }
                break;
            case false:
            {
                // Hiding needs no index and deactivates the shared panel whichever slot opened it.
                _tooltipText.transform.parent.gameObject.SetActive(false);
                break;
            }
        }
    }

    public Canvas GetCanvas()
    {
        return _canvas;
    }
    
}
