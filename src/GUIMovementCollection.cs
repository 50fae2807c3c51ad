/*
 * Holds the running GUI movements and drives them on every GUI pass. addMovement starts a movement
 * if it has not started yet, and onGUI draws the unfinished ones and drops those that have ended.
 */
using System.Collections.Generic;
using System;

namespace WarOfDice
{
    public class GUIMovementCollection
    {
        private List<GUIMovement> movements = new List<GUIMovement>();

        public GUIMovementCollection()
        {
        }

        public void addMovement(GUIMovement movement)
        {
            // An ended movement would never be drawn and would only be dropped on the next onGUI,
            // so adding one throws.
            if (movement.ended)
            {
                throw new Exception("movement.ended = true");
            }
            if (!movement.started)
            {
                movement.startMovement();
            }
            movements.Add(movement);
        }

        public void onGUI()
        {
            List<GUIMovement> removeList = new List<GUIMovement>();
            foreach (var movement in movements)
            {
                if (!movement.ended)
                {
                    movement.onGUI();
                }
                else
                {
                    // Ended movements are removed after the loop, because removing from a List
                    // while a foreach walks it throws. A movement that ends inside its own onGUI
                    // stays in the list until the next pass.
                    removeList.Add(movement);
                }
            }

            foreach (var endedMovement in removeList)
            {
                movements.Remove(endedMovement);
            }

        }
    }
}
