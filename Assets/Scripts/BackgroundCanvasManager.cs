/*
 * Swaps the background image to a per-galaxy sprite whenever the game enters GAME_REGULAR. It
 * falls back to the sprite the image had when this object was constructed.
 */
using UnityEngine;
using UnityEngine.UI;

class BackgroundCanvasManager : ButtonManager
{
    private Image backgroundImage;
    private Sprite basicSprite;

    public BackgroundCanvasManager()
    {
        backgroundImage = GameObject.Find("BackgroundCanvas").FindDescendantObject("Image").GetComponent<Image>();
        basicSprite = backgroundImage.sprite;
    }
    
    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if(newState != GameState.GAME_REGULAR)
        {
            return;
        }

        var currentGalaxyIndex = WorldScript.instance.playerData.currentGalaxy;

        if(WorldScript.instance.ingameBGs != null)
        {
            // The galaxy index picks from ingameBGs. With two sprites and galaxy 2 the count check
            // fails, so basicSprite is shown.
            backgroundImage.sprite = WorldScript.instance.ingameBGs.Count > currentGalaxyIndex ? WorldScript.instance.ingameBGs[currentGalaxyIndex] : basicSprite;
        }
    }
}
