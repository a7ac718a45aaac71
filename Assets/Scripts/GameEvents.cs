/*
 * Works as an event hub: other classes subscribe handlers to the public static events and raise
 * them only through the matching Signal methods, which pass their arguments unchanged to every
 * handler. The only state is the events' invocation lists. They are static, so every caller shares
 * them, and they outlive any single scene or object. Nothing is queued or replayed, so a handler
 * added after a signal was raised never sees it, and subscribers must be in place before the
 * matching Signal call. Related signals, such as the game-state or galaxy-change groups, are
 * separate events; their callers decide the order they fire in.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The static class GameEvents is the redirection center for all game events. Events are defined as delegates
/// and are signaled through public static methods below, appropriately called by other classes.
/// For example, the game state manager may signal GameEvents.EnteredGameState(...) when entering a new game state
/// This event would then be recognized by all other objects of the game that subscribed to the event
/// by redirecting the respective call to the event handlers of these objects.
/// </summary>
public class GameEvents
{

    #region Event declarations

    /// <summary>
    /// Events are static, so subscribers stay referenced until they unsubscribe; a destroyed
    /// MonoBehaviour that never removes its handler is still invoked.
    /// </summary>
    public static event BooleanHandler GamePaused;
    /// <summary>
    /// Outside this class an event can only be subscribed or unsubscribed with += and -=, so the
    /// Signal methods below are the only way other classes can raise these events.
    /// </summary>
    public static event StringHandler NavigationEvent;
    /// <summary>
    /// Subscribing the same handler twice makes it run twice per signal, and one -= removes only
    /// one of those subscriptions.
    /// </summary>
    public static event BasicHandler GameWasLaunched;
    /// <summary>
    /// Nothing here enforces the order of the five state-transition events; each fires only when
    /// its own Signal method is called.
    /// </summary>
    public static event GameStateChangeHandler ExitingGameState;
    public static event GameStateChangeHandler ExitedGameState;
    public static event GameStateChangeHandler EnteringGameState;
    public static event GameStateChangeHandler EnteredGameState;
    public static event GameStateChangeHandler PostGameStateTransition;
    /// <summary>
    /// The int is whatever frame count the caller passes; this class never reads a frame counter
    /// itself.
    /// </summary>
    public static event IntHandler PostFrameUpdate;
    public static event IntHandler GalaxyVisualsConstructed;
    public static event IntHandler GalaxyChangeRequested;
    public static event IntHandler GalaxyChangeApproved;
    /// <summary>
    /// Raised with the old index first and the new index second, so handlers must read the
    /// parameters in that order.
    /// </summary>
    public static event IntIntHandler GalaxyChanged;
    public static event IntHandler CurrentStarChangeRequested;
    public static event IntStringHandler StarClicked;
    /// <summary>
    /// Raised by SignalStarClickHandled with the old star, the new star and the portal flag in that
    /// order.
    /// </summary>
    public static event IntIntBooleanHandler StarClickHandled;
    public static event BooleanIntBooleanHandler TeleportStarted;
    public static event BooleanHandler PortalReceived;
    public static event BasicHandler TeleportEnded;
    public static event BasicHandler ShipRelocationRequested;
    public static event BasicHandler ToShopFromGalaxyPortal;
    public static event IntHandler MapRequested;
    public static event IntHandler StageMarkerSelected;
    public static event BasicHandler MapStarted;
    public static event BasicHandler MapRestartRequested;
    public static event BasicHandler MapExitRequested;
    /// <summary>
    /// Raised with a GameOverStatus and a bool through SignalGameEnded, the only path that fires
    /// it.
    /// </summary>
    public static event GameOverDelegate GameEnded;
    /// <summary>
    /// Raised by SignalLevelSkip, whose name does not match this event's name.
    /// </summary>
    public static event IntHandler LevelSkipped;
    /// <summary>
    /// Raised by SignalLevelRated; search for that name, not RateLevel, to find the callers.
    /// </summary>
    public static event LevelRateHandler RateLevel;
    public static event IntHandler StarsCollectedFromMap;
    public static event IntHandler VictoryStarParticlesStarted;
    public static event BasicHandler VictoryScreenWinStarted;
    public static event BasicHandler VictoryScreenLossTextPassesBy;
    public static event IntHandler MapSwipeCount;
    public static event BasicHandler ImmediateRecalculationRequested;
    /// <summary>
    /// The four TetraDelegate events below each receive only the tetra involved, with no other
    /// context.
    /// </summary>
    public static event TetraDelegate TetraClicked;
    public static event TetraDelegate RotationEnqueued;
    public static event TetraDelegate TetraRotationStarted;
    public static event TetraDelegate TetraRotationEnded;
    /// <summary>
    /// Handlers receive the caller's list itself, not a copy.
    /// </summary>
    public static event TetraListDelegate TetraColorChanged;
    public static event BasicHandler NewConnectionWasMade;
    public static event BasicHandler ConnectionBroken;
    public static event BasicHandler GridWasRecalculated;
    public static event BasicHandler ChargeFlowPerformed;
    /// <summary>
    /// Handlers get the GridState value exactly as passed to SignalNewGridState.
    /// </summary>
    public static event GridStateDelegate NewGridState;
    public static event TetraDelegate ChargeLeftTetra;
    public static event ChargeTetraDelegate ChargeStoppedAtTetra;
    public static event ChargeTetraDelegate ChargeStartedFromTetra;
    public static event BasicHandler ChargeRequested;
    public static event TimeElapsedHandler TimeElapsed;
    public static event IntHandler StarWasSolved;
    public static event BooleanHandler PortalOpen;
    public static event BasicHandler EditorEnterExitRequested;
    public static event BasicHandler EditorStateEntered;
    public static event BasicHandler EditorStateExited;
    public static event BasicHandler EditorMemorySlotsModified;
    public static event AudioClipDelegate StoryMusicRequested;
    public static event ListHandler PurchasedProductsCollected;
    /// <summary>
    /// The misspelling Puchased is part of both the event and the method name, so subscribers must
    /// use it exactly.
    /// </summary>
    public static event ProductHandlerConsumable ConsumableProductPuchased;
    public static event ProductErrorHandler PurchaseFailed;
    public static event ProductHandler PurchaseCompleted;
    public static event IntHandler ConsumeFastTravel;
    /// <summary>
    /// Serialize and deserialize each have their own event, and both carry the JSON text as a
    /// string.
    /// </summary>
    public static event StringDelegate GridSerialized;
    public static event StringDelegate GridDeserialized;
    public static event MapIdentifierDelegate GridCreated;
    /// <summary>
    /// Its counterpart NetworkCommandSerialize carries no payload, so any data it produces must
    /// travel some other way.
    /// </summary>
    public static event StringDelegate NetworkCommandDeserialize;
    public static event BasicHandler NetworkCommandSerialize;
    public static event DirectionHandler SwipePerformed;
    public static event SwipeMovingDelegate SwipeMoved;
    /// <summary>
    /// Carries a Vector2 per call; the Signal method does no accumulation or scaling.
    /// </summary>
    public static event Vector2Handler SwipeDistanceLastFrame;
    public static event KeyCodeHandler SwipedWithKeyboard;
    public static event IntHandler TutorialSeen;
    public static event IntHandler RequestTutorialRecap;
    public static event GameSettingsDelegate GameSettingsChanged;
    public static event GameSettingsDelegate GameSettingsLoaded;
    /// <summary>
    /// Raised by SignalConnectorColorsChanged and carries no arguments.
    /// </summary>
    public static event BasicHandler ChangeConnectorColor;


    #endregion // Event declarations

    #region Signaling Methods

    /// <summary>
    /// Each Signal method null-checks its event because raising a C# event with no subscribers
    /// throws NullReferenceException; with no listeners the call does nothing.
    /// </summary>
    public static void SignalGamePaused(bool paused)
    {
        // Handlers run synchronously in subscription order on the caller's thread, so an exception
        // in one handler stops the rest and propagates to the signaller.
        if (GamePaused != null)
        {
            // Invoking the delegate runs a snapshot of the invocation list, so a handler that
            // unsubscribes during this call is still invoked for this signal and is skipped from
            // the next one.
            GamePaused(paused);
        }
    }

    /// <summary>
    /// The event name is passed on as a string with no checks, so a null or unknown name still
    /// reaches every handler.
    /// </summary>
    public static void SignalNavigationEvent(string eventName)
    {
        if (NavigationEvent != null)
        {
            NavigationEvent(eventName);
        }
    }

    /// <summary>
    /// Takes no arguments; handlers must find any launch state they need from elsewhere.
    /// </summary>
    public static void SignalGameWasLaunched()
    {
        if (GameWasLaunched != null)
        {
            GameWasLaunched();
        }
    }

    /// <summary>
    /// The five state signals share the same (oldState, newState) pair and are named Exiting,
    /// Exited, Entering, Entered and PostGameStateTransition, so listeners can hook into a specific
    /// phase of one transition.
    /// </summary>
    public static void SignalExitingGameState(GameState oldState, GameState newState)
    {
        if (ExitingGameState != null)
        {
            ExitingGameState(oldState, newState);
        }
    }

    public static void SignalExitedGameState(GameState oldState, GameState newState)
    {
        if (ExitedGameState != null)
        {
            ExitedGameState(oldState, newState);
        }
    }

    public static void SignalEnteringGameState(GameState oldState, GameState newState)
    {
        if (EnteringGameState != null)
        {
            EnteringGameState(oldState, newState);
        }
    }

    public static void SignalEnteredGameState(GameState oldState, GameState newState)
    {
        if (EnteredGameState != null)
        {
            EnteredGameState(oldState, newState);
        }
    }

    public static void SignalPostGameStateTransition(GameState oldState, GameState newState)
    {
        if (PostGameStateTransition != null)
        {
            PostGameStateTransition(oldState, newState);
        }
    }

    /// <summary>
    /// The frame count is forwarded as given, so handlers depend on the caller for its accuracy.
    /// </summary>
    public static void SignalPostFrameUpdate(int frameCount)
    {
        if (PostFrameUpdate != null)
        {
            PostFrameUpdate(frameCount);
        }
    }

    /// <summary>
    /// Passes only the galaxy index; handlers that need the visuals must look them up themselves.
    /// </summary>
    public static void SignalGalaxyVisualsConstructed(int galaxyIndex)
    {
        if (GalaxyVisualsConstructed != null)
        {
            GalaxyVisualsConstructed(galaxyIndex);
        }
    }

    /// <summary>
    /// Galaxy changes are split into Requested, Approved and Changed signals, so a listener can act
    /// before, at, or after the switch; only GalaxyChanged carries the previous index.
    /// </summary>
    public static void SignalGalaxyChangeRequested(int newGalaxyIndex)
    {
        if (GalaxyChangeRequested != null)
        {
            GalaxyChangeRequested(newGalaxyIndex);
        }
    }

    public static void SignalGalaxyChangeApproved(int newGalaxyIndex)
    {
        if (GalaxyChangeApproved != null)
        {
            GalaxyChangeApproved(newGalaxyIndex);
        }
    }

    /// <summary>
    /// Unlike the Requested and Approved signals, this one needs the caller to supply the previous
    /// index as well.
    /// </summary>
    public static void SignalGalaxyChanged(int oldGalaxyIndex, int newGalaxyIndex)
    {
        if (GalaxyChanged != null)
        {
            GalaxyChanged(oldGalaxyIndex, newGalaxyIndex);
        }
    }

    /// <summary>
    /// Only requests the change; this method does not touch any current-star state.
    /// </summary>
    public static void SignalCurrentStarChangeRequested(int starIndex)
    {
        if (CurrentStarChangeRequested != null)
        {
            CurrentStarChangeRequested(starIndex);
        }
    }

    /// <summary>
    /// Forwards both the star index and its name, so handlers need not look the name up.
    /// </summary>
    public static void SignalStarClicked(int starIndex, string name)
    {
        if (StarClicked != null)
        {
            StarClicked(starIndex, name);
        }
    }

    /// <summary>
    /// Passes both the previous and the newly selected star index along with whether the clicked
    /// star is a galaxy portal.
    /// </summary>
    public static void SignalStarClickHandled(int oldStarIndex, int newStarIndex, bool isGalaxyPortal)
    {
        if (StarClickHandled != null)
        {
            StarClickHandled(oldStarIndex, newStarIndex, isGalaxyPortal);
        }
    }

    /// <summary>
    /// The first flag is forwarded as displayBeginning and the last as isGalaxyPortal; the order
    /// must match BooleanIntBooleanHandler's (status, integer, param).
    /// </summary>
    public static void SignalTeleportStarted(bool displayBeginning, int targetStarIndex, bool isGalaxyPortal)
    {
        if (TeleportStarted != null)
        {
            TeleportStarted(displayBeginning, targetStarIndex, isGalaxyPortal);
        }
    }

    /// <summary>
    /// The single flag tells handlers whether the received portal is a galaxy portal.
    /// </summary>
    public static void SignalPortalReceived(bool isGalaxyPortal)
    {
        if (PortalReceived != null)
        {
            PortalReceived(isGalaxyPortal);
        }
    }

    /// <summary>
    /// Takes no arguments, so handlers cannot tell which teleport ended from the signal alone.
    /// </summary>
    public static void SignalTeleportEnded()
    {
        if (TeleportEnded != null)
        {
            TeleportEnded();
        }
    }

    /// <summary>
    /// A pure notification with no payload.
    /// </summary>
    public static void SignalShipRelocationRequested()
    {
        if (ShipRelocationRequested != null)
        {
            ShipRelocationRequested();
        }
    }
    
    /// <summary>
    /// Raises ToShopFromGalaxyPortal; the method name and the event name differ.
    /// </summary>
    public static void SignalShopEnterFromGalaxyPortal()
    {
        if(ToShopFromGalaxyPortal != null)
        {
            ToShopFromGalaxyPortal();
        }
    }

    
    /// <summary>
    /// Forwards the map index unchanged and does no range check, so handlers must validate it.
    /// </summary>
    public static void SignalMapRequested(int mapIndex)
    {
        if (MapRequested != null)
        {
            MapRequested(mapIndex);
        }
    }

    /// <summary>
    /// Internal, unlike the other signals, so only code in the same assembly can raise it.
    /// </summary>
    internal static void SignalStageMarkerSelected(int map)
    {
        if (StageMarkerSelected != null)
        {
            StageMarkerSelected(map);
        }
    }

    /// <summary>
    /// MapStarted, MapRestartRequested and MapExitRequested take no arguments and are independent
    /// events.
    /// </summary>
    public static void SignalMapStarted()
    {
        if (MapStarted != null)
        {
            MapStarted();
        }
    }

    public static void SignalMapRestartRequested()
    {
        if (MapRestartRequested != null)
        {
            MapRestartRequested();
        }
    }

    public static void SignalMapExitRequested()
    {
        if (MapExitRequested != null)
        {
            MapExitRequested();
        }
    }

    /// <summary>
    /// The second argument reaches GameEnded subscribers as the delegate's isLevelSkipped parameter.
    /// </summary>
    public static void SignalGameEnded(GameOverStatus gameOverStatus, bool isLevelSkipped)
    {
        if (GameEnded != null)
        {
            GameEnded(gameOverStatus, isLevelSkipped);
        }
    }

    /// <summary>
    /// The star value is passed through unchanged to LevelSkipped handlers.
    /// </summary>
    public static void SignalLevelSkip(int starValue)
    {
        if (LevelSkipped != null)
        {
            LevelSkipped(starValue);
        }
    }

    /// <summary>
    /// The dictionary is handed to subscribers as is; every handler sees and can modify the same
    /// instance.
    /// </summary>
    public static void SignalLevelRated(Dictionary<string, object> dict)
    {
        // A handler that adds or removes keys changes what the handlers after it receive.
        if(RateLevel != null)
        {
            RateLevel(dict);
        }
    }

    /// <summary>
    /// Forwards the number of stars as given; no totals are kept here.
    /// </summary>
    public static void SignalStarsCollectedFromMap(int starsFromLevel)
    {
        if (StarsCollectedFromMap != null)
        {
            StarsCollectedFromMap(starsFromLevel);
        }
    }

    /// <summary>
    /// The int identifies which star's particles started, as passed by the caller.
    /// </summary>
    public static void SignalVictoryStarParticlesStarted(int starOrder)
    {
        if (VictoryStarParticlesStarted != null)
        {
            VictoryStarParticlesStarted(starOrder);
        }
    }

    public static void SignalVictoryScreenWinStarted()
    {
        if (VictoryScreenWinStarted != null)
        {
            VictoryScreenWinStarted();
        }
    }

    public static void SignalVictoryScreenLossTextPassesBy()
    {
        if (VictoryScreenLossTextPassesBy != null)
        {
            VictoryScreenLossTextPassesBy();
        }
    }

    /// <summary>
    /// Forwards the player's swipe count; this class does not count swipes itself.
    /// </summary>
    public static void SignalMapSwipeCount(int playerSwipeCount)
    {
        if (MapSwipeCount != null)
        {
            MapSwipeCount(playerSwipeCount);
        }
    }

    /// <summary>
    /// A request with no payload; the recalculation is done, if at all, by its subscribers.
    /// </summary>
    public static void SignalImmediateRecalculationRequested()
    {
        if (ImmediateRecalculationRequested != null)
        {
            ImmediateRecalculationRequested();
        }
    }

    /// <summary>
    /// The tetra reference is forwarded without a null check, so a null argument reaches handlers
    /// as null.
    /// </summary>
    public static void SignalTetraClicked(Tetra tetra)
    {
        if (TetraClicked != null)
        {
            TetraClicked(tetra);
        }
    }

    public static void SignalRotationEnqueued(Tetra tetra)
    {
        if (RotationEnqueued != null)
        {
            RotationEnqueued(tetra);
        }
    }

    public static void SignalTetraRotationStarted(Tetra tetra)
    {
        if (TetraRotationStarted != null)
        {
            TetraRotationStarted(tetra);
        }
    }

    public static void SignalTetraRotationEnded(Tetra tetra)
    {
        if (TetraRotationEnded != null)
        {
            TetraRotationEnded(tetra);
        }
    }

    /// <summary>
    /// All subscribers share the same list instance, so a handler that modifies it changes what
    /// later handlers see.
    /// </summary>
    public static void SignalTetraColorChanged(List<Tetra> tetraList)
    {
        if (TetraColorChanged != null)
        {
            TetraColorChanged(tetraList);
        }
    }

    /// <summary>
    /// NewConnectionWasMade and ConnectionBroken carry no details about which connection changed.
    /// </summary>
    public static void SignalNewConnectionWasMade()
    {
        if (NewConnectionWasMade != null)
        {
            NewConnectionWasMade();
        }
    }

    public static void SignalConnectionBroken()
    {
        if (ConnectionBroken != null)
        {
            ConnectionBroken();
        }
    }

    public static void SignalGridWasRecalculated()
    {
        if (GridWasRecalculated != null)
        {
            GridWasRecalculated();
        }
    }

    public static void SignalChargeFlowPerformed()
    {
        if (ChargeFlowPerformed != null)
        {
            ChargeFlowPerformed();
        }
    }

    /// <summary>
    /// The grid state is forwarded to handlers exactly as the caller passes it.
    /// </summary>
    public static void SignalNewGridState(GridState newState)
    {
        if (NewGridState != null)
        {
            NewGridState(newState);
        }
    }

    public static void SignalChargeLeftTetra(Tetra tetra)
    {
        if (ChargeLeftTetra != null)
        {
            ChargeLeftTetra(tetra);
        }
    }

    /// <summary>
    /// The charge comes first and the tetra second, matching the order of ChargeStartedFromTetra
    /// below.
    /// </summary>
    public static void SignalChargeStoppedAtTetra(Charge charge, Tetra tetra)
    {
        if (ChargeStoppedAtTetra != null)
        {
            ChargeStoppedAtTetra(charge, tetra);
        }
    }

    public static void SignalChargeStartedFromTetra(Charge charge, Tetra tetra)
    {
        if (ChargeStartedFromTetra != null)
        {
            ChargeStartedFromTetra(charge, tetra);
        }
    }

    public static void SignalChargeRequested()
    {
        if (ChargeRequested != null)
        {
            ChargeRequested();
        }
    }

    /// <summary>
    /// The float is the elapsed time as the caller measured it, in whatever units the caller uses.
    /// </summary>
    public static void SignalTimeElapsed(float elapsedTime)
    {
        if (TimeElapsed != null)
        {
            TimeElapsed(elapsedTime);
        }
    }

    /// <summary>
    /// Handlers receive only the index of the solved star.
    /// </summary>
    public static void SignalStarWasSolved(int starIndex)
    {
        if (StarWasSolved != null)
        {
            StarWasSolved(starIndex);
        }
    }

    
    /// <summary>
    /// The bool tells handlers whether the portal is now open or closed; both cases go through this
    /// one event.
    /// </summary>
    public static void SignalPortalOpen(bool open)
    {
        if(PortalOpen != null)
        {
            PortalOpen(open);
        }
    }

    
    /// <summary>
    /// A single request covers both entering and leaving the editor, so handlers must decide which
    /// one applies.
    /// </summary>
    public static void SignalEditorEnterExitRequested()
    {
        if(EditorEnterExitRequested != null)
        {
            EditorEnterExitRequested();
        }
    }
    
    
    /// <summary>
    /// Entered and Exited are separate events, so a handler interested in both must subscribe to
    /// each.
    /// </summary>
    public static void SignalEditorStateEntered()
    {
        if(EditorStateEntered != null)
        {
            EditorStateEntered();
        }
    }
    
    
    public static void SignalEditorStateExited()
    {
        if(EditorStateExited != null)
        {
            EditorStateExited();
        }
    }
    
    
    /// <summary>
    /// Carries no details of which memory slots changed.
    /// </summary>
    public static void SignalEditorMemorySlotsModified()
    {
        if(EditorMemorySlotsModified != null)
        {
            EditorMemorySlotsModified();
        }
    }


    /// <summary>
    /// The AudioClip reference is forwarded without a null check.
    /// </summary>
    public static void SignalStoryMusicRequested(AudioClip audioClip)
    {
        if (StoryMusicRequested != null)
        {
            StoryMusicRequested(audioClip);
        }   
    }

    /// <summary>
    /// Every handler receives the same List&lt;int&gt; instance, so changes made by one handler are
    /// seen by the handlers after it.
    /// </summary>
    public static void SignalPurchasedProductsCollected(List<int> galaxyList)
    {
        if (PurchasedProductsCollected != null)
        {
            PurchasedProductsCollected(galaxyList);
        }
    }

    /// <summary>
    /// The flag is forwarded unchanged to handlers as fastTravel.
    /// </summary>
    public static void SignalConsumableProductPuchased(UnityEngine.Purchasing.Product purchasedProduct, bool IsFastTravel)
    {
        if(ConsumableProductPuchased != null)
        {
            ConsumableProductPuchased(purchasedProduct, IsFastTravel);
        }
    }

    /// <summary>
    /// Forwards the Unity IAP product together with its PurchaseFailureReason for handlers to
    /// report or react to.
    /// </summary>
    public static void SignalPurchaseFailed(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason reason)
    {
        if (PurchaseFailed != null)
        {
            PurchaseFailed(product, reason);
        }
    }

    /// <summary>
    /// Handlers receive the completed Unity IAP Product object itself.
    /// </summary>
    public static void SignalPurchaseCompleted(UnityEngine.Purchasing.Product product)
    {
        if (PurchaseCompleted != null)
        {
            PurchaseCompleted(product);
        }
    }

    /// <summary>
    /// The int is the amount to consume as passed by the caller; no balance is kept here.
    /// </summary>
    public static void SignalConsumeFastTravel(int fastTravelToBeConsumed)
    {
        if (ConsumeFastTravel != null)
        {
            ConsumeFastTravel(fastTravelToBeConsumed);
        }
    }

    /// <summary>
    /// Carries the grid as a JSON string; this class only forwards it and never parses it.
    /// </summary>
    public static void SignalGridSerialized(string json)
    {
        if (GridSerialized != null)
        {
            GridSerialized(json);
        }
    }

    public static void SignalGridDeserialized(string json)
    {
        if (GridDeserialized != null)
        {
            GridDeserialized(json);
        }
    }

    /// <summary>
    /// Raised with star, map and map ID in that order, matching the three int parameters.
    /// </summary>
    public static void SignalGridCreated(int star, int map, int mapID)
    {
        if(GridCreated != null)
        {
            GridCreated(star, map, mapID);
        }
    }

    /// <summary>
    /// Raised with the received JSON; subscribers do the deserialization.
    /// </summary>
    public static void SignalNetworkCommandDeserialize(string json)
    {
        if(NetworkCommandDeserialize != null)
        {
            NetworkCommandDeserialize(json);
        }
    }

    /// <summary>
    /// No arguments are passed, so subscribers must gather whatever state they serialize
    /// themselves.
    /// </summary>
    public static void SignalNetworkCommandSerialize()
    {
        if(NetworkCommandSerialize != null)
        {
            NetworkCommandSerialize();
        }
    }

    /// <summary>
    /// Forwards the finished swipe's Direction; SwipeMoved below reports swipes still in progress.
    /// </summary>
    public static void SignalSwipePerformed(Direction direction)
    {
        if (SwipePerformed != null)
        {
            SwipePerformed(direction);
        }
    }

    /// <summary>
    /// The bool reports whether the swipe is still moving, alongside its current direction.
    /// </summary>
    public static void SignalSwipeMoved(bool moving, Direction dir)
    {
        if (SwipeMoved != null)
        {
            SwipeMoved(moving, dir);
        }
    }

    /// <summary>
    /// Raised with the distance the caller measured for the last frame.
    /// </summary>
    public static void SignalSwipeDistanceLastFrame(Vector2 distance)
    {
        if (SwipeDistanceLastFrame != null)
        {
            SwipeDistanceLastFrame(distance);
        }
    }

    /// <summary>
    /// Forwards the raw KeyCode, so mapping keys to directions is left to the handlers.
    /// </summary>
    public static void SignalSwipedWithKeyboard(KeyCode code)
    {
        if (SwipedWithKeyboard != null)
        {
            SwipedWithKeyboard(code);
        }
    }

    /// <summary>
    /// Handlers receive the index of the tutorial that was seen.
    /// </summary>
    public static void SignalTutorialSeen(int tutorialIndex)
    {
        if(TutorialSeen != null)
        {
            TutorialSeen(tutorialIndex);
        }
    }

    /// <summary>
    /// Raises RequestTutorialRecap.
    /// </summary>
    public static void SignalTutorialRecapRequest(int tutorialToShow)
    {
        if(RequestTutorialRecap != null)
        {
            RequestTutorialRecap(tutorialToShow);
        }
    }

    /// <summary>
    /// The same GameSettings reference reaches every handler, so a handler that edits it affects
    /// the handlers after it.
    /// </summary>
    public static void SignalGameSettingsChanged(GameSettings settings)
    {
        if(GameSettingsChanged != null)
        {
            GameSettingsChanged(settings);
        }
    }

    /// <summary>
    /// Kept separate from GameSettingsChanged so that handlers can tell a load apart from a user
    /// change.
    /// </summary>
    public static void SignalGameSettingsLoaded(GameSettings settings)
    {
        if (GameSettingsLoaded != null)
        {
            GameSettingsLoaded(settings);
        }
    }

    /// <summary>
    /// Raises ChangeConnectorColor; the method name and the event name differ.
    /// </summary>
    public static void SignalConnectorColorsChanged()
    {
        if(ChangeConnectorColor != null)
        {
            ChangeConnectorColor();
        }
    }
    #endregion // Signaling Methods
}
