/*
 * Each test boots the game through GameProcess.Probe, naming a static probe method in this class,
 * and checks the text that probe prints. The probes build their objects inside the running game,
 * whether toggles, achievements or a background process. They report results with
 * Console.WriteLine, and each Fact looks for one expected substring in the returned output.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rules checked inside a booted game (probe): the poll answers' toggle groups, the achievements, background process groups.</summary>
public class RulesTests
{
    public static void ToggleGroupValueProbe()
    {
        Toggle[] toggles = new Toggle[3];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = new GameObject("t" + i).AddComponent<Toggle>();
        }
        // With no toggle on, the expected value is -1.
        Console.WriteLine("none on: " + toggles.GetToggleGroupValue());
        // The third toggle is switched on before the second; the expected "2" shows the value
        // follows array order, not the order toggles were switched on.
        toggles[2].isOn = true;
        toggles[1].isOn = true;
        Console.WriteLine("two on: " + toggles.GetToggleGroupValue());
    }

    [Fact]
    public void ToggleGroupValueIsTheOneBasedIndexOfTheFirstToggleOn()
    {
        string output = GameProcess.Probe("RulesTests.ToggleGroupValueProbe");
        Assert.Contains("none on: -1", output);
        Assert.Contains("two on: 2", output);
    }

    public static void AchievementsProbe()
    {
        new AchievementManager();
        Achieve achieve = Achieve.Instance;
        achieve.defineProperty("moves", 2, Achieve.ACTIVE_IF_GREATER_THAN, 4, null);
        achieve.defineAchievement("mover", new List<string> { "moves" });
        // Explorer also names a property that was never defined, so the expected output keeps it
        // locked while mover unlocks.
        achieve.defineAchievement("explorer", new List<string> { "moves", "never defined" });
        achieve.setValue("moves", 5, false);
        achieve.checkAchievements(null);
        Console.WriteLine("moves " + achieve.getValue("moves") + ", mover " + achieve.mAchievements["mover"].getUnlocked()
            + ", explorer " + achieve.mAchievements["explorer"].getUnlocked());
    }

    [Fact]
    public void AchievementsUnlockWhenAllTheirDefinedPropertiesAreActive()
    {
        Assert.Contains("moves 5, mover True, explorer False", GameProcess.Probe("RulesTests.AchievementsProbe"));
    }

    public static void ProcessGroupProbe()
    {
        // The -1 start makes the printed check False if the group's final call never runs.
        float finishedAt = -1;
        BackgroundProcessManager.RegisterGroupFinalCall(BackgroundProcessGroupID.BUTTON_HIDING, () => finishedAt = Time.time);
        BackgroundProcess process = BackgroundProcessManager.GetNewProcess();
        process.groupID = BackgroundProcessGroupID.BUTTON_HIDING;
        process.duration = 0.5f;
        process.Start();
        float started = Time.time;
        // One second outlasts the 0.5 s duration, leaving the group time to finish.
        Engine.RunSeconds(1);
        Console.WriteLine("group done after its process: " + (finishedAt - started > 0.5f));
    }

    [Fact]
    public void AProcessGroupIsDoneOnlyAfterItsProcessesEnd()
    {
        Assert.Contains("group done after its process: True", GameProcess.Probe("RulesTests.ProcessGroupProbe"));
    }
}
