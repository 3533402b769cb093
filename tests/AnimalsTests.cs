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
using static Tests.Play;
using static Xunit.Assert;
using TSM = Gameplay.TimeManagerBehaviour.TimeScaleMultiplierInfo;

namespace Tests;

public class AnimalsTests
{
    static GlobalConfigurationBehaviour Cfg => GlobalConfigurationBehaviour.get;
    static AnimalBehaviour[] Live(string s) => Find(s).GetComponentsInChildren<AnimalBehaviour>().Where(a => a.enabled).ToArray();
    static bool Seen(Component c) { var p = Camera.main.WorldToScreenPoint(c.transform.position); return p.z > 0 && new Rect(60, 60, 1090, 560).Contains(p); }
    static AnimalBehaviour Target(string s) { True(Until(() => Live(s).Any(Seen), 40)); return Live(s).First(Seen); }
    static void Shoot(Component c) => Tap(ScreenPoint(c));
    static GameObject Off(string n) { var go = Find(n); go.SetActive(false); return go; }
    static string Weapon => PlayerBehaviour.get.weaponController.currentWeaponBehaviour.weaponName;
    static float Near(Component c) => (c.transform.position - Camera.main.transform.position).magnitude;
    static Image Img(string n) => Find(n).GetComponent<Image>();
    static float Vig => Img("VignetteImage").color.a;
    static List<BezierPathCalculator> Paths(string s) => Find(s).GetComponent<BezierAnimalsSpawnerBehaviour>().pathsCalculators;
    static TSM M(float to, float i, float h, float o, int p) => new TSM { targetTimeScale = to, easeInDuration = i, holdDuration = h, easeOutDuration = o, priority = p };
    static bool Over() => Until(() => State == "Game Over", 40);

    [Fact]
    public void DucksFlyAndCall()
    {
        Boot();
        var em = Find("DucksSoundsEmitter").transform; var at = em.position; var calls = new List<float>();
        Action frame = () => { EngineHost.Frame(); if (em.position != at) { calls.Add(Time.time); at = em.position; } };
        for (int i = 0; i < 500; i++) frame();
        Empty(calls);
        Do("click Start"); Do("click OK"); Off("AngryDucks"); Off("PowerupDucks");
        Cfg.animalUpSpeedMultiplier = Cfg.animalDownSpeedMultiplier = 5;
        var sp = new List<(float t, int k)>(); var tr = new List<Vector3>(); var prev = Live("Ducks");
        AnimalBehaviour first = null; var gone = false;
        for (float t0 = Time.time; Time.time < t0 + 45; frame())
        {
            foreach (var d in Live("Ducks").Except(prev)) { first ??= d; sp.Add((Time.time - t0, Enumerable.Range(0, 6).First(k => Paths("Ducks")[k % 3].GetPositionByT(k / 3 * 9) == d.transform.position))); } // k: path, +3 reversed
            prev = Live("Ducks");
            if (first != null && !gone && !(gone = !first.gameObject.activeSelf)) tr.Add(first.transform.position);
        }
        for (int i = 1; i < sp.Count; i++) NotEqual(sp[i - 1].k % 3, sp[i].k % 3);
        Contains(sp, s => s.k > 2);
        var gaps = sp.Zip(sp.Skip(1), (a, b) => b.t - a.t).ToList();
        int loop = Enumerable.Range(1, gaps.Count - 1).First(i => gaps[i] > gaps[i - 1]);
        InRange(sp[0].t, 1.9f, 2.1f); InRange(sp[loop].t, 20, 22); InRange(gaps[loop], 1.5f, 1.65f); // 1 / 0.5, next loop 1 / 0.625
        // first duck: slower up, faster down, gone at the end
        Func<int, float> v = i => (tr[i + 10] - tr[i]).magnitude;
        int top = Enumerable.Range(0, tr.Count - 10).OrderBy(i => -Math.Abs(tr[i].y - tr[0].y)).First(), end = tr.Count - 11;
        Func<int, int, int> up = (i, j) => Math.Sign(tr[j].y - tr[i].y) + Math.Sign(v(j) - v(i));
        Equal((0, 0), (up(0, top), up(top, end)));
        True((tr.Last() - Paths("Ducks")[sp[0].k % 3].GetPositionByT(sp[0].k < 3 ? 9 : 0)).magnitude < 0.5f);
        Equal(Live("Ducks").Length, (int)SessionInfo.animalsOnScreen);
        var cg = calls.Zip(calls.Skip(1), (a, b) => b - a).ToList();
        True(cg.Skip(cg.Count - 4).Average() < cg[0] * 0.6f);
    }

