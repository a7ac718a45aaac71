using UnityEngine;
using System;
using System.Collections.Generic;
using StarmapsConstants;
using System.Linq;

/// <summary>
/// The star camera moves between starCameraBottomY and starCameraTopY, and the background camera
/// follows on its marker scale through BgCameraPosForStarCameraPos.
/// </summary>
public struct CameraScrollingParameters {
	public bool     mayScroll; // Is there enough free space to scroll the cameras at all?
	public GameObject bgCameraBottomMarker;
	public GameObject bgCameraTopMarker;
	public float starCameraBottomY; // the lower y bound for the star camera
	public float starCameraTopY; // the upper y bound for the star camera
	public float starCameraBottomY_Potential; // the lower y bound for the camera, even if its currently not scrolling
	public float starCameraTopY_Potential;    // the upper y bound for the camera, even if its currently not scrolling
	public Vector3 starCameraStartPos;
	public float bgCameraZ; // background camera - because of the specific placement of the background handle the bg cameras Z differently from its y position
	public float starCameraZ; // star camera - because of the specific placement of the background handle the star cameras Z differently from its y position	
	public Dictionary<int, CameraPositionPerStar> cameraPositionPerStars; // for each star one main camera position

	public override string ToString ()
	{
		string positions = string.Empty;
		if (cameraPositionPerStars != null) {
			foreach (int key in cameraPositionPerStars.Keys) {
				positions += "starcam " + key + ": " + cameraPositionPerStars[key].starCameraPosition + "\n";
			}
		}
		return "mayScroll: " + mayScroll + ", starcameras: " + starCameraBottomY + " " + starCameraTopY + " " + starCameraStartPos + "\n, positions: " + positions;
	}

	// The galaxy camera will be located on a scale between the bottom and top markers of the background and
	// have its bottom and top markers in it, which is calculated in this function.
	public Vector3 BgCameraPosForStarCameraPos(Vector3 starCameraPos)
	{
		float y = MathUtils.MatchOnAnotherScale(starCameraPos.y, starCameraBottomY_Potential, starCameraTopY_Potential, bgCameraBottomMarker.Y(), bgCameraTopMarker.Y(), false);
		return new Vector3(bgCameraBottomMarker.X(), y, bgCameraZ);
	}
}

public class CameraController {
	private GameObject cameraContainer;
	private Camera UICamera;
	private Camera gridCamera;
	private Camera galaxyCamera1;
	private Camera galaxyCameraStars1;
	private Camera bgCamera1;
	private Camera advisorCamera;
	private Camera backgroundCam;

	private GameObject metricObject1;
	private GameObject metricObject2;
	private CameraScrollingParameters csParameters;
	private float worldUnitsPerScreenPixel;
	private bool showGalaxyBehindTutorial = false;
	private bool showReaderBehindTutorial = false;
	public CameraController(GameObject cameraContainer) {
		this.cameraContainer = cameraContainer;
		this.UICamera			   = GetCameraComponentFrom("UICamera");
		this.gridCamera			   = GetCameraComponentFrom("GridCamera");
		this.galaxyCamera1		   = GetCameraComponentFrom("GalaxyCamera_1");
		this.galaxyCameraStars1    = GetCameraComponentFrom("GalaxyCamera_Stars_1");
		this.bgCamera1			   = GetCameraComponentFrom("BackgroundCamera");
		this.advisorCamera		   = GetCameraComponentFrom("AdvisorCamera");
		foreach (Camera cam in this.cameraContainer.GetComponentsInChildren<Camera>())
		{
			SetHDAspectRatio(cam);
		}

		this.metricObject1 = this.cameraContainer.FindDescendantObject("metric_object_1");
		this.metricObject2 = this.cameraContainer.FindDescendantObject("metric_object_2");
		
		SetAllCamerasEnabled(false);
        Debug.Log("Screen.height " +Screen.height);
        Debug.Log("Screen.width " + Screen.width);
        Debug.Log("ASPECT RATIO " + GameConstants.ASPECT_RATIO);
		
		GameEvents.SwipeDistanceLastFrame += HandleSwipeDistanceLastFrame;
		GameEvents.EnteredGameState       += HandleEnteredGameState;
		GameEvents.GalaxyVisualsConstructed += HandleGalaxyVisualsConstructed;
		GameEvents.TeleportStarted        += HandleTeleportStarted;
		GameEvents.RequestTutorialRecap   += HandleTutorialRecap;
	}
	
	
	private Camera GetCameraComponentFrom(string cameraObjectName)
	{
		return cameraContainer.FindDescendantObject(cameraObjectName).GetComponent<Camera>();
	}

