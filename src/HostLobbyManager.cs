using DungeonDelvers.BaseNetwork;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HostLobbyManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField lobbyNameInput;
    [SerializeField] private Button privateButton;
    [SerializeField] private Button publicButton;
    [SerializeField] private Button easyButton;
    [SerializeField] private Button mediumButton;
    [SerializeField] private Button hardButton;
    [SerializeField] private Button legendaryButton;
    [SerializeField] private Button submitButton;
    public bool isPrivate { get; private set; }
    public int difficultyLevel { get; private set; }
    private readonly Vector3 origScale = Vector3.one;

    private void Awake()
    {
        isPrivate = true;
        SetPublic();
        difficultyLevel = 0;
        SetEasy();
    }

    private void OnEnable()
    {
        privateButton.onClick.AddListener(SetPrivate);
        publicButton.onClick.AddListener(SetPublic);
        easyButton.onClick.AddListener(SetEasy);
        mediumButton.onClick.AddListener(SetMedium);
        hardButton.onClick.AddListener(SetHard);
        legendaryButton.onClick.AddListener(SetLegendary);
        submitButton.onClick.AddListener(SubmitLobby);
    }

    private void OnDisable()
    {
        privateButton.onClick.RemoveListener(SetPrivate);
        publicButton.onClick.RemoveListener(SetPublic);
        easyButton.onClick.RemoveListener(SetEasy);
        mediumButton.onClick.RemoveListener(SetMedium);
        hardButton.onClick.RemoveListener(SetHard);
        legendaryButton.onClick.RemoveListener(SetLegendary);
        submitButton.onClick.RemoveListener(SubmitLobby);
    }

    /// <summary>
    /// Sends data from host lobby manager and steam networking manager to start a server using steam lobby.
    /// </summary>
    private void SubmitLobby()
    {
        Debug.Log("Submit Button Pressed");
        SteamNetworkManager.Instance.SetLobbyPreferences(lobbyNameInput.text, difficultyLevel, !isPrivate);
        SteamNetworkManager.Instance.InitiateHost();
    }

    /// <summary>
    /// Sets lobby as private and adjusts visuals.
    /// </summary>
    private void SetPrivate()
    {
        if (isPrivate) { return; }
        privateButton.transform.localScale *= 1.4f;
        publicButton.transform.localScale = origScale;
        isPrivate = true;
    }

    /// <summary>
    /// Sets lobby as public and adjusts visuals.
    /// </summary>
    private void SetPublic()
    {
        if (!isPrivate) { return; }
        publicButton.transform.localScale *= 1.4f;
        privateButton.transform.localScale = origScale;
        isPrivate = false;
    }

    /// <summary>
    /// Sets the lobby as a difficulty of legendary and adjusts visuals.
    /// </summary>
    private void SetLegendary()
    {
        if (difficultyLevel == 4) { return; }
        easyButton.transform.localScale = origScale;
        mediumButton.transform.localScale = origScale;
        hardButton.transform.localScale = origScale;
        legendaryButton.transform.localScale *= 1.4f;
        difficultyLevel = 4;
    }

    /// <summary>
    /// Sets the lobby as a difficulty of easy and adjusts visuals.
    /// </summary>
    private void SetEasy()
    {
        if (difficultyLevel == 1) { return; }
        easyButton.transform.localScale *= 1.4f;
        legendaryButton.transform.localScale = origScale;
        mediumButton.transform.localScale = origScale;
        hardButton.transform.localScale = origScale;
        difficultyLevel = 1;
    }

    /// <summary>
    /// Sets the lobby as a difficulty of medium and adjusts visuals.
    /// </summary>
    private void SetMedium()
    {
        if (difficultyLevel == 2) { return; }
        easyButton.transform.localScale = origScale;
        mediumButton.transform.localScale *= 1.4f;
        hardButton.transform.localScale = origScale;
        legendaryButton.transform.localScale = origScale;
        difficultyLevel = 2;
    }

    /// <summary>
    /// Sets the lobby as a difficulty of hard and adjusts visuals.
    /// </summary>
    private void SetHard()
    {
        if (difficultyLevel == 3) { return; }
        easyButton.transform.localScale = origScale;
        mediumButton.transform.localScale = origScale;
        legendaryButton.transform.localScale = origScale;
        hardButton.transform.localScale *= 1.4f;
        difficultyLevel = 3;
    }
}