    [Fact]
    public void ShotDucksFallAndLand()
    {
        StartRound(); var angry = Off("AngryDucks"); Off("PowerupDucks"); Cfg.maxDeadAnimals = 2;
        var ps = Find("ParticlesSpawner").transform; var shot = new List<AnimalBehaviour>();
        Func<AnimalBehaviour, bool> dead = d => d.gameObject.activeSelf && !d.enabled;
        Action shoot = () => { var d = Target("Ducks"); Shoot(d); True(dead(d)); shot.Add(d); };
        shoot();
        Equal("hitDuck(Clone)bloodExplosion(Clone)", string.Concat(ps.Cast<Transform>().Select(t => t.name)));
        True(Until(() => ps.childCount == 0, 1.2f) && Until(() => shot[0].GetComponent<Rigidbody>().isKinematic, 5));
        var landed = shot[0].transform.position; Do("wait 1");
        True(landed == shot[0].transform.position); InRange(landed.y, 0, 0.5f);
        shoot(); shoot();
        False(dead(shot[0])); True(dead(shot[1]) && dead(shot[2]));
        Equal(Live("Ducks").Length, (int)SessionInfo.animalsOnScreen);
        angry.SetActive(true); True(Over()); angry.SetActive(false);
        Do("click Continue"); Do("click Start"); Do("click OK");
        DoesNotContain(shot, d => dead(d));
        // the cap spares reused carcasses
        True(Until(() => shot.Skip(1).All(d => d.enabled), 30));
        var live = Live("Ducks"); shoot();
        All(live, d => True(d.gameObject.activeSelf));
        Find("Terrain").SetActive(false); shoot(); var fell = shot.Last();
        True(Until(() => fell == null, 10));
    }

    [Fact]
    public void AngryDucksSlowTimeAndKill()
    {
        StartRound(); Cfg.animalBlowPowerBase = 0; Cfg.animalBlowPowerFrom = Cfg.animalBlowPowerTo = 40; Cfg.powerupStampedeDuration = 60;
        float third = 0, slowAt = 0, minScale = 1, maxAlpha = 0; AnimalBehaviour a = null;
        True(Until(() => { if (third == 0 && SessionInfo.animalsOnScreen >= 3) third = Time.time; return (a = Live("AngryDucks").FirstOrDefault()) != null; }, 30));
        True(Time.time - third > 7); // 1 / 0.1 once 3 fly
        Contains(Paths("AngryDucks"), p => (p.GetPositionByT(9) - PlayerBehaviour.get.angryAnimalsDestinationPosition).magnitude < 0.01f);
        True(Until(() =>
        {
            if (slowAt == 0 && Time.timeScale < 1) slowAt = Near(a);
            minScale = Math.Min(minScale, Time.timeScale); maxAlpha = Math.Max(maxAlpha, Vig);
            return Near(a) < 6;
        }, 20));
        InRange(slowAt, 6, 8); Equal(0.2f, minScale, 2); Equal(1, maxAlpha, 2);
        Shoot(a);
        InRange(a.GetComponent<Rigidbody>().velocity.magnitude, 59, 61); // 1.5 * 40
        Equal(0.5451f, Vig, 3); True(Time.timeScale < 0.5f);
        True(Until(() => Time.timeScale == 1, 0.55f));
        Shoot(Target("PowerupDucks")); Equal("Rifle", Weapon); // dying ends the powerup
        True(Until(() => (a = Live("AngryDucks").FirstOrDefault()) != null, 30) && Over());
        True(Near(a) < 3); False(PlayerBehaviour.get.isAlive); Equal("Shotgun", Weapon);
    }

