/*
 * Drives whole rounds through the Play and EngineHost helpers: starting from the title, the
 * tutorial on the first rounds, pausing, dying, game over and returning to the title. Small static
 * helpers read scene state, such as which objects exist, the current weapon, the player's position
 * and the title's height. The tests share static singletons such as PlayerBehaviour.get,
 * SessionInfo and PlayerPrefs, and each test begins with Play.Boot or Play.StartRound. Ads are
 * forced on through the model's settings, and one test launches the game as a separate process to
 * check that the saved best score survives a restart.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Model;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Animals.Spawners;
using Gameplay.Player;
using GameUI.States;
using Heyzap;
using Locations;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoundFlowTests
    {
        static bool Shown(string name) { return EngineHost.sceneObjects.Any(delegate (GameObject go) { return go.name == name; }); }
        /// <summary>
        /// Takes the T component from every scene object and drops objects that have none.
        /// </summary>
        static T[] All<T>() where T : Component { return EngineHost.sceneObjects.Select(delegate (GameObject go) { return go.GetComponent<T>(); }).Where(delegate (T component) { return component != null; }).ToArray(); }
        static WeaponBehaviour Weapon { get { return PlayerBehaviour.get.weaponController.currentWeaponBehaviour; } }
        static Vector3 PlayerAt { get { return PlayerBehaviour.get.transform.position; } }
        /// <summary>
        /// The tests expect 500 when no best score is shown and 560 once one is.
        /// </summary>
        static float TitleY { get { return Play.Find("Title").GetComponent<RectTransform>().anchoredPosition.y; } }
        // The server's setting: this state's ad always shows.
        static void AdOn(string id)
        {
            // safeModel is a non-public instance field, so it is read by reflection from the model
            // singleton and cast to SafeModel to reach its settings.
            var model = typeof(MosquitoHolocaustModel).GetField("safeModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MosquitoHolocaustModel.get);
            ((SafeModel)model).settings.TrySet("ad." + id + ".probability", "1");
        }
        static void Die()
        {
            PlayerBehaviour.get.Die();
            // The short wait lets the death take effect, so a caller can expect Game Over straight
            // after.
            Play.Do("wait 0.1");
        }
        static void Restart()
        {
            Play.Do("click Continue");
            Play.StartRoundFromTitle();
        }

        [Fact]
        public void StartBeginsARoundAtAnotherRandomLocationWithTheTutorialOnTheFirstThree()
        {
            Play.Boot();
            Play.Do("wait 1.5");
            string last = null;
            for (int round = 1; round <= 5; round++)
            {
                // A nonzero count here lets the check below prove that starting a round resets
                // kills to 0.
                SessionInfo.animalsKilled = 7;
                Play.Do("click Start");
                Assert.Equal(round <= 3 ? "Tutorial" : "Gameplay", Play.State);
                if (round <= 3)
                {
                    Assert.True(Shown("Black"));
                    Play.Do("click OK");
                }
                Assert.Equal("Gameplay", Play.State);
                var location = Assert.Single(All<LocationBehaviour>());
                // Arguments are evaluated left to right, so the first is the previous name and the
                // second assigns and yields the new one. Round 1 compares against null.
                Assert.NotEqual(last, last = location.locationName);
                Assert.Equal(location.playerPosition, PlayerAt);
                Assert.Empty(All<AnimalBehaviour>());
                Assert.True(Play.Find("Ducks").GetComponent<AnimalsSpawnerBehaviour>().enabled);
                // The Stampede spawner stays off until the powerup enables it.
                Assert.False(Play.Find("Stampede").GetComponent<AnimalsSpawnerBehaviour>().enabled);
                Assert.Equal(("Shotgun", 6u, 0u, "0"), (Weapon.weaponName, Weapon.currentAmmo, SessionInfo.animalsKilled, Play.Text("Points")));
                Play.Do("wait 1.9");
                Assert.Empty(All<AnimalBehaviour>()); // every round begins at a duck every 2 s
                Play.Do("wait 1.1");
                // A duck is present after 3 s in all, where 1.9 s showed none.
                Assert.NotEmpty(All<AnimalBehaviour>());
                PowerupsManagerBehaviour.get.StartPowerup(PowerupsManagerBehaviour.PowerupType.STAMPEDE);
                Assert.True(Play.Find("Stampede").GetComponent<AnimalsSpawnerBehaviour>().enabled); // a stampede cut short by dying does not hold back the next
                Die();
                // The 1.5 s wait matches the one after boot, before Start is clicked again.
                Play.Do("click Continue");
                Play.Do("wait 1.5");
            }
        }

        [Fact]
        public void PauseStopsTimeAndAnimatorsAndReturnResumes()
        {
            Play.StartRound();
            Play.Do("wait 3");
            AdOn("pause");
            var duck = All<AnimalBehaviour>().First();
            Play.Do("click Pause");
            var at = duck.transform.position;
            // Animators are disabled as well as time being frozen. The unchanged position after a
            // 1 s wait confirms both.
            Assert.Equal(("Pause", 0f), (Play.State, Time.timeScale));
            Assert.False(duck.GetComponent<Animator>().enabled);
            Assert.True(Shown("Black") && Object.FindObjectOfType<PauseStateBehaviour>().windowAnimatorToShowOnStart.GetBool("Show"));
            Assert.True(HZInterstitialAd.showing);
            // back closes the forced interstitial before Return is clicked in the pause window.
            Play.Do("back");
            Play.Do("wait 1");
            Assert.Equal(at, duck.transform.position);
            Play.Do("click Return");
            Assert.Equal(("Gameplay", 1f), (Play.State, Time.timeScale));
            Assert.True(duck.GetComponent<Animator>().enabled);
            Assert.False(Shown("Black"));
            Play.Do("wait 0.1");
            // Movement after resuming shows the duck's motion was only held.
            Assert.NotEqual(at, duck.transform.position);
        }

        [Fact]
        public void AngryDuckReachingThePlayerEndsTheRoundAndTheTitleShowsTheBest()
        {
            Play.StartRound();
            AdOn("game.over");
            SessionInfo.animalsKilled = 4;
            // Nothing shoots, so a duck must reach the player before Play.Until's limit of 120
            // runs out.
            Assert.True(Play.Until(delegate { return Play.State == "Game Over"; }, 120));
            var camera = PlayerBehaviour.get.cameraModifiers;
            Assert.True(camera.deathShakeModifier.enabled && camera.deathConstRotateModifier.enabled);
            // The score text and the stored bestScore both take the 4 kills set before the round
            // ended.
            Assert.Equal(("4", 4), (Play.Text("Score"), PlayerPrefs.GetInt("bestScore", 0)));
            Assert.True(HZInterstitialAd.showing);
            Play.Do("back");
            Play.Do("click Continue");
            Assert.Equal(("Title Screen", "4", 560f), (Play.State, Play.Text("BestScore"), TitleY));
            // The constant death rotation is switched off on leaving Game Over.
            Assert.False(camera.deathConstRotateModifier.enabled);
            // The next start of the game shows the best too; the game's server is refused.
            var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["http_proxy"] = "http://127.0.0.1:9";
            var game = Process.Start(start);
            // After quit, the child's whole output is read and must contain the best of 4 that
            // this run saved.
            game.StandardInput.WriteLine("wait 0.1");
            game.StandardInput.WriteLine("look");
            game.StandardInput.WriteLine("quit");
            Assert.Contains("BestScore: 4", game.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void BestScoreIsKeptAtTheBestAndHiddenWhileZero()
        {
            Play.Boot();
            Play.Do("wait 1.5");
            // With no saved best, BestScore is absent.
            Assert.False(Shown("BestScore"));
            Assert.Equal(500f, TitleY);
            // The stored best of 9 beats the 3 kills this round makes, so it must not be
            // overwritten.
            PlayerPrefs.SetInt("bestScore", 9);
            Play.Do("click Start");
            Play.Do("click OK");
            SessionInfo.animalsKilled = 3;
            Die();
            Assert.Equal(("Game Over", "3", 9), (Play.State, Play.Text("Score"), PlayerPrefs.GetInt("bestScore", 0)));
            Play.Do("click Continue");
            Assert.Equal(("9", 560f), (Play.Text("BestScore"), TitleY));
        }

        [Fact]
        public void ARoundAfterDyingMidReloadAndMidTouchStartsWithSixRoundsLookingAhead()
        {
            Play.StartRound();
            // Six taps spend all 6 rounds, so the death falls during the reload that follows, with
            // a hold still down.
            for (int i = 0; i < 6; i++)
            {
                Play.Do("tap 640 300");
            }
            Play.Do("hold 640 40");
            Die();
            // The release comes after death, so it must not steer the next round's view.
            Play.Do("release");
            Restart();
            Play.Do("wait 1");
            Assert.InRange(Vector3.Angle(PlayerBehaviour.get.transform.forward, Camera.main.transform.forward), 0, 10); // neither the last aim nor a touch let go while dead turns the new view
            Assert.Equal(6u, Weapon.currentAmmo);
            // left runs 5, 4, 3. Each tap spends one round, and the half-second wait shows nothing
            // refills it. The loop ends when left becomes 2, so the uint never wraps.
            for (uint left = 5; left >= 3; left--)
            {
                Play.Do("tap 640 300");
                Play.Do("wait 0.5");
                Assert.Equal(left, Weapon.currentAmmo);
            }
        }

        [Fact]
        public void LocationSceneLoadsMainSceneAndPlaysAtItsLocation()
        {
            Play.Boot("Lake");
            // The Lake scene reaches Gameplay by itself, without a Start click.
            Assert.True(Play.Until(delegate { return Play.State == "Gameplay"; }, 2));
            var lake = Assert.Single(All<LocationBehaviour>());
            Assert.Equal(("Lake", lake.playerPosition, 6u), (lake.name, PlayerAt, Weapon.currentAmmo));
            Assert.True(Play.Find("Ducks").GetComponent<AnimalsSpawnerBehaviour>().enabled);
        }

        [Fact]
        public void LoaderLoadsALocationByIndexOrUsesTheSceneOne()
        {
            Play.StartRound();
            // Index 2 spawns a Tatra instance and moves the player to (1, 2, 0).
            LocationLoaderBehaviour.get.DebugLoadLocation(2);
            Assert.Equal(new Vector3(1, 2, 0), PlayerAt);
            Assert.Contains(All<LocationBehaviour>(), delegate (LocationBehaviour location) { return location.name == "Tatra(Clone)"; });
            Play.Boot("Lake");
            Play.Until(delegate { return Play.State == "Gameplay"; }, 2);
            // With this set, the restart keeps the Lake already in the scene instead of loading
            // another location.
            LocationLoaderBehaviour.get.loadFromCurrentScene = true;
            Die();
            Restart();
            var lake = Assert.Single(All<LocationBehaviour>());
            Assert.Equal(("Gameplay", "Lake", lake.playerPosition), (Play.State, lake.name, PlayerAt));
        }
    }
}
