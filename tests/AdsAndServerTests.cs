/*
 * Tests ads, remote settings and server statistics by driving the game through EngineHost, Play
 * and the Heyzap stubs while capturing everything written to the console. Each instance points
 * HttpClient.DefaultProxy at a loopback listener and stops it at once, so the game's requests get
 * refused until a test calls Serve. Serve writes the settings to a temp model file and gives a
 * fresh listener to GameServer.Program.Serve on a background task. Out and Stats read the captured
 * console text. Dispose restores the console and proxy, echoes the captured text and deletes the
 * model file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Example;
using Heyzap;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's requests go through a proxy on 127.0.0.1, refused unless a test serves.</summary>
    public class AdsAndServerTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can put the real console back after Console.SetOut swaps the
        /// process-wide writer.
        /// </summary>
        readonly TextWriter stdout = Console.Out;
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Listen overwrites the process-wide HttpClient.DefaultProxy, so the value from before the
        /// test is kept here and restored in Dispose.
        /// </summary>
        readonly IWebProxy proxy = HttpClient.DefaultProxy;
        /// <summary>
        /// Temp file that Serve fills with settings lines; Dispose deletes it even when Serve never
        /// ran.
        /// </summary>
        readonly string model = Path.GetTempFileName();
        /// <summary>
        /// Field initializers run before the constructor, so the proxy already points at this port
        /// when the constructor stops the listener, and connections to it are refused.
        /// </summary>
        TcpListener server = Listen();

        public AdsAndServerTests()
        {
            // From here on, game logs, ad messages and "stats: " lines land in output, which is
            // what Out and Stats read.
            Console.SetOut(output);
            server.Stop();
        }

        public void Dispose()
        {
            server.Stop();
            Console.SetOut(stdout);
            // Writes the captured text to the real console so it still shows once the test ends.
            stdout.Write(output);
            HttpClient.DefaultProxy = proxy;
            File.Delete(model);
        }

        static TcpListener Listen()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            HttpClient.DefaultProxy = new WebProxy("http://" + listener.LocalEndpoint);
            return listener;
        }

        void Serve(string lines)
        {
            // Spaces become newlines, so "a=1 b=2" is written as two lines. An empty string writes
            // an empty file.
            File.WriteAllText(model, lines.Replace(' ', '\n'));
            // The field is updated so Dispose stops this listener. The local copy is what the
            // delegate captures, so a later Serve can't change which listener this task uses.
            var listener = server = Listen();
            // Runs in the background and is never awaited; the test goes on while the server
            // handles requests.
            Task.Run(delegate { GameServer.Program.Serve(listener, model); });
        }

        string Out { get { return output.ToString(); } }
        string[] Stats
        {
            get
            {
                // Keeps lines starting with "stats: " and takes the third space-separated word,
                // for example Init. Sorting makes the assertions independent of the order the
                // events were sent in.
                var lines = Out.Split('\n').Where(delegate (string line) { return line.StartsWith("stats: "); });
                return lines.Select(delegate (string line) { return line.Trim().Split(' ')[2]; }).OrderBy(delegate (string name) { return name; }).ToArray();
            }
        }
        static bool BannerShown
        {
            get
            {
                Rect dimensions;
                // Only the returned flag counts; the dimensions written to the Rect are ignored.
                return HZBannerAd.GetCurrentBannerDimensions(out dimensions);
            }
        }
        /// <summary>
        /// The ammo bar's vertical offset, which the banner test expects to move up by the banner's
        /// height when a banner shows.
        /// </summary>
        static float Bar { get { return Play.Find("AmmoBar").GetComponent<RectTransform>().anchoredPosition.y; } }

        static void Boot(Action setup)
        {
            // Engine and Heyzap stub state are reset and the developer flag is cleared before
            // setup runs. Setup then runs before Register and the scene load, so whatever flags it
            // sets are in force on the first frame.
            EngineHost.Reset();
            HeyzapAds.Reset();
            Scenes.developer = false;
            setup();
            Scenes.Register();
            EngineHost.LoadScene("mainScene");
            EngineHost.Frame();
        }

        static void Title(bool developer = false)
        {
            Play.Boot(developer: developer);
            Play.Do("wait 0.1");
        }

        static void Round()
        {
            Play.Do("wait 0.1");
            Play.Do("click Start");
            Play.Do("click OK");
        }

        [Fact]
        public void LoadingLeavesOnAnyAdAndShowsDevelopersEachAdsState()
        {
            // The chained assignment sets both the developer flag and interstitial fetch failure
            // to true.
            Boot(delegate { Scenes.developer = HZInterstitialAd.failFetches = true; });
            // After a single frame, developers already see each ad type's state: failed for
            // interstitials, available for videos.
            Assert.Equal("Interstitials downloaded: True [fetch_failed]\nVideos downloaded: True [available]\nFalse True", Play.Text("DebugText"));
            Play.Do("wait 0.1");
            Assert.Equal("Title Screen", Play.State);
        }

        [Fact]
        public void LoadingWaitsOutFailedFetchesInRealTime()
        {
            Boot(delegate { HZInterstitialAd.failFetches = HZVideoAd.failFetches = true; });
            // Game time is paused, yet loading still ends between 8.9 and 9.1 seconds, so the wait
            // for failed fetches is measured in real time.
            Gameplay.TimeManagerBehaviour.get.pause = true;
            Play.Do("wait 8.9");
            Assert.Equal("Loading Screen", Play.State);
            // Without the developer flag the DebugText object is never created.
            Assert.DoesNotContain(EngineHost.sceneObjects, delegate (GameObject go) { return go.name == "DebugText"; });
            Play.Do("wait 0.2");
            Assert.Equal("Title Screen", Play.State);
        }

        [Fact]
        public void TitleShowsWindowThenAdWithCrosspromoAndMusic()
        {
            // Probability 1 with a minimum of 1 session makes the title ad certain on the first
            // run.
            Serve("ad.title.screen.probability=1 ad.title.screen.minsessions=1");
            Title();
            var window = Play.Find("Window").GetComponent<Animator>();
            var music = Camera.main.GetComponent<AudioSource>();
            var icon = Play.Find("CrosspromoPivot").transform.GetChild(0).gameObject;
            Assert.True(music.isPlaying && music.volume == 0.25f && icon.activeInHierarchy);
            // Counted from Title's 0.1 s wait, the window opens between 0.95 and 1.05 s, and the
            // interstitial follows about 0.7 s later.
            Play.Do("wait 0.85");
            Assert.False(window.GetBool("Show"));
            Play.Do("wait 0.1");
            Assert.True(window.GetBool("Show") && !HZInterstitialAd.showing);
            Play.Do("wait 0.7");
            Assert.True(HZInterstitialAd.showing);
            Play.Do("click Start");
            Play.Do("click OK");
            // Unity's overloaded equality reports the destroyed crosspromo icon as null, and the
            // music volume rises from 0.25 to 0.5 once play starts.
            Assert.True(icon == null && music.volume == 0.5f);
        }

        [Fact]
        public void SeeOtherGamesOpensTheLinkAndTellsTheServer()
        {
            // An empty model still gives the game a server, so its statistics are received and
            // logged.
            Serve("");
            Title();
            Play.Do("click SeeOtherGames");
            Assert.Contains("Opened URL: market://search?q=pub:duck-games\n", Out);
            Assert.Equal(new[] { "Init", "SeeOtherGamesClicked" }, Stats);
        }

        [Fact]
        public void DebugAdsOnlyForDevelopersOpensTestSuite()
        {
            Play.Boot();
            // Without the developer flag the DebugAds click does nothing; the Title(true) call
            // below enables it.
            Play.Do("wait 0.02");
            Play.Do("click DebugAds");
            Assert.DoesNotContain("test suite opened", Out);
            Title(true);
            Play.Do("click DebugAds");
            Assert.Contains("[Heyzap] mediation test suite opened", Out);
        }

        [Fact]
        public void BannerGoesWithGameplayAndIsRetriedOnlyWhileWanted()
        {
            Play.StartRound();
            // With banner fetches failing during the first return to gameplay, no banner shows and
            // the bar stays at 0.
            HZBannerAd.failBanners = true;
            Play.Do("click Pause");
            Play.Do("click Return");
            Assert.Equal(0, Bar);
            HZBannerAd.failBanners = false;
            Play.Find("Canvas").GetComponent<Canvas>().scaleFactor = 2;
            // The banner appears between 4.9 and 5.1 s, which is when a failed banner is retried.
            Play.Do("wait 4.9");
            Assert.False(BannerShown);
            Play.Do("wait 0.2");
            Assert.Equal(25, Bar); // the banner's 50 pixels in canvas units
            // The banner fails again on return, then Pause makes it unwanted, so no retry shows it
            // even after 6 s.
            HZBannerAd.failBanners = true;
            Play.Do("click Pause");
            Play.Do("click Return");
            Play.Do("click Pause");
            HZBannerAd.failBanners = false;
            Play.Do("wait 6");
            Assert.False(BannerShown);
        }

        [Fact]
        public void InterstitialsOnPauseAndGameOverReachServerAndCloseOnBack()
        {
            Serve("ad.pause.probability=1 ad.pause.minsessions=1 ad.game.over.probability=1 ad.game.over.minsessions=1");
            Play.StartRound();
            Play.Do("click Pause");
            Assert.True(HZInterstitialAd.showing);
            // The ad is clicked and then closed with back. A new interstitial must then be
            // available again.
            HZInterstitialAd.Click();
            Play.Do("back");
            Assert.True(!HZInterstitialAd.showing && HZInterstitialAd.IsAvailable());
            // Sorted names: the server received one each of init, show and click.
            Assert.Equal(new[] { "AdClicked", "AdShown", "Init" }, Stats);
            Play.Do("click Return");
            // Polls for up to 60 seconds of play until the round ends.
            Assert.True(Play.Until(delegate { return Play.State == "Game Over"; }, 60));
            Assert.True(HZInterstitialAd.showing);
        }

        [Fact]
        public void AdsNeedMinSessionsFollowProbabilityAndFallBackToVideos()
        {
            // Needing 2 sessions means the first session shows no pause ads. Reloading mainScene
            // starts the second one, where each pause has a 0.5 chance.
            Serve("ad.pause.probability=0.5 ad.pause.minsessions=2");
            Func<int> pauses = delegate
            {
                int shown = 0;
                for (int i = 0; i < 20; i++)
                {
                    Play.Do("click Pause");
                    if (HZInterstitialAd.showing || HZVideoAd.showing)
                    {
                        shown++;
                    }
                    // Back closes whatever ad was shown, so Return works on the pause menu.
                    Play.Do("back");
                    Play.Do("click Return");
                }
                return shown;
            };
            Play.Boot();
            Round();
            Assert.Equal(0, pauses());
            HZInterstitialAd.failFetches = true;
            EngineHost.LoadScene("mainScene");
            Round();
            // Twenty tries at 0.5 should average 10, and the wide 3 to 17 range keeps the random
            // outcome from failing the test.
            Assert.InRange(pauses(), 3, 17);
            Assert.Contains("interstitial shown (pause)", Out);
            Assert.Contains("video shown (pause)", Out);
        }

        static string FirstRequest(bool debugBuild)
        {
            // Captures the game's first HTTP request through a fresh proxy listener. Because it
            // goes through a proxy, the request line carries the absolute URL.
            var listener = Listen();
            var line = Task.Run(delegate
            {
                using (var client = listener.AcceptTcpClient())
                {
                    string request = new StreamReader(client.GetStream()).ReadLine();
                    client.GetStream().WriteByte(0); // an error, not a retry
                    return request;
                }
            });
            // Boot runs one frame synchronously, which is when the settings request is sent.
            Boot(delegate { EngineHost.debugBuild = debugBuild; });
            // Stopped right after Boot, so later requests are refused; Result then blocks until
            // the task has read the line.
            listener.Stop();
            return line.Result;
        }

        [Fact]
        public void SettingsFromReleaseOrStagingDefaultsWithoutServer()
        {
            // A debug build asks the staging host and a release build asks the release host, on
            // the same path.
            Func<string, string> get = delegate (string host) { return "GET http://" + host + ".game-server.example/mosquito.holocaust/model HTTP/1.1"; };
            Assert.Equal(get("release"), FirstRequest(false));
            Assert.Equal(get("staging"), FirstRequest(true));
            Play.StartRound();
            Play.Do("click Pause");
            // With no server answering, the default settings keep the pause interstitial off, and
            // a warning is logged.
            Assert.False(HZInterstitialAd.showing);
            Assert.Contains("Warning: Model of mosquito.holocaust not downloaded, defaults kept", Out);
        }

        [Fact]
        public void EachStateChangeIsDispatchedAsAScreen()
        {
            Play.StartRound();
            Play.Do("click Pause");
            // Every state change is dispatched, so Gameplay appears twice, around the Tutorial.
            Assert.Equal(new[] { "Loading Screen", "Title Screen", "Gameplay", "Tutorial", "Gameplay", "Pause" }, Play.Find("StateMachine").GetComponent<GoogleAnalyticsV3>().dispatchedScreens);
        }
    }
}
