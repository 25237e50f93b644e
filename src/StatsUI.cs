/*
 * Refreshes the stats display from GameManager.I.SaveGame. UpdateAll redraws money, the politics
 * bar and the fill and count of each upkeep, and keeps no state of its own between calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsUI : MonoBehaviour
{
    public Text moneyText;
    public Image moneyFill;
    public Image politicsFill;
    public Text liquorText;
    public Image liquorFill;
    public Text beerText;
    public Image beerFill;
    public GameObject[] glasses;

    public void UpdateAll()
    {
        UpdateMoney();
        UpdatePolitics();
        UpdateUpkeep();
    }

    private void UpdateMoney()
    {
        float money = GameManager.I.SaveGame.Money;
        moneyText.text = money.ToString("C0", UIManager.CurrencyFormat);
        // Negative money pins the bar at empty, and money above MAX_MONEY pins it at full.
        moneyFill.fillAmount = Mathf.Clamp01(money / GameManager.MAX_MONEY);
    }

    private void UpdatePolitics()
    {
        politicsFill.fillAmount = Mathf.Clamp01((float) GameManager.I.SaveGame.Politics / GameManager.MAX_POLITICS);
    }

    private void UpdateUpkeep()
    {
        foreach (GameData.Upkeep upkeep in GameManager.I.SaveGame.Upkeeps)
        {
            float fill = (float) upkeep.Owned/upkeep.OwnedMax;
            // Upkeeps whose name matches none of the three cases leave the display untouched.
            switch (upkeep.Name)
            {
                case GameManager.UPKEEP_LIQUOR:
                    liquorFill.fillAmount = fill;
                    liquorText.text = upkeep.Owned.ToString();
                    break;
                case GameManager.UPKEEP_BEER:
                    beerFill.fillAmount = fill;
                    beerText.text = upkeep.Owned.ToString();
                    break;
                case GameManager.UPKEEP_GLASSES:
                    for (var i = 0; i < glasses.Length; i++)
                    {
                        // Each glass is a threshold: with OwnedMax 10 and Owned 15, glasses 0 and
                        // 1 show (15 > 0, 15 > 10), and glass 2 does not (15 > 20 is false).
                        glasses[i].SetActive(upkeep.Owned > i*upkeep.OwnedMax);
                    }
                    break;
            }
        }
    }
}
