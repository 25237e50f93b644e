/*
 * Shows a newspaper panel with the current quarter's month and year and a headline looked up by
 * year through LM._, and hides it from a close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewspaperUI : MonoBehaviour
{
    public Button closeButton;
    public GameObject newsPanel;
    public Text dateText;
    public Text headlineText;

    /// <summary>
    /// Indexed directly by SaveGame.Quarter, so 1 to 4 give Jan, Apr, July and Oct.
    /// </summary>
    public static readonly string[] QUARTER_MONTH_LOOKUP = { "Jan", "Jan", "Apr", "July", "Oct" };

    // Use this for initialization
    void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    public void NewsClick()
    {
        if (enabled)
        {
            dateText.text = QUARTER_MONTH_LOOKUP[GameManager.I.SaveGame.Quarter] + " " + GameManager.I.SaveGame.Year;
            headlineText.text = LM._("N." + GameManager.I.SaveGame.Year);
            newsPanel.SetActive(true);
        }
    }

    void Close()
    {
        newsPanel.SetActive(false);
    }
}