	/// <summary>
	/// Letterboxes or pillarboxes each camera to 16:9. Example: on a 2560x1080 screen (aspect
	/// 2.37), wbar = 1 - 1.78/2.37 ≈ 0.25, giving a viewport from x 0.125 with width 0.75.
	/// </summary>
	private void SetHDAspectRatio(Camera camera) 
	{
		// the desired aspect ratio is hard-coded for 16:9
        float targetaspect = 16.0f / 9.0f;
        
        // determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / (float)Screen.height;
        
        // Aspects are compared after truncation to two decimals, so near-16:9 screens such as
        // 1366x768 (1.778) count as exact.
        if (((int)(windowaspect * 100) / 100.0f) == ((int)(targetaspect * 100) / 100.0f))
    	{
        	camera.rect = new Rect(0,0, 1, 1);
			if (backgroundCam)
			{
				GameObject.Destroy(backgroundCam.gameObject);
			}
			return;
		}
		
		if(windowaspect > targetaspect)
		{
			float wbar = 1 - (targetaspect / windowaspect);
			camera.rect = new Rect(wbar/2, 0, 1 - wbar, 1);
		}
		else
		{
			float hbar = 1 - (windowaspect / targetaspect);
			camera.rect = new Rect(0, hbar/2.0f, 1, 1 -  hbar);
		}
		// A single black camera at the lowest depth with nothing in its culling mask fills the
		// bars; it is made once and reused for every camera.
		if (!backgroundCam) {
			GameObject go = new GameObject("BlackCanvasCamera", typeof (Camera));
			go.transform.SetParent(this.cameraContainer.transform);
			go.transform.SetAsFirstSibling();
			backgroundCam = go.GetComponent<Camera>();
			backgroundCam.depth = int.MinValue;
			backgroundCam.clearFlags = CameraClearFlags.SolidColor;
			backgroundCam.backgroundColor = Color.black;
			backgroundCam.cullingMask = 0;
		}
    }
	
	/// <summary>
	/// Derives world units per screen pixel along y from two marker objects, so swipe pixels turn
	/// into camera movement at any resolution.
	/// </summary>
	private void CalculateScreenWorldMetric()
	{
		Vector3 m1position = this.metricObject1.transform.position;
		Vector3 m2position = this.metricObject2.transform.position;
		Vector3 p1 = galaxyCameraStars1.WorldToScreenPoint(this.metricObject1.transform.position);
		Vector3 p2 = galaxyCameraStars1.WorldToScreenPoint(this.metricObject2.transform.position);
		worldUnitsPerScreenPixel = (m2position.y - m1position.y) / (p2.y - p1.y);
	}
	
	private void SetAllCamerasEnabled(bool enabled)
	{
		UICamera.enabled = enabled;
		this.gridCamera.enabled = enabled;
		this.galaxyCamera1.enabled = enabled;
		this.galaxyCameraStars1.enabled = enabled;
		this.bgCamera1.enabled = enabled;
		this.advisorCamera.enabled = enabled;
	}
	
	private void HandleSwipeDistanceLastFrame(Vector2 distance)
	{
		if (GameStateManager.currentState != GameState.GALAXY_MAP) { return; }
		
		if (!csParameters.mayScroll) { return; }
		
		CalculateScreenWorldMetric();

		// we are only interested in the y distance for the galaxy camera
		Vector3 galaxyCameraStars1Pos = galaxyCameraStars1.transform.position;
		// Subtracting makes the map follow the finger; the result is clamped to the scroll bounds.
		galaxyCameraStars1Pos.y -= distance.y * worldUnitsPerScreenPixel;
		MathUtils.Clamp(ref galaxyCameraStars1Pos.y, csParameters.starCameraBottomY, csParameters.starCameraTopY);
		galaxyCameraStars1.transform.position = galaxyCameraStars1Pos;
		// the galaxy camera will be moved proportionally, so that the background stays more or less the same
		galaxyCamera1.transform.position = csParameters.BgCameraPosForStarCameraPos(galaxyCameraStars1.gameObject.Pos());
	}

	private void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		// The tutorial overlay leaves the cameras as they are; the behind-tutorial flags set by a
		// recap are used on the next state change and then cleared.
		if (newState == GameState.GAME_TUTORIAL_SCREEN)
			return;
			
		bool onGameScreen = GameStateManager.gameScreenStates.Contains(newState) && !(showGalaxyBehindTutorial || showReaderBehindTutorial);
		this.gridCamera.enabled = onGameScreen;
		this.bgCamera1.enabled  = onGameScreen;
		advisorCamera.enabled = GameStateManager.ShowAdvisor;
		if (newState == GameState.READER_SCREEN || showReaderBehindTutorial) {
			// the reader screen is a conglomerate - the cameras stay the same, they just turn off some renderers (planet or star)
			galaxyCamera1.enabled = true;
			galaxyCameraStars1.enabled = true;
		} else {
			this.galaxyCamera1.enabled     = !onGameScreen;
			this.galaxyCameraStars1.enabled = !onGameScreen;
		}
		this.UICamera.enabled 	       = GameStateManager.EnteredMainMenu;
		
