using Steamworks.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LobbyDisplaySingleManager : MonoBehaviour
{
    [SerializeField] private Button JoinLobbyButton;
    [SerializeField] private TMP_Text LobbyName;
    [SerializeField] private TMP_Text Difficulty;
    [SerializeField] private TMP_Text PlayerCount;
    private ulong lobbyID;
    public int maxPlayers;
    public Lobby lobby;

    /// <summary>
    /// Sets the ui component visuals of this lobby display single object.
    /// </summary>
    /// <param name="lobbyName"></param>
    /// <param name="lobbyId"></param>
    /// <param name="difficulty"></param>
    /// <param name="players"></param>
    /// <param name="maxPlayers"></param>
    /// <param name="lobby"></param>
    public void SetCard(string lobbyName, ulong lobbyId, int difficulty, int players, int maxPlayers, Lobby lobby)
    {
        this.lobby = lobby;
        lobbyID = lobbyId;
        LobbyName.text = lobbyName;
        Difficulty.text = AnalyzeDifficulty(difficulty);
        PlayerCount.text = string.Format("{0}/{1}", players, maxPlayers);
    }

    /// <summary>
    /// Assigns a string based on a given difficulty.
    /// </summary>
    /// <param name="number"></param>
    /// <returns> Difficulty String </returns>
    private string AnalyzeDifficulty(int number)
    {
        switch (number)
        {
            case 1:
                return "Easy";
            case 2:
                return "Medium";
            case 3:
                return "Hard";
            case 4:
                return "Legendary";
            default:
                return "N/A";
        }
    }

    public void Start()
    {
        JoinLobbyButton.onClick.AddListener(OnJoinLobbyClick);
    }

    /// <summary>
    /// Attempts to join the selected lobby.
    /// </summary>
    private async void OnJoinLobbyClick()
    {
        if (await lobby.Join() == RoomEnter.Success)
        {
            gameObject.SetActive(false);
            Debug.Log("Successfully entered " + lobby.Owner.Name + "'s lobby");
        }

        else { Debug.Log("Could not join lobby from button"); }
    }
}
