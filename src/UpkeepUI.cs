/*
 * Runs the upkeep shop. Start builds one UpkeepStatsUI row per upkeep in the save and subscribes
 * to each row's count changes. UpdateSummary rebuilds the order, total and money labels and caches
 * the total, and PurchaseAll buys every pending count at once if that cached total is affordable.
 * Every time the panel is enabled, all counts reset to zero.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UpkeepUI : MonoBehaviour
{
    public Transform UpkeepListPanel;
    public UpkeepStatsUI UpkeepPrefab;
    public Text totalSummaryText;
    public Text totalCostText;
    public Text moneyText;

    public Button closeButton;
    public Button purchaseButton;

    private List<UpkeepStatsUI> upkeepUIs = new List<UpkeepStatsUI>();

    private float totalCost;

    // Use this for initialization
    void Start()
    {
        CreateUpkeeps(GameManager.I.SaveGame.Upkeeps);
        closeButton.onClick.AddListener(Close);
        purchaseButton.onClick.AddListener(PurchaseAll);
    }

    void OnEnable()
    {
        foreach (var upkeepUI in upkeepUIs)
        {
            // Setting PurchaseAmount does not raise the rows' update event, so the summary is
            // refreshed explicitly below. On the first enable, which Unity runs before Start, the
            // list is still empty and the summary reads No purchases at $0.00.
            upkeepUI.PurchaseAmount = 0;
        }
        UpdateSummary();
    }

    void CreateUpkeeps(List<GameData.Upkeep> upkeepList)
    {
        foreach (GameData.Upkeep upkeepData in upkeepList)
        {
            var upkeepUI = Instantiate(UpkeepPrefab);
            upkeepUI.transform.SetParent(UpkeepListPanel, false);
            upkeepUI.InitUpkeep(upkeepData);
            upkeepUIs.Add(upkeepUI);
            upkeepUI.OnUpkeepAmountUpdated += UpdateSummary;
        }
    }

    void Close()
    {
        GameManager.I.ClipboardHide();
    }

    void PurchaseAll()
    {
        // totalCost is the value cached by the last UpdateSummary, which runs on every count
        // change.
        if (GameManager.I.CanBuy(totalCost))
        {
            foreach (var upkeepUI in upkeepUIs)
            {
                upkeepUI.Purchase();
            }
            GameManager.I.ClipboardHide();
        }
    }

    void UpdateSummary()
    {
        totalCost = 0f;
        var sb = new StringBuilder();
        foreach (var upkeepUI in upkeepUIs)
        {
            if (upkeepUI.PurchaseAmount > 0)
            {
                sb.AppendFormat("{0}x {1}\n", upkeepUI.PurchaseAmount, upkeepUI.data.Name);
                // Two units of an upkeep costing 5 and one unit of another costing 12 give a 2x
                // line and a 1x line with their names and a total of 22, shown as $22.00.
                totalCost += upkeepUI.data.PurchaseCost*upkeepUI.PurchaseAmount;
            }
        }
        if (sb.Length > 0)
        {
            totalSummaryText.text = sb.ToString();
        }
        else
        {
            totalSummaryText.text = "No purchases";
        }
        totalCostText.text = totalCost.ToString("C2", UIManager.CurrencyFormat);
        moneyText.text = GameManager.I.SaveGame.Money.ToString("C2", UIManager.CurrencyFormat);
        bool canPurchase = GameManager.I.CanBuy(totalCost);
        totalCostText.color = canPurchase ? Color.black : Color.red;
        // When the total is not affordable, it turns red and the purchase button is disabled.
        purchaseButton.interactable = canPurchase;
    }
}
