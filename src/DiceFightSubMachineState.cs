/*
 * Sub-machine state that runs a nested DiceFightStateMachine.
 */
using UnityEngine;

namespace WarOfDice {
    public class DiceFightSubMachineState : SubMachineState {

        public DiceFightSubMachineState(string id, StateContext context) : base(id, context) { }

        protected override StateMachine getStateMachine() {
            // Each call builds a new machine over a new StateContext made from context.
            return new DiceFightStateMachine(new StateContext(context));
        }
    }
}
