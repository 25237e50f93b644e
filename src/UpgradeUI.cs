/*
 * Builds the upgrade list once in Start, with one UpgradeStatsUI per upgrade in the save and each
 * button wired to its own row's UnlockUpgrade; the close button hides the clipboard.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour
{
    public Transform UpgradeListPanel;
    public UpgradeStatsUI UpgradePrefab;

    public Button closeButton;

    void Start()
    {
        CreateUpgrades(GameManager.I.SaveGame.Upgrades);
        closeButton.onClick.AddListener(Close);
    }

    void CreateUpgrades(List<GameData.Upgrade> upgradeList)
    {
        foreach (GameData.Upgrade upgrade in upgradeList)
        {
            var upgradeUI = Instantiate(UpgradePrefab);
            // Passing false keeps the prefab's local layout under the list panel instead of
            // preserving its world position.
            upgradeUI.transform.SetParent(UpgradeListPanel, false);
            upgradeUI.InitUpgrade(upgrade);
            upgradeUI.UpgradeButton.onClick.AddListener(upgradeUI.UnlockUpgrade);
        }
    }

    void Close()
    {
        GameManager.I.ClipboardHide();
    }
}
