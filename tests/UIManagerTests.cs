/*
 * Drives UIManager through a freshly loaded scene in every test and checks the results against
 * worked numbers. Load builds the scene at a given screen size and runs a tenth of a second of
 * frames. Each test then presses Escape or calls UIManager's methods, runs more frames, and reads
 * x anchors, the menu button's position and rotation, the tooltip panel's text, place and flag, or
 * the card controller's enabled flag.
 */
using UnityEngine;
using Xunit;

// The singletons are static: the tests run one after another (one class), each from a fresh scene.
public class UIManagerTests
{
    /// <summary>
    /// A tenth of a second of frames runs the Start calls queued while the scene was built, so
    /// every check sees the scene after load.
    /// </summary>
    private static Scene Load(int width, int height)
    {
        Scene scene = Scene.Build(width, height);
        Engine.RunFrames(0.1f);
        return scene;
    }

    private static void AssertAnchorsX(float min, float max, RectTransform target)
    {
        // Compares only the x anchors, each after rounding to four decimal places.
        Assert.Equal(min, target.anchorMin.x, 4);
        Assert.Equal(max, target.anchorMax.x, 4);
    }

    [Fact]
    public void LoadMovesTheBarsOutwardOnANarrowScreenOnly()
    {
        // The confirm button reaches 300 + 200 / 2 px at scaleFactor 1; the left bar leaves 1080 × (0.5 − 0.2) px.
        float extra = (400f + 0.01f * 1920f - 1080f * 0.3f) / 1080f;
        // With these numbers, extra = (400 + 19.2 − 324) / 1080 ≈ 0.0881, so the left bar is
        // expected at about 0.0119 to 0.1119 and the text at 0.1119 to 0.8881.
        Scene scene = Load(1080, 1920);
        AssertAnchorsX(0.1f - extra, 0.2f - extra, scene.LeftBar);
        AssertAnchorsX(0.8f + extra, 0.9f + extra, scene.RightBar);
        // The menu's min follows from its max: (0.1 − extra) × 3 − 1 ≈ -0.964.
        AssertAnchorsX((0.1f - extra) * 3f - 1f, 0.1f - extra, scene.Menu);
        AssertAnchorsX(0f, 0.1f - extra, scene.BlackScreens[0]);
        AssertAnchorsX(0.9f + extra, 1f, scene.BlackScreens[1]);
        AssertAnchorsX(0.1f - extra, 0.2f - extra, scene.LeftMinigame);
        AssertAnchorsX(0.8f + extra, 0.9f + extra, scene.RightMinigame);
        AssertAnchorsX(0.2f - extra, 0.8f + extra, scene.CenteredText);

        // The move stops where the left bar reaches the screen's edge.
        scene = Load(400, 1920);
        // At 400 px the same formula gives (400 + 19.2 − 120) / 400 ≈ 0.75, yet the bar is
        // expected to shift by only 0.1 and the text to widen by 0.1 on each side.
        AssertAnchorsX(0f, 0.1f, scene.LeftBar);
        AssertAnchorsX(0.1f, 0.9f, scene.CenteredText);

        // At 2000 px the numerator 400 + 10 − 600 is negative, and every anchor is expected to
        // stay as placed.
        scene = Load(2000, 1000);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftBar);
        AssertAnchorsX(-0.7f, 0.1f, scene.Menu);
        AssertAnchorsX(0.2f, 0.8f, scene.CenteredText);
    }

    [Fact]
    public void EscapeOpensTheMenuAndTheMenuButtonClosesIt()
    {
        Scene scene = Load(2000, 1000);
        // Escape is followed by a bars request while the menu is open. The left bar is expected at
        // 0.8 to 0.9, not at its off-screen toggle place.
        Engine.Press("<Keyboard>/escape");
        Engine.RunFrames(1.1f);
        scene.UIManager.StartBarsAnimation();
        Engine.RunFrames(1.1f);
        AssertAnchorsX(0.8f, 0.9f, scene.LeftBar);
        AssertAnchorsX(0.8f, 0.9f, scene.RightBar);
        AssertAnchorsX(0.1f, 0.9f, scene.Menu);
        AssertAnchorsX(-0.1f, 0f, scene.LeftMinigame);
        AssertAnchorsX(1f, 1.1f, scene.RightMinigame);
        // The expected x is -0.8 × 2000 − 0.1 × 2000 / 1.2 ≈ -1766.67, checked to two decimals.
        Assert.Equal(-0.8f * 2000f - 0.1f * 2000f / 1.2f, scene.MenuButton.anchoredPosition.x, 2);
        Assert.Equal(90f, scene.MenuButton.localEulerAngles.z);
        Assert.False(scene.CardController.enabled);

        // Closing is expected to restore the load layout, the button's x of 0 and the card
        // controller's enabled flag.
        scene.UIManager.StartMenuAnimation();
        Engine.RunFrames(1.1f);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftBar);
        AssertAnchorsX(-0.7f, 0.1f, scene.Menu);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftMinigame);
        AssertAnchorsX(0.8f, 0.9f, scene.RightMinigame);
        Assert.Equal(0f, scene.MenuButton.anchoredPosition.x);
        Assert.True(scene.CardController.enabled);

        // Closing keeps minigame buttons hidden by the bars or by ShowMinigamesButton.
        foreach (bool byBars in new[] { true, false })
        {
            // Each case starts from a fresh scene, hides the minigame buttons one way, then opens
            // and closes the menu before checking that they stayed off-screen.
            scene = Load(2000, 1000);
            if (byBars)
            {
                scene.UIManager.StartBarsAnimation();
            }
            else
            {
                scene.UIManager.ShowMinigamesButton(false);
            }
            Engine.RunFrames(1.1f);
            scene.UIManager.StartMenuAnimation();
            Engine.RunFrames(1.1f);
            scene.UIManager.StartMenuAnimation();
            Engine.RunFrames(1.1f);
            AssertAnchorsX(-0.1f, 0f, scene.LeftMinigame);
            AssertAnchorsX(1f, 1.1f, scene.RightMinigame);
        }
    }

    [Fact]
    public void ClosingTheMenuEnablesOnlyACardControllerThatOpeningDisabled()
    {
        Scene scene = Load(2000, 1000);
        // Disabled before the menu opens, the controller is expected to stay disabled after it
        // closes.
        scene.CardController.enabled = false;
        scene.UIManager.StartMenuAnimation();
        Engine.RunFrames(1.1f);
        scene.UIManager.StartMenuAnimation();
        Engine.RunFrames(1.1f);
        Assert.False(scene.CardController.enabled);
    }

    [Fact]
    public void BarsToggleSwapsTheStateAndBack()
    {
        Scene scene = Load(2000, 1000);
        scene.UIManager.StartBarsAnimation();
        Engine.RunFrames(1.1f);
        AssertAnchorsX(-0.1f, 0f, scene.LeftBar);
        AssertAnchorsX(1f, 1.1f, scene.RightBar);
        AssertAnchorsX(-1.3f, -0.1f, scene.Menu);
        // The black screens' anchors are expected reversed, with min above max: 0 over -0.1 on the
        // left and 1.1 over 1 on the right.
        AssertAnchorsX(0f, -0.1f, scene.BlackScreens[0]);
        AssertAnchorsX(1.1f, 1f, scene.BlackScreens[1]);
        AssertAnchorsX(-0.1f, 0f, scene.LeftMinigame);
        AssertAnchorsX(1f, 1.1f, scene.RightMinigame);

        // A second toggle is expected to return the load layout.
        scene.UIManager.StartBarsAnimation();
        Engine.RunFrames(1.1f);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftBar);
        AssertAnchorsX(0.8f, 0.9f, scene.RightBar);
        AssertAnchorsX(-0.7f, 0.1f, scene.Menu);
        AssertAnchorsX(0.9f, 1f, scene.BlackScreens[1]);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftMinigame);
    }

    [Fact]
    public void MenuAndBarsAreRefusedWhileTheBarsMove()
    {
        Scene scene = Load(2000, 1000);
        // Three requests come in one frame. Only the first bars toggle is expected to take effect,
        // leaving the bars off-screen, the menu closed and the card controller enabled.
        scene.UIManager.StartBarsAnimation();
        scene.UIManager.StartBarsAnimation();
        scene.UIManager.StartMenuAnimation();
        Engine.RunFrames(1.1f);
        AssertAnchorsX(-0.1f, 0f, scene.LeftBar);
        AssertAnchorsX(-1.3f, -0.1f, scene.Menu);
        Assert.True(scene.CardController.enabled);
    }

    [Fact]
    public void MinigameButtonsHideAndShow()
    {
        Scene scene = Load(2000, 1000);
        scene.UIManager.ShowMinigamesButton(false);
        // Hiding is given 1.1 s of frames and showing 1.6 s before the checks.
        Engine.RunFrames(1.1f);
        AssertAnchorsX(-0.1f, 0f, scene.LeftMinigame);
        AssertAnchorsX(1f, 1.1f, scene.RightMinigame);

        scene.UIManager.ShowMinigamesButton(true);
        Engine.RunFrames(1.6f);
        AssertAnchorsX(0.1f, 0.2f, scene.LeftMinigame);
        AssertAnchorsX(0.8f, 0.9f, scene.RightMinigame);
    }

    [Fact]
    public void TooltipShowsTheSlotsCardTextBesideIt()
    {
        Scene scene = Load(2000, 1000);
        // The cases below run in order on one panel, with three cards for nine slots.
        scene.UIManager.SetCardTextName(new[]
        {
            new CardTextData { question = "Q0", rightAnswer = "R0", leftAnswer = "L0" },
            new CardTextData { question = "Q1", rightAnswer = "R1", leftAnswer = "L1" },
            new CardTextData { question = "Q2", rightAnswer = "R2", leftAnswer = "L2" }
        });
        // The text is 300 − 20 px wide and a slot 60 px: the panel stands 170 px beside the slot.
        (byte slot, string text, float panelX)[] expected =
        {
            (0, "Q0", -30f), (1, "L0", -30f), (3, "R1", -30f), (5, "Q2", 30f), (8, "Q2", 30f)
        };
        // The slot positions give the panel x: -200 + 170 = -30 for left slots and 200 − 170 = 30
        // for right ones. Slot 8 expects Q2, the same text as slot 5.
        foreach ((byte slot, string text, float panelX) in expected)
        {
            scene.UIManager.Tooltip(slot, true);
            Assert.Equal(text, scene.TooltipText.text);
            Assert.Equal(panelX, scene.TooltipPanel.position.x, 3);
            Assert.True(scene.TooltipPanel.gameObject.activeSelf);
        }

        // Only one hide request is made, after every slot has been shown.
        scene.UIManager.Tooltip(8, false);
        Assert.False(scene.TooltipPanel.gameObject.activeSelf);
    }

    [Fact]
    public void LeftBarHidesAndShows()
    {
        Scene scene = Load(2000, 1000);
        // Checked through the left bar's active flag only, since its anchors are not asserted.
        scene.UIManager.ShowHideLeftBar(false);
        Assert.False(scene.LeftBar.gameObject.activeSelf);
        scene.UIManager.ShowHideLeftBar(true);
        Assert.True(scene.LeftBar.gameObject.activeSelf);
    }
}
