/*
 * Drives the game end to end through Host, one text command at a time, and reads back everything
 * the game writes to Console. Each test starts with Play, which restarts the game with Host.Start,
 * and later Run calls carry on from the state the previous call left. Tests judge the game by its
 * printed output, such as HUD lines from "show", "[audio]" lines and debug messages. Some tests
 * also look up scene objects by name to read or set their fields directly. Console.Out and the
 * scene are shared by all tests, so the assembly attribute makes them run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bees;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes with the example's commands, as a user would.</summary>
public class GameTests
{
    /// <summary>
    /// Commands in the host's text form: Start is a click on the start screen, TowerA and TowerB
    /// are clicks that select those towers, and Press pushes the HUD button named purchaseAction.
    /// </summary>
    const string Start = "click 10 10";
    const string TowerA = "click 2000 1000";
    const string TowerB = "click 2000 9000";
    const string Press = "press purchaseAction";

    /// <summary>Goes on from where the game stands; returns what it printed.</summary>
    static string Run(params string[] commands) => Output(() =>
    {
        foreach (var command in commands)
            Host.Run(command);
    });

    /// <summary>Returns what the action printed.</summary>
    static string Output(Action action)
    {
        // Console.Out is shared by the whole process, so it is swapped for a private writer only
        // while the action runs.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restoring the writer in finally means that an exception thrown by the action still
            // puts the previous writer back, so later output does not end up in this discarded
            // one.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Starts anew at the start screen.</summary>
    static string Play(params string[] commands)
    {
        Run();
        // Host.Start runs outside Output, so whatever it prints is not in the returned text; only
        // the given commands' output is returned.
        Host.Start();
        return Run(commands);
    }

    /// <summary>
    /// The text is escaped so that bracketed strings such as "[audio] Music stops" match literally
    /// instead of acting as a regex character class.
    /// </summary>
    static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

    static FlowerTower Tower(string name) => GameObject.Find(name).GetComponent<FlowerTower>();

    /// <summary>The enemies that the SpawnManager put at the lane's first waypoint.</summary>
    static Transform[] Spawned(string lane) =>
        GameObject.Find(lane).transform.Cast<Transform>().First().Cast<Transform>().ToArray();

    [Fact]
    public void AClickOnTheStartScreenLoadsTheGame()
    {
        // Before the start click, "show" finds no HUD; the HUD appears after the click with 10
        // money, 10 health and the game-over panel hidden.
        Assert.Contains("no HUD", Play("wait 1", "show"));
        var output = Run(Start, "wait 0.1", "show");
        Assert.Contains("money \"10\" visible", output);
        Assert.Contains("health \"10\" visible", output);
        Assert.Contains("gameOver hidden", output);
    }

    [Fact]
    public void TheSpawnerAndTheWavesPutEnemiesOnTheirLanes()
    {
        // At 2.1 s only the first ant exists. At 3.1 s it sits on lane 0 alone.
        Play(Start, "wait 2.1");
        Assert.NotNull(GameObject.Find("Ant1"));
        Assert.Null(GameObject.Find("Ant2"));
        Run("wait 1");
        Assert.Equal((1, 0), (Spawned("Lane 0").Length, Spawned("Lane 1").Length));
        // At 7.1 s the lanes hold 3 and 1 enemies.
        Run("wait 4");
        Assert.NotNull(GameObject.Find("Ant3"));
        Assert.Equal((3, 1), (Spawned("Lane 0").Length, Spawned("Lane 1").Length));
        var enemy = Spawned("Lane 1")[0];
        // The lane 1 enemy must be within 500 * 0.1 = 50 units of x = 0 and within 0.1 of z =
        // 8000.
        Assert.InRange(enemy.position.x, 0, 500 * 0.1f);
        Assert.Equal(8000, enemy.position.z, 0.1);
    }

    [Fact]
    public void EnemiesMarchTheirLaneAndHurtTheHoneycomb()
    {
        // Ant1 leaves at 2 s and walks 3000 + 3606 units at 500 a second, waypoint by waypoint.
        Assert.Contains("health \"10\"", Play(Start, "wait 15", "show"));
        // The walk takes (3000 + 3606) / 500 = 13.212 s, so Ant1 arrives at about 15.2 s. Health
        // is still 10 at 15 s and drops to 9 by 15.5 s.
        var output = Run("wait 0.5", "show");
        Assert.Contains("health \"9\"", output);
        Assert.Contains("[audio] Honeycomb plays lose health", output);
    }

    [Fact]
    public void WithoutTowersTheGameIsLostOnceAndTheStartScreenComesBack()
    {
        // By 26 s the game is lost. The music stop and the HUD's lose sound are each heard exactly
        // once, even though more enemies arrive.
        var output = Play(Start, "wait 26", "show");
        Assert.Contains("Game Over!", output);
        Assert.Contains("gameOver visible", output);
        Assert.Equal(1, Count(output, "[audio] Music stops"));
        Assert.Equal(1, Count(output, "[audio] HUD plays lose"));
        // Eleven enemies got through: the one that took health below zero is not heard.
        Assert.Equal(10, Count(output, "plays lose health"));
        // Two seconds later the start screen is back. A new start click gives full health of 10
        // again.
        output = Run("wait 2", "show");
        Assert.Contains("no HUD", output);
        Assert.DoesNotContain("plays win", output);
        Assert.Contains("health \"10\"", Run(Start, "wait 0.1", "show"));
    }

    [Fact]
    public void AClickOnATowerSelectsItAndEmptyGroundChangesNothing()
    {
        // An unplanted tower shows 0 bees, level "-" and a seed cost of 5, and a tower click plays
        // the camera's click sound.
        var output = Play(Start, TowerA, "show");
        Assert.Contains("flowerName \"Tower A\"", output);
        Assert.Contains("numberOfBees \"0\"", output);
        Assert.Contains("flowerLevel \"-\"", output);
        Assert.Contains("purchaseCost \"5\"", output);
        Assert.Contains("purchaseAction \"Buy Seed\" visible enabled", output);
        Assert.Contains("[audio] Main Camera plays click", output);
        // The second Run must print exactly the HUD part of the first output. So a click on empty
        // ground prints nothing, not even a click sound, and changes no HUD field.
        var hud = output.Substring(output.IndexOf("stats"));
        Assert.Equal(hud, Run("click 8000 8000", "show"));
    }

    [Fact]
    public void BuyingASeedPlantsTheTowerWithItsBees()
    {
        // A seed takes 10 - 5 = 5 money and plants the tower with 2 bees at level 1/3. The next
        // step, fertilizer, costs 3.
        var output = Play(Start, TowerA, Press, "show");
        Assert.Contains("money \"5\"", output);
        Assert.True(Tower("Tower A").flower.activeInHierarchy);
        Assert.Equal(2, Count(output, "New Bee instantiated!"));
        Assert.Contains("purchaseAction \"Buy Fertilizer\" visible enabled", output);
        Assert.Contains("flowerLevel \"1/3\"", output);
        Assert.Contains("numberOfBees \"2\"", output);
        Assert.Contains("purchaseCost \"3\"", output);
    }

    [Fact]
    public void TheButtonIsDisabledWhileHoneyIsShort()
    {
        // After two seeds, 10 - 5 - 5 = 0. The third press cannot pay the fertilizer cost of 3, so
        // no bees are added (4 = 2 + 2) and the button shows disabled.
        var output = Play(Start, TowerA, Press, TowerB, Press, TowerA, Press, "show");
        Assert.Contains("money \"0\"", output);
        Assert.Contains("purchaseAction \"Buy Fertilizer\" visible disabled", output);
        Assert.Equal(4, Count(output, "New Bee instantiated!"));
        // Raising the tower's honeyMoney to 3 is enough to enable the button by the next "show".
        Tower("Tower A").honeyMoney.Value = 3;
        Assert.Contains("purchaseAction \"Buy Fertilizer\" visible enabled", Run("show"));
    }

    [Fact]
    public void FertilizerAddsBeesAndLevelsUpToTheLast()
    {
        Play(Start, TowerA, Press);
        // Fertilizer costs 3 (100 to 97) and raises the level to 2/3 with 3 bees. The next costs 4
        // (97 to 93) and gives 3/3 with 5 bees.
        Tower("Tower A").honeyMoney.Value = 100;
        var output = Run(Press, "show");
        Assert.Contains("money \"97\"", output);
        Assert.Contains("flowerLevel \"2/3\"", output);
        Assert.Contains("numberOfBees \"3\"", output);
        Assert.Contains("purchaseCost \"4\"", output);
        // The second press in this run comes after the last level, so money stays at 93.
        output = Run(Press, "show", Press, "show");
        Assert.Contains("money \"93\"", output);
        Assert.Contains("flowerLevel \"3/3\"", output);
        Assert.Contains("numberOfBees \"5\"", output);
        Assert.Contains("purchaseCost \"-\"", output);
        Assert.Contains("purchaseAction \"Buy Fertilizer\" visible disabled", output);
        // At the last level the button stays disabled even with 200 honey, so level, not money,
        // disables it here.
        Tower("Tower A").honeyMoney.Value = 200;
        Assert.Contains("visible disabled", Run("show"));
    }

    [Fact]
    public void UpgradeRulesHoldAtTheirEdges()
    {
        Play(Start, TowerA, TowerB, TowerA);
        var tower = Tower("Tower A");
        // Step 2 yields false and a null step. Step 1 costs 4, the price shown at level 2/3.
        Assert.False(tower.upgradePath.TryGetUpgradeStepInfo(2, out var step));
        Assert.Null(step);
        Assert.True(tower.upgradePath.TryGetUpgradeStepInfo(1, out step));
        Assert.Equal(4, step.honeyCost);
        // After reselecting, one press buys one seed, for the tower selected last.
        var output = Run(Press, "show");
        Assert.Contains("money \"5\"", output);
        Assert.Equal(2, Count(output, "New Bee instantiated!"));
        Assert.False(Tower("Tower B").isPlanted);
        // Lowering BeeCount below the number of bees does not remove any bee object.
        tower.BeeCount = 1;
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BeeController>().Length);
    }

    [Fact]
    public void BeesKillEnemiesInRangeAndGoHomeToIdle()
    {
        // Each kill adds one honey to what remains after the seed, so money reads 5 plus the
        // number of kills. No enemy's health is printed below zero.
        var output = Play(Start, TowerA, Press, "wait 6", "show");
        Assert.Contains("Enemy entered: Ant1", output);
        Assert.Contains("stung", output);
        Assert.Contains("[audio] BeeStingAudio plays sting", output);
        Assert.Contains("Ouch! Health remaining: 1", output);
        Assert.Contains("Enemy killed!", output);
        Assert.Contains("[audio] EnemyDyingSound plays dying", output);
        var kills = Count(output, "Enemy killed!");
        Assert.Contains($"money \"{5 + kills}\"", output);
        Assert.DoesNotContain("remaining: -", output);
        // Lane 0 is clear until the boss comes in at about 17 s.
        Run("wait 9");
        // Fifteen seconds in, with no target, the bee is in its Idle state and still turning.
        var bee = UnityEngine.Object.FindObjectsOfType<BeeController>().First();
        Assert.Equal(Animator.StringToHash("Idle"), bee.stateMachine.GetCurrentAnimatorStateInfo(0).shortNameHash);
        var rotation = bee.transform.rotation;
        Run("wait 0.5");
        Assert.NotEqual(rotation, bee.transform.rotation);
    }

    [Fact]
    public void BeesStingAtMostOnceASecondAndNewBeesJoinTheAttack()
    {
        Play(Start);
        // The spawner's enemy template is given 100 health so that enemies outlive the stinging.
        // Two bees then sting between 1 and 2 times a second.
        GameObject.Find("Spawner").GetComponent<Spawner>().entityToSpawn.GetComponent<EnemyController>().health = 100;
        Run(TowerA, Press, "wait 5");
        for (var second = 0; second < 4; second++)
            Assert.InRange(Count(Run("wait 1"), "stung"), 1, 2);
        Tower("Tower A").honeyMoney.Value = 3;
        Run(Press);
        var bees = UnityEngine.Object.FindObjectsOfType<BeeController>();
        Assert.Equal(3, bees.Length);
        // A newly bought bee takes the tower's current target at once. Three bees give 7 to 9
        // stings over 3 s.
        Assert.All(bees, b => Assert.Same(Tower("Tower A").attackTarget, b.AttackTarget));
        Assert.InRange(Count(Run("wait 3"), "stung"), 7, 9);
    }

    [Fact]
    public void KillsAreQuietOnceTheHoneycombHasFallen()
    {
        Play(Start, TowerA, Press);
        // With the dying-sound script's health at zero, kills are still printed but no dying sound
        // plays.
        GameObject.Find("EnemyDyingSound").GetComponent<EnemyDyingSoundScript>().playerHealth.Value = 0;
        var output = Run("wait 5");
        Assert.Contains("Enemy killed!", output);
        Assert.DoesNotContain("plays dying", output);
    }

    [Fact]
    public void KillingTheBossWinsTheGame()
    {
        // Two planted towers kill the boss by 22 s. That shows the win panel, stops the music and
        // plays the win sound, and 5 s later the start screen is back.
        var output = Play(Start, TowerA, Press, TowerB, Press, "wait 22", "show");
        Assert.Contains("gameWon visible", output);
        Assert.Contains("gameOver hidden", output);
        Assert.Contains("[audio] Music stops", output);
        Assert.Contains("[audio] HUD plays win", output);
        // The components and their event assets are taken before the scene goes, so the events can
        // still be raised afterwards.
        var gui = GameObject.Find("HUD").GetComponent<FlowerTowerSelectorGui>();
        var stung = GameObject.Find("BeeStingAudio").GetComponent<BeeStingAudioPlayer>().onSting;
        var killed = GameObject.Find("EnemyDyingSound").GetComponent<EnemyDyingSoundScript>().enemyKilled;
        Assert.Contains("no HUD", Run("wait 5", "show"));
        // The event assets outlive the scene; its destroyed scripts no longer answer them.
        Assert.Equal("", Output(() =>
        {
            gui.bossKilled.Raise();
            gui.healthChanged.Raise(0);
            stung.Raise();
            killed.Raise();
        }));
    }
}
