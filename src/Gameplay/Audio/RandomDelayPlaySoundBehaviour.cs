/*
 * Plays a sound after a random delay between delayFrom and delayTo, then draws the next delay,
 * measured from each play. If a box is set, the emitter first jumps to a random point in it and
 * updates its stereo pan from there. randomClip chooses between the inherited random-clip play and
 * the regular play.
 */
using UnityEngine;

using Audio;

namespace Gameplay.Audio
{
    public class RandomDelayPlaySoundBehaviour : PlaySoundFromAnimationBehaviour
    {


        public float delayFrom = 1;
        public float delayTo = 5;

        public bool randomClip;
        public BoxCollider randomPositionFromBox;

        private float currentDelay;

        private float lastPlaytime;

        //MonoBehaviour

        void Awake()
        {
            PlanNextPlaytime();
        }

        protected virtual void FixedUpdate()
        {
            if (Time.time > lastPlaytime + currentDelay)
            {
                // Moving before playing lets the pan reflect the new position.
                TeleportIfNeeded();
                PlaySetOrRandomClip();

                PlanNextPlaytime();
            }
        }

        //Private and Protected methods

        private void PlanNextPlaytime()
        {
            lastPlaytime = Time.time;
            RecalculateCurrentDelay();
        }

        /// <summary>
        /// Protected so that subclasses can redraw the delay after changing the range without
        /// resetting the last play time.
        /// </summary>
        protected void RecalculateCurrentDelay()
        {
            currentDelay = Random.Range(delayFrom, delayTo);
        }

        private void TeleportIfNeeded()
        {
            if (randomPositionFromBox != null)
            {
                this.transform.position = RandomPositionFromBoxCollider(randomPositionFromBox);

                this.soundConfig.CalculatePanStereoFromPosition(this.transform.position);
            }
        }

        private Vector3 RandomPositionFromBoxCollider(BoxCollider box)
        {
            Vector3 npos = box.center + new Vector3(Random.Range(-box.size.x / 2f, box.size.x / 2f),
                                                    Random.Range(-box.size.y / 2f, box.size.y / 2f),
                                                    Random.Range(-box.size.z / 2f, box.size.z / 2f));

            return box.transform.TransformPoint(npos);
        }

        private void PlaySetOrRandomClip()
        {
            if (randomClip)
            {
                PlayWithRandomClip();
            }
            else
            {
                Play();
            }
        }
    }
}
