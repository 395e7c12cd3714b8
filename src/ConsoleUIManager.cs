/*
 * Mirrors Unity log messages into a scrolling on-screen list, with one instantiated row per
 * message, red for errors and exceptions and white for everything else. Awake claims the static
 * Instance, hooks Application.logMessageReceived and the two buttons, and keeps the object alive
 * across scene loads; OnDisable removes those hooks. Rows are kept in consoleInputs oldest first.
 * The container's height grows by a fixed 75 for each row so the layout can fit them, and it
 * shrinks by the same amount when the oldest row is trimmed after the count passes
 * maxConsoleInputs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConsoleUIManager : MonoBehaviour
{
    [SerializeField] private GameObject consoleDisplaySingle;
    [SerializeField] private RectTransform container;
    /// <summary>
    /// Number of rows kept before the oldest is dropped; at 0, each message's row is created and
    /// then removed in the same call.
    /// </summary>
    [SerializeField] private int maxConsoleInputs;
    [SerializeField] private Button clearListButton;
    [SerializeField] private Button hideConsoleManagerButton;
    [SerializeField] private GameObject consoleDisplayContainer;

    private readonly List<GameObject> consoleInputs = new();
    private Vector2 containerSizeDelta;
    private float originalHeight;
    private bool isActive = true;
    private GameObject displayToBeRemoved;
    private bool isError;
    private TMP_Text displayText;
    public static ConsoleUIManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null) { Instance = this; }
        else { Destroy(gameObject); }

        // Set up container size reference
        containerSizeDelta = container.sizeDelta;
        // Height added per row, not read from the prefab; with maxConsoleInputs at 5, a full list
        // adds 375 to the starting height.
        originalHeight = 75f;

        // Add listeners
        Application.logMessageReceived += OnLogMessageRecieved;
        clearListButton.onClick.AddListener(OnClearListButtonClick);
        hideConsoleManagerButton.onClick.AddListener(OnSetShowOrHide);
        DontDestroyOnLoad(gameObject);
    }

    private void OnSetShowOrHide()
    {
        if (!isActive)
        {
            isActive = true;
            consoleDisplayContainer.SetActive(true);
            hideConsoleManagerButton.GetComponentInChildren<TMP_Text>().text = "X";
        }

        else
        {
            isActive = false;
            consoleDisplayContainer.SetActive(false);
            hideConsoleManagerButton.GetComponentInChildren<TMP_Text>().text = "V";
        }
    }

    private void OnClearListButtonClick()
    {
        foreach (GameObject gameObject in consoleInputs)
        {
            Destroy(gameObject);
        }

        // Height is set to 0 rather than back to the size read in Awake, so later rows add 75 each
        // starting from zero.
        containerSizeDelta.y = 0;
        container.sizeDelta = containerSizeDelta;

        consoleInputs.Clear();
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= OnLogMessageRecieved;
        clearListButton.onClick.RemoveListener(OnClearListButtonClick);
        hideConsoleManagerButton.onClick.RemoveListener(OnSetShowOrHide);
    }

    private void OnLogMessageRecieved(string condition, string stackTrace, LogType type)
    {
        // Determine Message type
        isError = type == LogType.Error || type == LogType.Exception;

        // Create console and get text reference
        GameObject displaySingle = Instantiate(consoleDisplaySingle, container.transform);
        displayText = displaySingle.GetComponentInChildren<TMP_Text>();

        // Destroy if something went wrong
        if (displayText == null) { Destroy(displaySingle); return; }

        // Set text and color
        displayText.text = condition;
        // Only Error and Exception turn red; warnings and asserts stay white.
        displayText.color = isError ? Color.red : Color.white;

        // Add to list of objects
        consoleInputs.Add(displaySingle);
        containerSizeDelta.y += originalHeight;

        // Remove any extra inputs beyond set max
        if (consoleInputs.Count > maxConsoleInputs)
        {
            // Rows are appended, so index 0 is the oldest; with a max of 3, a fourth message drops
            // the first row and the height nets out unchanged.
            displayToBeRemoved = consoleInputs[0];
            consoleInputs.RemoveAt(0);
            Destroy(displayToBeRemoved);
            containerSizeDelta.y -= originalHeight;
        }

        // Update container height to accommodate new input
        container.sizeDelta = containerSizeDelta;
    }
}
