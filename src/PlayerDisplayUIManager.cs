/*
 * Shows the stored local player name as the name field's placeholder and saves any non-empty name
 * the player finishes editing through PlayerDataManager.
 */
using DungeonDelvers.BaseNetwork;
using DungeonDelvers.Data;
using TMPro;
using UnityEngine;

public class PlayerDisplayUIManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField playerNameField;
    [SerializeField] private TMP_Text nameDisplayPlaceholder;
    [SerializeField] private TMP_Text nameDisplayInput;

    private string localPlayerName;

    void Awake()
    {

        localPlayerName = PlayerDataManager.Instance.LocalPlayerData.PlayerName;

        nameDisplayPlaceholder.text = localPlayerName;
        playerNameField.onEndEdit.AddListener(OnNameChanged);
    }

    private void OnNameChanged(string name)
    {
        // An empty edit is not saved, so clearing the field keeps the stored name.
        if (name != string.Empty)
        {
            Debug.Log("Saving new name: " + name);
            PlayerDataManager.Instance.SaveChangedName(name);
        }
    }
}
