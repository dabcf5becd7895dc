// Stand-in for the TeamUtility.IO StandaloneInputModule (with the maker's static touch tag): an input module
// on the EventSystem that reads the InputManager's axes and buttons: a move to the selected object (first
// at once, then after repeatDelay, then inputActionsPerSecond), and Submit to the selected object.
// Nothing is raycast, so touchTagStatic (the tag of the object the last touch pressed) is set by the host
// or a test that taps an object; it is "Untagged" for a tap on nothing.
using UnityEngine;
using UnityEngine.EventSystems;

namespace TeamUtility.IO
{
    public class StandaloneInputModule : BaseInputModule
    {
        public static string touchTagStatic { get; set; } = "Untagged";
        public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit";
        public float inputActionsPerSecond = 10f, repeatDelay = 0.5f, moveDeadZone = 0.6f;
        float prevActionTime;
        Vector2 lastMove;
        int consecutiveMoves;

        static float Axis(string name) { var a = InputManager.Axis(name, PlayerID.One); return a == null ? 0f : a.GetAxisRaw(); }
        static bool ButtonDown(string name) { var a = InputManager.Axis(name, PlayerID.One); return a != null && a.GetButtonDown(); }

        public override void Process()
        {
            var system = eventSystem;
            if (system == null) return;
            SendMove(system);
            var selected = system.currentSelectedGameObject;
            if (selected == null) return;
            if (ButtonDown(submitButton)) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
        }

        void SendMove(EventSystem system)
        {
            var move = new Vector2(Axis(horizontalAxis), Axis(verticalAxis));
            if (move.x * move.x + move.y * move.y < moveDeadZone * moveDeadZone) { consecutiveMoves = 0; return; }
            bool sameDirection = move.x * lastMove.x + move.y * lastMove.y > 0;
            float now = Time.unscaledTime;
            if (sameDirection && consecutiveMoves > 0 && now < prevActionTime + (consecutiveMoves == 1 ? repeatDelay : 1f / inputActionsPerSecond)) return;
            if (!sameDirection) consecutiveMoves = 0;
            var data = GetAxisEventData(move.x, move.y, moveDeadZone);
            if (data.moveDir != MoveDirection.None && system.currentSelectedGameObject != null)
                ExecuteEvents.Execute(system.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
            consecutiveMoves++;
            lastMove = move;
            prevActionTime = now;
        }

        public override void DeactivateModule() { consecutiveMoves = 0; }
    }
}
