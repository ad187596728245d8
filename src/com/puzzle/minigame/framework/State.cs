namespace com.puzzle.minigame.framework
{
    /// <summary>
    /// One state of an FSM: a name and the handlers run when it begins, on each frame while it is
    /// current, and when it ends. A state made with no handlers does nothing.
    /// </summary>
    public class State
    {
        public string Name;
        private StateEvent _onBegin;
        private StateEvent _onUpdate;
        private StateEvent _onEnd;

        public State()
        {
            Name = string.Empty;
        }

        public State(string name, StateEvent onBegin, StateEvent onUpdate, StateEvent onEnd)
        {
            Name = name;
            _onBegin = onBegin;
            _onUpdate = onUpdate;
            _onEnd = onEnd;
        }

        public void Begin()
        {
            if (_onBegin != null)
            {
                _onBegin();
            }
        }

        public void Update()
        {
            if (_onUpdate != null)
            {
                _onUpdate();
            }
        }

        public void End()
        {
            if (_onEnd != null)
            {
                _onEnd();
            }
        }
    }
}
