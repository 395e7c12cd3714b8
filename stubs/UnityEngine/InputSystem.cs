// Stand-in for Unity's Input System actions (UnityEngine.InputSystem.InputAction). Not Unity: the host
// performs and releases actions by name through Engine.Perform and Engine.Release.
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private object value;

        public InputAction(string name) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }
        /// <summary>True during the frame in which the action was performed.</summary>
        public bool triggered { get; internal set; }
        public event System.Action<CallbackContext> performed;
        public event System.Action<CallbackContext> canceled;

        public void Enable()
        {
            if (!enabled) Engine.actions.Add(this);
            enabled = true;
        }

        public void Disable()
        {
            Engine.actions.Remove(this);
            enabled = false;
        }

        internal void Perform(object newValue)
        {
            value = newValue;
            triggered = true;
            performed?.Invoke(new CallbackContext(this));
        }

        internal void Cancel()
        {
            value = null;
            canceled?.Invoke(new CallbackContext(this));
        }

        public readonly struct CallbackContext
        {
            private readonly InputAction action;
            internal CallbackContext(InputAction action) => this.action = action;
            public T ReadValue<T>() where T : struct => action.value is T read ? read : default;
        }
    }
}
