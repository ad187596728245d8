/*
 * Holds a current and a previous State, and Update forwards each frame to the current one. A
 * switch ends the current state, begins the new one and remembers the old one, so SwitchBack
 * toggles between the last two states.
 */
using UnityEngine;

namespace com.puzzle.minigame.framework
{
    public class FSM : MonoBehaviour
    {
        protected State m_currentState = new State();
        protected State m_preState = new State();
        // Use this for initialization
        protected void Start()
        {}

        // Update is called once per frame
        protected void Update()
        {
            m_currentState.Update();
        }

        protected void SwichState(State newState)
        { 
            m_preState = m_currentState;

            m_currentState.End(); // Like OnTriggerExit

            m_currentState = newState;

            m_currentState.Begin(); //Like OnTriggerEnter
        }

        protected void SwitchBack()
        {
            SwichState(m_preState);
        }

        public bool IsCurrentState(State state)
        {
            return state == m_currentState;
        }

        public State GetCurrentState()
        {
            return m_currentState;
        }
    }
}
