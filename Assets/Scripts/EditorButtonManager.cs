/*
 * Drives the level editor's button canvas: it binds each named UI button to a grid-editor or
 * game-state call, rebuilds a column of memory-slot rows from the editor's slot count, and polls
 * the keyboard each frame for editing shortcuts. Color and direction toggles are read through the
 * two static name-to-value tables and passed to SetConnectors as integer lists. The memory-slot
 * rows are redrawn at construction, on entering GAME_EDITOR, and whenever
 * GameEvents.EditorMemorySlotsModified fires. Each redraw destroys the previous rows first.
 * Keyboard handling in Update is gated in stages by editor use, the Files screen and the grid's
 * edit state.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class EditorButtonManager : ButtonManager
{
  protected override string CanvasGroupName
  {
    get { return "CG_EditorButtons"; }
  }

  /// <summary>
  /// Maps each color toggle's object name to the integer value sent to SetConnectors. The keys
  /// double as toggle names, because GetSelectedColors and SetAllTogglesValue look up a toggle
  /// under the canvas group by each key.
  /// </summary>
  private static Dictionary<string, int> ColorNamesAndValues;
  
  /// <summary>
  /// Maps each direction toggle's name to an index, numbered clockwise from Top as 0 to Left as 3.
  /// </summary>
  private static Dictionary<string, int> DirectionNamesAndValues;

  static EditorButtonManager ()
  {
    ColorNamesAndValues = new Dictionary<string, int>
    {
      {"R", 2},
      {"G", 1},
      {"B", 4},
      {"Y", 3} 
    };

    DirectionNamesAndValues = new Dictionary<string, int>
    {
      {"Top", 0},
      {"Right", 1},
      {"Bottom", 2},
      {"Left", 3} 
    };
  }

  /// <summary>
  /// Looks up the named descendant of the canvas group again on every call and reports its Toggle
  /// state.
  /// </summary>
  private bool ValueForToggle(string toggleName)
  {
    return canvasGroup.FindDescendantObject(toggleName).GetComponent<Toggle>().isOn;
  }

  private void SetValueForToggle (string toggleName, bool value)
  {
    canvasGroup.FindDescendantObject(toggleName).GetComponent<Toggle>().isOn = value;
  }

  /// <summary>
  /// The All/No Colors and All/No Directions buttons call this to set every toggle in one table at
  /// once.
  /// </summary>
  private void SetAllTogglesValue (IEnumerable<string> names, bool value)
  {
    foreach (string name in names)
    {
      SetValueForToggle(name, value);
    }
  }

  /// <summary>
  /// Builds the list in the order the dictionary enumerates its keys, adding a value only for a
  /// toggle that is on. With every toggle off it returns an empty list.
  /// </summary>
  private List<int> GetSelectedColors()
  {
    List<int> colors = new List<int> ();

    foreach (string colorName in ColorNamesAndValues.Keys)
    {
      if (ValueForToggle(colorName))
      {
        colors.Add(ColorNamesAndValues[colorName]);
      }
    }
    return colors;
  }

  /// <summary>
  /// Uses the same scheme as GetSelectedColors over the direction table; for example, Top and Left
  /// switched on give the values 0 and 3.
  /// </summary>
  private List<int> GetSelectedDirections()
  {
    List<int> directions = new List<int> ();
    foreach (string directionName in DirectionNamesAndValues.Keys)
    {
      if (ValueForToggle(directionName))
      {
        directions.Add(DirectionNamesAndValues[directionName]);
      }
    }
    return directions;
  }

  /// <summary>
  /// Wires every named button in the canvas group to its action. Each lambda reads the current
  /// toggles and WorldScript.instance.gridEditor at click time, not at binding time.
  /// </summary>
  protected override void BindButtonDelegates ()
  {
    var filesButton = canvasGroup.FindDescendantObject("Files").GetComponent<Button>();
    filesButton.onClick.AddListener(
      () => GameStateManager.ReceiveStateMessage(GameStateMessage.GAME_EDITOR_LOAD_SAVE_SCREEN_REQUESTED));

    // Help button.
    var helpButton = canvasGroup.FindDescendantObject("Help").GetComponent<Button>();
    helpButton.onClick.AddListener(ToggleHelpScreen);

    // Launch the EditorConsole application on Windows for handling wide characters.
    var launchConsoleButton = canvasGroup.FindDescendantObject("LaunchConsoleButton").GetComponent<Button>();
    // Starts LevelEditorConsole.exe from the StreamingAssets folder under Application.dataPath.
    // The local Process object is disposed right after Start, so no handle to the launched program
    // is kept.
    launchConsoleButton.onClick.AddListener(() => {
      var process = new Process();
      var filepath = string.Concat(Application.dataPath, "/StreamingAssets/LevelEditorConsole.exe");
      UnityEngine.Debug.Log ("File exists: " + filepath);
      process.StartInfo.FileName = filepath;
      process.Start();
      process.Dispose();
    });

    // Select all button.
    var selectAllButton = canvasGroup.FindDescendantObject("SelectAll").GetComponent<Button>();
    selectAllButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.SelectAll());

    // Clear Selection button.
    var clearSelectionButton = canvasGroup.FindDescendantObject("ClearSelection").GetComponent<Button>();
    clearSelectionButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.ClearSelections());

    // Invert Selection button.
    var invertSelectionButton = canvasGroup.FindDescendantObject("InvertSelection").GetComponent<Button>();
    invertSelectionButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.InvertSelection());

    // Import from JSON button.
    var jsonImportButton = canvasGroup.FindDescendantObject("JsonImport").GetComponent<Button>();
    jsonImportButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.JsonFromClipboard());

    // Export to JSON button.
    var jsonExportButton = canvasGroup.FindDescendantObject("JsonExport").GetComponent<Button>();
    jsonExportButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.JsonToClipboard());

    // Select all colors.
    var allColorsButton = canvasGroup.FindDescendantObject("AllColors").GetComponent<Button>();
    allColorsButton.onClick.AddListener(
      () => SetAllTogglesValue(ColorNamesAndValues.Keys, true));

    // Select no colors.
    var noColorsButton = canvasGroup.FindDescendantObject("NoColors").GetComponent<Button>();
    noColorsButton.onClick.AddListener(
      () => SetAllTogglesValue (ColorNamesAndValues.Keys, false));

    // Select all directions.
    var allDirectionsButton = canvasGroup.FindDescendantObject("AllDirections").GetComponent<Button>();
    allDirectionsButton.onClick.AddListener(
      () => SetAllTogglesValue (DirectionNamesAndValues.Keys, true));

    // Select no directions.
    var noDirectionsButton = canvasGroup.FindDescendantObject("NoDirections").GetComponent<Button>();
    noDirectionsButton.onClick.AddListener(
      () => SetAllTogglesValue (DirectionNamesAndValues.Keys, false));

    // Set Connectors button.
    var setConnectorsButton = canvasGroup.FindDescendantObject("SetConnectors").GetComponent<Button>();
    setConnectorsButton.onClick.AddListener(() =>
      WorldScript.instance.gridEditor.SetConnectors(GetSelectedColors(), GetSelectedDirections(), false));

    // Clear Connectors button.
    var clearConnectorsButton = canvasGroup.FindDescendantObject("ClearConnectors").GetComponent<Button>();
    // Passing an empty color list with the selected directions is what makes this a clear: it is
    // the same SetConnectors call as Set Connectors, with no colors.
    clearConnectorsButton.onClick.AddListener(() =>
      WorldScript.instance.gridEditor.SetConnectors(new List<int>(), GetSelectedDirections(), false));

    // Connect Selection button.
    var connectSelectionButton = canvasGroup.FindDescendantObject("ConnectSelection").GetComponent<Button>();
    // Differs from Set Connectors only by the final true argument.
    connectSelectionButton.onClick.AddListener(() =>
      WorldScript.instance.gridEditor.SetConnectors(GetSelectedColors(), GetSelectedDirections(), true));

    // Exit button.
    var exitButton = canvasGroup.FindDescendantObject("ExitButton").GetComponent<Button>();
    exitButton.onClick.AddListener(
      () => GameStateManager.ExitIntoStatus(GameState.MENU_MAIN));
  }

  /// <summary>
  /// Holds the row objects created by CreateMemorySlot so that the next RedrawMemorySlots can
  /// destroy them.
  /// </summary>
  private List<GameObject> memorySlots = new List<GameObject> ();

  /// <summary>
  /// Instantiates one memory-slot row from the prefab and places it as the index-th row from the
  /// top of SubPanel_MemorySlots. It binds the row's Read, Write, Delete and Duplicate buttons to
  /// gridEditor calls for that index. Read and Delete are enabled only when the slot holds a grid,
  /// and Duplicate additionally needs a free slot.
  /// </summary>
  private void CreateMemorySlot(int index, 
                                Boolean containsGrid = true,
                                Boolean allSlotsAreInUse = false)
  {
    var memorySlot = (GameObject)GameObject.Instantiate(
      Resources.Load("Prefabs/" + GameConstants.MEMORY_SLOT_PREFAB_NAME));
    memorySlot.transform.SetParent(canvasGroup.FindDescendantObject("SubPanel_MemorySlots").transform);

    memorySlots.Add(memorySlot);

    var memorySlotRT = memorySlot.GetComponent<RectTransform>();

    // Divides the panel height into MEMORY_SLOT_COUNT rows with a 0.01 gap above, between and
    // below them, counting down from the top. For example, with 4 slots, size = (1 - 5*0.01)/4 =
    // 0.2375, so row 0 spans 0.7525 to 0.99 and row 1 spans 0.505 to 0.7425.
    float sep = 0.01f;
    float size = (1.0f - (GameConstants.MEMORY_SLOT_COUNT + 1)*sep)/GameConstants.MEMORY_SLOT_COUNT;
    float max = 1.0f - sep - index*(size + sep);
    float min = max - size;

    memorySlotRT.anchorMin = new Vector2(0.0f, min);
    memorySlotRT.anchorMax = new Vector2(1.0f, max);
    // Zero offsets make the row fill exactly its anchor box.
    memorySlotRT.offsetMin = new Vector2(0, 0);
    memorySlotRT.offsetMax = new Vector2(0, 0);
    // SetParent keeps the world transform by default, so scale and local z are reset here after
    // reparenting.
    memorySlotRT.localScale = new Vector2 (1, 1);
    Vector3 pos = memorySlotRT.localPosition;
    pos.z = 0;
    memorySlotRT.localPosition = pos;

    var readButton = memorySlot.FindDescendantObject("Read").GetComponent<Button>();
    readButton.interactable = containsGrid;
    // The lambda captures this call's index, so each row's buttons act on their own slot.
    readButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.ReadSlot(index));
    
    var writeButton = memorySlot.FindDescendantObject("Write").GetComponent<Button>();
    writeButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.WriteToSlot(index));

    var deleteButton = memorySlot.FindDescendantObject("Delete").GetComponent<Button>();
    deleteButton.interactable = containsGrid;
    deleteButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.DeleteSlot(index));

    var duplicateButton = memorySlot.FindDescendantObject("Duplicate").GetComponent<Button>();
    duplicateButton.interactable = containsGrid && !allSlotsAreInUse;
    duplicateButton.onClick.AddListener(
      () => WorldScript.instance.gridEditor.DuplicateSlot(index));

    var slotNameText = memorySlot.FindDescendantObject("SlotName").GetComponent<Text>();
    if (containsGrid)
    {
      // A filled row is labeled with the tile count stored for its slot, such as "12 tiles". The
      // index must lie within tetraCounts.
      slotNameText.text = WorldScript.instance.gridEditor.tetraCounts[index].ToString() + " tiles";
    }
    else
    {
      slotNameText.text = "(unused)";
    }
  }

  /// <summary>
  /// Rebuilds all rows from scratch: one filled row per slot in use, plus one empty row when space
  /// remains. With 3 of 5 slots used, rows 0 to 2 are filled, row 3 shows (unused), and Duplicate
  /// stays enabled. With 5 of 5 there is no empty row and Duplicate is disabled on every row.
  /// </summary>
  public void RedrawMemorySlots ()
  {
    foreach (GameObject existingMemorySlot in memorySlots)
    {
      GameObject.Destroy(existingMemorySlot);
    }
    memorySlots = new List<GameObject> ();

    // A null gridEditor counts as zero slots in use, which leaves a single empty row.
    var numberOfSavedLevels = WorldScript.instance.gridEditor != null ? 
      WorldScript.instance.gridEditor.SlotsInUse() : 0;
    var numberOfAllowedLevels = GameConstants.MEMORY_SLOT_COUNT;

    var allSlotsAreInUse = numberOfSavedLevels == numberOfAllowedLevels;

    for (var i = 0; i < numberOfSavedLevels; ++i)
    {
      CreateMemorySlot(i, true, allSlotsAreInUse);
    }
    if (numberOfSavedLevels < numberOfAllowedLevels)
    {
      CreateMemorySlot(numberOfSavedLevels, false, allSlotsAreInUse);
    }
  }

  private void UpdateModeInfoText(string text)
  {
    var modeInfoText = canvasGroup.FindDescendantObject("ModeInfoText").GetComponent<Text>();
    modeInfoText.text = text;
  }

  private void ToggleHelpScreen ()
  {
    var subpanel = canvasGroup.FindDescendantObject("SubPanel_Help");
    subpanel.SetActive(!subpanel.activeSelf);
  }

  private void HandleEditorMemorySlotsModified ()
  {
    RedrawMemorySlots();
  }

  /// <summary>
  /// Draws the rows once at construction, then subscribes to slot changes so that any later
  /// modification triggers a full redraw.
  /// </summary>
  public EditorButtonManager () {
    RedrawMemorySlots();
    GameEvents.EditorMemorySlotsModified += HandleEditorMemorySlotsModified;
  }

  /// <summary>
  /// Redraws each time GAME_EDITOR is entered, whatever the previous state was.
  /// </summary>
  protected override void HandleEnteredGameState (GameState oldState, GameState newState)
  {
    if (newState == GameState.GAME_EDITOR)
    {
      RedrawMemorySlots();
    }

  }

  /// <summary>
  /// Polls the keyboard each frame in gated stages. Nothing runs outside the editor, and only the
  /// mode label and F2 work on the Files screen. F1 and E work in either grid state, while all
  /// remaining shortcuts need the grid in EDIT state. Several keys pressed in one frame all take
  /// effect, in the order they are checked.
  /// </summary>
  public void Update()
  {
    if (!GameStateManager.UsingEditor)
    {
      return;
    }
    // The label is rewritten every frame, not only when the grid state changes.
    if (WorldScript.instance.tetraManager.gridState == GridState.EDIT)
    {
      UpdateModeInfoText("EDIT MODE");
    } else {
      UpdateModeInfoText("GAME MODE");
    }
    
    var gridEditor = WorldScript.instance.gridEditor;
    
    // Note: the following only work when no screens are up.

    // File operations.
    if (Input.GetKeyDown(KeyCode.F2))
    {
      GameStateManager.ReceiveStateMessage(GameStateMessage.GAME_EDITOR_LOAD_SAVE_SCREEN_REQUESTED);
    }

    // Short-circuit out of the remaining logic if we are currently in the Files screen.
    if (GameStateManager.currentState == GameState.GAME_EDITOR_FILES_SCREEN)
    {
      return;
    }

    // Toggle help panel covering half of the screen.
    if (Input.GetKeyDown(KeyCode.F1))
    {
      ToggleHelpScreen();
    }
    
    // Toggle edit mode.
    if (Input.GetKeyDown(KeyCode.E))
    {
      GameEvents.SignalEditorEnterExitRequested();
    }
    
    if (WorldScript.instance.tetraManager.gridState != GridState.EDIT)
    {
      return;
    }
    
    // Cursor movement.
    if(Input.GetKeyDown(KeyCode.LeftArrow))
    {
      gridEditor.MoveHorizontally(-1);
    }
    if(Input.GetKeyDown(KeyCode.RightArrow))
    {
      gridEditor.MoveHorizontally(1);
    }
    if(Input.GetKeyDown(KeyCode.UpArrow))
    {
      gridEditor.MoveVertically(-1);
    }
    if(Input.GetKeyDown(KeyCode.DownArrow))
    {
      gridEditor.MoveVertically(1);
    }

    // Creating blocks.
    if(Input.GetKeyDown(KeyCode.F4) || Input.GetKeyDown(KeyCode.Alpha4))
    {
      gridEditor.CreateNewTetra(typeof(NoEffect));
    }
    if(Input.GetKeyDown(KeyCode.F5) || Input.GetKeyDown(KeyCode.Alpha5))
    {
      gridEditor.CreateNewTetra(typeof(Sink));
    }
    if(Input.GetKeyDown(KeyCode.F6) || Input.GetKeyDown(KeyCode.Alpha6))
    {
      gridEditor.CreateNewTetra(typeof(Mine));
    }
    if(Input.GetKeyDown(KeyCode.F7) || Input.GetKeyDown(KeyCode.Alpha7))
    {
      gridEditor.CreateNewTetra(typeof(HalfAttractor));
    }
    if(Input.GetKeyDown(KeyCode.F8) || Input.GetKeyDown(KeyCode.Alpha8))
    {
      gridEditor.CreateNewTetra(typeof(HalfRepulsor));
    }
    if(Input.GetKeyDown(KeyCode.F9) || Input.GetKeyDown(KeyCode.Alpha9))
    {
      gridEditor.CreateNewTetra(typeof(Pusher));
    }
    if(Input.GetKeyDown(KeyCode.F10) || Input.GetKeyDown(KeyCode.Alpha0))
    {
      gridEditor.CreateNewTetra(typeof(Weak));
    }
    if(Input.GetKeyDown(KeyCode.Delete))
    {
      gridEditor.RemoveTetra();
    }
    
    // Add/remove color from corners.
    bool invertCorner = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
    
    // W, D, S and A select corners 0 to 3 in that order.
    if(Input.GetKeyDown(KeyCode.W)) //ccw corner from origin
    {
      gridEditor.CycleColorAt(0, invertCorner); 
    }
    if(Input.GetKeyDown(KeyCode.D))
    {
      gridEditor.CycleColorAt(1, invertCorner); 
    }
    if(Input.GetKeyDown(KeyCode.S))
    {
      gridEditor.CycleColorAt(2, invertCorner); 
    }
    if(Input.GetKeyDown(KeyCode.A)) // cw corner from origin
    {
      gridEditor.CycleColorAt(3, invertCorner); 
      
    }
    if(Input.GetKeyDown(KeyCode.Escape))
    {
      gridEditor.EscRemoval();    
    }
    
    // Add/delete charges.
    if(Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.P))
    {
      gridEditor.AddCharge(invertCorner); 
    }
    if(Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.O))
    {
      gridEditor.RemoveCharge(invertCorner); 
    }
    
    // Toggle rotatable.
    if(Input.GetKeyDown(KeyCode.R))
    {
      gridEditor.ToggleRotatable();
    }
    
    if(Input.GetKeyDown(KeyCode.KeypadMultiply)) //write tetra info
    {
      gridEditor.WriteTetraInfo(); 
    }
    
    //selecting
    if(Input.GetKeyDown(KeyCode.Tab))
    {
      gridEditor.ToggleAtCursor();
    }
  }
}
