/*
 * Base for menu screen controllers that are plain C# objects. Construction finds the Menus object
 * and looks up the canvas group named by the subclass's CanvasGroupName. It then calls
 * BindButtonDelegates and subscribes the three state-transition hooks, which stay empty unless
 * overridden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager
{
    //Properities
    protected GameObject rootCanvas;
    protected GameObject canvasGroup;
    protected virtual string CanvasGroupName { get { return "foo"; } }

    public ButtonManager()
    {
        rootCanvas = GameObject.Find("Menus");

        // CanvasGroupName and BindButtonDelegates are virtual calls made from the base
        // constructor, so the overrides run before the subclass constructor body. An override must
        // not rely on state set there.
        canvasGroup = rootCanvas.FindDescendantObject(CanvasGroupName);
        BindButtonDelegates();

        //Set up state handler used by commom logic, but allowing for override at subclasses
        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.ExitingGameState += HandleExitingGameState;
        GameEvents.PostGameStateTransition += HandlePostGameStateTransition;
    }

    protected virtual void HandleEnteredGameState(GameState oldState, GameState newState)
    {

    }

    protected virtual void HandleExitingGameState(GameState oldState, GameState newState)
    {

    }

    protected virtual void HandlePostGameStateTransition(GameState oldState, GameState newState)
    {

    }

    protected virtual void BindButtonDelegates()
    {

    }
    protected static bool AreMandatoryFieldsFilled(Toggle[] components)
    {
        // True when at least one toggle is on; an empty array gives false.
        return components.Any(c => c.isOn);
    }

    // ButtonManager is no MonoBehaviour: subclasses reach Unity's Destroy and Instantiate through these.
    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }

    protected static T Instantiate<T>(T original) where T : Object
    {
        return Object.Instantiate(original);
    }
}
