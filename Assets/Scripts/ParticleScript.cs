using UnityEngine;

/// <summary>
/// Script for particle effect of victory screen
/// </summary>
public class ParticleScript : MonoBehaviour
{
    public ParticleSystem star1, star2, star3;

    private int GetCollectedStarAmount()
    {
        return WorldScript.instance.gameResultButtonManager.starsFromLevel;
    }

    /// <summary>
    /// Starts first star particle
    /// </summary>
    public void StartFirstStarParticle()
    {
        star1.Play();
        // Unlike the later stars, this signal is never gated on the star count.
        GameEvents.SignalVictoryStarParticlesStarted(1);
    }

    /// <summary>
    ///  Starts second star particle
    /// </summary>
    public void StartSecondStarParticle()
    {
        star2.Play();

        // The particle always plays, but the signal is sent only when the level awarded at least
        // two stars.
        if (GetCollectedStarAmount() >= 2)
        {
            GameEvents.SignalVictoryStarParticlesStarted(2);
        }
    }

    /// <summary>
    ///  Starts third star particle
    /// </summary>
    public void StartThirdStarParticle()
    {
        star3.Play();

        // The signal is sent only when all three stars were collected.
        if (GetCollectedStarAmount() == 3)
        {
            GameEvents.SignalVictoryStarParticlesStarted(3);
        }
    }

    /// <summary>
    ///  Turns off shader on loss text. Shader reaches end of material on call.
    /// </summary>
    public void LossTextPassesBy()
    {
        GameEvents.SignalVictoryScreenLossTextPassesBy();
    }
}
