using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A chain is a List of Tetra, so LINQ and List methods apply directly, and removing or adding
/// tetras leaves the cached total charge unchanged.
/// </summary>
public class TetraChain : List<Tetra>
{
    public TetraChain(List<Tetra> tetras) : base(tetras) { }

    public TetraChain() : base() { }

    #region charge and potential related attributes and functions

    /// <summary>
    /// The total charge of the chain.
    /// </summary>
    private int? _totalCharge = null;

    private int TotalCharge
    {
        get
        {
            // The sum is computed once and cached; later changes to the chain or to ChargeCount
            // are not reflected.
            if (_totalCharge == null)
                _totalCharge = this.Sum(tetra => tetra.ChargeCount);
            return (int)_totalCharge;
        }
    }

    /// <summary>
    /// Calculates the potentials for all tetras in the chain.
    /// </summary>
    public void CalculatePotentials()
    {
        // set potentials to 0 for each tetra
        foreach (Tetra tetra in this)
            tetra.potential = 0;

        // ToList evaluates the deferred Where once, so the Any check and the per-source loops see
        // the same set.
        var attractors = ContainedAttractors().ToList();

        // if we have some attractors, they take precedence.
        if (attractors.Any())
        {
            // When any attractor is present, repulsors are ignored entirely for this chain.
            CalculatePotentials(attractors);
            // no need to calculate repulsors - we have our potentials.
            return;
        }

        // if we don't have attractors, let's see if we have some repulsors.
        var repulsors = ContainedRepulsors().ToList();
        // With neither attractors nor repulsors, every potential stays at the 0 set above.
        if (repulsors.Any())
        {
            CalculatePotentials(repulsors, true);
            // done with potential calculations.
        }

    }

    /// <summary>
    /// Potential is the sum of BFS distances to every source. For attractors, two sources at
    /// distances 2 and 3 give 5. For repulsors, each source adds MAX_POTENTIAL_AT_REPULSOR minus
    /// the distance, so nearer tetras score higher.
    /// </summary>
    private void CalculatePotentials(IEnumerable<Tetra> sources, bool sourcesAreRepulsive = false)
    {
        // -1 if there are no sources, 0 otherwise.

        foreach (Tetra tetra in this)
            tetra.potential = sources.Any() ? 0 : -1;

        // sum all distances to sources from each tetra
        foreach (Tetra source in sources)
        {
            foreach (Tetra tetra in this)
            {
                // Distance returns -1 for an unreachable source, which lowers an attractor sum by
                // one and raises a repulsor sum by one.
                if (!sourcesAreRepulsive)
                    tetra.potential += Distance(tetra, source);
                // also, add the difference between the max repulsion potential result and distance.
                else
                    tetra.potential += GameConstants.MAX_POTENTIAL_AT_REPULSOR - Distance(tetra, source);
            }
        }
    }

    /// <summary>
    /// Compile list of tetras that receive power from a given (repulsor) tetra.
    /// </summary>
    /// <returns>List of tetras receiving power from the given tetra</returns>
    private List<Tetra> RepulsionTargets(Tetra sourceTetra)
    {
        // The chain is copied so the RemoveAll below leaves the chain itself intact.
        List<Tetra> copy = this.ShallowCopy();

        // remove sources no longer in chain do to tetras in other chains repelling them
        copy.RemoveAll(tetra => tetra.potential > sourceTetra.potential);

        // isolate tetras connected to given tetra
        List<Tetra> connectedSubset = copy.ConnectedSubset(sourceTetra);

        // return all contained full-power receivers
        connectedSubset = connectedSubset.ReceivingTetras().ToList();

        if (connectedSubset.Count == 0)
            return connectedSubset;

        // return the tetras with the lowest repulsion, implying a connection.
        int lowestRepulsion = connectedSubset.Min(tetra => tetra.potential);
        // Several receivers can tie at the lowest potential, and all of them are returned.
        return connectedSubset.Where(tetra => tetra.potential == lowestRepulsion).ToList();
    }

    /// <summary>
    /// Ensures all tetras in the given list are in the chain.
    /// </summary>
    private bool PassesThroughAll(List<XY> xyList)
    {
        return xyList.TrueForAll(xy => PassesThrough(xy));
    }

    /// <summary>
    /// Checks if at least one tetra in the list passes through the chain.
    /// </summary>
    private bool PassesThroughAny(List<XY> xyList)
    {
        return xyList.Any(xy => PassesThrough(xy));
    }

    /// <summary>
    /// Determines if tetra with the given XY lies in the chain.
    /// </summary>
    private bool PassesThrough(XY xy)
    {
        // Membership is decided by grid coordinate, not by object identity.
        return this.Any(tetra => tetra.XY == xy);
    }

    /// <summary>
    /// Compiles a list of tetras that act as attractors within this chain.
    /// </summary>
    private IEnumerable<Tetra> ContainedAttractors()
    {
        return this.Where(tetra => tetra.IsAttracting);
    }

    /// <summary>
    /// Compiles a list of tetras that act as repulsors within this chain.
    /// </summary>
    private IEnumerable<Tetra> ContainedRepulsors()
    {
        return this.Where(tetra => tetra.IsRepulsing);
    }

