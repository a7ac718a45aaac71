/*
 * Runs the settings panel for the game optimization state. It wires two volume sliders, a
 * vibration toggle, a connector theme dropdown and a done button found under the panel's canvas
 * group, and copies values between these widgets and player data. On entering the state it caches
 * player data and the purchase manager and pauses the game. It rebuilds the theme dropdown only
 * when arriving from the galaxy map or the shop, and hides the theme row otherwise, before loading
 * current values into the widgets. The done button packs the widget values into a GameSettings,
 * sends it through GameEvents and then leaves the state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class OptimizationButtonManager : ButtonManager
{
    private Toggle vibrationEnabled;
    private Dropdown connectorThemeSelector;
    /// <summary>
    /// Maps purchasable pack ids to dropdown labels. Every id in pm.connectorPackIDs that the
    /// player has bought must be a key here, because GenerateConnectorDropdown indexes this
    /// dictionary with those ids and would throw KeyNotFoundException for an unknown one.
    /// </summary>
    private Dictionary<string, string> connectorThemeStrings;
    private PlayerData pd;
    private PurchaseManager pm;
    /// <summary>
    /// Holds the theme id for each dropdown entry at the same index as optionDataList. It stays
    /// null until GenerateConnectorDropdown first runs.
    /// </summary>
    private List<string> storeValueID;
    private List<string> optionDataList;
    private GameObject noInternetPanel;
    /// <summary>
    /// Holds the Time.time before which a tap cannot dismiss the no-internet panel. It is set one
    /// second after Customize is picked, so the tap that opened the panel does not close it at
    /// once.
    /// </summary>
    private float waitForSecond;

    private static Dictionary<string, string> SliderTextPairs = new Dictionary<string, string>();

    public OptimizationButtonManager()
    {
        connectorThemeStrings = new Dictionary<string, string>();
        connectorThemeStrings.Add("IOT_color_pack", "Ice Of Titan");
        connectorThemeStrings.Add("Exojungle_color_pack", "Exojungle");
        connectorThemeStrings.Add("SpaceCandy_color_pack", "Space Candy");
        connectorThemeStrings.Add("SIV_color_pack", "Summer In Venus");
        connectorThemeStrings.Add("VR_color_pack", "Virtual World");
        // The purchase manager is filled in the first time the optimization state is entered, not
        // at construction.
        pm = null;
    }

    protected override string CanvasGroupName
    {
        get { return "CG_OptimizationButtons"; }
    }

    /// <summary>
    /// Looks the name up among the canvas group's descendants on every call; nothing is cached.
    /// </summary>
    public Slider SliderFor(string name)
    {
        return ExtensionMethods.FindDescendantObject(canvasGroup, name).GetComponent<Slider>();
    }

    public Text TextFor(string name)
    {
        return ExtensionMethods.FindDescendantObject(canvasGroup, name).GetComponent<Text>();
    }

    public void Update()
    {
        if (GameStateManager.currentState != GameState.GAME_OPTIMIZATION)
        {
            return;
        }
        // Any mouse press or any frame with a finger down closes the panel once the one-second
        // delay has passed.
        if (noInternetPanel.activeSelf && Time.time > waitForSecond)
        {
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                noInternetPanel.SetActive(false);
            }
        }
    }

    protected override void BindButtonDelegates()
    {
        Slider musicSlider = SliderFor("MusicVolumeSlider");
        Slider effectsSlider = SliderFor("EffectsVolumeSlider");
        noInternetPanel = ExtensionMethods.FindDescendantObject(canvasGroup, "NoInternetPanel");

        // The sliders write directly to the sound sources, so volume changes are heard at once,
        // before Done is pressed.
        musicSlider.onValueChanged.AddListener((float value) =>
        {
            WorldScript.instance.soundManager.mainSource.volume = value;
        });
        effectsSlider.onValueChanged.AddListener((float value) =>
        {
            WorldScript.instance.soundManager.effectSource.volume = value;
        });

        connectorThemeSelector = ExtensionMethods.FindDescendantObject(canvasGroup, "selectColor").GetComponent<Dropdown>();
        connectorThemeSelector.onValueChanged.AddListener((int value) =>
        {
            if (optionDataList[value] == "Customize")
            {
                waitForSecond = Time.time + 1f;
                // The Customize entry is only added while online, so this branch covers a
                // connection lost after the list was built. Setting the value back to 0 runs this
                // listener again with entry 0, which applies the "default" theme.
                if (!GameConstants.INTERNETCONNECTION_ENABLED)
                {
                    if (!noInternetPanel.activeSelf)
                    {
                        noInternetPanel.SetActive(true);
                    }
                    connectorThemeSelector.value = 0;
                }
                else
                {
                    GameStateManager.EnterNewState(GameState.SHOP_VIEW);
                    WorldScript.instance.playerData.currentConnectorTheme = ConnectorThemes.DEFAULT;
                    // Removes the expanded option list so it does not stay on screen over the shop
                    // view.
                    Object.Destroy(ExtensionMethods.FindDescendantObject(connectorThemeSelector.gameObject, "Dropdown List"));
                }
            }
            else
            {
                // Looks up the theme through the entry's id. For example, entry 1 gives
                // "for_all_eyes", which is then resolved through GameConstants.connectorThemes.
                WorldScript.instance.playerData.currentConnectorTheme = GameConstants.connectorThemes[storeValueID[value]];
                GameEvents.SignalConnectorColorsChanged();
            }
        });

        Button doneButton = ExtensionMethods.FindDescendantObject(rootCanvas, "OptimizationDone").GetComponent<Button>();
        doneButton.onClick.AddListener(() =>
        {
            ValuesToMapConf();
            GameStateManager.ExitStatus();
        });

        vibrationEnabled = ExtensionMethods.FindDescendantObject(canvasGroup, "rdbEnableVibration").GetComponent<Toggle>();
    }

    private void UpdateSliderTexts()
    {
        foreach (KeyValuePair<string, string> pair in SliderTextPairs)
        {
            float sliderValue = SliderFor(pair.Key).value;
            TextFor(pair.Value).text = sliderValue.ToString();
        }
    }

    private void MapConfToValues()
    {
        // Assigning a slider value also runs its listener, so loading pd.musicVolume here sets the
        // music source volume as well.
        SliderFor("MusicVolumeSlider").value = pd.musicVolume;
        SliderFor("EffectsVolumeSlider").value = WorldScript.instance.soundManager.effectSource.volume;
        vibrationEnabled.isOn = GameConstants.IS_VIBRATION_ENABLED;
        // The dropdown shows the entry whose theme id maps to the current theme (the first entry
        // when it is not offered). Before the theme row is first built there are no entries.
        if (storeValueID != null)
        {
            // FindIndex returns -1 when no listed id maps to the current theme, and Max turns that
            // into entry 0. Assigning a different index runs the dropdown listener, which
            // reapplies that entry's theme.
            connectorThemeSelector.value = System.Math.Max(0, storeValueID.FindIndex(id => GameConstants.connectorThemes.ContainsKey(id) && GameConstants.connectorThemes[id] == pd.currentConnectorTheme));
        }
    }

    public void ValuesToMapConf()
    {
        GameSettings settings = new GameSettings();
        settings.musicVolume = SliderFor("MusicVolumeSlider").value;
        settings.effectsvolume = SliderFor("EffectsVolumeSlider").value;
        settings.VibrationOn = vibrationEnabled.isOn;
        // Stores the dropdown index, not a theme id, so its meaning depends on which entries the
        // list held when Done was pressed.
        settings.connectorTheme = connectorThemeSelector.value;
        GameEvents.SignalGameSettingsChanged(settings);
    }

    private void GenerateConnectorDropdown()
    {
        ExtensionMethods.FindDescendantObject(canvasGroup, "connectorTheme").SetActive(true);
        connectorThemeSelector.ClearOptions();
        if (optionDataList != null)
        {
            optionDataList.Clear();
        }

        // Entries 0 and 1 are always Default and For All Eyes, and their ids sit at the same
        // positions in storeValueID.
        optionDataList = new List<string>();
        optionDataList.Add("Default");
        optionDataList.Add("For All Eyes");

        storeValueID = new List<string>();
        storeValueID.Add("default");
        storeValueID.Add("for_all_eyes");

        // While offline only the two fixed entries are offered. While online, owned packs follow,
        // and Customize always comes last.
        if (GameConstants.INTERNETCONNECTION_ENABLED)
        {
            if (GameConstants.OWN_ALL_COLOR_THEMES)
            {
                foreach (KeyValuePair<string, string> connectorThemeString in connectorThemeStrings)
                {
                    optionDataList.Add(connectorThemeString.Value);
                    storeValueID.Add(connectorThemeString.Key);
                }
            }
            else
            {
                // Adds only bought packs, in the order of pm.connectorPackIDs.
                foreach (string colorPackId in pm.connectorPackIDs)
                {
                    if (pm.IsProductBought(colorPackId))
                    {
                        Debug.Log("Found connection color with id: " + colorPackId);
                        optionDataList.Add(connectorThemeStrings[colorPackId]);
                        storeValueID.Add(colorPackId);
                    }
                }
            }
            optionDataList.Add("Customize");
            storeValueID.Add("customize");
        }

        connectorThemeSelector.AddOptions(optionDataList);
    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (newState == GameState.GAME_OPTIMIZATION)
        {
            GameEvents.SignalNavigationEvent("settings_open");
            pd = WorldScript.instance.playerData;
            if (pm == null)
            {
                pm = WorldScript.instance.purchaseManager;
            }
            GameEvents.SignalGamePaused(true);
            // When entered from any other state, the dropdown keeps its earlier entries.
            // storeValueID may still be null in that case, which is why MapConfToValues checks it.
            if (oldState == GameState.GALAXY_MAP || oldState == GameState.SHOP_VIEW)
            {
                GenerateConnectorDropdown();
            }
            else
            {
                ExtensionMethods.FindDescendantObject(canvasGroup, "connectorTheme").SetActive(false);
            }
            MapConfToValues();
        }
    }

    protected override void HandleExitingGameState(GameState oldState, GameState newState)
    {
        if (oldState == GameState.GAME_OPTIMIZATION)
        {
            GameEvents.SignalNavigationEvent("settings_close");
        }
    }
}
