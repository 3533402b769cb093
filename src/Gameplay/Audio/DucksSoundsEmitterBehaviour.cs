/*
 * Raises the rate of random sounds with the number of animals on screen, and does so only while
 * the gameplay state is active.
 */
using UnityEngine;

namespace Gameplay.Audio
{
    public class DucksSoundsEmitterBehaviour : RandomDelayPlaySoundBehaviour
    {
        public AnimationCurve playsPerSecondPerDuck = AnimationCurve.Linear(0, 0, 30, 2);
        public float randomnessMultiplier = 1.35f;

        //Life cycle

        private uint lastAnimalsOnScreen;

        protected override void FixedUpdate()
        {
            if (GameUI.States.StateMachine.get.CurrentStateIs<GameUI.States.GameplayStateBehaviour>())
            {
                base.FixedUpdate();

                if (lastAnimalsOnScreen != SessionInfo.animalsOnScreen)
                {
                    lastAnimalsOnScreen = SessionInfo.animalsOnScreen;
                    // The default curve goes from 0 plays per second at 0 animals to 2 at 30. For
                    // example, 15 animals give 1 play per second, so delays fall between 1 and
                    // 1.35 seconds.
                    var currentPlaysPerSecond = playsPerSecondPerDuck.Evaluate(lastAnimalsOnScreen);

                    if (currentPlaysPerSecond > 0)
                    {
                        delayFrom = 1 / currentPlaysPerSecond;
                        delayTo = delayFrom * randomnessMultiplier;
                    }
                    else
                    {
                        // With no plays, the delay is so large that the next play time is never
                        // reached.
                        delayFrom = delayTo = float.MaxValue;
                    }

                    // Only the delay is redrawn; the time of the last play is kept, so the new
                    // rate is counted from that play.
                    RecalculateCurrentDelay();
                }
            }
        }
    }
}
