// Stand-in for Unity's Input System package: an action with a name and one binding path. The host's
// key press performs each enabled action bound to that path.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private static readonly List<InputAction> _enabledActions = new List<InputAction>();
        private readonly string _bindingPath;

        public InputAction(string name, string bindingPath)
        {
            this.name = name;
            _bindingPath = bindingPath;
        }

        public string name { get; }

        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!_enabledActions.Contains(this))
            {
                _enabledActions.Add(this);
            }
        }

        public void Disable()
        {
            _enabledActions.Remove(this);
        }

        internal static void Press(string path)
        {
            foreach (InputAction action in _enabledActions.ToArray())
            {
                if (action._bindingPath == path)
                {
                    action.performed?.Invoke(new CallbackContext());
                }
            }
        }

        public struct CallbackContext
        {
        }
    }
}
