/*
 * Switches the main menu between three panels: the main options, the play options and the host
 * lobby options. It does this by toggling each panel's active state from button handlers. Start
 * shows only the main options and wires the handlers, and OnDestroy removes the play, quit and
 * settings handlers.
 */
using DungeonDelvers.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIManager : MonoBehaviour
{
    [SerializeField] private GameObject MainMenuOptions;
    [SerializeField] private GameObject PlayOptions;
    [SerializeField] private GameObject HostLobbyOptions;

    [SerializeField] private Button playButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button quitButton;

    [SerializeField] private Button soloPlayButton;
    [SerializeField] private Button hostLobbyButton;
    [SerializeField] private Button joinLobbyButton;
    

    void Start()
    {
        HostLobbyOptions.SetActive(false);
        PlayOptions.SetActive(false);
        MainMenuOptions.SetActive(true);

        playButton.onClick.AddListener(OnPlayButtonClick);
        quitButton.onClick.AddListener(Quit);
        settingsButton.onClick.AddListener(OnSettingsButtonClick);

        hostLobbyButton.onClick.AddListener(OnHostLobbyClick);
    }

    private void OnHostLobbyClick()
    {
        // Hides both other panels so that only the host lobby options stay visible.
        MainMenuOptions.SetActive(false);
        PlayOptions.SetActive(false);
        HostLobbyOptions.SetActive(true);

    }

    private void OnSettingsButtonClick()
    {
        Debug.Log("Settings");
    }

    private void OnPlayButtonClick()
    {

        // Only the play and main panels are switched here, and the host lobby panel keeps its
        // current state.
        PlayOptions.SetActive(true);

        MainMenuOptions.SetActive(false);

    }
    private void OnDestroy()
    {
        playButton.onClick.RemoveListener(OnPlayButtonClick);
        quitButton.onClick.RemoveListener(Quit);
        settingsButton.onClick.RemoveListener(OnSettingsButtonClick);
    }

    private void Quit()
    {
        // Application.Quit closes a built player and has no effect inside the Unity editor.
        Application.Quit();
    }
}