    [Fact]
    public void PowerupDuckBringsStampedeAndRifle()
    {
        StartRound(); Off("AngryDucks");
        var p = Target("PowerupDucks"); var mat = p.GetComponent<Renderer>().material;
        True(Color.green == mat.GetColor("_OutlineColor")); Equal(0.02f, mat.GetFloat("_Outline"));
        Shoot(p); Equal("Rifle", Weapon); False(Img("Ammo0").enabled);
        float t0 = Time.time, sgAt = 0; int shots = 0; bool was = false;
        var fx = Find("Rifle").GetComponentInChildren<ParticleSystem>();
        var st = new List<(float t, Vector3 p)>(); var ducks = new List<float>();
        AnimalBehaviour[] ps = Live("Stampede"), pd = Live("Ducks");
        for (Do("hold 640 600"); Time.time < t0 + 9; EngineHost.Frame())
        {
            st.AddRange(Live("Stampede").Except(ps).Select(s => (Time.time - t0, s.transform.position)));
            ducks.AddRange(Live("Ducks").Except(pd).Select(s => Time.time - t0));
            ps = Live("Stampede"); pd = Live("Ducks");
            if (fx.isPlaying && !was) shots++;
            was = fx.isPlaying;
            if (sgAt == 0 && Weapon == "Shotgun") sgAt = Time.time - t0;
        }
        InRange(st.Count, 18, 23);
        All(st, s => { InRange(s.t, 0, 5.05f); InRange(Math.Abs(s.p.x), 49, 51); });
        DoesNotContain(ducks, t => t < 5); Contains(ducks, t => t > 5);
        InRange(shots, 31, 34); // every 0.25 s for 8.5 s
        InRange(sgAt, 8.45f, 8.55f); True(Img("Ammo0").enabled); Do("release");
    }

    [Fact]
    public void BezierLookupMovesEvenly()
    {
        Boot();
        var p = Paths("Ducks")[2];
        for (float d = 0.5f; d < p.distance - 1; d++) InRange((p.GetPositionByDistance(d + 1) - p.GetPositionByDistance(d)).magnitude, 0.95f, 1.05f);
    }

    [Fact]
    public void SinePathWaves()
    {
        Boot();
        var path = new SinusoidalPathCalculator(Vector3.one, new Vector3(101, 1, 1));
        Equal(100, path.distance, 3);
        var y = Enumerable.Range(0, 200).Select(i => path.GetPositionByDistance(i / 20f) - new Vector3(1 + i / 20f, 1, 1)).Select(o => { True(Math.Abs(o.x) + Math.Abs(o.z) < 1e-3); return o.y; }).ToArray();
        InRange(y.Max() - y.Min(), 3.9f, 4.01f);
        for (int i = 0; i < 180; i++) Equal(y[i], y[i + 20], 2); // a wave a metre
    }

    [Fact]
    public void TimeScaleMultiplierPhasesAndPriority()
    {
        Boot();
        Action<TSM> add = TimeManagerBehaviour.get.AddTimeScaleMultiplier;
        Action<string, float> at = (w, s) => { Do("wait " + w); Equal(s, Time.timeScale, 3); };
        add(M(0.5f, 0.2f, 0.4f, 0.2f, 1)); at("0.1", 0.75f); at("0.2", 0.5f);
        add(M(0.9f, 0, 9, 0, 0)); at("0.1", 0.5f); // priority 1 over 0
        add(M(0.2f, 0, 0.1f, 0.5f, 1)); at("0.02", 0.2f); at("0.6", 0.9f); // later of equal priority
        var b = M(0.1f, 0.2f, 1, 0.2f, 3); add(b); Do("wait 0.1"); b.RewindToEaseOut();
        Do("wait 0.1"); Equal(0.25f, b.currentReplacePower, 3); at("0.12", 0.9f);
    }
}