    // the following function partly based on http://en.wikipedia.org/wiki/Breadth-first_search.
    // We avoid recursion to avoid Unity-specific performance issues.
    /// <summary>
    /// Compiles the length of the shortest path between two tetras.
    /// </summary>
    private int Distance(Tetra tetra1, Tetra tetra2)
    {
        // Same object means distance 0 without a search.
        if (tetra1 == tetra2)
            return 0;

        List<Tetra> examined = new List<Tetra>();
        examined.Add(tetra1);

        // Depth 1 means the tetras directly connected to tetra1.
        int depth = 1;

        bool allTetrasExamined = false;

        // used to track which tetras were connected to by the tetras we just looked at
        List<Tetra> treeBottom = new List<Tetra>(tetra1.ConnectedTetras);

        // breadth-first search
        while (!allTetrasExamined)
        {
            // check if the work is done:
            if (treeBottom.Contains(tetra2))
                return depth;

            // The current frontier is marked examined before expanding it, so the next frontier
            // never steps back into it.
            examined.AddIfMissing(treeBottom);

            // add all the unexamined tetras connected from the last example. 
            // this will serve as the bottom of the search tree for the next iteration.
            List<Tetra> newTreeBottom = new List<Tetra>();
            foreach (Tetra tetra in treeBottom)
            {
                foreach (Tetra connectedTetra in tetra.ConnectedTetras)
                {
                    if (!examined.Contains(connectedTetra))
                        newTreeBottom.AddIfMissing(connectedTetra);
                }
            }
            treeBottom = newTreeBottom;

            // An empty frontier means tetra2 cannot be reached from tetra1, and the loop exits to
            // return -1.
            if (treeBottom.Count == 0)
                allTetrasExamined = true;

            depth++;
        }

        // it should be impossible to get here if our graph is fully connected.
        return -1;
    }

    /// <summary>
    /// This function finds the shortest path from a source tetra to a target tetra.
    /// </summary>
    public TetraPath ShortestTetraPath(Tetra sourceTetra, Tetra targetTetra)
    {
        // Either tetra outside the chain gives null, so callers must handle null.
        if (!this.Contains(sourceTetra) || !this.Contains(targetTetra))
            return null;

        TetraPath path = new TetraPath();
        path.Add(sourceTetra);
        List<TetraPath> pathList = new List<TetraPath>();
        pathList.Add(path);

        // A path from a tetra to itself also gives null rather than a one-element path.
        if (sourceTetra == targetTetra)
            return null;

        List<Tetra> examined = new List<Tetra>();
        examined.Add(sourceTetra);

        bool moreTetrasToExamine = false;

        do
        {
            moreTetrasToExamine = false;

            List<TetraPath> pathsToRemove = new List<TetraPath>();
            List<TetraPath> pathsToAdd = new List<TetraPath>();

            foreach (TetraPath examinedPath in pathList)
            {
                // Each path grows only from its last tetra.
                Tetra lastTetra = examinedPath[examinedPath.Count - 1];

                List<Tetra> branches = lastTetra.ConnectedTetras.Where(tetra => !examined.Contains(tetra)).ToList();

                // Branches are claimed as soon as one path reaches them, so no two paths share a
                // tetra and the first path to touch the target wins.
                examined.AddIfMissing(branches);

                if (branches.Count > 0)
                    moreTetrasToExamine = true;

                if (branches.Count == 1)
                {
                    Tetra newTetra = branches.First();
                    // A single branch extends the path in place instead of copying it.
                    examinedPath.Add(branches.First());
                    if (newTetra == targetTetra)
                        return examinedPath;
                }
                else if (branches.Count > 1)
                {
                    // mark the original path for removal.
                    pathsToRemove.Add(examinedPath);

                    // iterate through all the branches and create a new TetraPath for each.
                    foreach (Tetra connectedTetra in branches)
                    {
                        // The prefix is copied so sibling branches do not share and mutate one
                        // list.
                        TetraPath newPath = new TetraPath(examinedPath.ShallowCopy());
                        newPath.Add(connectedTetra);
                        if (connectedTetra == targetTetra)
                            return newPath;
                        pathsToAdd.Add(newPath);
                    }
                }
            }

            // remove any marked paths from our iteration list.
            pathList.RemoveAll(tetraPath => pathsToRemove.Contains(tetraPath));

            // add any new paths to our iteration list.
            pathList.AddRange(pathsToAdd);


        } while (moreTetrasToExamine);

        // Reached when every reachable tetra was examined without meeting the target.
        return null;
    }

    #endregion

    #region update tetra visuals (activation)

    /// <summary>
    /// Updates the visuals of all tetras to reflect pre-flow activation (placement of source tetras)
    /// </summary>
    public void UpdateVisualsPreFlow()
    {
        // update block visuals pre-flow to reflect positions of sources.
        foreach (Tetra tetra in this)
        {
            // A tetra is shown online before flow exactly when it is a source of either kind.
            tetra.BlockVisuals.SetOnline(tetra.IsAttracting || tetra.IsRepulsing);
        }
    }

    /// <summary>
    /// Updates active TetraVisuals post-flow to reflect sink states (on/off)
    /// </summary>
    public void UpdateVisualsPostFlow()
    {
        // update block visuals post-flow to reflect states of sinks.
        foreach (Tetra tetra in this)
        {
            // Sink and Mine checks are independent, so a tetra with both effects gets both
            // updates.
            if (tetra.ContainsEffectOfType(typeof(Sink)))
                tetra.BlockVisuals.SetOnline(tetra.effect.isActivated);
            // update mines.
            if (tetra.ContainsEffectOfType(typeof(Mine)))
            {
                // Mines explode only when their effect was activated by this flow.
                if (tetra.effect.isActivated)
                {
                    Debug.Log("Exploding tetra");
                    tetra.BlockVisuals.Explode();
                }
            }
        }
    }

    #endregion

}
