using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rule the poll answers rest on, checked inside a booted game (probe).</summary>
public class RulesTests
{
    public static void ToggleGroupValueProbe()
    {
        Toggle[] toggles = new Toggle[3];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = new GameObject("t" + i).AddComponent<Toggle>();
        }
        Console.WriteLine("none on: " + toggles.GetToggleGroupValue());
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
}
