/*
 * Turns touch and left mouse input into one tracked pointer per frame. started is true only for
 * the Update in which a press began, and holding stays true until that pointer is released or
 * ClearCurrentHold is called. position follows the tracked pointer. Update has to run every frame
 * for these values to stay current.
 */
using UnityEngine;

namespace Gameplay
{
    public class GameInput : Singleton<GameInput>
    {
        /// <summary>
        /// Sentinel ids meaning that no pointer is tracked or that the tracked pointer is the
        /// mouse.
        /// </summary>
        const int UNUSED_FINGER_ID = -2;
        const int MOUSE_FINGER_ID = -1;

        Vector2 lastFingerPosition;
        bool fingerStarted;
        bool fingerHold;
        int lastFingerId = UNUSED_FINGER_ID;

        public bool started
        {
            get { return fingerStarted; }
        }

        public bool holding
        {
            get { return fingerHold; }
        }

        public Vector2 position
        {
            get { return lastFingerPosition; }
        }

        public void Update()
        {
            fingerStarted = false;

            foreach (var touch in Input.touches)
            {
                // Any new touch takes over tracking; when several touches begin in one frame, the
                // last one in the list wins.
                if (touch.phase == TouchPhase.Began)
                {
                    fingerStarted = true;
                    fingerHold = true;
                    lastFingerId = touch.fingerId;
                    lastFingerPosition = touch.position;
                }
                else if (touch.fingerId == lastFingerId)
                {
                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                    {
                        ClearCurrentHold();
                    }
                    else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    {
                        lastFingerPosition = touch.position;
                    }
                }
            }

            //Mouse controls:
            if (Input.GetMouseButtonDown(0))
            {
                // Checked after the touches, so a mouse press in the same frame takes the pointer
                // over.
                fingerStarted = true;
                fingerHold = true;
                lastFingerId = MOUSE_FINGER_ID;
                lastFingerPosition = Input.mousePosition;
            }

            if (Input.GetMouseButton(0) && lastFingerId == MOUSE_FINGER_ID)
            {
                lastFingerPosition = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0) && lastFingerId == MOUSE_FINGER_ID)
            {
                ClearCurrentHold();
            }
        }

        /// <summary>
        /// position keeps its last value after this call; only holding and the tracked id are
        /// reset.
        /// </summary>
        public void ClearCurrentHold()
        {
            fingerHold = false;
            lastFingerId = UNUSED_FINGER_ID;
        }
    }
}
