/*
 * Loads major and minor bar events from JSON and chains them into a cycle. Each event is shown
 * through eventUI, and the player's pick comes back through PickChoice. PickMajorEvent chooses a
 * major event that has not been used yet and clears the minor-event state. Resolving a major
 * choice fills the save game's MinorEventPool with that result's minorEvents. PickShowMinorEvent
 * then draws from that pool. Resolving a minor choice applies its money, customer and politics
 * effects. currentMinorEvent decides whether a choice belongs to the major or the minor event.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

[System.Serializable]
public class MajorBarEvent
{
    public string name;
    public string text;
    public bool onlyOnce;
    public MajorBarEventChoice[] choices;
    public int minYear = 1920;
    public int maxYear = 2000;
}

[System.Serializable]
public class MajorBarEventChoice
{
    public string text;
    public MajorBarEventResult[] results;
}

[System.Serializable]
public class MajorBarEventResult
{
    /// <summary>
    /// Weight relative to the other results of the same choice, not a percentage: two results with
    /// chance 1 and 3 happen a quarter and three quarters of the time.
    /// </summary>
    public int chance;
    public string text;
    /// <summary>
    /// Names of minor events, matched against MinorBarEvent.name; it starts as an empty array so
    /// that copying it into the pool gives an empty list rather than null.
    /// </summary>
    public string[] minorEvents = new string[0];
}

public enum BarEventSource
{
    Customer
}

[System.Serializable]
public class MinorBarEvent
{
    public string name;
    public string text;
    public BarEventSource source;
    public MinorBarEventChoice[] choices;
}

[System.Serializable]
public class MinorBarEventChoice
{
    public string text;
    public MinorBarEventResult[] results;
}

[System.Serializable]
public class MinorBarEventResult
{
    public int chance;
    public string text;
    /// <summary>
    /// Stored as a double for JSON mapping, but cast to float before it is added to the float Money
    /// stat.
    /// </summary>
    public double moneyEffect;
    public int polEffect;
    public int custEffect;
}

public class BarEventList : ScriptableObject
{
    public TextAsset jsonFile;
    public MajorBarEvent[] majorBarEvents;
    public MinorBarEvent[] minorBarEvents;
}

public class EventManager : MonoBehaviour
{
    public BarEventUI eventUI;
    public TextAsset eventDataFile;

    List<MajorBarEvent> majorEventList;
    List<MinorBarEvent> minorEventList;

    MajorBarEvent currentMajorEvent;
    MinorBarEvent currentMinorEvent;

    public void Awake()
    {
        // LitJson maps the JSON fields by name onto a new BarEventList, and both arrays are then
        // copied into lists so they can be searched with FindAll and Find.
        BarEventList eventList = JsonMapper.ToObject<BarEventList>(eventDataFile.text);
        
        majorEventList = new List<MajorBarEvent>(eventList.majorBarEvents);
        minorEventList = new List<MinorBarEvent>(eventList.minorBarEvents);
    
    }


    void OnEnable()
    {
        // Subscribing only while enabled keeps a disabled manager from reacting to choices;
        // OnDisable removes the same handler.
        eventUI.OnChoiceSelected += PickChoice;
    }

    void OnDisable()
    {
        eventUI.OnChoiceSelected -= PickChoice;
    }

    public void PickMajorEvent()
    {
        // Drops every major event whose name is already recorded in the save game, so a major
        // event repeats only once all of them have been used.
        List<MajorBarEvent> filteredList = majorEventList.FindAll(e => !GameManager.I.SaveGame.PreviousMajorEvents.Contains(e.name));
        
        if( filteredList.Count > 0) 
        {
            currentMajorEvent = filteredList.PickRandom();
        }
        else
        {
            // When the filter leaves nothing, the draw falls back to the full list and may repeat
            // an event.
            currentMajorEvent = majorEventList.PickRandom();
            Debug.LogError("No major events remaining after filtering.");
        }

        //clear the minor event pool on a new major event
        GameManager.I.SaveGame.MinorEventPool.Clear();
        GameManager.I.SaveGame.PreviousMinorEvents.Clear();

        // Recording the name after the draw is what lets the filter in the next call exclude this
        // event.
        GameManager.I.SaveGame.PreviousMajorEvents.Add(currentMajorEvent.name);
    }

    public void ShowMajorEvent()
    {
        eventUI.ShowEvent(currentMajorEvent);
    }

    public void PickShowMinorEvent()
    {
        string minorEventName = GameManager.I.SaveGame.MinorEventPool.PickRandom();

        // The drawn name is removed only while more than one name is left, so the final name stays
        // in the pool and can be drawn again.
        if(GameManager.I.SaveGame.MinorEventPool.Count >1)
        {
            GameManager.I.SaveGame.MinorEventPool.Remove(minorEventName);
        }
        else
        {
            Debug.LogError("No minor events remaining after filtering.");
        }
        

        // Looks the drawn name up in the loaded minor events; setting currentMinorEvent makes the
        // next choice go to PickMinorChoice.
        currentMinorEvent = minorEventList.Find(e => e.name == minorEventName);
        GameManager.I.SaveGame.PreviousMinorEvents.Add(currentMinorEvent.name);

        eventUI.ShowEvent(currentMinorEvent);
    }

    void PickChoice(int choiceIndex)
    {
        // currentMinorEvent is null until a minor event is shown and becomes null again after its
        // result is applied, so any other choice is treated as a major one.
        if (currentMinorEvent == null)
        {
            PickMajorChoice(choiceIndex);
        }
        else
        {
            PickMinorChoice(choiceIndex);
        }
    }

    void PickMajorChoice(int choiceIndex)
    {

        MajorBarEventChoice currentChoice = currentMajorEvent.choices[choiceIndex];
        MajorBarEventResult[] choiceResults = currentChoice.results;
        int totalChance = choiceResults.Sum(r => r.chance);
        // Random.Range with ints excludes the upper bound, so rando falls in 0 to totalChance
        // minus 1.
        int rando = UnityEngine.Random.Range(0, totalChance);

        MajorBarEventResult selectedResult = null;
        int lastChance = 0;

        // Determine which result happens
        for (int i = 0; i < choiceResults.Length; i++)
        {
            // Each result owns the band from lastChance up to lastChance plus its chance; with
            // chances 30 and 70 and rando 45, the first band 0 to 29 misses, lastChance becomes
            // 30, and the band 30 to 99 selects the second result.
            if (rando >= lastChance && rando < lastChance + choiceResults[i].chance)
            {
                selectedResult = choiceResults[i];
                break;
            }

            lastChance = lastChance + choiceResults[i].chance;
        }

        if (selectedResult != null)
        {
            eventUI.ShowResult(selectedResult);
            // The pool is replaced, not extended, so only this result's minor events can follow.
            GameManager.I.SaveGame.MinorEventPool = new List<string>(selectedResult.minorEvents);
        }
        else
        {
            Debug.LogError("No result chosen, check result picking code for errors.");
        }

    }

    public void PickMinorChoice(int choiceIndex)
    {
        MinorBarEventChoice currentChoice = currentMinorEvent.choices[choiceIndex];
        MinorBarEventResult[] choiceResults = currentChoice.results;
        int totalChance = choiceResults.Sum(r => r.chance);
        int rando = UnityEngine.Random.Range(0, totalChance);

        MinorBarEventResult selectedResult = null;
        int lastChance = 0;

        // Determine which result happens
        for (int i = 0; i < choiceResults.Length; i++)
        {
            // Uses the same cumulative-band roll as PickMajorChoice, over the minor result
            // chances.
            if (rando >= lastChance && rando < lastChance + choiceResults[i].chance)
            {
                selectedResult = choiceResults[i];
                break;
            }

            lastChance = lastChance + choiceResults[i].chance;
        }

        if (selectedResult != null)
        {
            eventUI.ShowResult(selectedResult);

            float moneyEffect = (float)selectedResult.moneyEffect;
            GameManager.I.SaveGame.Money += moneyEffect;
            GameManager.I.SaveGame.Customers += selectedResult.custEffect;
            // The customer change is also added to GameManager's eventCustomersDelta, on top of
            // the save game total.
            GameManager.I.eventCustomersDelta += selectedResult.custEffect;
            GameManager.I.SaveGame.Politics += selectedResult.polEffect;
            GameManager.I.ui.statsUI.UpdateAll();
            GameManager.I.ui.summaryUI.AddEvent(currentMinorEvent.name, moneyEffect);
            // Clearing the current minor event sends the next choice back to major-event handling.
            currentMinorEvent = null;
        }
        else
        {
            Debug.LogError("No result chosen, check result picking code for errors.");
        }

    }

}
