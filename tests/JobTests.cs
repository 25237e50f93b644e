/*
 * Plays each of the game's jobs end to end through GameTest's Run commands (click, wait, type,
 * drag, key, pause, quit) and checks what is on screen, the live GameData and the saved JSON. Most
 * tests first set their state with NewGame, which names a bar and leaves it at its first phone
 * call, or with Resume, whose lambda edits a saved 1921 game before it is reopened. Run returns
 * only the screen after its last command, so checking a screen in between needs its own Run. After
 * Resume the clipboard panel is open, which is why many tests click Close before the Door.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job a player can do.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void NewGameDeletesTheSaveAndOpensNamingAfterTheLoadingScreen()
    {
        // The preset save must be wiped as soon as StartButton is pressed, before the loading
        // screen ends.
        PlayerPrefs.SetString("SaveData", "{}");
        Assert.Contains("Loading \"Loading...\"", Run("click StartButton"));
        Assert.Equal("", SaveData);
        // The waits add up: after two seconds the naming panel is not there yet, and after a third
        // second it is.
        Assert.DoesNotContain("BarNamePanel", Run("wait 2"));
        Assert.Contains("BarNamePanel", Run("wait 1"));
    }

    [Fact]
    public void ResumeOpensTheSavedGame()
    {
        // The lambda runs after Resume has set 1921 and quarter 1, so these values take over;
        // quarter 2 is shown as Apr, and money is shown as whole dollars.
        Resume(s =>
        {
            s.Year = 1923;
            s.Quarter = 2;
            s.Money = 77f;
            s.GetUpkeep("Beer").Owned = 42;
        });
        Assert.Equal(("Joe's", "Apr\n1923", "$77", "42"), (Text("BarName"), Text("Calendar"), Text("Money"), Text("Beer")));
    }

    [Fact]
    public void NamingTakesARandomOrTypedNameButNotAnEmptyOne()
    {
        Run("click StartButton", "wait 3", "click RandomButton");
        // The random name must be one whole line of BarNames.txt in the build output's Resources
        // folder.
        Assert.Contains(Find<InputField>("BarNameInput").text, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/BarNames.txt")));
        // A type command with no text empties the field, and OK on an empty name leaves the panel
        // open.
        Run("type BarNameInput", "click OkButton");
        Assert.True(Shown("BarNamePanel"));
        Run("type BarNameInput The Back Room", "click OkButton");
        Assert.False(Shown("BarNamePanel"));
        Assert.Equal("The Back Room", Save.BarName);
        Assert.True(Shown("PhoneRing"));
    }

    [Fact]
    public void ThePhoneCallsChoiceSetsTheCustomerEventPool()
    {
        NewGame();
        Run("click Phone");
        var events = JsonMapper.ToObject<BarEventList>(Resources.Load<TextAsset>("Events").text);
        // The picked major event is found by its localized name; choices[1] is the choice that
        // "Choice 2" presses, so click numbers count from one.
        var choice = events.majorBarEvents.Single(e => LM._(e.name) == Text("EventName")).choices[1];
        Run("click Choice 2");
        // The shown text tells which result was rolled, and that result's minorEvents list must
        // become the pool.
        var result = choice.results.Single(r => LM._(r.text) == Text("ResultText"));
        Assert.Equal(result.minorEvents, Save.MinorEventPool);
        Run("click Continue");
        // Continuing after the call moves a new game from quarter 0 to quarter 1.
        Assert.Equal(1, Save.Quarter);
        Assert.False(Shown("PhoneRing"));
        Assert.True(Shown("ClipboardArrow"));
    }

    [Fact]
    public void UpkeepBuysTheCartOnlyWhenCashCoversIt()
    {
        Resume(s => s.Money = 20f);
        Assert.True(Shown("ClipboardPanel"));
        // Each Add 1 is five Liquor for $4 (see the stats test: $500 becomes $496 and 15 becomes
        // 20), and each Add 2 costs $2, so this cart is $16 + $4 = $20.
        Run("click Add 1", "click Add 1", "click Add 1", "click Add 1", "click Add 2", "click Add 2");
        Assert.Equal(("4x Liquor\n2x Beer\n", "$20.00", Color.red), (Text("Cart"), Text("Total"), Find<Text>("Total").color));
        // A total equal to the $20 in hand is shown in red and Purchase stays disabled, so the
        // cart must cost less than the cash.
        Assert.Contains("Purchase cannot be pressed now", Run("click Purchase"));
        // Without one Beer the cart costs $18 and leaves $2; Liquor goes from 5 to 25 and Beer
        // reaches 20.
        Run("click Subtract 2", "click Purchase");
        Assert.False(Shown("ClipboardPanel"));
        Assert.Equal((2f, 25, 20), (Save.Money, Save.GetUpkeep("Liquor").Owned, Save.GetUpkeep("Beer").Owned));
        // Closing with Glasses in the cart buys nothing: money and Glasses are unchanged.
        Run("click Clipboard", "click Add 3", "click Close");
        Assert.Equal((2f, 20), (Save.Money, Save.GetUpkeep("Glasses").Owned));
    }

    [Fact]
    public void AnUpgradeIsBoughtOnceAndShownInTheBar()
    {
        Resume(s => s.Money = 100f);
        Run("click UpgradesTab");
        Assert.Equal("Upkeep", GameObject.Find("Pages").transform.GetChild(0).gameObject.name);
        // The second upgrade cannot be bought yet, and the Booth appears only once the first
        // upgrade is bought.
        Assert.Contains("Buy cannot be pressed now", Run("click Buy 2"));
        Assert.False(Shown("Booth"));
        Run("click Buy 1");
        // Upgrade 1 costs $50 of the $100, raises Customers to 15 and turns its price text into
        // Upgraded!.
        Assert.Equal((50f, 15, "Upgraded!"), (Save.Money, Save.Customers, Text("Price")));
        Assert.True(Shown("Booth"));
        // The debug keys add $100, and a second Buy of the same upgrade charges nothing, so money
        // stays at 150.
        Run("key LeftShift C", "click Buy 1");
        Assert.Equal(150f, Save.Money);
        Run("click Close", "click Clipboard");
        Assert.False(Find<Button>("Buy").interactable);
    }

    [Fact]
    public void TheTutorialKeepsTheDoorShutUntilTheClipboardIsOpened()
    {
        NewGame();
        Run("click Phone", "click Choice", "click Continue");
        Assert.True(Shown("ClipboardArrow") && Shown("ScrollLeftArrow") && Shown("ScrollRightArrow"));
        // The arrow pulses: its alpha, sampled at four steps of 0.1 seconds, must take at least
        // two values.
        var alphas = new HashSet<float>();
        for (int i = 0; i < 4; i++)
        {
            Run("wait 0.1");
            alphas.Add(Find<Image>("ClipboardArrow").color.a);
        }
        Assert.True(alphas.Count > 1);
        Run("click Door");
        // Until the clipboard has been opened, the door shows only a tutorial message.
        Assert.Equal(LM._("UI.Tutorial.UpkeepFirst"), Text("MessageText"));
        Assert.False(Shown("Pianist"));
        // A drag of -50 hides the right scroll arrow, and a drag of +100 then hides the left one.
        Run("click Close", "drag Bar -50");
        Assert.False(Shown("ScrollRightArrow"));
        Run("drag Bar 100");
        Assert.False(Shown("ScrollLeftArrow"));
        // Opening and closing the clipboard swaps the clipboard arrow for the door arrow; the door
        // then opens and its arrow goes away.
        Run("click Clipboard", "click Close");
        Assert.False(Shown("ClipboardArrow"));
        Assert.True(Shown("DoorArrowOpen"));
        Run("click Door");
        Assert.True(Shown("Pianist"));
        Assert.False(Shown("DoorArrowOpen"));
    }

    [Fact]
    public void OpeningTheBarLightsItAndLetsTheCustomersIn()
    {
        Resume();
        Run("click Close", "click Door");
        // Opening the door turns the lights full white, clears the overlay and enables the piano
        // and the newspaper.
        Assert.Equal((Color.white, Color.clear), (Find<Image>("Lights").color, Find<Image>("Overlay").color));
        Assert.True(Shown("Pianist") && Shown("BarCustomer"));
        Assert.True(Find<PianoUI>("Piano").enabled && Find<NewspaperUI>("Newspaper").enabled);
    }

    [Fact]
    public void ACustomerEventAppliesItsResultAndListsItForTheSummary()
    {
        // With only MI.Brawl in the pool, the customer at the door must bring A Brawl.
        Resume(s => s.MinorEventPool = new List<string> { "MI.Brawl" });
        var before = (Save.Money, Save.Customers, Save.Politics);
        Run("click Close", "click Door", "click BarCustomer");
        Assert.Equal("A Brawl", Text("EventName"));
        Run("click Choice 2");
        // The second choice costs $3 and adds 2 customers and 3 politics.
        Assert.Equal((before.Money - 3f, before.Customers + 2, before.Politics + 3), (Save.Money, Save.Customers, Save.Politics));
        Assert.Contains("Politics: 3", Text("ResultText"));
        Run("click Continue");
        Assert.False(Shown("BarCustomer"));
        // The second Door click closes the bar; the summary row lists the event with no amount and
        // -$3.00.
        Run("click Door");
        Assert.Equal("|-$3.00", Row("A Brawl"));
    }

    [Fact]
    public void ThePianoPlaysALyricForAFewSecondsWhileTheBarIsOpen()
    {
        Resume();
        // Before the door opens, clicking the piano shows no lyrics.
        Run("click Close", "click Piano");
        Assert.False(Shown("Lyrics"));
        Run("click Door", "click Piano");
        // The lyric is one of SL.1 to SL.17, with each " / " turned into a line break; four
        // seconds later it is gone.
        Assert.Contains(Text("Lyric"), Enumerable.Range(1, 17).Select(i => LM._("SL." + i).Replace(" / ", "\n")));
        Run("wait 4");
        Assert.False(Shown("Lyrics"));
    }

    [Fact]
    public void TheNewspaperShowsTheDateAndTheYearsHeadlineWhileTheBarIsOpen()
    {
        Resume(s => s.Quarter = 3);
        // The newspaper also needs the bar open; quarter 3 gives July 1921, and the headline is
        // chosen by the year.
        Run("click Close", "click Newspaper");
        Assert.False(Shown("NewsPanel"));
        Run("click Door", "click Newspaper");
        Assert.Equal(("July 1921", LM._("N.1921")), (Text("Date"), Text("Headline")));
        Run("click Close");
        Assert.False(Shown("NewsPanel"));
    }

    [Fact]
    public void ThePhonographTogglesTheMusic()
    {
        NewGame();
        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        // Each click switches the music between volume 0 and 1 and changes the sprite to match.
        Run("click Phonograph");
        Assert.Equal((0f, "Bar/PhonographOff"), (music.volume, Find<Image>("Phonograph").sprite.name));
        Run("click Phonograph");
        Assert.Equal((1f, "Bar/PhonographOn"), (music.volume, Find<Image>("Phonograph").sprite.name));
    }

    [Fact]
    public void ClosingTheBarSettlesTheQuarterAndTheLastQuarterLeadsToNextYearsCall()
    {
        Resume(s => s.Quarter = 4);
        // The Total row has no amount, and its money starts with $ rather than -$, so the quarter
        // did not end in a loss.
        Run("click Close", "click Door", "click Door");
        Assert.StartsWith("|$", Row("Total"));
        Run("click Continue");
        // After the fourth quarter the year goes up and the quarter goes back to 0, so the next
        // year begins with a phone call.
        Assert.Equal((1922, 0), (Save.Year, Save.Quarter));
        Assert.False(Shown("Summary"));
        Assert.True(Shown("PhoneRing"));
    }

    /// <summary>
    /// In 1929 a win is shown even with negative money; in 1925 negative money loses before
    /// politics of 30 does; with positive money the same politics loses to the police. Every ending
    /// wipes the save; Quit ends the player and Restart opens naming.
    /// </summary>
    [Theory]
    [InlineData(1929, -50f, 30, "WinPanel", "LosePanel", "Quit")]
    [InlineData(1925, -50f, 30, "LoseMoney", "LosePolice", "Restart")]
    [InlineData(1925, 50f, 30, "LosePolice", "LoseMoney", "Restart")]
    public void WinningComesFirstThenRunningOutOfMoneyThenThePolice(int year, float money, int politics, string shown, string hidden, string button)
    {
        Resume(s =>
        {
            s.Year = year;
            s.Quarter = 4;
            s.Money = money;
            s.Politics = politics;
        });
        Run("click Close", "click Door", "click Door", "click Continue");
        Assert.True(Shown(shown));
        Assert.False(Shown(hidden));
        Assert.Equal("", SaveData);
        Run("click " + button);
        Assert.True(button == "Quit" ? Engine.HasQuit : Shown("BarNamePanel"));
    }

    [Fact]
    public void TheStatsAndCalendarShowTheGameAndKeepCurrent()
    {
        Resume(s =>
        {
            s.Quarter = 3;
            s.Money = 500f;
            s.Politics = 15;
            s.GetUpkeep("Liquor").Owned = 15;
            s.GetUpkeep("Glasses").Owned = 15;
        });
        Assert.Equal(("Joe's", "July\n1921", "$500", "15"), (Text("BarName"), Text("Calendar"), Text("Money"), Text("Liquor")));
        Assert.Equal((.5f, .5f, .5f), (Find<Image>("MoneyBar").fillAmount, Find<Image>("PoliticsBar").fillAmount, Find<Image>("LiquorBar").fillAmount));
        Assert.Equal(2, Program.OnScreen().Count(g => g.name == "Glass"));
        // Buying one $4 lot of five Liquor updates the texts straight away.
        Run("click Add 1", "click Purchase");
        Assert.Equal(("$496", "20"), (Text("Money"), Text("Liquor")));
    }

    [Fact]
    public void TheGameSavesAtStateChangesOnPauseAndOnQuit()
    {
        NewGame();
        Run("click Phone", "click Choice", "click Continue");
        // The save is written as soon as the call's result moves the quarter to 1, and again after
        // the $4 purchase and the opening of the door, which leave $56.
        Assert.Contains("\"Quarter\":1", SaveData);
        Run("click Clipboard", "click Add 1", "click Purchase", "click Door");
        Assert.Contains("\"Money\":56", SaveData);
        Save.Money = 1234f;
        // Pausing and quitting save the live GameData, including changes made outside the UI.
        Run("pause");
        Assert.Contains("\"Money\":1234", SaveData);
        Save.Money = 4321f;
        Run("quit");
        Assert.True(Engine.HasQuit);
        Assert.Contains("\"Money\":4321", SaveData);
    }

    [Fact]
    public void DebugKeysAddMoneyAndRestartWithAWipedSave()
    {
        Resume(s => s.Money = 10f);
        // Shift+C adds $100 and updates the money text, C alone does nothing, and Shift+R wipes
        // the save and goes back to naming.
        Run("key LeftShift C");
        Assert.Equal((110f, "$110"), (Save.Money, Text("Money")));
        Run("key C");
        Assert.Equal(110f, Save.Money);
        Run("key LeftShift R");
        Assert.Equal("", SaveData);
        Assert.True(Shown("BarNamePanel"));
    }

    [Fact]
    public void TheChosenLanguageIsKeptAndAnUnknownOneFallsBackToTheFirstColumn()
    {
        try
        {
            // The chosen language is stored in PlayerPrefs, and the first call's event appears in
            // French.
            LanguageManager.Instance.Language = "FR";
            NewGame();
            Run("click Phone");
            Assert.Equal("FR", PlayerPrefs.GetString("Language", ""));
            Assert.Contains(Text("EventName"), new[] { "Le capitaine de police", "La pègre" });
            // An unknown code becomes EN, which is stored too, and a missing key comes back
            // unchanged.
            LanguageManager.Instance.Language = "XX";
            Assert.Equal(("EN", "EN"), (LanguageManager.Instance.Language, PlayerPrefs.GetString("Language", "")));
            Assert.Equal("A Brawl", LM._("MI.Brawl"));
            Assert.Equal("No.Such.Key", LM._("No.Such.Key"));
        }
        finally
        {
            // LanguageManager.Instance outlives this test, so English is set back even when an
            // assertion fails.
            LanguageManager.Instance.Language = "EN";
        }
    }
}
