// The example host, a stand-in for the Unity editor and player (not to be had here): it builds
// scene 0 and scene 1 from the game's classes, as the scenes and prefabs would, and runs the
// commands click X Y, press NAME, wait SECONDS and show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bees;
using UnityAtoms.BaseAtoms;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public static class Host
{
    /// <summary>
    /// Seconds per simulated frame, fed to every RunFrame; wait turns its seconds into a count of
    /// these, so wait 1 runs 50 frames.
    /// </summary>
    public const float Step = 0.02f;

    /// <summary>Registers the scenes and loads scene 0.</summary>
    public static void Start()
    {
        SceneManager.scenes[0] = () => new GameObject("Start Screen").AddComponent<MenuClick>();
        SceneManager.scenes[1] = BuildGame;
        // Only queues the load: the RunFrame below runs a frame with no objects and builds scene 0
        // at its end, so MenuClick's Start first runs on the next frame.
        SceneManager.LoadSceneAsync(0);
        Engine.RunFrame(Step);
    }

    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var hud = GameObject.Find("HUD")?.GetComponent<UIDocument>().rootVisualElement;
        switch (words.FirstOrDefault())
        {
            case "click":
                // Click only sets the input; the next frame's Update sees the button down and
                // RunFrame clears it at that frame's end, so each click lasts one frame.
                Engine.Click(Number(words[1]), Number(words[2]));
                Engine.RunFrame(Step);
                break;
            case "press":
                hud?.Q<Button>(words[1])?.Press();
                break;
            case "wait":
                // Seconds round to whole frames: wait 1 gives 1 / 0.02 = 50 frames, while wait
                // 0.01 gives 0.5, which Math.Round takes to the even 0, so no frame runs.
                for (var frames = Math.Round(Number(words[1]) / Step); frames > 0; frames--)
                    Engine.RunFrame(Step);
                break;
            case "show":
                if (hud == null)
                    Console.WriteLine("no HUD");
                // Only named elements are listed, in tree order; with no HUD the empty array keeps
                // the loop from throwing.
                foreach (var element in hud?.Descendants().Where(e => e.name != null) ?? new VisualElement[0])
                    Console.WriteLine(element.name + (element is TextElement t ? " \"" + t.text + "\"" : "") +
                                      (element.visible ? " visible" : " hidden") +
                                      (element.enabledSelf ? " enabled" : " disabled"));
                break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static string DataFile(string path) => Path.Combine(AppContext.BaseDirectory, path);

    static GameObject Make(string name, float x, float z, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, 0, z);
        gameObject.transform.parent = parent;
        return gameObject;
    }

    static AudioSource Sound(GameObject gameObject, string clip)
    {
        var audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = new AudioClip { name = clip };
        return audioSource;
    }

    static T Asset<T>() where T : ScriptableObject, new() => ScriptableObject.CreateInstance<T>();

    static IntVariable Variable(int value)
    {
        var variable = Asset<IntVariable>();
        variable.Value = value;
        // Without Changed the variable raises nothing; with it, only a real change raises, so
        // setting 10 on a variable already at 10 stays silent.
        variable.Changed = Asset<IntEvent>();
        return variable;
    }

    /// <summary>
    /// Scene 1, seen from above: screen point (x, y) is the ground point (x, 0, y). The towers stand
    /// at (2000, 1000) and (2000, 9000), each lane crossing one tower's range on its way to the
    /// honeycomb at (5000, 5000).
    /// </summary>
    static void BuildGame()
    {
        // Honey and health both start at 10; these two variables are handed to enemies, towers,
        // the honeycomb and the HUD, and are the state they share.
        var honey = Variable(10);
        var health = Variable(10);
        var selection = Asset<FlowerTowerVariable>();
        selection.Changed = Asset<FlowerTowerEvent>();
        // Payload-free events: stung goes from enemies to the sting sound player, enemyKilled from
        // enemies to the dying-sound script, and bossKilled from the hornet's win condition to the
        // HUD.
        var stung = Asset<VoidEvent>();
        var enemyKilled = Asset<VoidEvent>();
        var bossKilled = Asset<VoidEvent>();
        var upgradePath = Asset<TowerUpgradePath>();
        // Summed, the seed purchase and all three upgrade steps below come to 5 + 3 + 3 + 4 = 15
        // honey for 2 + 1 + 1 + 2 = 6 bees.
        upgradePath.seedPurchaseInfo = new TowerUpgradePath.SeedPurchaseInfo { initialBees = 2, honeyCost = 5 };
        foreach (var (gainBees, honeyCost) in new[] { (1, 3), (1, 3), (2, 4) })
            upgradePath.steps.Add(new TowerUpgradePath.UpgradeStepInfo { gainBees = gainBees, honeyCost = honeyCost });

        var prefabs = new GameObject("Prefabs");
        // Under this inactive root the prefabs run no Start or Update, while copies made without a
        // parent keep the prefab's own active flag and run.
        prefabs.SetActive(false);
        // Every enemy prefab points at the same shared assets; a spawned copy keeps those
        // references, since Instantiate remaps only references into the prefab itself.
        GameObject Enemy(string name, float speed, int enemyHealth, int attack)
        {
            var enemy = Make(name, 0, 0, prefabs.transform);
            enemy.tag = "Enemy";
            // With radius 50 an enemy touches a tower's 1500 range once the centres are within
            // 1550.
            enemy.AddComponent<SphereCollider>().radius = 50;
            var controller = enemy.AddComponent<EnemyController>();
            controller.speed = speed;
            controller.health = enemyHealth;
            controller.attack = attack;
            controller.HoneycombHealth = health;
            controller.HoneyMoney = honey;
            controller.enemyKilled = enemyKilled;
            controller.onSting = stung;
            return enemy;
        }
        var wasp = Enemy("Wasp", 500, 2, 1);
        var hornet = Enemy("Hornet", 300, 8, 10);
        var winCondition = hornet.AddComponent<FullFillWinCondition>();
        winCondition.bossKilled = bossKilled;
        winCondition.HoneycombHealth = health;
        var bee = Make("Bee", 0, 0, prefabs.transform);
        var beeController = bee.AddComponent<BeeController>();
        beeController.stateMachine = bee.AddComponent<Animator>();
        beeController.stateMachine.controller = DataFile("Bees/Bee.controller");
        beeController.degreesPerSecond = new FloatReference { Value = 90 };

        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 10000, 0);
        // Looking straight down from 10000, this rotation maps screen offset (x, y, 0) to (x, 0,
        // y), so screen (3000, 2000) lies directly above ground (3000, 0, 2000).
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        Sound(camera, "click");
        var selector = camera.AddComponent<FlowerTowerSelector>();
        selector.camera = camera.AddComponent<Camera>();
        selector.camera.farClipPlane = 20000;
        selector.currentSelection = selection;

        var hud = new GameObject("HUD");
        hud.AddComponent<UIDocument>().visualTreeAsset = DataFile("UI/Hud.uxml");
        Sound(hud, "click");
        var gui = hud.AddComponent<FlowerTowerSelectorGui>();
        gui.document = hud.GetComponent<UIDocument>();
        gui.selectionChanged = selection.Changed;
        gui.honeyMoney = honey;
        gui.honeyChanged = honey.Changed;
        gui.healthChanged = health.Changed;
        gui.upgradePath = upgradePath;
        gui.backgroundMusic = Sound(Make("Music", 0, 0, hud.transform), "music");
        gui.backgroundMusic.Play();
        gui.winSound = new AudioClip { name = "win" };
        gui.loseSound = new AudioClip { name = "lose" };
        gui.bossKilled = bossKilled;

        foreach (var (name, z) in new[] { ("Tower A", 1000), ("Tower B", 9000) })
        {
            var tower = Make(name, 2000, z);
            // Layer 8 is set only on the towers, so a layer mask holding bit 8 (value 256) picks
            // them out from enemies and other objects on layer 0.
            tower.layer = 8;
            var range = tower.AddComponent<SphereCollider>();
            range.isTrigger = true;
            // Lane 0 at z 2000 passes 1000 from Tower A at z 1000, and lane 1 at z 8000 passes
            // 1000 from Tower B at z 9000, both inside 1500 + 50.
            range.radius = 1500;
            var flowerTower = tower.AddComponent<FlowerTower>();
            flowerTower.flower = Make("Flower", 2000, z, tower.transform);
            flowerTower.flower.SetActive(false);
            flowerTower.beePrefab = bee;
            flowerTower.upgradePath = upgradePath;
            flowerTower.honeyMoney = honey;
        }

        var honeycomb = Make("Honeycomb", 5000, 5000).AddComponent<Honeycomb>();
        honeycomb.HoneyMoney = honey;
        honeycomb.HoneycombHealth = health;
        honeycomb.HealthChangedEvent = health.Changed;
        Sound(honeycomb.gameObject, "lose health");
        honeycomb.gameObject.AddComponent<LoseHealthAudio>().lostHealth = health.Changed;

        var lanes = new List<WaypointCollector>();
        foreach (var z in new[] { 2000, 8000 })
        {
            // Named before the add, so Lane 0 and Lane 1; its waypoints run along z from x 0 to
            // 3000, then to the honeycomb.
            var lane = Make("Lane " + lanes.Count, 0, z).AddComponent<WaypointCollector>();
            Make("Waypoint 0", 0, z, lane.transform);
            Make("Waypoint 1", 3000, z, lane.transform);
            Make("Waypoint 2", 5000, 5000, lane.transform);
            lanes.Add(lane);
        }

        SpawnWave Wave(float preDelay, params (GameObject enemy, int laneID)[][] steps)
        {
            var wave = Asset<SpawnWave>();
            wave.preDelay = preDelay;
            foreach (var step in steps)
                wave.spawnSteps.Add(new SpawnWave.SpawnStep
                {
                    spawnOffsetObject = 1,
                    spawnOffsetStep = 2,
                    spawnList = step.Select(s => new SpawnWave.SpawnEnemy { entityToSpawn = s.enemy, laneID = s.laneID }).ToList()
                });
            return wave;
        }
        var spawnManager = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        spawnManager.lanes = lanes;
        spawnManager.waveData = new List<SpawnWave>
        {
            Wave(3, new[] { (wasp, 0), (wasp, 0), (wasp, 0) }, new[] { (wasp, 1), (wasp, 1), (wasp, 1) }),
            Wave(5, new[] { (hornet, 0) })
        };

        var spawner = Make("Spawner", 0, 2000).AddComponent<Spawner>();
        spawner.entityToSpawn = wasp;
        spawner.waypoints = lanes[0];
        spawner.spawnManagerData = Asset<SpawnManagerScriptableObject>();
        spawner.spawnManagerData.prefabName = "Ant";
        spawner.spawnManagerData.numberOfPrefabsToSpawn = 5;
        spawner.spawnManagerData.spawnInterval = 2;

        var stingSound = new GameObject("BeeStingAudio");
        Sound(stingSound, "sting");
        stingSound.AddComponent<BeeStingAudioPlayer>().onSting = stung;
        var dyingSound = new GameObject("EnemyDyingSound");
        Sound(dyingSound, "dying");
        var dying = dyingSound.AddComponent<EnemyDyingSoundScript>();
        dying.enemyKilled = enemyKilled;
        dying.playerHealth = health;
    }
}
