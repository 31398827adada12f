/*
 * Builds the display settings menu from the resolutions the screen reports, and applies the one
 * the user picks. Awake groups Screen.resolutions under a "width x height" text key, with each
 * group holding one mode per refresh rate. It then fills the resolution list, selects the current
 * resolution, fills the refresh-rate list for that selection and sets the fullscreen toggle. OnGUI
 * reruns both list updates on every GUI event, so picking another resolution rebuilds the
 * refresh-rate options to match. Save reads the two selected labels back, maps them to a stored
 * Resolution and calls Screen.SetResolution.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuManager : MonoBehaviour 
{
    [SerializeField] private Button saveButton;
    [SerializeField] private Button backToMainMenuButton;
    [SerializeField] private Toggle fullscreenToggle;
    [SerializeField] private InteractiveDynamicList resolutionOptions;
    [SerializeField] private InteractiveDynamicList refreshRateOptions;

    /// <summary>
    /// Maps each "width x height" label to the modes of that size, at most one per refresh rate;
    /// the keys serve both as the resolution list's labels and as lookup keys when a selection is
    /// read back.
    /// </summary>
    private Dictionary<string, List<Resolution>> systemResolutionOptions;

    private void Awake() 
    {
        if (saveButton == null) { saveButton = EditorUtility.FindInChildren(gameObject, "Button_Save").GetComponent<Button>(); }
        if (backToMainMenuButton == null) { backToMainMenuButton = EditorUtility.FindInChildren(gameObject, "Button_BackToMainMenu").GetComponent<Button>(); }
        if (resolutionOptions == null) { resolutionOptions = EditorUtility.FindInChildren(EditorUtility.FindInChildren(gameObject, "ResolutionPanel"), "ListContent").GetComponent<InteractiveDynamicList>(); }
        if (refreshRateOptions == null) { refreshRateOptions = EditorUtility.FindInChildren(EditorUtility.FindInChildren(gameObject, "RefreshRatePanel"), "ListContent").GetComponent<InteractiveDynamicList>(); }
        if (fullscreenToggle == null) { fullscreenToggle = EditorUtility.FindInChildren(gameObject, "Toggle_Fullscreen").GetComponent<Toggle>(); }

        FetchSupportedSettings();
        SetCurrentSettings();

        saveButton.onClick.AddListener(OnSave);
        backToMainMenuButton.onClick.AddListener(OnBackToMainMenu);
    }

    private void FetchSupportedSettings() 
    {
        systemResolutionOptions = new Dictionary<string, List<Resolution>>();
        List<Resolution> resolutions = Screen.resolutions.ToList();
        // Reversed so that entries Screen.resolutions lists last are processed first; when two
        // modes match, the later-listed one is the one kept.
        resolutions.Reverse();

        for (int i = 0; i < resolutions.Count; i++) 
        {
            Resolution resolution = resolutions[i];

            // True when the group already holds a mode with the same refresh rate; such duplicates
            // are skipped.
            bool sameResolutionSameRefreshRate = false;
            // ResolutionGroup creates an empty group on first use, so this lookup also registers
            // the key. For example, with two 1920 x 1080 modes at 60 Hz, the second one seen finds
            // 60 already present.
            foreach (Resolution option in ResolutionGroup(resolution)) 
            {
                if (option.refreshRate == resolution.refreshRate) { sameResolutionSameRefreshRate = true; }
            }
            if (sameResolutionSameRefreshRate) { continue; }
            ResolutionGroup(resolution).Add(resolution);
        }
    }

    private List<Resolution> ResolutionGroup(Resolution resolutionOption) 
    {
        // An unknown key gets an empty list, so callers always receive a group.
        string key = Key(resolutionOption);
        if (!systemResolutionOptions.ContainsKey(key)) { systemResolutionOptions.Add(key, new List<Resolution>()); }
        return systemResolutionOptions[key];
    }

    private string Key(Resolution resolutionOption) 
    {
        return Key(resolutionOption.width, resolutionOption.height);
    }

    private string Key(int width, int height) 
    {
        // Produces labels such as "1920 x 1080"; SetCurrentSettings compares this exact text with
        // the item labels, so the format must stay the same in both places.
        return width + " x " + height;
    }

    private void SetCurrentSettings() 
    {
        // The resolution list must be filled before the current resolution can be matched against
        // its labels.
        UpdateResolutionOptions();

        // Select the current resolution option.
        string currentResolution = Key(Screen.width, Screen.height);
        bool anyResolutionOptionToggled = false;
        foreach (GameObject go in resolutionOptions.Items) 
        {
            if (currentResolution == EditorUtility.FindInChildren(go, "Text").GetComponent<Text>().text) 
            {
                go.GetComponent<Toggle>().isOn = true;
                anyResolutionOptionToggled = true;
                break;
            }
        }
        // If the current resolution isn't an option, just default to the first.
        if (!anyResolutionOptionToggled) { resolutionOptions.Items[0].GetComponent<Toggle>().isOn = true; }

        // This must run after a resolution item is toggled on, because it builds the refresh rates
        // of the active resolution item.
        UpdateRefreshRateOptions();

        // Select the current refresh rate option.
        string currentRefreshRate = Screen.currentResolution.refreshRate + " Hz.";
        bool anyRefreshRateOptionToggled = false;
        foreach (GameObject go in refreshRateOptions.Items) 
        {
            if (currentRefreshRate == EditorUtility.FindInChildren(go, "Text").GetComponent<Text>().text) 
            {
                go.GetComponent<Toggle>().isOn = true;
                anyRefreshRateOptionToggled = true;
                break;
            }
        }
        // If the current refresh rate isn't an option, just default to the first.
        if (!anyRefreshRateOptionToggled) { refreshRateOptions.Items[0].GetComponent<Toggle>().isOn = true; }

        // The fullscreen toggle is just as is.
        fullscreenToggle.isOn = Screen.fullScreen;
    }

    /// <summary>
    /// OnGUI can run several times per frame; each call brings the list counts and labels in line
    /// with the current data and selection.
    /// </summary>
    private void OnGUI() 
    {
        UpdateResolutionOptions();
        UpdateRefreshRateOptions();
    }

    private void UpdateResolutionOptions() 
    {
        // Make sure there as many graphical resolution options as resolution groups.
        while (resolutionOptions.Items.Count < systemResolutionOptions.Count) 
        {
            resolutionOptions.AddItem();
        }
        while (resolutionOptions.Items.Count > systemResolutionOptions.Count) 
        {
            resolutionOptions.RemoveItem();
        }

        // Sync the graphical options to the resolution groups.
        int i = 0;
        // Labels follow the dictionary's key enumeration, with item i getting the i-th key; the
        // count loops above guarantee an item for every key.
        foreach (string key in systemResolutionOptions.Keys) 
        {
            GameObject resolutionOption = resolutionOptions.Items[i];
            Text text = EditorUtility.FindInChildren(resolutionOption, "Text").GetComponent<Text>();
            text.text = key;
            i++;
        }
    }
    
    private void UpdateRefreshRateOptions() 
    {
        // Fetch the active resolution option.
        GameObject activeResolutionOption = resolutionOptions.ActiveItem();
        // With no resolution toggled on there is nothing to list, and the refresh-rate options are
        // left unchanged.
        if (activeResolutionOption == null) { return; }
        string key = EditorUtility.FindInChildren(activeResolutionOption, "Text").GetComponent<Text>().text;

        // Look up the refresh rates of that resolution option.
        List<Resolution> groupedResolutionOptions = systemResolutionOptions[key];

        // Make sure there as many graphical refresh rate options as refresh rate options.
        while (refreshRateOptions.Items.Count < groupedResolutionOptions.Count) 
        {
            refreshRateOptions.AddItem();
        }
        while (refreshRateOptions.Items.Count > groupedResolutionOptions.Count) 
        {
            // RemoveItem removes only the option that is on.
            refreshRateOptions.Items[0].GetComponent<Toggle>().isOn = true;
            refreshRateOptions.RemoveItem();
        }

        // Update the options to have matching labels.
        for (int i = 0; i < refreshRateOptions.Items.Count; i++) 
        {
            GameObject refreshRateOption = refreshRateOptions.Items[i];
            Text text = EditorUtility.FindInChildren(refreshRateOption, "Text").GetComponent<Text>();
            // Item i shows the i-th mode of the group, so the item order mirrors the group's
            // order.
            text.text = groupedResolutionOptions[i].refreshRate + " Hz.";
        }
    }

    private void OnSave() 
    {
        GameObject activeResolution = resolutionOptions.ActiveItem();
        if (activeResolution == null) { return; }
        GameObject activeRefreshRate = refreshRateOptions.ActiveItem();
        if (activeRefreshRate == null) { return; }

        string key = EditorUtility.FindInChildren(activeResolution, "Text").GetComponent<Text>().text;
        string refreshRateText = EditorUtility.FindInChildren(activeRefreshRate, "Text").GetComponent<Text>().text;
        // ExtractNumbers pulls the digits back out of the label: "60 Hz." yields "60", which is
        // parsed to 60.
        refreshRateText = EditorUtility.ExtractNumbers(refreshRateText)[0];
        int refreshRate = int.Parse(refreshRateText);

        List<Resolution> groupedResolutionOptions = systemResolutionOptions[key];
        // The group's first mode is the fallback when no mode has the chosen rate; duplicates were
        // skipped when grouping, so at most one mode matches.
        Resolution resolution = groupedResolutionOptions[0];
        foreach (Resolution r in groupedResolutionOptions) 
        {
            if (r.refreshRate == refreshRate) 
            {
                resolution = r;
            }
        }
        // Fullscreen is taken from the toggle's state at save time.
        Screen.SetResolution(resolution.width, resolution.height, fullscreenToggle.isOn, resolution.refreshRate);
    }
    
    private void OnBackToMainMenu() 
    {
        EditorOverseer.Instance.SwitchToCanvas(EditorOverseer.Instance.mainMenu);
    }
}
