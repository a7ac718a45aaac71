using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Rules the jobs rest on, run without booting the game.</summary>
public class RulesTests
{
    [Fact]
    public void ToggleGroupValueIsTheOneBasedIndexOfTheFirstToggleOn()
    {
        Toggle[] toggles = new Toggle[3];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i] = new GameObject("t" + i).AddComponent<Toggle>();
        }
        Assert.Equal(-1, toggles.GetToggleGroupValue());
        toggles[2].isOn = true;
        Assert.Equal(3, toggles.GetToggleGroupValue());
        toggles[1].isOn = true;
        Assert.Equal(2, ExtensionMethods.GetToggleGroupValue(toggles));
    }

    [Fact]
    public void EditorCursorStaysInsideItsBounds()
    {
        int x = 3;
        MathUtils.BoundedAdd(ref x, 4, 0, 4);
        Assert.Equal(4, x);
        MathUtils.BoundedAdd(ref x, -9, 0, 4);
        Assert.Equal(0, x);
    }

    [Fact]
    public void CosineInterpolationEasesFromStartToEnd()
    {
        Assert.Equal(2f, MathUtils.CosineInterpolation(2f, 6f, 0f), 4);
        Assert.Equal(4f, MathUtils.CosineInterpolation(2f, 6f, 0.5f), 4);
        Assert.Equal(6f, MathUtils.CosineInterpolation(2f, 6f, 1f), 4);
    }
}
