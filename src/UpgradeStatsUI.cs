/*
 * Each instance is one row in the upgrade list. InitUpgrade binds it to an upgrade record and
 * shows its name, price and icon. The button is enabled only while the upgrade is unbought and
 * affordable, and UnlockUpgrade spends the money and applies the upgrade.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeStatsUI : MonoBehaviour
{
    public GameData.Upgrade data { get; private set; }
    public Text nameText;
    public Text buttonText;
    public Image image;
    public Button UpgradeButton;

    /// <summary>
    /// Re-checks affordability each time the row is shown, since money may have changed; this is
    /// skipped until InitUpgrade has set data.
    /// </summary>
    private void OnEnable()
    {
        if (data != null)
        {
            UpgradeAvailable();
        }
    }

    public void InitUpgrade(GameData.Upgrade upgradeData)
    {
        data = upgradeData;
        nameText.text = data.Name;
        buttonText.text = data.PurchaseCost.ToString("C0", UIManager.CurrencyFormat);
        image.sprite = Resources.Load<Sprite>("Icons/" + data.Image);
        // Called directly so the button state is set right away, now that data exists.
        OnEnable();
    }

    public void UnlockUpgrade()
    {
        if (GameManager.I.CanBuy(data.PurchaseCost))
        {
            if (!data.Unlocked)
            {
                GameManager.I.SaveGame.Money -= data.PurchaseCost;
                data.Unlocked = true;
                buttonText.text = "Upgraded!";

                GameManager.I.SaveGame.Customers += data.ExtraCustomers;

                // First throws if no upgrade object on the bar has the upgrade's name.
                GameManager.I.ui.barUI.upgradeObjects.First(o => o.name == data.Name).SetActive(data.Unlocked);
            }
        }
    }

    private void UpgradeAvailable()
    {
        if (!data.Unlocked && GameManager.I.CanBuy(data.PurchaseCost))
        {
            UpgradeButton.interactable = true;
        }
        else
        {
            UpgradeButton.interactable = false;
            if (data.Unlocked)
            {
                buttonText.text = "Upgraded!";
            }
        }
    }
}
