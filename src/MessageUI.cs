using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message panel: shows a text until its button closes it.
/// </summary>
public class MessageUI : MonoBehaviour
{
    public Text messageText;
    public Button closeButton;

    void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    public void Show(string text)
    {
        messageText.text = text;
        gameObject.SetActive(true);
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
