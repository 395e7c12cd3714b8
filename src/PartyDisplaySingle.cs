using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PartyDisplaySingle : MonoBehaviour
{
    [SerializeField] private TMP_Text playerName;
    [SerializeField] private Image readyImage;

    /// <summary>
    /// Sets the card on a party display single.
    /// </summary>
    /// <param name="playerName"></param>
    /// <param name="readyStatus"></param>
    public void SetCard(string playerName, bool readyStatus)
    {
        this.playerName.text = playerName;
        SetReady(readyStatus);
    }

    /// <summary>
    /// Sets the ready status of a party display single.
    /// </summary>
    /// <param name="readyStatus"></param>
    public void SetReady(bool readyStatus)
    {
        if (readyStatus)
        {
            Debug.Log("Setting party member ready");
            readyImage.color = Color.green;
        }

        else
        {
            Debug.Log("Setting party member not ready");
            readyImage.color = Color.red;
        }
    }
}
