// Stand-in for the APE state-machine library (APE.FSM<T>, APE.FSMState<T>): states keyed by id, each with enter/update/exit actions.
using System;
using System.Collections.Generic;

namespace APE
{
    public class FSMState<T>
    {
        public T id;
        public Action onEnterAction, onUpdateAction, onExitAction;
    }

    public class FSM<T>
    {
        readonly Dictionary<T, FSMState<T>> states = new Dictionary<T, FSMState<T>>();
        FSMState<T> current;
        T currentID;

        public T currentStateID { get { return currentID; } }

        public FSMState<T> CreateState(T id, Action onEnter = null, Action onUpdate = null, Action onExit = null)
        {
            var s = new FSMState<T> { id = id, onEnterAction = onEnter, onUpdateAction = onUpdate, onExitAction = onExit };
            states[id] = s;
            return s;
        }

        // 进入起始状态
        public void Start(T id)
        {
            Enter(id);
        }

        // 先退出旧状态,再进入新状态
        public void Jump(T id)
        {
            var old = current;
            current = null;
            if (old != null && old.onExitAction != null) old.onExitAction();
            Enter(id);
        }

        public void Update()
        {
            if (current != null && current.onUpdateAction != null) current.onUpdateAction();
        }

        void Enter(T id)
        {
            currentID = id;
            states.TryGetValue(id, out current);
            if (current != null && current.onEnterAction != null) current.onEnterAction();
        }
    }
}
