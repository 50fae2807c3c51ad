/*
 * Abstract base for GUI animations that GUIMovementCollection starts, draws and drops once ended
 * is set.
 */
using UnityEngine;

namespace WarOfDice
{
    public abstract class GUIMovement
    {
        public bool started = false;
        public bool ended = false;
        public float startTime = 0;

        public abstract void startMovement();

        public abstract void onGUI();
    }
}
