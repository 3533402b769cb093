using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Player;
using GameUI.States;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShootingTests
    {
        static WeaponBehaviour W => PlayerBehaviour.get.weaponController.currentWeaponBehaviour;
        static GameplayStateBehaviour G => Play.Find("Gameplay").GetComponent<GameplayStateBehaviour>();
        static CameraModifiersBehaviour Cam => PlayerBehaviour.get.cameraModifiers;
        static GameObject[] All(string name) => EngineHost.sceneObjects.Where(g => g.name == name + "(Clone)").ToArray();
        static bool Trigger(Component c, string name) => c.GetComponent<Animator>().GetBool(name);
        static void Stampede() => PowerupsManagerBehaviour.get.StartPowerup(PowerupsManagerBehaviour.PowerupType.STAMPEDE);
        static float OffAim(Vector3 aim) => Vector3.Angle(Camera.main.transform.forward, aim);
        static readonly Vector2 ground = new Vector2(640, 100), sky = new Vector2(640, 715);

        static Vector3 Duck() => All("Duck").Where(g => g.GetComponent<AnimalBehaviour>().enabled)
            .Select(g => Camera.main.WorldToScreenPoint(g.transform.position)).FirstOrDefault(p => p.z > 0 && p.x > 50 && p.x < 1150 && p.y > 50 && p.y < 650);

        static Vector3 StartAtDuck()
        {
            Play.StartRound();
            Assert.True(Play.Until(() => Duck().z > 0, 20));
            return Duck();
        }

        [Fact]
        public void TapOnDuckTurnsCameraAndWeaponFiresOneRoundAndCountsIt()
        {
            var p = StartAtDuck();
            var aim = Camera.main.ScreenPointToRay(p).direction;
            Assert.True(OffAim(aim) > 10);
            Play.Tap(p);
            Assert.True(W.GetComponentInChildren<ParticleSystem>().isPlaying && Trigger(PlayerBehaviour.get.weaponController, "Simple Shoot"));
            Assert.Equal(5u, W.currentAmmo);
            Assert.Equal(new[] { "ammoOn", "ammoOn", "ammoOn", "ammoOn", "ammoOn", "ammoOff" }, G.ammoUIGameObjects.Select(i => i.sprite.name));
            Assert.Equal("1", Play.Text("Points"));
            Assert.True(Trigger(G.pointsText, "Bump"));
            Play.Do("wait 0.5");
            Assert.True(OffAim(aim) < 5);
            Assert.True(Quaternion.Angle(Quaternion.identity, PlayerBehaviour.get.weaponController.transform.localRotation) > 5);
        }

        [Fact]
        public void TerrainShotsLeaveSmokeAndKeepOnlyTheNewestMaxDecals()
        {
            Play.StartRound();
            GlobalConfigurationBehaviour.get.maxDecals = 2;
            Play.Tap(ground);
            var first = All("Decal").Single();
            Assert.Equal(0.1f, first.transform.position.y, 3);
            Assert.Single(All("hitSmoke"));
            Play.Tap(ground + Vector2.right * 200);
            Play.Tap(ground - Vector2.right * 200);
            Assert.Equal(2, All("Decal").Length);
            Assert.False(first.activeSelf);
            Assert.Equal(3u, W.currentAmmo);
        }

        [Fact]
        public void PauseButtonRectBlocksReactorReactsAndOpenSkyStillFires()
        {
            var errors = new List<string>();
            Application.LogCallback log = (m, s, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m); };
            Application.logMessageReceived += log;
            try
            {
                Play.StartRound();
                Play.Tap(G.pauseButton.transform.position);
                Assert.Equal(6u, W.currentAmmo);
                Assert.Equal("Gameplay", Play.State);
                var reactor = Play.Find("Reactor");
                Play.Tap(Play.ScreenPoint(reactor.transform));
                Assert.True(Trigger(reactor.transform, "React"));
                Assert.Empty(All("Decal"));
                Play.Tap(sky);
                Assert.Equal(4u, W.currentAmmo);
                Assert.True(Cam.tapScreenShakeModifier.enabled);
                Assert.Single(All("hitSmoke"));
                Assert.Empty(errors);
            }
            finally { Application.logMessageReceived -= log; }
        }

        [Fact]
        public void ReachingEasterCountShowsEasterBloodWithItsSound()
        {
            var p = StartAtDuck();
            SessionInfo.animalsKilled = G.easterCount - 1;
            Assert.False(G.easterBlood.activeSelf);
            Play.Tap(p);
            Assert.Equal("666", Play.Text("Points"));
            Assert.True(G.easterBlood.activeSelf && G.easterBlood.GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void EmptyingShotReloadsRoundByRoundAndBlocksShotsUntilEndReload()
        {
            Play.StartRound();
            for (int i = 0; i < 5; i++) Play.Tap(ground);
            var animator = W.GetComponent<Animator>();
            var seen = new List<uint>();
            System.Func<bool> track = () =>
            {
                if (seen.Count == 0 || W.currentAmmo != seen.Last()) seen.Add(W.currentAmmo);
                return animator.GetInteger("Reload") == -1;
            };
            System.Action<bool> press = down => { if (down) EngineHost.MouseDown(ground); else EngineHost.MouseUp(); EngineHost.Frame(); track(); };
            press(true);
            Assert.Equal(0u, W.currentAmmo);
            Assert.Equal(6, animator.GetInteger("Reload"));
            Assert.Equal("reload", G.popupImage.sprite.name);
            Assert.True(Trigger(G.popupImage, "Show"));
            press(false);
            int decals = All("Decal").Length;
            press(true);
            Assert.Equal(decals, All("Decal").Length);
            EngineHost.MouseUp();
            Assert.True(Play.Until(track, 2));
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5, 6 }, seen);
            Play.Tap(ground);
            Assert.Equal(5u, W.currentAmmo);
        }

        [Fact]
        public void PowerupDuringReloadGivesBackAFullShotgunNoMore()
        {
            Play.StartRound();
            for (int i = 0; i < 6; i++) Play.Tap(ground);
            Stampede();
            Assert.Equal("Rifle", W.weaponName);
            Assert.True(Play.Until(() => W.weaponName == "Shotgun", 12));
            Play.Tap(ground);
            Play.Do("wait 0.5");
            Assert.Equal(5u, W.currentAmmo);
        }

        [Fact]
        public void ShotShakesBrieflyAndCameraTurnsAndDriftsInRealTimeWhilePaused()
        {
            var p = StartAtDuck();
            var aim = Camera.main.ScreenPointToRay(p).direction;
            Play.Tap(p);
            Assert.True(Cam.tapScreenShakeModifier.enabled && Trigger(Cam, "Short Shoot"));
            Play.Do("click Pause");
            Assert.Equal(0f, Time.timeScale);
            var turning = Camera.main.transform.rotation;
            Play.Do("wait 0.5");
            Assert.False(Cam.tapScreenShakeModifier.enabled);
            Assert.True(OffAim(aim) < 5 && Quaternion.Angle(turning, Camera.main.transform.rotation) > 5);
            var still = Camera.main.transform.rotation;
            Play.Do("wait 1");
            float drift = Quaternion.Angle(still, Camera.main.transform.rotation);
            Assert.True(drift > 0.01f && drift < 5, "drift " + drift);
        }

        [Fact]
        public void AutomaticFiresWhileHeldOnlyFromANewPressAtItsDelayWithHoldShake()
        {
            Play.StartRound();
            Play.Do("hold 640 100");
            Stampede();
            Play.Do("wait 0.5");
            Assert.Single(All("Decal"));
            Play.Do("release");
            Play.Do("hold 640 100");
            Assert.True(Cam.holdScreenShakeModifier.enabled && Trigger(Cam, "Shoot"));
            Play.Do("wait 0.95");
            Assert.Equal(5, All("Decal").Length);
            Play.Do("release");
            Play.Do("wait 0.5");
            Assert.Equal(5, All("Decal").Length);
            Assert.False(Cam.holdScreenShakeModifier.enabled);
        }

        [Fact]
        public void TouchBeganFiresAndOnlyTheLeadingFingerEndingStopsTheHold()
        {
            Play.StartRound();
            System.Action<Touch[]> frame = t => { EngineHost.SetTouches(t); EngineHost.Frame(); };
            System.Func<int, TouchPhase, Touch> f = (id, ph) => new Touch { fingerId = id, position = ground, phase = ph };
            frame(new[] { f(0, TouchPhase.Began) });
            Assert.Equal(5u, W.currentAmmo);
            Stampede();
            frame(new[] { f(0, TouchPhase.Stationary), f(1, TouchPhase.Began) });
            frame(new[] { f(0, TouchPhase.Ended), f(1, TouchPhase.Stationary) });
            for (int i = 0; i < 15; i++) frame(new[] { f(1, TouchPhase.Stationary) });
            Assert.Equal(3, All("Decal").Length);
            frame(new[] { f(1, TouchPhase.Ended) });
            for (int i = 0; i < 15; i++) frame(new Touch[0]);
            Assert.Equal(3, All("Decal").Length);
        }
    }
}
