/*
 * Holds one save: bar name, timestamp, stats, upkeep and upgrade lists, and the event history and
 * pool lists that EventManager reads and changes. The three event lists start empty rather than
 * null. Init builds name-keyed dictionaries from Upkeeps and Upgrades, which GetUpkeep and
 * GetUpgrade read. Init must therefore run after those lists are filled and before either lookup.
 */
using System.Collections.Generic;

public class GameData
{
    public long TimeStamp;
    public string BarName;

    // All stats
    public int Year;
    public int Quarter;
    public float Money;
    public int Politics;
    public int Customers;
    public List<Upkeep> Upkeeps;
    public List<Upgrade> Upgrades;

    public List<string> PreviousMajorEvents = new List<string>();
    public List<string> PreviousMinorEvents = new List<string>();

    public List<string> MinorEventPool = new List<string>();

    public class Upkeep
    {
        public string Name;
        public string Image;
        public float PurchaseCost;
        public int PurchaseSize;
        public int Owned;
        public int OwnedMax;
        public float SalePrice;
        public float WasteMin;
        public float WasteMax;
    }

    public class Upgrade
    {
        public string Name;
        public string Image;
        public float PurchaseCost;
        public int ExtraCustomers;
        public bool Unlocked;
    }

    private Dictionary<string, Upkeep> upkeepsDict { get; set; }
    private Dictionary<string, Upgrade> upgradesDict { get; set; }

    public void Init()
    {
        upkeepsDict = new Dictionary<string, Upkeep>();
        foreach (var item in this.Upkeeps)
        {
            // Assigning by index instead of Add means a later item with a duplicate Name replaces
            // the earlier one instead of throwing.
            upkeepsDict[item.Name] = item;
        }

        upgradesDict = new Dictionary<string, Upgrade>();
        foreach (var item in this.Upgrades)
        {
            upgradesDict[item.Name] = item;
        }
    }

    public Upkeep GetUpkeep(string name)
    {
        // The dictionary indexer throws KeyNotFoundException for a name missing from Upkeeps.
        return upkeepsDict[name];
    }

    public Upgrade GetUpgrade(string name)
    {
        return upgradesDict[name];
    }

}
