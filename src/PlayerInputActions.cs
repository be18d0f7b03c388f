using UnityEngine.InputSystem;

// The Input System's class generated from the game's input actions, kept to what UIManager calls.
public class PlayerInputActions
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.MenuButtonESC.Enable();
    }

    public void Disable()
    {
        Player.MenuButtonESC.Disable();
    }

    public class PlayerActions
    {
        public InputAction MenuButtonESC { get; } = new InputAction("MenuButtonESC", "<Keyboard>/escape");
    }
}
