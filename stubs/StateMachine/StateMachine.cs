// Small replacement of the MonsterLove state machine, not the library itself: a state's methods
// named State_Enter, State_Update and State_Exit are found on the component by name.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        readonly MonoBehaviour component;
        bool hasState;

        StateMachine(MonoBehaviour component)
        {
            this.component = component;
        }

        public T State { get; private set; }

        /// <summary>The current state's update runs every frame through a runner added to the component's object.</summary>
        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            var machine = new StateMachine<T>(component);
            component.gameObject.AddComponent<StateMachineRunner>().update += () => machine.Call("Update");
            return machine;
        }

        /// <summary>Runs the old state's exit, then the new state's enter.</summary>
        public void ChangeState(T newState)
        {
            if (hasState) Call("Exit");
            State = newState;
            hasState = true;
            Call("Enter");
        }

        void Call(string step)
        {
            var method = component.GetType().GetMethod(State + "_" + step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class StateMachineRunner : MonoBehaviour
    {
        internal Action update;

        void Update() => update?.Invoke();
    }
}
