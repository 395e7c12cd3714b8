using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private TMP_Dropdown dropdownWithoutPlaceholder;

    [SerializeField]
    private TMP_Dropdown dropdownWithPlaceholder;

    /// <summary>
    /// OnButtonClick event should be hooked up to the Button Click event.
    /// 
    /// Checks whether dropdown has value selected and if it has
    /// shows the selected values inside text element.
    /// 
    /// Otherwise it will show error message.
    /// </summary>
    public void OnButtonClick()
    {
        // A value of -1 means nothing was chosen. Only the placeholder dropdown is checked; the
        // other's index is always printed.
        text.text = dropdownWithPlaceholder.value > -1 ? $"Selected values:\n{dropdownWithoutPlaceholder.value} - {dropdownWithPlaceholder.value}" : "Error: Please make a selection";
    }

}
