/*
 * Runs the lobby chat box. The slash key focuses the input field, and a submitted line is prefixed
 * with the local player's name and sent through NetworkChatManager. Every message the server
 * broadcasts comes back through the static OnChatMessageRecieved event and is shown as a card. The
 * isChatting flag, the shared ApplicationController typing flag and the placeholder visibility are
 * switched together when chatting starts and when the field is deselected. Repeats of one message
 * are dropped after a limit, and the number of cards is trimmed to maxChatCount.
 */
using DungeonDelvers.BaseNetwork;
using DungeonDelvers.Data;
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class LobbyChatManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField textImputField;
    [SerializeField] private GameObject chatSingle;
    [SerializeField] private GameObject chatContainer;
    [SerializeField] private GameObject placeholder;

    [SerializeField] private int chatTimer;
    [SerializeField] private int maxChatCount;
    /// <summary>
    /// Cards in the order they were added, so index 0 is always the oldest card and the one removed
    /// when trimming.
    /// </summary>
    private List<GameObject> textChatList = new List<GameObject>();

    private NetworkChatManager chatManager;
    private int spamCount;
    private string localPlayerName;
    private string lastMessageSent;
    private TMP_Text placeholderText;
    private bool isChatting;

    void Awake()
    {

        placeholderText = placeholder.GetComponent<TMP_Text>();
        chatManager = NetworkChatManager.Instance;
        // The name is cached once here and prefixed to every outgoing message by
        // OnLocalChatSubmitted.
        localPlayerName = PlayerDataManager.Instance.LocalPlayerData.PlayerName;


        if (placeholderText == null)
            Debug.Log("placeholderText is null");

        if (chatManager == null)
            Debug.Log("chatManager is null");

        if (localPlayerName == string.Empty)
        {
            Debug.Log("localPlayerName is empty");
        }

        ResetChat();
        // The event is static, so OnDisable unsubscribes to keep a disabled instance from still
        // adding cards.
        NetworkChatManager.OnChatMessageRecieved += OnChatMessageRecievedFromServer;
        textImputField.onSubmit.AddListener(OnLocalChatSubmitted);
        textImputField.onDeselect.AddListener(OnDeselected);


    }
    public void OnDisable()

    {
        textImputField.onSubmit.RemoveAllListeners();
        textImputField.onDeselect.RemoveAllListeners();
        NetworkChatManager.OnChatMessageRecieved -= OnChatMessageRecievedFromServer;
    }
    private void ResetChat()
    {
        textChatList.Clear();
        isChatting = false;
        lastMessageSent = string.Empty;
        spamCount = 0;
    }
    public void OnDeselected(string args)
    {
        if (isChatting)
        {
            Debug.Log("Deactivated Chat");
            ApplicationController.Instance.isTyping = false;
            textImputField.DeactivateInputField();
            textImputField.text = null;
            isChatting = false;
            placeholderText.enabled = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Slash) && !isChatting)
        {
            ActivateChatting();
        }
        // Escape closes chat at any time, while Backspace closes it only once the field is empty;
        // DeactivateChatting ignores the call when chat is not active.
        if ((Input.GetKeyDown(KeyCode.Backspace) && textImputField.text == string.Empty && isChatting) || Input.GetKeyDown(KeyCode.Escape))
        {
            DeactivateChatting();
        }
    }
    private void OnChatMessageRecievedFromServer(string message)
    {
        // lastMessageSent holds the last message received, and only a different message resets the
        // count. With maxChatCount 3 and "hi" arriving four times in a row, the second and third
        // raise spamCount to 1 and 2 and are shown, and the fourth reaches 3 and is dropped.
        if (message.Equals(lastMessageSent))
        {
            spamCount++;
            if (spamCount >= maxChatCount)
            {
                Debug.Log("DONT SPAM THE CHAT");
                return;
            }
        }
        else
        {
            spamCount = 0;
        }
        AddChatCard(message);
        lastMessageSent = message;
    }
    public void DeactivateChatting()
    {
        if (isChatting)
        {
            ApplicationController.Instance.isTyping = false;

            // Clearing the EventSystem selection deselects the input field, which raises
            // onDeselect so that OnDeselected clears isChatting, the text and the placeholder
            // state.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

    }
    public void ActivateChatting()
    {
        if (!isChatting)
        {
            ApplicationController.Instance.isTyping = true;
            textImputField.ActivateInputField();
            Debug.Log("Activated Chat");
            isChatting = true;
            placeholderText.enabled = false;
        }
    }
    private void OnLocalChatSubmitted(string chat)
    {
        // Blank or whitespace-only input is not sent, but it still closes the chat.
        if (!string.IsNullOrWhiteSpace(chat))
        {
            chat = localPlayerName + ": " + chat;
            chatManager.SendMessageToServerRpc(chat);
        }
        DeactivateChatting();
    }
    private void AddChatCard(string chat)
    {
        try
        {
            GameObject clone = Instantiate(chatSingle, chatContainer.transform);
            TMP_Text cardText = clone.GetComponentInChildren<TMP_Text>();
            // With rich text off, tags typed by players are shown as literal text instead of being
            // applied as formatting.
            cardText.richText = false;
            cardText.text = chat;
            textChatList.Add(clone);
        }

        catch (System.Exception error)
        {
            Debug.Log(error);
        }
        // This runs even if creating the card threw. With maxChatCount 3, adding a fourth card
        // destroys and removes the first.
        if (textChatList.Count > maxChatCount)
        {
            Destroy(textChatList[0]);
            textChatList.RemoveAt(0);

        }
    }

}
