/*
 * Moves the player's ship between stars. It listens for game events: on entering the galaxy map
 * the ship is shown beside the current star, and in any other state it is hidden. A click onto a
 * different star starts a teleport driven by a background process. At the receiving moment the
 * ship is moved to the new star, or left in place for a galaxy portal, and the end of the teleport
 * is signaled when the process finishes.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * Controls ship teleports
 */
public class ShipController
{
	GameObject shipObject;
	ShipContainerScript shipContainerScript;
	SpriteRenderer shipSpriteRenderer;

	public ShipController()
	{
		// Reads WorldScript.instance, so that instance and its ship container must already exist
		// when this is constructed.
		shipObject = WorldScript.instance.shipContainer;
		shipContainerScript = shipObject.GetComponent<ShipContainerScript>();
		shipSpriteRenderer = shipObject.FindDescendantObject("ship").GetComponent<SpriteRenderer>();

		GameEvents.StarClickHandled += HandleStarClickHandled;
		GameEvents.EnteredGameState +=	HandleEnteredGameState;
		GameEvents.ShipRelocationRequested += HandleShipRelocationRequested;
	}

	/// <summary>
	/// True while the ship sprite is being rendered by some camera; this decides whether the
	/// departure animation is played.
	/// </summary>
	private bool IsVisibleOnScreen { get { return shipSpriteRenderer.isVisible; } }
	
	private void ResetShipScale(Vector2 scale)
	{
		shipObject.transform.localScale = scale;
	}

	public void RelocateToCurrentStar()
	{
		RelocateToStar(WorldScript.instance.playerData.currentStarIndex);
	}
	private void RelocateToStar(int targetStar)
	{
		GameObject targetStarGameObj = StarUtils.StarByIndex(targetStar);
		// Places the ship at the star's position shifted by SHIP_STAR_OFFSET rather than on the
		// star itself.
		shipObject.transform.position = targetStarGameObj.transform.position +
			(Vector3)GameConstants.SHIP_STAR_OFFSET;
	}

	/// <summary>
	/// With the ship on screen the full TELEPORT_TOTAL_DURATION is used. Off screen, the departure
	/// part is skipped and the duration becomes total minus TELEPORT_REAPPEAR_TIME; e.g. 2 s and
	/// 0.5 s give 1.5 s.
	/// </summary>
	public static float TeleportAnimationDuration(bool sourceStarIsVisible)
	{
		return sourceStarIsVisible ? 
			GameConstants.TELEPORT_TOTAL_DURATION :
				GameConstants.TELEPORT_TOTAL_DURATION - GameConstants.TELEPORT_REAPPEAR_TIME;
		}
	/// <summary>
	/// The receiving step starts after TELEPORT_REAPPEAR_TIME when the ship is visible, or on the
	/// first frame with elapsed time above zero when it is not.
	/// </summary>
	public static float TeleportAnimationTimeToStartReceiving(bool sourceStarIsVisible)
	{
		return
			sourceStarIsVisible ?
				GameConstants.TELEPORT_REAPPEAR_TIME : 0f;
		}

	/// <summary>
	/// Visibility is sampled once at the start, and both timing values follow from that sample. For
	/// a galaxy portal the ship is not moved; only the portal signal and EndTeleport run.
	/// </summary>
	private void Teleport(int targetStar, bool isGalaxyPortal = false)
	{
		bool sourceStarIsVisible = IsVisibleOnScreen;

		// note: in effect, fast target star change...
		GameEvents.SignalTeleportStarted(
			sourceStarIsVisible,
			targetStar,
			isGalaxyPortal);

		if (sourceStarIsVisible)
		{
			shipContainerScript.StartTeleport();
		}

		float animationDuration = TeleportAnimationDuration(sourceStarIsVisible);
		float timeToStartReceivingAnimation = TeleportAnimationTimeToStartReceiving(sourceStarIsVisible);

		BackgroundProcess bgProc = BackgroundProcessManager.GetNewProcess();

		bgProc.duration = animationDuration;
		// Each teleport keeps its own flag, so a teleport started while another runs does not
		// make the older one receive the ship again.
		bool startedReceiving = false;
		bgProc.frameCall = t_param =>
		{
			// Converts the progress parameter to elapsed seconds so it can be compared with the
			// receiving start time.
			float time = (t_param * animationDuration);

			// Uses a strict greater-than and the flag, so the receiving step runs once, on the
			// first frame past the threshold.
			if (time > timeToStartReceivingAnimation && !startedReceiving)
			{
				if (!isGalaxyPortal)
				{
					RelocateToStar(targetStar);
				}
				GameEvents.SignalPortalReceived(isGalaxyPortal);
				shipContainerScript.EndTeleport();
				startedReceiving = true;
			}
		};
		bgProc.finalCall = () =>
		{
			GameEvents.SignalTeleportEnded();
		};

		bgProc.Start();
	}

	/// <summary>
	/// Equal indices skip the animation but still signal the end, so anything waiting on
	/// TeleportEnded is released.
	/// </summary>
	private void HandleStarClickHandled(int oldStarIndex, int newStarIndex, bool isGalaxyPortal)
	{
		if (oldStarIndex != newStarIndex)
		{
			// different star
			Teleport(newStarIndex, isGalaxyPortal);
		}
		else
		{
			// same star (can happen when closing logbook on the same star)
			GameEvents.SignalTeleportEnded();
		}
	}
	/// <summary>
	/// Any state other than GALAXY_MAP hides the ship. Entering the map re-places it at the current
	/// star and resets it to the game scale.
	/// </summary>
	private void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		if (newState == GameState.GALAXY_MAP)
		{
			// When game starts, the only star, is null position (0,0)
			shipObject.SetActive(true);

			RelocateToCurrentStar();
			ResetShipScale(GameConstants.SHIP_SCALE_GAME);
		}
		else
		{
			shipObject.SetActive(false);
		}
	}

	private void HandleShipRelocationRequested()
	{
		RelocateToCurrentStar();
	}
}
