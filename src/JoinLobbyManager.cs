using Steamworks.Data;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class JoinLobbyManager : MonoBehaviour
{
    [SerializeField] private GameObject lobbyDisplaySingle;
    [SerializeField] private GameObject container;
    private LobbyQuery lobbyQuery;
    private readonly List<GameObject> currentLobbyList = new();
    private LobbyDisplaySingleManager displayScript;
    private Vector2 originalSizeDelta;
    private GameObject newDisplaySingle;
    private Vector2 containerSizeDelta;
    private int difficulty;
    private int queryCount;

    // Start is called before the first frame update
    void Start()
    {
        containerSizeDelta = container.GetComponent<RectTransform>().sizeDelta;
        originalSizeDelta = containerSizeDelta;
        CreateCardsFromList();
    }

    /// <summary>
    /// Resets the lobby display to display updated lobbies.
    /// </summary>
    public void Refresh()
    {
        containerSizeDelta = originalSizeDelta;

        foreach (GameObject display in currentLobbyList)
        {
            Destroy(display);
        }

        container.GetComponent<RectTransform>().sizeDelta = containerSizeDelta;
        currentLobbyList.Clear();
        CreateCardsFromList();
    }

    /// <summary>
    /// Uses a steam query to find applicable lobbies based on filters. Creates a card for each lobby based on its lobby data.
    /// </summary>
    private async void CreateCardsFromList()
    {
        int query = ++queryCount;
        lobbyQuery.WithMaxResults(10);
        Lobby[] lobbies = await lobbyQuery.RequestAsync();
        // A Refresh made while this query waited has cleared the list and asked again.
        if (query != queryCount) return;
        if (lobbies != null)
        {
            foreach (Lobby lobby in lobbies)
            {
                difficulty = ASCIIToInt(lobby.GetData("level").ToIntArray().FirstOrDefault());
                newDisplaySingle = Instantiate(lobbyDisplaySingle, container.transform);
                displayScript = newDisplaySingle.GetComponent<LobbyDisplaySingleManager>();
                displayScript.SetCard(lobby.GetData("name"), lobby.Id, difficulty, lobby.MemberCount, lobby.MaxMembers, lobby);
                containerSizeDelta.y += newDisplaySingle.GetComponent<RectTransform>().sizeDelta.y;
                currentLobbyList.Add(newDisplaySingle);
            }
        }

        else
        {
            Debug.Log("No matching lobbies found.");
        }
        container.GetComponent<RectTransform>().sizeDelta = containerSizeDelta;
    }

    /// <summary>
    /// Converts ASCII value to int.
    /// </summary>
    /// <param name="asciiValue"></param>
    /// <returns> Int representation of asciiValue. </returns>
    private int ASCIIToInt(int asciiValue)
    {
        if (asciiValue >= 48 && asciiValue <= 57)
        {
            return asciiValue - 48;
        }
        else
        {
            return -1;
        }
    }
}
