/*
 * Holds references to the other UI components and popups, plus a shared currency format used for
 * money labels across them. UpdateUI runs once in Start and can be called again; it copies the bar
 * name and calendar date from GameManager.I.SaveGame and then has StatsUI redraw its bars.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public BarUI barUI;
    public StatsUI statsUI;
    public SummaryUI summaryUI;
    public MessageUI messageUI;
    public PianoUI pianoUI;
    public NewspaperUI newsUI;

    // Main popups
    public GameObject ClipboardPanel;
    public GameObject BarNamePanel;
    public GameObject LosePanel;
    public GameObject loseMoneyText;
    public GameObject losePoliceText;
    public GameObject WinPanel;

    // Miscs
    public Text calendarDateText;

    // http://stackoverflow.com/a/12418851
    public static readonly NumberFormatInfo CurrencyFormat = CreateCurrencyFormat();

    private static NumberFormatInfo CreateCurrencyFormat()
    {
        var culture = CultureInfo.CreateSpecificCulture("en-US");
        // Editing a clone leaves the culture's own format untouched; negative pattern 1 writes a
        // leading minus, as in -$5.00, rather than parentheses.
        var numberFormat = (NumberFormatInfo) culture.NumberFormat.Clone();
        numberFormat.CurrencyNegativePattern = 1;
        return numberFormat;
    }

    // Use this for initialization
    private void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        barUI.barName.text = GameManager.I.SaveGame.BarName;
        calendarDateText.text = NewspaperUI.QUARTER_MONTH_LOOKUP[GameManager.I.SaveGame.Quarter] + "\n" +
                                GameManager.I.SaveGame.Year;
        statsUI.UpdateAll();
    }
}
