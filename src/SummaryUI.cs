/*
 * Builds the end-of-quarter summary list and hands control back to the game when Continue is
 * pressed. StartQuarter empties the collected customer events, AddEvent collects them during the
 * quarter, and EndQuarter rebuilds the rows, so calls should go in that order each quarter. Rows
 * are clones of a prefab kept in lineUIs so the next EndQuarter can destroy them. Show and Hide
 * only toggle the panel's object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quarter summary panel: one row per settlement line, then per customer event, then the total.
/// </summary>
public class SummaryUI : MonoBehaviour
{
    public Transform SummaryListPanel;
    public SummaryLineItemUI SummaryLinePrefab;
    public Button continueButton;

    private List<SummaryLineItem> events = new List<SummaryLineItem>();
    private List<SummaryLineItemUI> lineUIs = new List<SummaryLineItemUI>();

    public class SummaryLineItem
    {
        public string item;
        public string amount;
        public string money;

        /// <summary>
        /// Formats money as currency with two decimals, using UIManager.CurrencyFormat.
        /// </summary>
        public SummaryLineItem(string item, string amount, float money)
            : this(item, amount, money.ToString("C2", UIManager.CurrencyFormat))
        {
        }

        public SummaryLineItem(string item, string amount, string money)
        {
            this.item = item;
            this.amount = amount;
            this.money = money;
        }
    }

    void Awake()
    {
        continueButton.onClick.AddListener(Continue);
    }

    /// <summary>
    /// Forgets the last quarter's customer events.
    /// </summary>
    public void StartQuarter()
    {
        events.Clear();
    }

    public void AddEvent(string name, float money)
    {
        // Event names go through LM._ and have an empty amount column.
        events.Add(new SummaryLineItem(LM._(name), string.Empty, money));
    }

    /// <summary>
    /// Replaces the last summary's rows.
    /// </summary>
    public void EndQuarter(List<SummaryLineItem> items, float quarterTotal)
    {
        foreach (var lineUI in lineUIs)
        {
            // Without destroying the old rows first, each summary would stack beneath the previous
            // one.
            Destroy(lineUI.gameObject);
        }
        lineUIs.Clear();

        foreach (var item in items)
        {
            AddLine(item);
        }
        foreach (var item in events)
        {
            AddLine(item);
        }
        // Unlike event names, "Total" is not passed through LM._.
        AddLine(new SummaryLineItem("Total", string.Empty, quarterTotal));
    }

    void AddLine(SummaryLineItem item)
    {
        var lineUI = Instantiate(SummaryLinePrefab);
        // Passing false keeps the clone's local layout when it is attached to the list.
        lineUI.transform.SetParent(SummaryListPanel, false);
        lineUI.itemText.text = item.item;
        lineUI.amountText.text = item.amount;
        lineUI.moneyText.text = item.money;
        lineUIs.Add(lineUI);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Continue()
    {
        GameManager.I.SummaryDone();
    }
}
