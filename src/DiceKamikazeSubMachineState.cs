/*
 * Sub-machine state that runs a nested DiceKamikazeMachine.
 */
using UnityEngine;

namespace WarOfDice {
    public class DiceKamikazeSubMachineState : SubMachineState {

        public DiceKamikazeSubMachineState(string id, StateContext context) : base(id, context) { }

        protected override StateMachine getStateMachine() {
            // Each call builds a new machine over a new StateContext made from context.
            return new DiceKamikazeMachine(new StateContext(context));
        }
    }
}
