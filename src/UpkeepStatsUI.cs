/*
 * Each instance is one row in the upkeep shop. Its add and subtract buttons change a pending
 * purchase count, and the labels preview the stock and cost that count would give. Each button
 * change raises OnUpkeepAmountUpdated so the list can recompute its total, and Purchase later
 * applies the count to the upkeep record and the money.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpkeepStatsUI : MonoBehaviour
{
    private static readonly Color purchaseColor = new Color(0f, 0.5f, 0f);

    public GameData.Upkeep data { get; private set; }
    public Text nameText;
    public Image image;
    public Text currentAmountText;
    public Text purchaseAmountText;
    public Text purchaseCostText;
    public Button addButton;
    public Button subtractButton;

    private int purchaseAmount;

    public int PurchaseAmount
    {
        get { return purchaseAmount; }
        // Setting the count always redraws the labels but does not raise OnUpkeepAmountUpdated;
        // only the buttons do.
        set
        {
            purchaseAmount = value;
            UpdateUpkeepUI();
        }
    }

    public delegate void UpkeepAmountUpdated();

    public event UpkeepAmountUpdated OnUpkeepAmountUpdated;

    private void OnEnable()
    {
        if (data != null)
        {
            PurchaseAmount = 0;
        }
    }

    public void InitUpkeep(GameData.Upkeep upkeepGameData)
    {
        data = upkeepGameData;
        nameText.text = data.Name;

        image.sprite = Resources.Load<Sprite>("Icons/" + data.Image);
        image.SetNativeSize();

        addButton.onClick.AddListener(AddUpkeep);
        subtractButton.onClick.AddListener(SubtractUpkeep);

        // Calling OnEnable here resets the count to zero and fills the labels, now that data is
        // set.
        OnEnable();
    }

    private void AddUpkeep()
    {
        PurchaseAmount++;
        if (OnUpkeepAmountUpdated != null)
        {
            OnUpkeepAmountUpdated();
        }
    }

    private void SubtractUpkeep()
    {
        if (PurchaseAmount > 0)
        {
            PurchaseAmount--;
            if (OnUpkeepAmountUpdated != null)
            {
                OnUpkeepAmountUpdated();
            }
        }
    }

    private void UpdateUpkeepUI()
    {
        // With Owned 20, PurchaseSize 10, a count of 2 and PurchaseCost 5, the labels read 40 (in
        // green), 2 and $10.00.
        currentAmountText.text = (data.Owned + (PurchaseAmount*data.PurchaseSize)).ToString();
        currentAmountText.color = PurchaseAmount > 0 ? purchaseColor : Color.black;
        purchaseAmountText.text = PurchaseAmount.ToString();
        purchaseCostText.text = (PurchaseAmount*data.PurchaseCost).ToString("C2", UIManager.CurrencyFormat);
    }

    public void Purchase()
    {
        // Affordability is not checked here; UpkeepUI.PurchaseAll checks the combined cost before
        // calling this on every row.
        if (PurchaseAmount > 0)
        {
            data.Owned += PurchaseAmount*data.PurchaseSize;
            GameManager.I.SaveGame.Money -= PurchaseAmount*data.PurchaseCost;
            PurchaseAmount = 0;
        }
    }
}
