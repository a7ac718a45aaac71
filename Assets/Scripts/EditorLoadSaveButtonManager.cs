/*
 * Builds the editor's Files screen as ten stacked save/load rows, one per database grid slot, each
 * with a name field and Save, Load and Delete buttons. Rows are created on entering
 * GAME_EDITOR_FILES_SCREEN and destroyed on leaving it. They are rebuilt in full after any button
 * action, so labels and enabled states match the database.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EditorLoadSaveButtonManager : ButtonManager
{

  protected override string CanvasGroupName
  {
    get { return "CG_EditorLoadSaveButtons"; }
  }

  /// <summary>
  /// This container is found by name each time the rows are built, and every row is parented to it.
  /// </summary>
  GameObject saveLoadFieldsPanel;
  List<GameObject> saveLoadFields = new List<GameObject> ();

  /// <summary>
  /// Creates the row for one slot. Load and Delete get listeners only when GridSlotIsInUse reports
  /// the slot filled and are disabled otherwise, while Save is always active.
  /// </summary>
  void InstantiateNewSaveLoadPanel(int position){

    var saveLoadPanel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/SaveLoadPanel"));
    saveLoadFields.Add(saveLoadPanel);
    saveLoadPanel.name = "SaveLoadPanel_" + position;
    var rt = saveLoadPanel.GetComponent<RectTransform>();
    rt.SetParent(saveLoadFieldsPanel.GetComponent<RectTransform>());
    
    // Splits the height into 10 rows with 0.01 gaps, counting up from the bottom. Here size = (1 -
    // 0.11)/10 = 0.089, so position 0 spans 0 to 0.089 and position 9 spans 0.891 to 0.98.
    var sep = 0.01f;
    var size = (1.0f - (11.0f * sep)) / 10.0f;
    var min = (sep + size) * position;
    var max = min + size;
    rt.anchorMin = new Vector2( 0.01f, min );
    rt.anchorMax = new Vector2( 0.99f, max );
    
    rt.offsetMin = Vector2.zero;
    rt.offsetMax = Vector2.zero;
    rt.anchoredPosition3D = Vector3.zero;
    saveLoadPanel.transform.localScale = Vector3.one;

    bool slotIsInUse = WorldScript.instance.gameDatabase.GridSlotIsInUse(position);

    GameObject button;
    Button buttonComponent;

    GameObject inputFieldText = saveLoadPanel.FindDescendantObject("InputFieldText");
    GameObject placeholder = saveLoadPanel.FindDescendantObject("Placeholder");
    Text inputFieldTextComp = inputFieldText.GetComponent<Text>();
    Text placeholderGridName = placeholder.GetComponent<Text>();

    button = saveLoadPanel.FindDescendantObject("InputField");

    // A filled slot shows its stored name as the placeholder, so an empty field still reveals what
    // the slot holds.
    if(slotIsInUse){
      placeholderGridName.text = WorldScript.instance.gameDatabase.LoadNameFromSlot(position);
    }

    button = saveLoadPanel.FindDescendantObject("SaveButton");
    buttonComponent = button.GetComponent<Button>();
    buttonComponent.onClick.AddListener(
      () => {
        var savePosition = position;
        // An empty name falls back to grid_in_slot_ followed by the position, such as
        // grid_in_slot_3, and this fallback is written into the field before saving.
        if(inputFieldTextComp.text == String.Empty) {
          inputFieldTextComp.text = "grid_in_slot_" + savePosition;
        }

        WorldScript.instance.tetraManager.SaveGridToSlot(savePosition, inputFieldTextComp.text);
        RedrawSaveLoadPanels();
      });
    button = saveLoadPanel.FindDescendantObject("LoadButton");
    buttonComponent = button.GetComponent<Button>();
    if(slotIsInUse){
      buttonComponent.onClick.AddListener(
        () => {
          var loadPosition = position;

          WorldScript.instance.tetraManager.LoadGridFromSlot(loadPosition);
          RedrawSaveLoadPanels();
        });
    }
    else{
      buttonComponent.interactable = false;
    }
    button = saveLoadPanel.FindDescendantObject("DeleteButton");
    buttonComponent = button.GetComponent<Button>();
    if(slotIsInUse){
      buttonComponent.onClick.AddListener(
        () => {
          var deletePosition = position;
          WorldScript.instance.gameDatabase.DeleteSlot(deletePosition);
          RedrawSaveLoadPanels();
        });
    }
    else{
      buttonComponent.interactable = false;
    }
  }

  /// <summary>
  /// Builds rows 0 through 9. RemoveSaveLoadPanels must run first, or the old rows stay alongside
  /// the new ones.
  /// </summary>
  void CreateSaveLoadPanels(){
    saveLoadFieldsPanel = GameObject.Find ("SaveLoadFields");

    for (int i = 0; i <= 9; ++i ) {
      InstantiateNewSaveLoadPanel(i);
    }
  }

  void RemoveSaveLoadPanels(){
    foreach (GameObject obj in saveLoadFields) {
      // Destroyed Unity objects compare equal to null, so rows that are already gone are skipped.
      if(obj != null){
        GameObject.Destroy(obj);
      }
    }
    saveLoadFields.Clear();
  }

  void RedrawSaveLoadPanels(){
      RemoveSaveLoadPanels();
      CreateSaveLoadPanels();
  }

  public void EnterEditorLoadSaveScreen()
  {
  }

  protected override void HandleEnteredGameState (GameState oldState, GameState newState)
  {
    if (newState == GameState.GAME_EDITOR_FILES_SCREEN)
    {
      // The canvas group is made active before its rows are built.
      canvasGroup.SetActive(true);
      CreateSaveLoadPanels();
    }

    // Cleanup anything we created in Save Load Menu when we exit it.
    if(oldState == GameState.GAME_EDITOR_FILES_SCREEN)
    {
      RemoveSaveLoadPanels();
    }
  }
}
