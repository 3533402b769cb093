/*
 * Exercises shooting through simulated taps, holds and touches: ammo and reload, decals and smoke
 * on hits, the camera turning toward a tap, screen shake, and the repeated fire a stampede brings
 * while a press is held. Helpers find spawned objects by their "(Clone)" names, read Animator
 * booleans used as triggers, and measure how far the camera looks from an aim direction. Duck and
 * StartAtDuck find a visible duck on screen so that a tap can hit it. Most tests check state right
 * after an input and again after timed waits.
 */
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Player;
using GameUI.States;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShootingTests
    {
        static WeaponBehaviour Weapon { get { return PlayerBehaviour.get.weaponController.currentWeaponBehaviour; } }
        static GameplayStateBehaviour GameplayState { get { return Play.Find("Gameplay").GetComponent<GameplayStateBehaviour>(); } }
        static CameraModifiersBehaviour CameraModifiers { get { return PlayerBehaviour.get.cameraModifiers; } }
        /// <summary>
        /// Spawned instances are named after their prefab with "(Clone)" appended, which is the
        /// form matched here.
        /// </summary>
        static GameObject[] All(string name) { return EngineHost.sceneObjects.Where(delegate (GameObject go) { return go.name == name + "(Clone)"; }).ToArray(); }
        static bool Trigger(Component component, string name) { return component.GetComponent<Animator>().GetBool(name); }
        static void Stampede() { PowerupsManagerBehaviour.get.StartPowerup(PowerupsManagerBehaviour.PowerupType.STAMPEDE); }
        /// <summary>
        /// The angle in degrees between the camera's forward and the given direction. A small value
        /// means the camera looks along the aim.
        /// </summary>
        static float OffAim(Vector3 aim) { return Vector3.Angle(Camera.main.transform.forward, aim); }
        /// <summary>
        /// Screen points used for shots at terrain and at open sky.
        /// </summary>
        static readonly Vector2 ground = new Vector2(640, 100), sky = new Vector2(640, 715);

        static Vector3 Duck()
        {
            return All("Duck").Where(delegate (GameObject go) { return go.GetComponent<AnimalBehaviour>().enabled; })
                .Select(delegate (GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); })
                .FirstOrDefault(delegate (Vector3 point) { return point.z > 0 && point.x > 50 && point.x < 1150 && point.y > 50 && point.y < 650; });
        }

        static Vector3 StartAtDuck()
        {
            Play.StartRound();
            Assert.True(Play.Until(delegate { return Duck().z > 0; }, 20));
            // Duck is called again so the point returned is current at the moment of return.
            return Duck();
        }

        [Fact]
        public void TapOnDuckTurnsCameraAndWeaponFiresOneRoundAndCountsIt()
        {
            var duck = StartAtDuck();
            var aim = Camera.main.ScreenPointToRay(duck).direction;
            // The duck must start more than 10° off the view, so the turn checked later is a real
            // one.
            Assert.True(OffAim(aim) > 10);
            Play.Tap(duck);
            Assert.True(Weapon.GetComponentInChildren<ParticleSystem>().isPlaying && Trigger(PlayerBehaviour.get.weaponController, "Simple Shoot"));
            Assert.Equal(5u, Weapon.currentAmmo);
            // One shot from 6 leaves 5: five ammoOn sprites, with the last slot ammoOff.
            Assert.Equal(new[] { "ammoOn", "ammoOn", "ammoOn", "ammoOn", "ammoOn", "ammoOff" }, GameplayState.ammoUIGameObjects.Select(delegate (Image image) { return image.sprite.name; }));
            Assert.Equal("1", Play.Text("Points"));
            Assert.True(Trigger(GameplayState.pointsText, "Bump"));
            Play.Do("wait 0.14");
            // At 0.14 s the camera is already within 15° despite the shake. By 0.5 s it is within
            // 5°.
            Assert.True(OffAim(aim) < 15, "the shake keeps the turn: " + OffAim(aim));
            Play.Do("wait 0.36");
            Assert.True(OffAim(aim) < 5);
            // After the shot, the weapon holds a local rotation more than 5° from identity.
            Assert.True(Quaternion.Angle(Quaternion.identity, PlayerBehaviour.get.weaponController.transform.localRotation) > 5);
            for (int i = 0; i < 20; i++)
            {
                // Taps alternate between opposite screen corners, swinging the camera both ways
                // twenty times.
                Play.Do(i % 2 == 0 ? "tap 100 650" : "tap 1180 80");
                Play.Do("wait 0.3");
            }
            Assert.InRange(Camera.main.transform.right.y, -0.2f, 0.2f); // no roll builds up
        }

        [Fact]
        public void TerrainShotsLeaveSmokeAndKeepOnlyTheNewestMaxDecals()
        {
            Play.StartRound();
            // With a limit of 2, the third shot deactivates the oldest decal instead of adding
            // one.
            GlobalConfigurationBehaviour.get.maxDecals = 2;
            Play.Tap(ground);
            var first = All("Decal").Single();
            // The decal sits at height 0.1, checked to 3 decimal places.
            Assert.Equal(0.1f, first.transform.position.y, 3);
            Assert.Single(All("hitSmoke"));
            Play.Tap(ground + Vector2.right * 200);
            Play.Tap(ground - Vector2.right * 200);
            Assert.Equal(2, All("Decal").Length);
            Assert.False(first.activeSelf);
            // Three shots from 6 leave 3.
            Assert.Equal(3u, Weapon.currentAmmo);
            // a new round starts with none and keeps maxDecals of its own: the last round's count no more
            PlayerBehaviour.get.Die();
            Play.Do("wait 0.1");
            Play.Do("click Continue");
            Play.StartRoundFromTitle();
            Assert.Empty(All("Decal"));
            GlobalConfigurationBehaviour.get.maxDecals = 3;
            for (int i = 0; i < 3; i++)
            {
                Play.Tap(ground + Vector2.right * 100 * i);
            }
            Assert.Equal(3, All("Decal").Length);
        }

        [Fact]
        public void PauseButtonRectBlocksReactorReactsAndOpenSkyStillFires()
        {
            var errors = new List<string>();
            // Collects errors and exceptions logged during the test. The list must still be empty
            // after the hold at the end.
            Application.LogCallback log = delegate (string message, string stackTrace, LogType type)
            {
                if (type == LogType.Exception || type == LogType.Error)
                {
                    errors.Add(message);
                }
            };
            Application.logMessageReceived += log;
            try
            {
                Play.StartRound();
                // A tap on the pause button neither fires nor pauses: ammo stays 6 and the state
                // stays Gameplay.
                Play.Tap(GameplayState.pauseButton.transform.position);
                Assert.Equal(6u, Weapon.currentAmmo);
                Assert.Equal("Gameplay", Play.State);
                var reactor = Play.Find("Reactor");
                // The reactor reacts and leaves no decal, yet it still spends a round, as the 4
                // left after the sky shot shows.
                Play.Tap(Play.ScreenPoint(reactor.transform));
                Assert.True(Trigger(reactor.transform, "React"));
                Assert.Empty(All("Decal"));
                // A sky shot leaves no decal but shakes the screen and leaves one hitSmoke.
                Play.Tap(sky);
                Assert.Equal(4u, Weapon.currentAmmo);
                Assert.True(CameraModifiers.tapScreenShakeModifier.enabled);
                Assert.Single(All("hitSmoke"));
                Stampede();
                Play.Do("hold 640 715");
                Play.Do("wait 0.5");
                Play.Do("release");
                Assert.Empty(errors);
            }
            finally
            {
                // Removing the handler stops it collecting messages in later tests.
                Application.logMessageReceived -= log;
            }
        }

        [Fact]
        public void ReachingEasterCountShowsEasterBloodWithItsSound()
        {
            var duck = StartAtDuck();
            // One kill short, so hitting the duck brings the count to easterCount.
            SessionInfo.animalsKilled = GameplayState.easterCount - 1;
            Assert.False(GameplayState.easterBlood.activeSelf);
            Play.Tap(duck);
            Assert.Equal("666", Play.Text("Points"));
            Assert.True(GameplayState.easterBlood.activeSelf && GameplayState.easterBlood.GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void EmptyingShotReloadsRoundByRoundAndBlocksShotsUntilEndReload()
        {
            Play.StartRound();
            // Five shots leave one round, so the first press below empties the weapon.
            for (int i = 0; i < 5; i++)
            {
                Play.Tap(ground);
            }
            var animator = Weapon.GetComponent<Animator>();
            var seen = new List<uint>();
            // Records each ammo value whenever it changes, and reports true once the Reload
            // integer is back to -1.
            System.Func<bool> track = delegate
            {
                if (seen.Count == 0 || Weapon.currentAmmo != seen.Last())
                {
                    seen.Add(Weapon.currentAmmo);
                }
                return animator.GetInteger("Reload") == -1;
            };
            // Each press or release runs one frame and is tracked straight after, so the first
            // value recorded is the empty 0.
            System.Action<bool> press = delegate (bool down)
            {
                if (down)
                {
                    EngineHost.MouseDown(ground);
                }
                else
                {
                    EngineHost.MouseUp();
                }
                EngineHost.Frame();
                track();
            };
            press(true);
            Assert.Equal(0u, Weapon.currentAmmo);
            // Emptying the weapon sets Reload to 6 and shows the reload popup.
            Assert.Equal(6, animator.GetInteger("Reload"));
            Assert.Equal("reload", GameplayState.popupImage.sprite.name);
            Assert.True(Trigger(GameplayState.popupImage, "Show"));
            press(false);
            int decals = All("Decal").Length;
            press(true);
            // A second press during the reload adds no decal, so it does not fire.
            Assert.Equal(decals, All("Decal").Length);
            EngineHost.MouseUp();
            Assert.True(Play.Until(track, 2));
            // Rounds come back one at a time, 0 through 6, with no value skipped.
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5, 6 }, seen);
            Play.Tap(ground);
            // Once the reload has ended a shot fires again, taking ammo from 6 to 5.
            Assert.Equal(5u, Weapon.currentAmmo);
        }

        [Fact]
        public void ShotShakesBrieflyAndCameraTurnsAndDriftsInRealTimeWhilePaused()
        {
            var duck = StartAtDuck();
            var aim = Camera.main.ScreenPointToRay(duck).direction;
            Play.Tap(duck);
            Assert.True(CameraModifiers.tapScreenShakeModifier.enabled && Trigger(CameraModifiers, "Short Shoot"));
            Play.Do("click Pause");
            // Time is frozen, yet the camera keeps turning and drifting in real time, as the
            // checks below show.
            Assert.Equal(0f, Time.timeScale);
            var turning = Camera.main.transform.rotation;
            Play.Do("wait 0.5");
            // The short shake is over after 0.5 s, even while paused.
            Assert.False(CameraModifiers.tapScreenShakeModifier.enabled);
            Assert.True(OffAim(aim) < 5 && Quaternion.Angle(turning, Camera.main.transform.rotation) > 5);
            var still = Camera.main.transform.rotation;
            Play.Do("wait 1");
            float drift = Quaternion.Angle(still, Camera.main.transform.rotation);
            // Over one more second the camera keeps drifting by a small amount, between 0.01° and
            // 5°.
            Assert.True(drift > 0.01f && drift < 5, "drift " + drift);
        }

        [Fact]
        public void AutomaticFiresWhileHeldOnlyFromANewPressAtItsDelayWithHoldShake()
        {
            Play.StartRound();
            Play.Do("hold 640 100");
            // The hold began before the stampede, so it is not a new press and gives only its
            // first shot.
            Stampede();
            Play.Do("wait 0.5");
            Assert.Single(All("Decal"));
            Play.Do("release");
            Play.Do("hold 640 100");
            Assert.True(CameraModifiers.holdScreenShakeModifier.enabled && Trigger(CameraModifiers, "Shoot"));
            Play.Do("wait 0.95");
            // A new press goes from 1 decal to 5 within 0.95 s, so this hold fires four shots.
            Assert.Equal(5, All("Decal").Length);
            Play.Do("release");
            Play.Do("wait 0.5");
            // No shots follow the release.
            Assert.Equal(5, All("Decal").Length);
            Assert.False(CameraModifiers.holdScreenShakeModifier.enabled);
        }

        [Fact]
        public void TouchBeganFiresAndOnlyTheLeadingFingerEndingStopsTheHold()
        {
            Play.StartRound();
            // Each frame sets the given touches, then runs one engine frame.
            System.Action<Touch[]> frame = delegate (Touch[] touches)
            {
                EngineHost.SetTouches(touches);
                EngineHost.Frame();
            };
            System.Func<int, TouchPhase, Touch> finger = delegate (int id, TouchPhase phase) { return new Touch { fingerId = id, position = ground, phase = phase }; };
            // A Began touch fires at once, taking ammo from 6 to 5.
            frame(new[] { finger(0, TouchPhase.Began) });
            Assert.Equal(5u, Weapon.currentAmmo);
            Stampede();
            frame(new[] { finger(0, TouchPhase.Stationary), finger(1, TouchPhase.Began) });
            // Finger 1 began while finger 0 rested. Finger 0 now ends while finger 1 stays down.
            frame(new[] { finger(0, TouchPhase.Ended), finger(1, TouchPhase.Stationary) });
            for (int i = 0; i < 15; i++)
            {
                frame(new[] { finger(1, TouchPhase.Stationary) });
            }
            // After 15 frames of holding finger 1, three decals exist in all, counting the first
            // shot.
            Assert.Equal(3, All("Decal").Length);
            frame(new[] { finger(1, TouchPhase.Ended) });
            for (int i = 0; i < 15; i++)
            {
                frame(new Touch[0]);
            }
            // Once finger 1 ends, 15 frames without touches add no decal.
            Assert.Equal(3, All("Decal").Length);
        }
    }
}
