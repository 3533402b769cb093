/*
 * Tests duck flight, shooting, angry ducks, the powerup stampede, path calculators and time-scale
 * multipliers by stepping frames through EngineHost and Play. The helpers pick the enabled animals
 * under a spawner, treat an active but disabled animal as a carcass, and count an animal as
 * visible when it is in front of the camera and inside a fixed screen rectangle. Target waits for
 * a visible animal before Shoot taps its screen point. Tests tune GlobalConfigurationBehaviour and
 * switch spawners off to isolate one animal kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Animals.Spawners;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AnimalsTests
    {
        static GlobalConfigurationBehaviour Configuration { get { return GlobalConfigurationBehaviour.get; } }
        /// <summary>
        /// Unity's GetComponentsInChildren skips inactive objects by default, so deactivated
        /// animals are left out along with disabled ones.
        /// </summary>
        static AnimalBehaviour[] Live(string spawner) { return Play.Find(spawner).GetComponentsInChildren<AnimalBehaviour>().Where(delegate (AnimalBehaviour animal) { return animal.enabled; }).ToArray(); }
        /// <summary>
        /// A carcass: its object is still active in the scene, but its behaviour is turned off.
        /// </summary>
        static bool Dead(AnimalBehaviour animal) { return animal.gameObject.activeSelf && !animal.enabled; }
        static bool Seen(Component component)
        {
            var point = Camera.main.WorldToScreenPoint(component.transform.position);
            // z > 0 drops points behind the camera. The rectangle covers x from 60 to 1150 and y
            // from 60 to 620 in screen pixels.
            return point.z > 0 && new Rect(60, 60, 1090, 560).Contains(point);
        }
        static AnimalBehaviour Target(string spawner)
        {
            // Polls for up to 40 s and fails the test if no visible live animal appears.
            Assert.True(Play.Until(delegate { return Live(spawner).Any(Seen); }, 40));
            return Live(spawner).First(Seen);
        }
        static void Shoot(Component component) { Play.Tap(Play.ScreenPoint(component)); }
        static GameObject Off(string name)
        {
            var go = Play.Find(name);
            go.SetActive(false);
            return go;
        }
        static string Weapon { get { return PlayerBehaviour.get.weaponController.currentWeaponBehaviour.weaponName; } }
        static float Distance(Component component) { return (component.transform.position - Camera.main.transform.position).magnitude; }
        static Image ImageOf(string name) { return Play.Find(name).GetComponent<Image>(); }
        static float Vignette { get { return ImageOf("VignetteImage").color.a; } }
        static List<BezierPathCalculator> Paths(string spawner) { return Play.Find(spawner).GetComponent<BezierAnimalsSpawnerBehaviour>().pathsCalculators; }
        /// <summary>
        /// Differences between neighbouring times, so [2, 4, 5] gives [2, 1]. n times give n - 1
        /// gaps, and fewer than two give none.
        /// </summary>
        static List<float> Gaps(List<float> times) { return times.Zip(times.Skip(1), delegate (float earlier, float later) { return later - earlier; }).ToList(); }
        static bool Over() { return Play.Until(delegate { return Play.State == "Game Over"; }, 40); }

        [Fact]
        public void DucksFlyAndCall()
        {
            Play.Boot();
            var emitter = Play.Find("DucksSoundsEmitter").transform;
            var at = emitter.position;
            var calls = new List<float>();
            // Each step runs one frame and records the time whenever the sound emitter has moved,
            // which the test counts as a duck call.
            Action frame = delegate
            {
                EngineHost.Frame();
                if (emitter.position != at)
                {
                    calls.Add(Time.time);
                    at = emitter.position;
                }
            };
            // Five hundred frames on the title screen must produce no calls.
            for (int i = 0; i < 500; i++)
            {
                frame();
            }
            Assert.Empty(calls);
            Play.Do("click Start");
            Play.Do("click OK");
            Off("AngryDucks");
            Off("PowerupDucks");
            // Multiplying the up and down speeds by 5 lets the first duck finish its flight well
            // within the 45 s loop.
            Configuration.animalUpSpeedMultiplier = Configuration.animalDownSpeedMultiplier = 5;
            var times = new List<float>();
            var paths = new List<int>(); // the path's index, plus 3 when flown reversed
            var track = new List<Vector3>();
            var before = Live("Ducks");
            AnimalBehaviour first = null;
            bool gone = false;
            for (float start = Time.time; Time.time < start + 45; frame())
            {
                foreach (var duck in Live("Ducks").Except(before))
                {
                    if (first == null)
                    {
                        first = duck;
                    }
                    times.Add(Time.time - start);
                    // Finds the path each new duck started on. Index p means path p % 3 at t = p /
                    // 3 * 9, so t is 0 for p below 3 and 9 otherwise. A duck starting at t 9 of
                    // path 1 gets 4. Positions must match exactly.
                    paths.Add(Enumerable.Range(0, 6).First(delegate (int path) { return Paths("Ducks")[path % 3].GetPositionByT(path / 3 * 9) == duck.transform.position; }));
                }
                before = Live("Ducks");
                // Records the first duck's position every frame until its object is deactivated.
                if (first != null && !gone)
                {
                    gone = !first.gameObject.activeSelf;
                    if (!gone)
                    {
                        track.Add(first.transform.position);
                    }
                }
            }
            // Two ducks in a row never start on the same path.
            for (int i = 1; i < paths.Count; i++)
            {
                Assert.NotEqual(paths[i - 1] % 3, paths[i] % 3);
            }
            Assert.Contains(paths, delegate (int path) { return path > 2; });
            var gaps = Gaps(times);
            // The first gap that is larger than the one before marks where spawn gaps stop
            // shrinking. For example, gaps [2, 1.8, 2.5] give loop 2.
            int loop = Enumerable.Range(1, gaps.Count - 1).First(delegate (int i) { return gaps[i] > gaps[i - 1]; });
            Assert.InRange(times[0], 1.9f, 2.1f);
            Assert.InRange(times[loop], 20, 22);
            Assert.InRange(gaps[loop], 1.5f, 1.65f); // 1 / 0.5, next loop 1 / 0.625
            // first duck: slower up, faster down, gone at the end
            Func<int, float> speed = delegate (int i) { return (track[i + 10] - track[i]).magnitude; };
            // The track index farthest in height from the start, which is the top of the flight.
            // Speed is measured over 10 samples.
            int top = Enumerable.Range(0, track.Count - 10).OrderBy(delegate (int i) { return -Math.Abs(track[i].y - track[0].y); }).First();
            int end = track.Count - 11;
            // Adds the sign of the height change to the sign of the speed change. Rising while
            // slowing gives +1 - 1 = 0, and falling while speeding up gives -1 + 1 = 0.
            Func<int, int, int> up = delegate (int from, int to) { return Math.Sign(track[to].y - track[from].y) + Math.Sign(speed(to) - speed(from)); };
            Assert.Equal(0, up(0, top));
            Assert.Equal(0, up(top, end));
            // The duck vanishes within 0.5 of its path's far end: t 9 for a forward flight, or t 0
            // for a reversed one.
            Assert.True((track.Last() - Paths("Ducks")[paths[0] % 3].GetPositionByT(paths[0] < 3 ? 9 : 0)).magnitude < 0.5f);
            Assert.Equal(Live("Ducks").Length, (int)SessionInfo.animalsOnScreen);
            var callGaps = Gaps(calls);
            // Calls speed up over the round: the mean of the last four gaps must be under 60% of
            // the first gap.
            Assert.True(callGaps.Skip(callGaps.Count - 4).Average() < callGaps[0] * 0.6f);
        }

        [Fact]
        public void ShotDucksFallAndLand()
        {
            Play.StartRound();
            var angry = Off("AngryDucks");
            Off("PowerupDucks");
            // With at most 2 carcasses, the third kill removes the first one, which the assertions
            // after three shots check.
            Configuration.maxDeadAnimals = 2;
            var particles = Play.Find("ParticlesSpawner").transform;
            var shot = new List<AnimalBehaviour>();
            Action shoot = delegate
            {
                var duck = Target("Ducks");
                Shoot(duck);
                Assert.True(Dead(duck));
                shot.Add(duck);
            };
            shoot();
            // A hit spawns its particles under ParticlesSpawner in this order: hit effect, then
            // blood.
            Assert.Equal("hitDuck(Clone)bloodExplosion(Clone)", string.Concat(particles.Cast<Transform>().Select(delegate (Transform child) { return child.name; })));
            // The particles clear within 1.2 s, and the body becomes kinematic once it lands,
            // within 5 s.
            Assert.True(Play.Until(delegate { return particles.childCount == 0; }, 1.2f) && Play.Until(delegate { return shot[0].GetComponent<Rigidbody>().isKinematic; }, 5));
            var landed = shot[0].transform.position;
            Play.Do("wait 1");
            Assert.True(landed == shot[0].transform.position);
            Assert.InRange(landed.y, 0, 0.5f);
            shoot();
            shoot();
            Assert.False(Dead(shot[0]));
            Assert.True(Dead(shot[1]) && Dead(shot[2]));
            Assert.Equal(Live("Ducks").Length, (int)SessionInfo.animalsOnScreen);
            // Letting angry ducks back in lets one reach the player and end the round.
            angry.SetActive(true);
            Assert.True(Over());
            angry.SetActive(false);
            Play.Do("click Continue");
            Play.Do("click Start");
            Play.Do("click OK");
            // A new round clears all carcasses.
            Assert.DoesNotContain(shot, Dead);
            // the cap spares reused carcasses
            Assert.True(Play.Until(delegate { return shot.Skip(1).All(delegate (AnimalBehaviour duck) { return duck.enabled; }); }, 30));
            // Snapshot of the live ducks, which may include the reused shot[1] and shot[2].
            var live = Live("Ducks");
            shoot();
            // The cap removed a carcass, yet none of the ducks alive before this shot was
            // deactivated.
            Assert.All(live, delegate (AnimalBehaviour duck) { Assert.True(duck.gameObject.activeSelf); });
            // With no terrain to land on, the next carcass falls until it is destroyed; Unity's
            // equality then reports it as null.
            Play.Find("Terrain").SetActive(false);
            shoot();
            var fell = shot.Last();
            Assert.True(Play.Until(delegate { return fell == null; }, 10));
        }

        [Fact]
        public void AngryDucksSlowTimeAndKill()
        {
            Play.StartRound();
            // Base 0 with from and to both 40 fixes the blow power at 40. The long stampede means
            // the powerup can be ended by death rather than by running out.
            Configuration.animalBlowPowerBase = 0;
            Configuration.animalBlowPowerFrom = Configuration.animalBlowPowerTo = 40;
            Configuration.powerupStampedeDuration = 60;
            float third = 0, slowAt = 0, minScale = 1, maxAlpha = 0;
            AnimalBehaviour angry = null;
            Func<bool> angryFlies = delegate
            {
                angry = Live("AngryDucks").FirstOrDefault();
                return angry != null;
            };
            Assert.True(Play.Until(delegate
            {
                // Notes when three animals first fly together, to time the angry duck's arrival
                // against it.
                if (third == 0 && SessionInfo.animalsOnScreen >= 3)
                {
                    third = Time.time;
                }
                return angryFlies();
            }, 30));
            Assert.True(Time.time - third > 7); // 1 / 0.1 once 3 fly
            // One angry-duck path ends at t 9 exactly on the player's angry destination.
            Assert.Contains(Paths("AngryDucks"), delegate (BezierPathCalculator path) { return (path.GetPositionByT(9) - PlayerBehaviour.get.angryAnimalsDestinationPosition).magnitude < 0.01f; });
            Assert.True(Play.Until(delegate
            {
                // Records the distance at which time first slows down, along with the lowest time
                // scale and the strongest vignette seen on the approach.
                if (slowAt == 0 && Time.timeScale < 1)
                {
                    slowAt = Distance(angry);
                }
                minScale = Math.Min(minScale, Time.timeScale);
                maxAlpha = Math.Max(maxAlpha, Vignette);
                return Distance(angry) < 6;
            }, 20));
            Assert.InRange(slowAt, 6, 8);
            // On the approach, time bottoms out at 0.2 and the vignette reaches full opacity.
            Assert.Equal(0.2f, minScale, 2);
            Assert.Equal(1, maxAlpha, 2);
            Shoot(angry);
            Assert.InRange(angry.GetComponent<Rigidbody>().velocity.magnitude, 59, 61); // 1.5 * 40
            // Right after the shot, the vignette fades to 0.5451, time is still below half speed,
            // and it reaches 1 within 0.55 s.
            Assert.Equal(0.5451f, Vignette, 3);
            Assert.True(Time.timeScale < 0.5f);
            Assert.True(Play.Until(delegate { return Time.timeScale == 1; }, 0.55f));
            Shoot(Target("PowerupDucks"));
            Assert.Equal("Rifle", Weapon); // dying ends the powerup
            // Another angry duck must arrive and end the round, within 3 m of the camera.
            Assert.True(Play.Until(angryFlies, 30) && Over());
            Assert.True(Distance(angry) < 3);
            Assert.False(PlayerBehaviour.get.isAlive);
            Assert.Equal("Shotgun", Weapon);
        }

        [Fact]
        public void PowerupDuckBringsStampedeAndRifle()
        {
            Play.StartRound();
            Off("AngryDucks");
            var powerupDuck = Target("PowerupDucks");
            var material = powerupDuck.GetComponent<Renderer>().material;
            // A powerup duck is drawn with a green outline of width 0.02.
            Assert.True(Color.green == material.GetColor("_OutlineColor"));
            Assert.Equal(0.02f, material.GetFloat("_Outline"));
            Shoot(powerupDuck);
            Assert.Equal("Rifle", Weapon);
            // The shotgun ammo image is hidden while the rifle is held.
            Assert.False(ImageOf("Ammo0").enabled);
            float start = Time.time, shotgunAt = 0;
            int shots = 0;
            bool firing = false;
            var flash = Play.Find("Rifle").GetComponentInChildren<ParticleSystem>();
            var stampedeTimes = new List<float>();
            var stampedeSides = new List<float>();
            var duckTimes = new List<float>();
            var weavingHeights = new List<float>();
            AnimalBehaviour weaving = null;
            AnimalBehaviour[] stampedeBefore = Live("Stampede"), ducksBefore = Live("Ducks");
            var startForward = Camera.main.transform.forward;
            // Holding the press near the top of the screen keeps the rifle firing for the whole 9
            // s loop.
            Play.Do("hold 640 100");
            for (; Time.time < start + 9; EngineHost.Frame())
            {
                if (Time.time < start + 1)
                {
                    Assert.InRange(Vector3.Angle(startForward, Camera.main.transform.forward), 0, 45); // a held rifle keeps the view steady
                }
                foreach (var animal in Live("Stampede").Except(stampedeBefore))
                {
                    stampedeTimes.Add(Time.time - start);
                    stampedeSides.Add(Math.Abs(animal.transform.position.x));
                }
                foreach (var duck in Live("Ducks").Except(ducksBefore))
                {
                    duckTimes.Add(Time.time - start);
                }
                stampedeBefore = Live("Stampede");
                ducksBefore = Live("Ducks");
                // Follows the first stampede animal seen. Its heights are sampled for the first 3
                // s while it stays enabled.
                weaving = weaving ?? stampedeBefore.FirstOrDefault();
                if (weaving != null && weaving.enabled && Time.time < start + 3)
                {
                    weavingHeights.Add(weaving.transform.position.y);
                }
                // A shot is counted only on the frame the muzzle flash starts, not on every frame
                // it plays.
                if (flash.isPlaying && !firing)
                {
                    shots++;
                }
                firing = flash.isPlaying;
                if (shotgunAt == 0 && Weapon == "Shotgun")
                {
                    shotgunAt = Time.time - start;
                }
            }
            // The stampede sends 18 to 23 animals, all within the first 5.05 s and all at about 50
            // m to either side.
            Assert.InRange(stampedeTimes.Count, 18, 23);
            Assert.All(stampedeTimes, delegate (float time) { Assert.InRange(time, 0, 5.05f); });
            Assert.All(stampedeSides, delegate (float side) { Assert.InRange(side, 49, 51); });
            Assert.All(Gaps(weavingHeights).Skip(1), delegate (float step) { Assert.InRange(step, -0.5f, 0.5f); }); // weaves, no jumps
            // Ordinary ducks stop during the stampede and come back after 5 s.
            Assert.DoesNotContain(duckTimes, delegate (float time) { return time < 5; });
            Assert.Contains(duckTimes, delegate (float time) { return time > 5; });
            Assert.InRange(shots, 31, 34); // every 0.25 s for 8.5 s
            // The rifle lasts 8.45 to 8.55 s before the shotgun returns.
            Assert.InRange(shotgunAt, 8.45f, 8.55f);
            Assert.True(ImageOf("Ammo0").enabled);
            // Ends the hold started before the loop.
            Play.Do("release");
        }

        [Fact]
        public void BezierLookupMovesEvenly()
        {
            Play.Boot();
            // Points 1 m apart by distance along path 2 must lie 0.95 to 1.05 m apart in a
            // straight line, so the distance lookup advances evenly along the curve.
            var path = Paths("Ducks")[2];
            for (float distance = 0.5f; distance < path.distance - 1; distance++)
            {
                Assert.InRange((path.GetPositionByDistance(distance + 1) - path.GetPositionByDistance(distance)).magnitude, 0.95f, 1.05f);
            }
        }

        [Fact]
        public void SinePathWaves()
        {
            Play.Boot();
            // The path runs 100 m along x from (1, 1, 1), so each sample every 0.5 m is compared
            // with the straight line, and only y may differ.
            var path = new SinusoidalPathCalculator(Vector3.one, new Vector3(101, 1, 1));
            Assert.Equal(100, path.distance, 3);
            var heights = new float[200];
            for (int i = 0; i < 200; i++)
            {
                var offset = path.GetPositionByDistance(i / 2f) - new Vector3(1 + i / 2f, 1, 1);
                Assert.True(Math.Abs(offset.x) + Math.Abs(offset.z) < 1e-3);
                heights[i] = offset.y;
            }
            // Peak to peak of about 4 means the wave's amplitude is about 2.
            Assert.InRange(heights.Max() - heights.Min(), 3.9f, 4.01f);
            // Sample i + 24 lies 12 m past sample i. Stopping at 176 keeps i + 24 within the 200
            // samples.
            for (int i = 0; i < 176; i++)
            {
                Assert.Equal(heights[i], heights[i + 24], 2); // a wave every 12 m, as the scene sets it
            }
        }

        /// <summary>
        /// Registers the multiplier and returns it so a test can act on it later, for example
        /// rewind it.
        /// </summary>
        static TimeManagerBehaviour.TimeScaleMultiplierInfo AddMultiplier(float target, float easeIn, float hold, float easeOut, int priority)
        {
            var multiplier = new TimeManagerBehaviour.TimeScaleMultiplierInfo { targetTimeScale = target, easeInDuration = easeIn, holdDuration = hold, easeOutDuration = easeOut, priority = priority };
            TimeManagerBehaviour.get.AddTimeScaleMultiplier(multiplier);
            return multiplier;
        }

        static void ScaleAfter(string seconds, float scale)
        {
            Play.Do("wait " + seconds);
            // Checks the time scale to 3 decimal places after the wait.
            Assert.Equal(scale, Time.timeScale, 3);
        }

        [Fact]
        public void TimeScaleMultiplierPhasesAndPriority()
        {
            Play.Boot();
            // Easing from 1 toward 0.5 over 0.2 s gives 0.75 halfway, at 0.1 s, and 0.5 once the
            // hold starts.
            AddMultiplier(0.5f, 0.2f, 0.4f, 0.2f, 1);
            ScaleAfter("0.1", 0.75f);
            ScaleAfter("0.2", 0.5f);
            AddMultiplier(0.9f, 0, 9, 0, 0);
            ScaleAfter("0.1", 0.5f); // priority 1 over 0
            // This one is 0.2 at 0.02 s. By 0.62 s later, the first multiplier ended at 0.8 s and
            // this one ended 0.1 + 0.5 s after it was added, so only the 0.9 remains.
            AddMultiplier(0.2f, 0, 0.1f, 0.5f, 1);
            ScaleAfter("0.02", 0.2f);
            ScaleAfter("0.6", 0.9f); // later of equal priority
            // Priority 3 overrides the 0.9. The 0.25 expected 0.1 s after the rewind is half of
            // the 0.5 power reached 0.1 s into the 0.2 s ease-in. Another 0.12 s leaves only the
            // 0.9.
            var rewound = AddMultiplier(0.1f, 0.2f, 1, 0.2f, 3);
            Play.Do("wait 0.1");
            rewound.RewindToEaseOut();
            Play.Do("wait 0.1");
            Assert.Equal(0.25f, rewound.currentReplacePower, 3);
            ScaleAfter("0.12", 0.9f);
        }
    }
}
