/*
 * Checks the grid rules with static probe methods run inside a booted game. Each Fact calls
 * GameProcess.Probe with "GridRulesTests.Name", the child process invokes that public static
 * parameterless method, and the Fact asserts on the lines it printed. Every probe loads a level
 * into the one shared WorldScript.instance.tetraManager with Deserialize, so each load replaces
 * the last. GameProcess.Grid lists colours up, right, down, left.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The grid rules a level rests on (chains of connected tiles, sink and mine activation and the game-over
/// status, the grid's JSON round trip), checked on the
/// game's own TetraManager inside a booted game (tiles need the game's objects).
/// </summary>
public class GridRulesTests
{
    /// <summary>
    /// (0,0), (1,0) and the sink at (1,1) link by colour 1. (2,0) shows colour 2 to the blank right
    /// side of (1,0). (0,2) and the mine at (1,2) face each other with colours 2 and 3.
    /// </summary>
    static readonly string Chains = GameProcess.Grid(
        (0, 0, "no_effect", 1, "0,1,0,0"), (1, 0, "no_effect", 0, "0,0,1,1"), (1, 1, "sink", 0, "1,0,0,0"),
        (2, 0, "no_effect", 0, "0,0,0,2"),
        (0, 2, "no_effect", 0, "0,2,0,0"), (1, 2, "mine", 0, "0,0,0,3"));

    public static void ChainsProbe()
    {
        TetraManager grid = WorldScript.instance.tetraManager;
        grid.Deserialize(Chains);
        grid.RecalculateGrid();
        foreach (XY xy in new[] { new XY(0, 0), new XY(2, 0), new XY(0, 2), new XY(1, 2) })
        {
            Console.WriteLine("chain of " + xy + ": " + grid.ChainContainingTetra(grid.TetraAt(xy)).Count);
        }
        // This probe never calls PerformEffectUpdate, and the test expects the sink not yet to
        // count as activated, though it is chained to a charged tile.
        Console.WriteLine("sinks " + grid.HasAnyOfCertainEffect(typeof(Sink)) + " all active " + grid.AllOfCertainEffectAreActivated(typeof(Sink)));
    }

    [Fact]
    public void TilesChainOnlyThroughFacingConnectorsOfOneColour()
    {
        string output = GameProcess.Probe("GridRulesTests.ChainsProbe");
        Assert.Contains("chain of (0, 0): 3", output);   // right into (1,0), down into the sink at (1,1)
        Assert.Contains("chain of (2, 0): 1", output);   // (1,0) has no connector on its right
        Assert.Contains("chain of (0, 2): 1", output);   // colour 2 faces colour 3
        Assert.Contains("chain of (1, 2): 1", output);
        Assert.Contains("sinks True all active False", output);
    }

    public static void RoundTripProbe()
    {
        TetraManager grid = WorldScript.instance.tetraManager;
        grid.Deserialize(Chains);
        string saved = grid.Serialize();
        grid.Deserialize(saved);
        // The second Serialize is compared with the first, not with Chains, so only the game's own
        // format is checked for a stable round trip.
        Console.WriteLine("again equal: " + (grid.Serialize() == saved));
        GridRepresentation read = JsonUtility.FromJson<GridRepresentation>(saved);
        // Cells that Grid leaves empty carry effect "", so this keeps the six placed tiles, and
        // the test counts exactly six printed cells.
        foreach (Tetra_JsonProxy cell in read.tetraGrid.Where(c => !string.IsNullOrEmpty(c.effect)))
        {
            Console.WriteLine("cell " + cell);
        }
    }

    [Fact]
    public void SerializeGivesBackWhatDeserializeRead()
    {
        string output = GameProcess.Probe("GridRulesTests.RoundTripProbe");
        Assert.Contains("again equal: True", output);
        Assert.Contains("cell [0,0], colors: 0 1 0 0 , effect: no_effect, charge: 1,", output);
        Assert.Contains("cell [1,1], colors: 1 0 0 0 , effect: sink, charge: 0,", output);
        Assert.Contains("cell [1,2], colors: 0 0 0 3 , effect: mine,", output);
        Assert.Equal(6, output.Split("cell [").Length - 1);
    }

    public static void GameOverProbe()
    {
        TetraManager grid = WorldScript.instance.tetraManager;
        var sink = (0, 0, "sink", 1, "0,0,0,0");
        var emptySink = (2, 2, "sink", 0, "0,0,0,0");
        var mine = (4, 4, "mine", 1, "0,0,0,0");
        // Each level replaces the last on the same grid: a charged sink alone, then plus an
        // uncharged sink, then plus a charged mine. All colours are 0, so no tile links to
        // another.
        foreach (var (name, level) in new[] { ("won", GameProcess.Grid(sink)), ("open", GameProcess.Grid(sink, emptySink)), ("lost", GameProcess.Grid(sink, mine)) })
        {
            grid.Deserialize(level);
            grid.RecalculateGrid();
            // Every tile runs its effect update before the status is read, unlike in ChainsProbe.
            foreach (Tetra tetra in grid.AllTetras)
            {
                tetra.PerformEffectUpdate();
            }
            Console.WriteLine(name + ": " + WorldScript.instance.mapConfiguration.GetGameOverStatus());
        }
    }

    public static void WeakTileProbe()
    {
        TetraManager grid = WorldScript.instance.tetraManager;
        grid.Deserialize(GameProcess.Grid((0, 0, "weak", 2, "0,1,0,0"), (2, 2, "weak", 0, "0,0,0,0")));
        grid.RecalculateGrid();
        Tetra weak = grid.TetraAt(new XY(0, 0));
        GameEvents.SignalChargeLeftTetra(weak);   // one charge left, one stays
        Console.WriteLine("still weak: " + weak.ContainsEffectOfType(typeof(Weak)));
        // Emptying the list by hand gives the state in which the next signal is expected to remove
        // the tile.
        weak.charges.Clear();
        GameEvents.SignalChargeLeftTetra(weak);   // the last one left
        Console.WriteLine("removed when empty: " + (grid.TetraAt(new XY(0, 0)) == null));

        // This tile starts with no charges, the state in which (0,0) was removed. Once its effect
        // is a sink, the same signal is expected to leave it in place.
        Tetra replaced = grid.TetraAt(new XY(2, 2));
        replaced.AssignEffect(typeof(Sink));
        GameEvents.SignalChargeLeftTetra(replaced);
        Console.WriteLine("a sink after the weak effect: " + (grid.TetraAt(new XY(2, 2)) == replaced && replaced.ContainsEffectOfType(typeof(Sink))));
    }

    [Fact]
    public void AWeakTileGoesWhenItsLastChargeLeavesAndNotOnceItsEffectIsReplaced()
    {
        string output = GameProcess.Probe("GridRulesTests.WeakTileProbe");
        Assert.Contains("still weak: True", output);
        Assert.Contains("removed when empty: True", output);
        Assert.Contains("a sink after the weak effect: True", output);
    }

    [Fact]
    public void AChargedSinkActivatesAllActiveSinksWinAndAnActiveMineLoses()
    {
        string output = GameProcess.Probe("GridRulesTests.GameOverProbe");
        Assert.Contains("won: GAME_WIN", output);
        Assert.Contains("open: NOT_OVER", output);
        Assert.Contains("lost: GAME_LOSS", output);
    }
}
