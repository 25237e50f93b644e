/*
 * Holds the three text labels of one summary row: item, amount and money.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummaryLineItemUI : MonoBehaviour
{
    public Text itemText;
    public Text amountText;
    public Text moneyText;
}
