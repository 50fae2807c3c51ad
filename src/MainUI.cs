using UnityEngine;

namespace WarOfDice {
    /// <summary>
    /// Scene controller of the menu scene. It runs the menu state machine; INITIAL_UI decides the
    /// first screen, and Main sets it to Play so that leaving a match returns to the play menu.
    /// </summary>
    public class MainUI : MonoBehaviour {
        public enum InitialUI{Main, Play};
        public static InitialUI INITIAL_UI = InitialUI.Main;
        public GUISkin guiSkin;
        MainGUIStateMachine stateMachine;

        void Start () {
            GUIConfig.guiSkin = guiSkin;
            stateMachine = new MainGUIStateMachine(guiSkin);
        }

        /// <summary>
        /// Keeps running after Play or Tutorial, because the scene loader only loads the next
        /// scene once its slide-in has ended.
        /// </summary>
        void Update () {
            stateMachine.update();
        }

        void OnGUI () {
            GUIConfig.onGUI();
            GUI.skin = guiSkin;
            stateMachine.onGUI();
        }
    }
}