		// Show the galaxy meshes only in the galaxy map and in the tutorial
		bool showMeshes = showGalaxyBehindTutorial || (newState != GameState.READER_SCREEN && !GameStateManager.InGameScreen);
		WorldScript.instance.galaxyBackgroundContainer.GetComponent<GalaxyBackgroundContainerScript>().SetMeshesActive(showMeshes);
		showGalaxyBehindTutorial = false;
		showReaderBehindTutorial = false;
	}

	private void HandleGalaxyVisualsConstructed(int galaxyIndex)
	{
		// The parameters are rebuilt for each new galaxy; the current star index must be a key in
		// the per-star positions or the lookup throws.
		csParameters = GetCameraScrollingParameters();
		galaxyCameraStars1.transform.position = csParameters.cameraPositionPerStars[WorldScript.instance.playerData.currentStarIndex].starCameraPosition;
		galaxyCamera1.transform.position       = csParameters.BgCameraPosForStarCameraPos(galaxyCameraStars1.gameObject.Pos());
	}

	private void HandleTeleportStarted(bool isVisible, int targetStar, bool isGalaxyPortal)
	{
		if (isGalaxyPortal)
			return; //don't move the camera when the ship teleports into another galaxy
			
		if (!csParameters.mayScroll) { return; }

		// Both cameras move over the ship's teleport duration, interpolating only y, and the
		// background keeps its matching position on the marker scale.
		float animationDuration = ShipController.TeleportAnimationDuration(isVisible);
		BackgroundProcess teleportProcess = BackgroundProcessManager.GetNewProcess();
		teleportProcess.duration = animationDuration;
		Vector3 currentStarCameraPos = galaxyCameraStars1.gameObject.Pos();
		Vector3 targetStarCameraPos = csParameters.cameraPositionPerStars[targetStar].starCameraPosition;
		Vector3 currentBgCameraPos = galaxyCamera1.gameObject.Pos();
		Vector3 targetBgCameraPos = csParameters.BgCameraPosForStarCameraPos(targetStarCameraPos);
		
		teleportProcess.frameCall = delegate (float t_param) {
			galaxyCameraStars1.transform.position = new Vector3(galaxyCameraStars1.gameObject.X(), MathUtils.LinearInterpolation(currentStarCameraPos.y, targetStarCameraPos.y, t_param), galaxyCameraStars1.gameObject.Z());
			galaxyCamera1.transform.position       = new Vector3(galaxyCamera1.gameObject.X(), MathUtils.LinearInterpolation(currentBgCameraPos.y, targetBgCameraPos.y, t_param), galaxyCamera1.gameObject.Z());
		};
		teleportProcess.Start();
	}
	
	private void HandleTutorialRecap(int tutorial)
	{
		showGalaxyBehindTutorial = tutorial == 1002;
		showReaderBehindTutorial = tutorial == 1001 || tutorial == 1000;
	}
	
	/// <summary>
	/// Full offset below MAX_Z_OFFSET_ASPECT_RATIO, none above NO_Z_OFFSET_ASPECT_RATIO, and linear
	/// in between.
	/// </summary>
	private float CameraZOffset(float maximumOffset)
	{
		if (GameConstants.ASPECT_RATIO > GameConstants.NO_Z_OFFSET_ASPECT_RATIO)
			return 0.0f;
			
		if (GameConstants.ASPECT_RATIO < GameConstants.MAX_Z_OFFSET_ASPECT_RATIO)
			return maximumOffset;
			
		return MathUtils.MatchOnAnotherScale(GameConstants.ASPECT_RATIO, GameConstants.NO_Z_OFFSET_ASPECT_RATIO, GameConstants.MAX_Z_OFFSET_ASPECT_RATIO, 0.0f, maximumOffset, false);
	}
	
	private CameraScrollingParameters GetCameraScrollingParameters()
	{
		GameObject galaxyBg = WorldScript.instance.galaxyBackgroundContainer.FindDescendantObject("GalaxyBackground_" + WorldScript.instance.playerData.currentGalaxy);
		GameObject bgBottomMarker = galaxyBg.FindDescendantObject("bgcamera_bottom_marker");
		GameObject bgTopMarker = galaxyBg.FindDescendantObject("bgcamera_top_marker");
		GameObject starBottomMarker = galaxyBg.FindDescendantObject("starcamera_bottom_marker");
		GameObject topMostStar = StarUtils.ExtremumStar(true, true);
		GameObject bottomMostStar = StarUtils.ExtremumStar(false, true);
		GameObject topMostStar_pot = StarUtils.ExtremumStar(true, false); // The possible bottom most and top most stars used for calculation only - we need
		GameObject bottomMostStar_pot = StarUtils.ExtremumStar(false, false);  // to know where we will place the camera even if we are not scrolling
		// A 3-unit margin around the extreme active stars. If the lower bound from the bottom star
		// lies above the upper bound from the top star, the stars fit on screen and scrolling is
		// off. The potential bounds do the same for all stars of the galaxy.
		float yMinimumBorder = 3.0f;
		float yBorderFromBottomStar = bottomMostStar.Y() + yMinimumBorder;
		float yBorderFromTopStar = topMostStar.Y() - yMinimumBorder;
		float yBorderFromBottomStar_pot = bottomMostStar_pot.Y() + yMinimumBorder;
		float yBorderFromTopStar_pot = topMostStar_pot.Y() - yMinimumBorder;
		
		bool mayNotScroll = yBorderFromBottomStar > yBorderFromTopStar;
		
		float centerOfMass = (bottomMostStar.Y() + topMostStar.Y()) / 2.0f; // Center of mass - used for all stars when the camera is unscrollable 
		CameraScrollingParameters returnedParams = new CameraScrollingParameters() {
						starCameraBottomY = yBorderFromBottomStar,
						starCameraTopY = yBorderFromTopStar,
						starCameraBottomY_Potential = yBorderFromBottomStar_pot,
						starCameraTopY_Potential = yBorderFromTopStar_pot,
						bgCameraBottomMarker = bgBottomMarker,
						bgCameraTopMarker = bgTopMarker,
						starCameraZ = starBottomMarker.Z() + CameraZOffset(GameConstants.STARCAMERA_MAXIMUM_Z_OFFSET),
						bgCameraZ = bgBottomMarker.Z() + CameraZOffset(GameConstants.BGCAMERA_MAXIMUM_Z_OFFSET)};
				
		// Define the camera positions per star - they are based on a mapping between the borders and the star's positions
		// The camera might be scrollable or not, depending on the distribution of stars (it might not be scrollable because
		// it is fully visible)
		Dictionary<int, CameraPositionPerStar> cameraPositionPerStars = new Dictionary<int, CameraPositionPerStar>();
		foreach (GameObject star in StarUtils.AllStarsInGalaxy()) {
			float y;
			// When scrollable, each star's y is mapped from the star range onto the camera bounds,
			// so the end stars give the end positions; otherwise all stars share the midpoint.
			if (!mayNotScroll)
				y = MathUtils.MatchOnAnotherScale(star.Y(), bottomMostStar.Y(), topMostStar.Y(), yBorderFromBottomStar, yBorderFromTopStar, false);
			else
				y = centerOfMass;
			cameraPositionPerStars[StarUtils.StarIndex(star)] = new CameraPositionPerStar() {starCameraPosition = new Vector3(starBottomMarker.X(), y, returnedParams.starCameraZ)};
		}
		returnedParams.cameraPositionPerStars = cameraPositionPerStars;

		if (mayNotScroll)
		{
			returnedParams.mayScroll = false;
			returnedParams.starCameraStartPos = new Vector3(starBottomMarker.X(), centerOfMass, returnedParams.starCameraZ);
		}
		else
		{
			returnedParams.mayScroll = true;
		}
		
		return returnedParams;
	}
	
	private bool AllActivatedStarsAreVisible()
	{
		return StarUtils.ActivatedStarsAndLanes().stars.All(starGO => CameraSeesGameObject(galaxyCameraStars1, starGO));
	}
	
	private bool CameraSeesGameObject(Camera camera, GameObject target)
	{
		Vector3 targetInViewport = camera.WorldToViewportPoint(target.transform.position);
		return (targetInViewport.x > 0.0f && targetInViewport.x < 1.0f && targetInViewport.y > 0.0f && targetInViewport.y < 1.0f);
	}
	
	/// <summary>
	/// Keyboard scroll for the editor: W and S feed a 200 px-per-second swipe into the swipe
	/// handler.
	/// </summary>
	public void Update()
	{
		if (GameStateManager.currentState == GameState.GALAXY_MAP) {
			int dY = 0;
			if (Input.GetKey (KeyCode.W)) {
				dY = -1;
			}
			if (Input.GetKey (KeyCode.S)) {
				dY = 1;
			}
			if (dY != 0) {
				HandleSwipeDistanceLastFrame (new Vector2 (0, dY * Time.deltaTime * 200f));
			}
		}
	}
}
