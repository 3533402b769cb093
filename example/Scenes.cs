/*
 * Builds the game's scenes in code and registers them with EngineHost. Register must run before
 * any scene loads: it names the layers that Box and Animal look up, registers BuildMainScene, and
 * registers each location twice, as a Resources prefab and as a scene, both made by the same
 * BuildLocation. BuildMainScene makes the managers, then the player, the UI states and the
 * spawners, then the walls and the reactor, reading developer as it goes. The helpers at the end
 * (Make, Image, Text, Button, Box) create each object and place it in its parent's space.
 * Full-screen UI images are 1280 by 720, centred at (640, 360).
 */
using System.Collections.Generic;
using Common.Behaviours.Reactors;
using Common.Crosspromo;
using Common.Managers;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Animals.Spawners;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Audio;
using Gameplay.Player;
using GameUI;
using GameUI.States;
using Locations;
using UnityEngine;
using UnityEngine.UI;
using AudioConfig = Audio.SoundConfig;

namespace Example
{
    /// <summary>
    /// Builds the game's scenes as the scene files would hold them: the main scene with one of each thing
    /// that the scripts expect, and each location's own scene. Art is blank placeholders.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The locations, each a Resources prefab "Locations/NAME/prefab" and a scene of its own.</summary>
        public static readonly string[] locations = { "Harzu", "Lake", "Tatra" };

        /// <summary>Developer mode of the scene's DeveloperModeBehaviour.</summary>
        public static bool developer;

        /// <summary>Names the layers and registers mainScene, the location scenes and the location prefabs.</summary>
        public static void Register()
        {
            // Layers 8 to 11 get their names here because Box and Animal find layers by name
            // through LayerMask.NameToLayer, so the strings passed there must match these.
            EngineHost.DefineLayer(8, "Animal");
            EngineHost.DefineLayer(9, "Terrain");
            EngineHost.DefineLayer(10, "Reactor");
            EngineHost.DefineLayer(11, "FakeWall");
            EngineHost.RegisterScene("mainScene", BuildMainScene);
            // Player positions step with the index: Harzu gets (-1, 1.6, 0), Lake gets (0, 1.8, 0)
            // and Tatra gets (1, 2.0, 0).
            for (int i = 0; i < locations.Length; i++)
            {
                // name and playerPosition are declared inside the loop, so each delegate below
                // captures its own location's values rather than the last ones.
                string name = locations[i];
                var playerPosition = new Vector3(i - 1, 1.6f + 0.2f * i, 0);
                // The prefab and the scene both call BuildLocation with the same values, so a
                // location loaded either way has the same hierarchy.
                EngineHost.RegisterResource("Locations/" + name + "/prefab", EngineHost.Prefab(delegate { return BuildLocation(name, playerPosition); }));
                EngineHost.RegisterScene(name, delegate
                {
                    BuildLocation(name, playerPosition);
                    // Only the location's own scene gets the LocalSceneStart object; the prefab
                    // does not.
                    Make("LocalSceneStart").AddComponent<LocalSceneStartBehaviour>();
                });
            }
        }

