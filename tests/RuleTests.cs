/*
 * Checks the numbers behind the jobs: what a quarter sells, breaks and gains, how an event result
 * is rolled by its chance, when a cart can still be bought, what a corrupt save does, and that
 * event customers do not carry into a new year. Like the job tests, each test sets its state
 * through Resume or NewGame and reads the results from summary rows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData(100, 24, 3, 5)]
    [InlineData(10, 9, 0, 2)]
    public void TheQuarterSellsFromStockBreaksGlassesAndWinsCustomers(int glasses, int drinks, int broken, int newCustomers)
    {
        // There are 30 customers, 4 Liquor and 50 Beer, and glass waste is fixed at 10%; the glass
        // count changes how many drinks sell: 24 with 100 glasses and 9 with 10.
        Resume(s =>
        {
            s.Customers = 30;
            s.GetUpkeep("Liquor").Owned = 4;
            s.GetUpkeep("Beer").Owned = 50;
            var g = s.GetUpkeep("Glasses");
            g.Owned = glasses;
            g.WasteMin = g.WasteMax = .1f;
        });
        var money = Save.Money;
        Run("click Close", "click Door", "click Door");
        int liquor = Amount("Liquor Sold");
        int beer = Amount("Beer Sold");
        var cost = 10f / 11 + 6f;
        // New customers are ceil(0.2 × drinks): 24 gives 4.8, so 5, and 9 gives 1.8, so 2.
        Assert.Equal(drinks, liquor + beer);
        Assert.Equal((4 - liquor, 50 - beer, glasses - broken, 30 + newCustomers),
            (Save.GetUpkeep("Liquor").Owned, Save.GetUpkeep("Beer").Owned, Save.GetUpkeep("Glasses").Owned, Save.Customers));
        Assert.Equal(("|" + (-cost).ToString("C2", UIManager.CurrencyFormat), -broken + "|", "+" + newCustomers + "|"),
            (Row("Expenses"), Row("Glasses"), Row("Customers")));
        // Liquor sells at $2 and Beer at $1, less the quarter's expenses; the comparison uses two
        // decimals.
        Assert.Equal(money + liquor * 2f + beer * 1f - cost, Save.Money, 2);
    }

    [Fact]
    public void AResultIsPickedByItsChanceAndAllZeroChancesPickNone()
    {
        NewGame();
        var events = GameManager.I.eventManager;
        events.eventDataFile = new TextAsset(@"{""majorBarEvents"": [{""name"": ""Test"", ""text"": ""Test"", ""choices"": [
            {""text"": ""A"", ""results"": [{""chance"": 0, ""text"": ""Never""}, {""chance"": 5, ""text"": ""Always""}, {""chance"": 0, ""text"": ""Never""}]},
            {""text"": ""B"", ""results"": [{""chance"": 0, ""text"": ""Never""}]}]}], ""minorBarEvents"": []}");
        // Awake reads the replaced eventDataFile, and PickMajorEvent then takes its only event, so
        // the phone shows it.
        events.Awake();
        events.PickMajorEvent();
        // Choice B's only result has chance 0, so nothing is picked and the choices stay shown; in
        // choice A the result with chance 5 always wins over the zero-chance ones.
        Run("click Phone", "click Choice 2");
        Assert.True(Shown("EventInfo"));
        Run("click Choice 1");
        Assert.Equal("Always", Text("ResultText"));
    }

    [Fact]
    public void TheCartIsNotBoughtWhenCashNoLongerCoversIt()
    {
        // A $14 cart ($4 per Liquor lot, $2 for Beer) fits in $60, but the $50 upgrade leaves $10,
        // so Purchase buys nothing and stock stays at its starting 5 and 10.
        Resume(s => s.Money = 60f);
        Run("click Add 1", "click Add 1", "click Add 1", "click Add 2", "click UpgradesTab", "click Buy 1", "click Purchase");
        Assert.Equal((10f, 5, 10), (Save.Money, Save.GetUpkeep("Liquor").Owned, Save.GetUpkeep("Beer").Owned));
        Assert.True(Shown("ClipboardPanel"));
    }

    [Fact]
    public void ACorruptSaveStartsANewGame()
    {
        // Save data that cannot be parsed makes Resume start a new game at 1920, quarter 0.
        PlayerPrefs.SetString("SaveData", "{\"Year\": [not json");
        Run("click ResumeButton", "wait 3");
        Assert.True(Shown("BarNamePanel"));
        Assert.Equal((1920, 0), (Save.Year, Save.Quarter));
    }

    [Fact]
    public void NextYearsFirstSummaryCountsNoCustomersFromLastYearsEvents()
    {
        // A Brawl in quarter 4 adds event customers; the first summary of the new year may show
        // only ceil(0.2 × sold), with a + only when positive, which shows that count was cleared.
        Resume(s =>
        {
            s.Quarter = 4;
            s.MinorEventPool = new List<string> { "MI.Brawl" };
        });
        Run("click Close", "click Door", "click BarCustomer", "click Choice", "click Continue", "click Door");
        Assert.NotEqual(0, GameManager.I.eventCustomersDelta);
        Run("click Continue", "click Phone", "click Choice", "click Continue", "click Close", "click Door", "click Door");
        int sold = Amount("Liquor Sold") + Amount("Beer Sold");
        int newCustomers = Mathf.CeilToInt(.2f * sold);
        Assert.Equal((newCustomers > 0 ? "+" : "") + newCustomers + "|", Row("Customers"));
    }

    /// <summary>
    /// The amount is the part of a summary row before the | sign.
    /// </summary>
    static int Amount(string item) => int.Parse(Row(item).Split('|')[0]);
}
