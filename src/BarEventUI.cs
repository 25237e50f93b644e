/*
 * Drives the bar event popup. Either event kind is reduced to a name, a text and choice labels,
 * which fill the info panel and a fixed set of choice slots. Each slot's button raises
 * OnChoiceSelected with its index. ShowResult then swaps the info panel for the result panel, and
 * the continue button wired in Start hides the popup and calls GameManager.I.EventDone.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BarEventUI : MonoBehaviour
{
    public GameObject eventPanelBackground;
    public GameObject eventInfoPanel;
    public GameObject eventResultPanel;
    public Text eventName;
    public Text eventText;
    public Text eventResultText;
    public Button eventResultContinueButton;

    public BarEventChoiceUI[] eventChoiceUIs;

    public delegate void BarEventChoiceSelected(int choice);

    public event BarEventChoiceSelected OnChoiceSelected;

    // Use this for initialization
    private void Start()
    {
        eventResultContinueButton.onClick.AddListener(ResultDismissed);
    }

    public void ShowEvent(MajorBarEvent majorBarEvent)
    {
        ShowEvent(majorBarEvent.name, majorBarEvent.text, majorBarEvent.choices.Select(choice => choice.text).ToArray());
    }

    public void ShowEvent(MinorBarEvent minorBarEvent)
    {
        ShowEvent(minorBarEvent.name, minorBarEvent.text, minorBarEvent.choices.Select(choice => choice.text).ToArray());
    }

    private void ShowEvent(string name, string text, string[] choices)
    {
        eventPanelBackground.SetActive(true);
        eventInfoPanel.SetActive(true);

        eventName.text = LM._(name);
        eventText.text = LM._(text);
        eventResultText.text = string.Empty;

        // Loops over the slots, not the choices, so choices beyond the slot count are never shown,
        // and unused slots are hidden and cleared.
        for (int i = 0; i < eventChoiceUIs.Length; i++)
        {
            if (i < choices.Length)
            {
                eventChoiceUIs[i].gameObject.SetActive(true);
                eventChoiceUIs[i].choiceText.text = LM._(choices[i]);

                // Buttons are rewired only if something has subscribed by the time the event is
                // shown; otherwise a slot keeps whatever listener it had before.
                if (OnChoiceSelected != null)
                {
                    // Copying i gives each lambda its own index; capturing the loop variable
                    // directly would make every button report the final value of i.
                    int choiceIndex = i;
                    // Clearing first stops listeners from piling up as the same slots are reused
                    // for later events.
                    eventChoiceUIs[i].choiceButton.onClick.RemoveAllListeners();
                    eventChoiceUIs[i].choiceButton.onClick.AddListener(() => OnChoiceSelected.Invoke(choiceIndex));
                }
            }
            else
            {
                eventChoiceUIs[i].gameObject.SetActive(false);
                eventChoiceUIs[i].choiceText.text = string.Empty;
            }
        }
    }

    public void ShowResult(MajorBarEventResult result)
    {
        eventInfoPanel.SetActive(false);
        eventResultPanel.SetActive(true);

        eventResultText.text = LM._(result.text);
    }

    public void ShowResult(MinorBarEventResult result)
    {
        eventInfoPanel.SetActive(false);
        eventResultPanel.SetActive(true);

        // Build text from result.
        var sb = new StringBuilder();
        sb.AppendLine(LM._(result.text));
        sb.AppendLine(string.Empty);

        // Each effect line appears only when non-zero, and money is compared approximately after a
        // float cast; with CurrencyFormat a money effect of -50 prints as Money: -$50.00.
        if (!Mathf.Approximately((float)result.moneyEffect, 0f))
            sb.AppendLine("Money: " + result.moneyEffect.ToString("C2", UIManager.CurrencyFormat));
        if (result.custEffect != 0)
            sb.AppendLine("Customers: " + result.custEffect);
        if (result.polEffect != 0)
            sb.AppendLine("Politics: " + result.polEffect);

        eventResultText.text = sb.ToString();
    }

    private void ResultDismissed()
    {
        eventPanelBackground.SetActive(false);
        eventResultPanel.SetActive(false);

        GameManager.I.EventDone();
    }
}