        /// <summary>
        /// Builds a location root with its LocationBehaviour, a PlayerPosition child at the given
        /// local point and a 400 by 400 terrain slab, and returns the root for the prefab builder.
        /// </summary>
        private static GameObject BuildLocation(string name, Vector3 playerPosition)
        {
            var root = Make(name);
            var location = root.AddComponent<LocationBehaviour>();
            location.locationName = name;
            location.playerPositionTransform = Make("PlayerPosition", root.transform, playerPosition).transform;
            // The slab is 1 thick and centred at y -0.5, so its top is at y 0 and the player
            // positions stand 1.6 to 2.0 above it.
            Box("Terrain", root.transform, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), "Terrain");
            return root;
        }

        private static void BuildMainScene()
        {
            var config = Make("GlobalConfiguration").AddComponent<GlobalConfigurationBehaviour>();
            // Only the target time scale is set on the angry-animal multiplier; its other fields
            // keep their defaults.
            config.angryAnimalsTimeMultiplierConfiguration = new TimeManagerBehaviour.TimeScaleMultiplierInfo { targetTimeScale = 0.2f };
            // One step of look-ahead and a little more, so a falling carcass meets the terrain's top.
            config.animalFallingRadius = 1.5f;
            // A stampede duck weaves a wave about a second long at its speed.
            config.powerupStampedeSinusLength = 12;
            Make("TimeManager").AddComponent<TimeManagerBehaviour>();
            var particles = Make("ParticlesSpawner").AddComponent<ParticlesSpawnerBehaviour>();
            foreach (var name in new[] { "hitDuck", "bloodExplosion", "hitSmoke" })
                particles.particlesPrefabs.Add(EngineHost.Prefab(delegate { return Make(name).AddComponent<ParticleSystem>().gameObject; }));
            Make("Decals").AddComponent<DecalsControllerBehaviour>().decalPrefab = EngineHost.Prefab(delegate { return Make("Decal"); });
            Make("DeadAnimals").AddComponent<DeadAnimalsControllerBehaviour>();
            Make("Powerups").AddComponent<PowerupsManagerBehaviour>();
            Make("RealtimeDelayDelegator").AddComponent<Common.RealtimeDelayDelegator>();
            // developer is read once, when the scene is built, not afterwards.
            Make("DeveloperMode").AddComponent<DeveloperModeBehaviour>().isDeveloper = developer;
            Make("LocationLoader").AddComponent<LocationLoaderBehaviour>();
            Make("SoundsManager").AddComponent<SoundsManager>();
            var ducksSounds = Make("DucksSoundsEmitter").AddComponent<DucksSoundsEmitterBehaviour>();
            ducksSounds.soundConfig = new AudioConfig();
            ducksSounds.clips.Add(new AudioClip("quack", 0.5f));
            // With only one clip in the list, the random choice always gives quack.
            ducksSounds.randomClip = true;
            // The box is centred 10 up and 40 ahead of the emitter, which sits at the origin, and
            // is 80 by 10 by 20. That spans x -40 to 40, y 5 to 15 and z 30 to 50, the band the
            // duck paths cross.
            ducksSounds.randomPositionFromBox = Box("DucksSoundsArea", ducksSounds.transform, new Vector3(0, 10, 40), new Vector3(80, 10, 20), "Default");

            BuildPlayer();
            BuildUI();
            BuildSpawners();

            // Fake walls catch the aim ray where no terrain is behind; straight up stays open sky.
            Box("FakeWallFront", null, new Vector3(0, 5, 60), new Vector3(120, 50, 1), "FakeWall");
            // Each wall is 50 high and centred at y 5, so it spans y -20 to 30. Together the four
            // walls close the square from -60 to 60 in x and z.
            Box("FakeWallBack", null, new Vector3(0, 5, -60), new Vector3(120, 50, 1), "FakeWall");
            Box("FakeWallLeft", null, new Vector3(-60, 5, 0), new Vector3(1, 50, 120), "FakeWall");
            Box("FakeWallRight", null, new Vector3(60, 5, 0), new Vector3(1, 50, 120), "FakeWall");
            // The reactor is a 3 m cube on the Reactor layer, with an Animator and the trigger
            // name React on the same object.
            var reactor = Box("Reactor", null, new Vector3(12, 2, 30), new Vector3(3, 3, 3), "Reactor").gameObject;
            var reactorTrigger = reactor.AddComponent<AnimatorTriggerReactor>();
            reactorTrigger.animator = reactor.AddComponent<Animator>();
            reactorTrigger.triggerName = "React";
        }

        private static void BuildPlayer()
        {
            // The camera is a child of the player, and the weapon loader and the angry-duck
            // destination are children of the camera, so they move and turn with it.
            var player = Make("Player").AddComponent<PlayerBehaviour>();
            var camera = Make("Camera", player.transform);
            camera.AddComponent<Camera>();
            camera.AddComponent<Animator>();
            // The camera's AudioSource holds a 120-second music clip.
            camera.AddComponent<AudioSource>().clip = new AudioClip("music", 120);
            var modifiers = camera.AddComponent<CameraModifiersBehaviour>();
            modifiers.tapRotateModifier = new LerpCameraModifier { power = 1, duration = 0.2f, alwaysEnabled = true };
            // A shake is centred on the round's base rotation: a tap's small power keeps the camera's turn,
            // and the hold shake, on all the time the rifle fires, pulls a held aim back enough to stay steady.
            modifiers.tapScreenShakeModifier = new ShakeCameraModifier { power = 0.1f, duration = 0.2f, shakeFactor = 0.05f };
            modifiers.holdScreenShakeModifier = new ShakeCameraModifier { power = 0.5f, duration = 0.3f, shakeFactor = 0.03f };
            // The random rotation and the tap rotation are set as always enabled; the shakes and
            // the two death modifiers are not.
            modifiers.randomRotationModifier = new LerpCameraModifier { power = 0.1f, duration = 3, alwaysEnabled = true };
            modifiers.deathConstRotateModifier = new ConstRotationCameraModifier { power = 0.5f, duration = 1 };
            modifiers.deathShakeModifier = new ShakeCameraModifier { power = 1, duration = 1, shakeFactor = 0.2f };
            player.cameraModifiers = modifiers;
            // AngryDestination sits 1 unit ahead of the camera along its local z.
            player.angryAnimalsDestinationTransform = Make("AngryDestination", camera.transform, new Vector3(0, 0, 1)).transform;

            // The loader sits to the right of, below and ahead of the camera, at (0.3, -0.3, 0.5)
            // in camera space.
            var loader = Make("WeaponLoader", camera.transform, new Vector3(0.3f, -0.3f, 0.5f));
            loader.AddComponent<Animator>();
            player.weaponController = loader.AddComponent<WeaponLoaderBehaviour>();
            player.weaponController.weaponAnimator = loader.AddComponent<WeaponAnimator>();
            // The reload state gives back one round at each of its six events, then ends in end_reload.
            var reload = new RuntimeAnimatorController("idle").AddState("idle", 1)
                .AddState("reload", 1.2f, "end_reload").AddState("end_reload", 0.3f, "idle")
                .AddTransition("idle", "Reload", "reload");
            // The events fall at 0.1, 0.3, 0.5, 0.7, 0.9 and 1.1 seconds, all inside the
            // 1.2-second reload state: one for each of the six rounds of capacity.
            for (int i = 0; i < 6; i++) reload.AddEvent("reload", 0.1f + 0.2f * i, "IncrementAmmo");
            // Only the shotgun has an animator controller and starts active; the rifle is built
            // inactive with no controller.
            Weapon(loader.transform, "Shotgun", WeaponBehaviour.ShootType.SHOOT_AND_RELOAD, reload);
            Weapon(loader.transform, "Rifle", WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD, null).gameObject.SetActive(false);
        }

        /// <summary>
        /// Every weapon gets a capacity of 6, matching the six ammo images and the six reload
        /// events, plus a ShootParticles child lasting 0.1 s.
        /// </summary>
        private static WeaponBehaviour Weapon(Transform parent, string name, WeaponBehaviour.ShootType type, RuntimeAnimatorController controller)
        {
            var go = Make(name, parent);
            go.AddComponent<Animator>().runtimeAnimatorController = controller;
            var weapon = go.AddComponent<WeaponBehaviour>();
            weapon.weaponName = name;
            weapon.shootType = type;
            weapon.ammoCapacity = 6;
            Make("ShootParticles", go.transform).AddComponent<ParticleSystem>().duration = 0.1f;
            return weapon;
        }

        private static void BuildUI()
        {
            var canvasObject = Make("Canvas");
            // The canvas is sized to the screen.
            canvasObject.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            var canvas = canvasObject.AddComponent<Canvas>();
            var ui = canvasObject.transform;
            Make("Vignette", ui).AddComponent<VignettingControllerBehaviour>().vignetteImages = new[] { Image("VignetteImage", ui, 640, 360, 1280, 720) };
            var black = Make("BlackBackground", ui).AddComponent<BlackBackgroundControllerBehaviour>();
            black.blackBackground = Image("Black", black.transform, 640, 360, 1280, 720).gameObject;
            // The black background starts hidden.
            black.blackBackground.SetActive(false);
            // Crosspromo icons are 64 by 64 images built without a parent.
            Make("Crosspromo").AddComponent<CrosspromoManager>().iconPrefab = EngineHost.Prefab(delegate { return Image("CrosspromoIcon", null, 0, 0, 64, 64).gameObject; });

            var loading = State<LoadingScreenStateBehaviour>(ui, "Loading Screen");
            // The debug text starts empty.
            loading.debugText = Text("DebugText", loading.transform, 640, 100, "");

            var title = State<TitleScreenStateBehaviour>(ui, "Title Screen");
            title.seeOtherGamesURLAndroid = "market://search?q=pub:duck-games";
            // The best-score text is a child of Best, so turning Best off also hides the text.
            title.goToDisableWhenNoBest = Make("Best", title.transform);
            title.bestScoreText = Text("BestScore", title.goToDisableWhenNoBest.transform, 640, 420, "");
            title.titleRect = Image("Title", title.transform, 640, 0, 600, 200).GetComponent<RectTransform>();
            title.titleRectWithBestY = 560;
            title.titleRectWithoutBestY = 500;
            title.windowAnimatorToShowOnStart = Window(title.transform);
            title.startButton = Button("Start", title.transform, 640, 300);
            title.seeOtherGamesButton = Button("SeeOtherGames", title.transform, 640, 200);
            title.debugAdsButton = Button("DebugAds", title.transform, 640, 100);
            // The debug ads button is active only in developer mode.
            title.debugAdsButton.gameObject.SetActive(developer);
            title.crosspromoPivot = Pivot(title.transform, 1180, 100);

            var gameplay = State<GameplayStateBehaviour>(ui, "Gameplay");
            gameplay.ammoOnSprite = new Sprite("ammoOn");
            gameplay.ammoOffSprite = new Sprite("ammoOff");
            var ammoBar = Make("AmmoBar", gameplay.transform).AddComponent<RectTransform>();
            gameplay.ammoUIGameObjects = new Image[6];
            // Six 32 by 32 icons sit at x 40, 80, ..., 240 and y 40, one for each round of the
            // weapons' capacity of 6.
            for (int i = 0; i < 6; i++) gameplay.ammoUIGameObjects[i] = Image("Ammo" + i, ammoBar, 40 + 40 * i, 40, 32, 32);
            gameplay.transformsToMoveUpWhenBanner = new[] { ammoBar };
            gameplay.pointsText = Text("Points", gameplay.transform, 640, 680, "0");
            gameplay.pointsTextAnimator = gameplay.pointsText.gameObject.AddComponent<Animator>();
            gameplay.pauseButton = Button("Pause", gameplay.transform, 1230, 670);
            // The pause button's rect is the only one listed as blocking shooting.
            gameplay.rectsBlockingShooting = new[] { gameplay.pauseButton.GetComponent<RectTransform>() };
            gameplay.mainCanvas = canvas;
            gameplay.easterBlood = Image("EasterBlood", gameplay.transform, 640, 360, 1280, 720).gameObject;
            gameplay.easterBlood.AddComponent<AudioSource>().clip = new AudioClip("easter", 2);
            gameplay.popupImage = Image("Popup", gameplay.transform, 640, 360, 300, 100);
            gameplay.popupAnimator = gameplay.popupImage.gameObject.AddComponent<Animator>();
            // There is one popup, Reload, with a duration of 1.
            gameplay.popupInfos.Add(new GameplayStateBehaviour.ContextualPopupInfo { popupName = "Reload", sprite = new Sprite("reload"), duration = 1 });
            gameplay.crosspromoPivot = Pivot(gameplay.transform, 1180, 560);

            var pause = State<PauseStateBehaviour>(ui, "Pause");
            pause.windowAnimatorToShowOnStart = Window(pause.transform);
            pause.returnButton = Button("Return", pause.transform, 640, 360);

            var tutorial = State<TutorialStateBehaviour>(ui, "Tutorial");
            tutorial.windowAnimatorToShowOnStart = Window(tutorial.transform);
            tutorial.okButton = Button("OK", tutorial.transform, 640, 200);

            var gameOver = State<GameOverStateBehaviour>(ui, "Game Over");
            gameOver.windowAnimatorToShowOnStart = Window(gameOver.transform);
            gameOver.scoreText = Text("Score", gameOver.transform, 640, 400, "");
            gameOver.returnButton = Button("Continue", gameOver.transform, 640, 200);

            var machine = Make("StateMachine");
            var stateMachine = machine.AddComponent<StateMachine>();
            stateMachine.googleAnalitycs = machine.AddComponent<GoogleAnalyticsV3>();
            // This must equal a stateName given through State; here it is the loading screen made
            // first in BuildUI.
            stateMachine.startingStateName = "Loading Screen";
            // Passing true also collects states on inactive objects, so every state under the
            // canvas ends up in the list.
            stateMachine.states = new List<StateBehaviour>(ui.GetComponentsInChildren<StateBehaviour>(true));
        }

        private static void BuildSpawners()
        {
            var controller = Make("SpawnersController").AddComponent<SpawnersControllerBehaviour>();
            var root = controller.transform;
            // Paths and boxes stay out of the spawners, whose children are the animals they spawn.
            var paths = Make("Paths", root).transform;
            // Ducks spawn at a rate of 0.5 on three three-point paths; only this spawner sets
            // allowRevertedPaths.
            var ducks = Spawner<BezierAnimalsSpawnerBehaviour>(root, "Ducks", Animal<AnimalBehaviour>("Duck"), 0.5f);
            ducks.allowRevertedPaths = true;
            ducks.pathsCalculators.Add(Path(paths, new Vector3(-50, 8, 40), new Vector3(0, 14, 45), new Vector3(50, 8, 40)));
            ducks.pathsCalculators.Add(Path(paths, new Vector3(-50, 12, 30), new Vector3(0, 6, 35), new Vector3(50, 12, 30)));
            ducks.pathsCalculators.Add(Path(paths, new Vector3(-40, 5, 50), new Vector3(5, 18, 40), new Vector3(40, 5, 25)));
            // Angry ducks spawn at a rate of 0.1, with a minimum of 3 animals on screen set. Both
            // their paths end at (0, 2, 1), just ahead of the player positions at z 0.
            var angry = Spawner<BezierAnimalsSpawnerBehaviour>(root, "AngryDucks", Animal<AngryAnimalBehaviour>("AngryDuck"), 0.1f);
            angry.minAnimalsOnScreenToSpawn = 3;
            angry.pathsCalculators.Add(Path(paths, new Vector3(-30, 10, 40), new Vector3(-5, 6, 20), new Vector3(0, 2, 1)));
            angry.pathsCalculators.Add(Path(paths, new Vector3(30, 10, 40), new Vector3(5, 6, 20), new Vector3(0, 2, 1)));
            // Powerup ducks spawn at a rate of 0.05 on one path running from x 50 to x -50.
            var powerup = Spawner<BezierAnimalsSpawnerBehaviour>(root, "PowerupDucks", Animal<PowerupAnimalBehaviour>("PowerupDuck"), 0.05f);
            powerup.pathsCalculators.Add(Path(paths, new Vector3(50, 10, 35), new Vector3(0, 16, 40), new Vector3(-50, 10, 35)));
            // The stampede rate is 4. Its two spawn boxes sit at x -50 and x 50, where the duck
            // paths begin and end.
            var stampede = Spawner<StampedeAnimalsSpawnerBehaviour>(root, "Stampede", Animal<AnimalBehaviour>("StampedeDuck"), 4);
            stampede.spawnLeftCollider = Box("StampedeLeft", paths, new Vector3(-50, 8, 35), new Vector3(2, 6, 10), "Default");
            stampede.spawnRightCollider = Box("StampedeRight", paths, new Vector3(50, 8, 35), new Vector3(2, 6, 10), "Default");
            // Only the stampede spawner is listed as a stampede spawner.
            controller.stampedeSpawners = new AnimalsSpawnerBehaviour[] { stampede };
        }

        /// <summary>
        /// Every spawner gets a linear curve from its rate at 0 to 1.5 times that rate at 1, a
        /// nextDuration of 20 and a per-loop addition of a quarter of the rate. For ducks at 0.5,
        /// the curve runs from 0.5 to 0.75 and the addition is 0.125.
        /// </summary>
        private static T Spawner<T>(Transform parent, string name, GameObject prefab, float ratePerSecond) where T : AnimalsSpawnerBehaviour
        {
            var spawner = Make(name, parent).AddComponent<T>();
            spawner.nextAnimalPrefab = prefab;
            spawner.nextSpawningCurveInfo = new TimeScaledCurveInfo { curve = AnimationCurve.Linear(0, ratePerSecond, 1, ratePerSecond * 1.5f), nextDuration = 20 };
            spawner.curveFactorAdditionPerLoop = ratePerSecond / 4;
            return spawner;
        }

        /// <summary>
        /// Each point's tangent is a quarter of the vector from the previous point to the next,
        /// using the point itself at either end. For (-50,8,40), (0,14,45), (50,8,40) the tangents
        /// are (12.5,1.5,1.25), (25,0,0) and (12.5,-1.5,-1.25). A single point gets a zero tangent,
        /// and no points give an empty list.
        /// </summary>
        private static BezierPathCalculator Path(Transform parent, params Vector3[] points)
        {
            var path = Make("Path", parent).AddComponent<BezierPathCalculator>();
            path.pathPoints = new List<BezierPathCalculator.PathPoint>();
            for (int i = 0; i < points.Length; i++)
            {
                var along = points[System.Math.Min(i + 1, points.Length - 1)] - points[System.Math.Max(i - 1, 0)];
                path.pathPoints.Add(new BezierPathCalculator.PathPoint { position = points[i], tangentPosition = along / 4 });
            }
            return path;
        }

        /// <summary>
        /// Returns a prefab that builds one animal on the Animal layer, with an animator, a
        /// pausable animator, a rigidbody, a renderer and a 1.2 by 1 by 1.2 box. That box is also
        /// the only collider listed on the animal behaviour.
        /// </summary>
        private static GameObject Animal<T>(string name) where T : AnimalBehaviour
        {
            return EngineHost.Prefab(delegate
            {
                var go = Make(name);
                go.layer = LayerMask.NameToLayer("Animal");
                go.AddComponent<Animator>();
                go.AddComponent<PausableAnimatorBehaviour>();
                go.AddComponent<Rigidbody>();
                go.AddComponent<Renderer>().sharedMaterial = new Material("duck");
                var collider = go.AddComponent<BoxCollider>();
                collider.size = new Vector3(1.2f, 1, 1.2f);
                // Only powerup ducks get the outline controller, and it is added before the animal
                // behaviour.
                if (typeof(T) == typeof(PowerupAnimalBehaviour)) go.AddComponent<OutlineMaterialControllerBehaviour>();
                var animal = go.AddComponent<T>();
                animal.colliders = new Collider[] { collider };
                // Each build gets a new die sound config with the 0.6-second quackDie clip.
                animal.dieSoundConfig = new AudioConfig { clip = new AudioClip("quackDie", 0.6f) };
                return go;
            });
        }

        /// <summary>
        /// position is local to parent, or a world position when parent is null; size is the box's
        /// full extent, and layer is looked up by name.
        /// </summary>
        private static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, string layer)
        {
            var go = Make(name, parent, position);
            go.layer = LayerMask.NameToLayer(layer);
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        private static T State<T>(Transform ui, string name) where T : StateBehaviour
        {
            // The RectTransform is added after the state behaviour.
            var state = Make(name, ui).AddComponent<T>();
            state.gameObject.AddComponent<RectTransform>();
            state.stateName = name;
            return state;
        }

        private static Animator Window(Transform parent) { return Make("Window", parent).AddComponent<Animator>(); }

        /// <summary>
        /// A crosspromo pivot is a 64 by 64 image at the given point.
        /// </summary>
        private static RectTransform Pivot(Transform parent, float x, float y) { return Image("CrosspromoPivot", parent, x, y, 64, 64).GetComponent<RectTransform>(); }

        private static Image Image(string name, Transform parent, float x, float y, float width, float height)
        {
            // x and y go to anchoredPosition and width and height go to sizeDelta, both in canvas
            // units.
            var rect = Make(name, parent).AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return rect.gameObject.AddComponent<Image>();
        }

        private static Text Text(string name, Transform parent, float x, float y, string text)
        {
            // A text is built on a 400 by 60 image, so each label object also carries an Image.
            var label = Image(name, parent, x, y, 400, 60).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Button Button(string name, Transform parent, float x, float y)
        {
            // A button is an 80 by 80 image with a Button added, and the click command finds it by
            // this name.
            return Image(name, parent, x, y, 80, 80).gameObject.AddComponent<Button>();
        }

        private static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
        {
            var go = new GameObject(name);
            // SetParent with false keeps local values rather than world ones. The local position
            // is set either way, so with a null parent it is the world position.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }
    }
}
