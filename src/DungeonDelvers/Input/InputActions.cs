using UnityEngine.InputSystem;

namespace DungeonDelvers.Input
{
    /// <summary>
    /// The game's input actions, as Unity generates them from the input actions asset.
    /// </summary>
    public class InputActions
    {
        public PlayerActions Player { get; } = new PlayerActions();

        public class PlayerActions
        {
            public InputAction Move { get; } = new InputAction("Move");
            public InputAction Jump { get; } = new InputAction("Jump");
            public InputAction Sprint { get; } = new InputAction("Sprint");

            public void Enable()
            {
                Move.Enable();
                Jump.Enable();
                Sprint.Enable();
            }

            public void Disable()
            {
                Move.Disable();
                Jump.Disable();
                Sprint.Disable();
            }
        }
    }
}
