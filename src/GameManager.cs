using System;
using System.Collections.Generic;
using System.Linq;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public static GameManager I;
	public static float MAX_MONEY = 1000f;
	public static int MAX_POLITICS = 30;
	public const string UPKEEP_LIQUOR = "Liquor";
	public const string UPKEEP_BEER = "Beer";
	public const string UPKEEP_GLASSES = "Glasses";
	[HideInInspector] public UIManager ui;
	[HideInInspector] public EventManager eventManager;
	[HideInInspector] public SaveGameManager saveManager;
	public enum States
	{
		Tutorial,
		QuarterStart,
		MajorEvent,
		Upkeep,
		BarOpen,
		MinorEvent,
		QuarterSummary,
		Lose,
		Win
	}

	StateMachine<States> fsm;

	public GameData SaveGame { get; private set; }
	
	public int eventCustomersDelta { get; set; }

	void Awake()
	{
		if (I == null)
		{
			I = this;
		}
		
		ui = GetComponent<UIManager>();
		eventManager = GetComponent<EventManager>();
		saveManager = GetComponent<SaveGameManager>();

		LM.Reload();

		SaveGame = saveManager.LoadData();
	}

	// Use this for initialization
	void Start()
	{
		fsm = StateMachine<States>.Initialize(this);

		ui.barUI.LightsOff();
		
		// Without a bar name the game starts at the naming panel; otherwise it resumes at the
		// quarter start.
		if (string.IsNullOrEmpty(SaveGame.BarName))
		{
			fsm.ChangeState(States.Tutorial);
		}
		else
		{
			fsm.ChangeState(States.QuarterStart);
		}
	}

	public bool CanBuy(float amount)
	{
		return SaveGame.Money > amount;
	}

	#region Tutorial

	void Tutorial_Enter()
	{
		ui.BarNamePanel.SetActive(true);
	}

	public void TutorialDone()
	{
		fsm.ChangeState(States.QuarterStart);
	}

	void Tutorial_Exit()
	{
		ui.BarNamePanel.SetActive(false);
	}

	#endregion

	#region Quarter

	void QuarterStart_Enter()
	{
		ui.UpdateUI();
	}

	/// <summary>
	/// Every quarter start resets the event customer delta. Quarter 0 is the phone-call quarter at
	/// the start of each year; other quarters go straight to upkeep.
	/// </summary>
	void QuarterStart_Update()
	{
		eventCustomersDelta = 0;

		if (SaveGame.Quarter == 0)
		{
			fsm.ChangeState(States.MajorEvent);
		}
		else
		{
			fsm.ChangeState(States.Upkeep);
		}
	}

	#endregion

	#region EventDone

	/// <summary>
	/// This completion callback is shared by both event kinds, and the current state decides
	/// whether it ends the major or the minor event.
	/// </summary>
	public void EventDone()
	{
		if (fsm.State == States.MajorEvent) EventDone_Major();
		else if (fsm.State == States.MinorEvent) EventDone_Minor();
		else Debug.LogError("Tried to finish an event while in the wrong state. Something went wrong.");
	}

	#endregion

	#region MajorEvent

	void MajorEvent_Enter()
	{
		eventManager.PickMajorEvent();

		ui.barUI.PhoneRinging();

		// MajorEvent_Exit clears this listener, so phone listeners do not pile up across years.
		ui.barUI.phoneButton.onClick.AddListener(PhoneClick);
	}

	void PhoneClick()
	{
		eventManager.ShowMajorEvent();
	}
	
	void EventDone_Major()
	{
		SaveGame.Quarter = 1;
		
		fsm.ChangeState(States.Upkeep);
	}

	void MajorEvent_Exit()
	{
		ui.barUI.PhoneOff();

		ui.barUI.phoneButton.onClick.RemoveAllListeners();

		saveManager.SaveData();
	}

	#endregion

	#region Upkeep

	/// <summary>
	/// Seconds left before the clipboard opens on its own; -1 or any value at or below zero means
	/// nothing is pending.
	/// </summary>
	private float upkeepShowTimer = -1;
	
	void Upkeep_Enter()
	{
		// Year 1920 quarter 1 is the first playable quarter and gets the guided arrows instead of
		// the automatic clipboard; later quarters open the clipboard after 0.2 seconds.
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			ui.barUI.clipboardArrow.SetActive(true);
			ui.barUI.barScrollLeftArrow.SetActive(true);
			ui.barUI.barScrollRightArrow.SetActive(true);
		}
		else
		{
			upkeepShowTimer = 0.2f;
		}

		ui.barUI.clipboardButton.onClick.AddListener(ClipboardClick);

		ui.barUI.doorButton.onClick.AddListener(DoorClick_Upkeep);
	}

	void Upkeep_Update()
	{
		if (upkeepShowTimer > 0)
		{
			upkeepShowTimer -= Time.deltaTime;
			if (upkeepShowTimer <= 0f)
			{
				ClipboardClick();
			}
		}
	}

	void ClipboardClick()
	{
		upkeepShowTimer = -1;
		
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			ui.barUI.clipboardArrow.SetActive(false);
		}
		
		ui.ClipboardPanel.SetActive(true);
	}

	public void ClipboardHide()
	{
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			ui.barUI.doorArrowOpen.SetActive(true);
		}

		ui.ClipboardPanel.SetActive(false);

		ui.statsUI.UpdateAll();
	}

	void DoorClick_Upkeep()
	{
		// Door clicks are ignored while the automatic clipboard opening is still pending.
		if (upkeepShowTimer > 0)
		{
			return;
		}
		
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			// In the tutorial quarter the door stays shut until the clipboard arrow is gone, which
			// ClipboardClick does.
			if (ui.barUI.clipboardArrow.activeSelf)
			{
				ui.messageUI.Show(LM._("UI.Tutorial.UpkeepFirst"));
				return;
			}

			ui.barUI.barScrollLeftArrow.SetActive(false);
			ui.barUI.barScrollRightArrow.SetActive(false);

			ui.barUI.doorArrowOpen.SetActive(false);
		}
		
		// Opens the bar and arms the bar customer button before switching state; CustomerClick
		// hides and unwires that button, so it triggers at most one minor event per opening.
		ui.barUI.DoorOpen();

		ui.barUI.LightsOn();

		ui.summaryUI.StartQuarter();

		ui.barUI.customerUI.ShowCustomers();

		ui.barUI.customerUI.barCustomerButton.gameObject.SetActive(true);

		ui.barUI.customerUI.barCustomerButton.onClick.AddListener(CustomerClick);

		fsm.ChangeState(States.BarOpen);
	}

	void Upkeep_Exit()
	{
		ui.barUI.clipboardButton.onClick.RemoveAllListeners();

		ui.barUI.doorButton.onClick.RemoveAllListeners();

		saveManager.SaveData();
	}

	#endregion

	#region BarOpen

	void BarOpen_Enter()
	{
		ui.pianoUI.enabled = true;

		ui.newsUI.enabled = true;

		ui.barUI.doorButton.onClick.AddListener(DoorClick_BarOpen);
	}

	void DoorClick_BarOpen()
	{
		ui.barUI.DoorClose();
		ui.barUI.LightsOff();

		fsm.ChangeState(States.QuarterSummary);
	}

	void CustomerClick()
	{
		ui.barUI.customerUI.barCustomerButton.gameObject.SetActive(false);
		ui.barUI.customerUI.barCustomerButton.onClick.RemoveAllListeners();

		// Leaving BarOpen clears the door listener in BarOpen_Exit, and EventDone_Minor re-enters
		// BarOpen, which adds it back.
		fsm.ChangeState(States.MinorEvent);
	}

	void BarOpen_Exit()
	{
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			ui.barUI.doorArrowClose.SetActive(false);
		}

		ui.pianoUI.enabled = false;

		ui.newsUI.enabled = false;

		ui.barUI.doorButton.onClick.RemoveAllListeners();
	}

	#endregion

	#region MinorEvent

	void MinorEvent_Enter()
	{
		eventManager.PickShowMinorEvent();
	}

	void EventDone_Minor()
	{
		ui.UpdateUI();
		
		fsm.ChangeState(States.BarOpen);
	}

	void MinorEvent_Exit()
	{
		// In the tutorial quarter the close-door arrow appears after the customer event, and
		// BarOpen_Exit hides it when the bar closes.
		if (SaveGame.Year == 1920 && SaveGame.Quarter == 1)
		{
			ui.barUI.doorArrowClose.SetActive(true);
		}

		saveManager.SaveData();
	}

	#endregion

	#region QuarterSummary

	void QuarterSummary_Enter()
	{
		EndOfQuarter();

		ui.summaryUI.Show();
	}

	void EndOfQuarter()
	{
		// determine upkeep results
		GameData.Upkeep liquor = SaveGame.GetUpkeep(UPKEEP_LIQUOR);
		GameData.Upkeep beer = SaveGame.GetUpkeep(UPKEEP_BEER);
		GameData.Upkeep glasses = SaveGame.GetUpkeep(UPKEEP_GLASSES);

		var yearsPassed = SaveGame.Year - 1920;
		// Fixed expenses rise each year: 1920 gives 10/12 + 6 ≈ 6.83 and 1929 gives 10/3 + 6 ≈
		// 9.33.
		var cost = (10f / (12 - yearsPassed)) + 6f;

		int customers = SaveGame.Customers;

		// how many happy customers, and unhappy customers
		int happyCustomers = Mathf.RoundToInt(customers * .33f);
		int unhappyCustomers = customers - happyCustomers;

		int happyOrdered = Mathf.Min(happyCustomers, liquor.Owned);
		int unhappyOrdered = Mathf.Min(unhappyCustomers, beer.Owned);

		float waste = UnityEngine.Random.Range(glasses.WasteMin, glasses.WasteMax);
		// Breakage is a random fraction of drinks served and rounds up here: 30 drinks at waste
		// 0.1 break 3 glasses, so 33 are needed.
		int brokenGlasses = Mathf.CeilToInt((happyOrdered + unhappyOrdered) * waste);

		// recalculate happy and unhappy ordered to account for lack of glasses
		int glassesUsed = happyOrdered + unhappyOrdered + brokenGlasses;
		// Drops one drink at a time until drinks plus breakage fit the glasses owned; about two
		// thirds of drops hit liquor. Once both counts reach zero, glassesUsed is zero and the loop
		// ends.
		while (glassesUsed > glasses.Owned)
		{
			if (UnityEngine.Random.Range(0, 100) > 33)
			{
				if (happyOrdered > 0) happyOrdered--;
			}
			else
			{
				if (unhappyOrdered > 0) unhappyOrdered--;
			}
			
			// Inside the loop breakage rounds down, so with 30 glasses owned the example drops to
			// 28 drinks and 2 broken before it fits.
			brokenGlasses = Mathf.FloorToInt((happyOrdered + unhappyOrdered) * waste);
			
			glassesUsed = happyOrdered + unhappyOrdered + brokenGlasses;
		}

		liquor.Owned -= happyOrdered;
		beer.Owned -= unhappyOrdered;
		glasses.Owned -= brokenGlasses;
		
		var ordered = happyOrdered + unhappyOrdered;
		// One new customer per five drinks served, rounded up; eventCustomersDelta only changes
		// the number shown in the summary, not SaveGame.Customers.
		int newCustomers = Mathf.CeilToInt(.2f * ordered);
		SaveGame.Customers += newCustomers;
		newCustomers += eventCustomersDelta;

		float happyTotal = happyOrdered * liquor.PurchaseCost * liquor.SalePrice;
		float unhappyTotal = unhappyOrdered * beer.PurchaseCost * beer.SalePrice;

		float subtotal = happyTotal + unhappyTotal;
		// The quarter total can be negative; SummaryDone treats money below zero as a loss.
		float quarterTotal = subtotal - cost;

		SaveGame.Money += quarterTotal;

		var summaryItems =
			new List<SummaryUI.SummaryLineItem>
			{
				new SummaryUI.SummaryLineItem("Liquor Sold", happyOrdered.ToString(), happyTotal),
				new SummaryUI.SummaryLineItem("Beer Sold", unhappyOrdered.ToString(), unhappyTotal),
				new SummaryUI.SummaryLineItem("", "", ""),
				new SummaryUI.SummaryLineItem("Expenses", "", -cost),
				new SummaryUI.SummaryLineItem("", "", ""),
				new SummaryUI.SummaryLineItem("Glasses", (-brokenGlasses).ToString(), ""),
				new SummaryUI.SummaryLineItem("Customers", ((newCustomers > 0) ? "+": string.Empty) + newCustomers, ""),
			};

		ui.summaryUI.EndQuarter(summaryItems, quarterTotal);
	}

	/// <summary>
	/// Quarter 4 rolls over to quarter 0 of the next year. The checks run in order, so reaching
	/// 1930 wins even with negative money, and debt is checked before politics.
	/// </summary>
	public void SummaryDone()
	{
		SaveGame.Quarter++;
		if (SaveGame.Quarter > 4)
		{
			SaveGame.Year++;
			SaveGame.Quarter = 0;
		}

		if (SaveGame.Year >= 1930)
		{
			fsm.ChangeState(States.Win);
		}
		else if (SaveGame.Money < 0)
		{
			ui.loseMoneyText.SetActive(true);
			ui.losePoliceText.SetActive(false);
			fsm.ChangeState(States.Lose);
		}
		else if (SaveGame.Politics >= MAX_POLITICS)
		{
			ui.loseMoneyText.SetActive(false);
			ui.losePoliceText.SetActive(true);
			fsm.ChangeState(States.Lose);
		}
		else
		{
			fsm.ChangeState(States.QuarterStart);
		}
	}

	void QuarterSummary_Exit()
	{
		ui.summaryUI.Hide();
	}

	#endregion

	#region Win

	void Win_Enter()
	{
		// Both win and loss delete the stored save, so the next load starts from the new-game
		// template.
		SaveGameManager.DeleteData();

		ui.WinPanel.SetActive(true);
	}

	#endregion

	#region Lose

	void Lose_Enter()
	{
		SaveGameManager.DeleteData();

		ui.LosePanel.SetActive(true);
	}

	#endregion

	#region Debug

	void Update()
	{
		// Shift+R restarts with a fresh save; Shift+C adds 100 money and refreshes the stats.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.R))
		{
			RestartGame();
		}

		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
		{
			SaveGame.Money += 100;
			ui.statsUI.UpdateAll();
		}
	}

	#endregion

	#region ButtonClicks

	public void RestartGame()
	{
		SaveGameManager.DeleteData();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void QuitGame()
	{
		saveManager.SaveData();
		Application.Quit();
	}

	#endregion

	/// <summary>
	/// This saves whenever the app is paused, on top of the saves made on state exits.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			saveManager.SaveData();
		}
	}

	void OnApplicationQuit()
	{
		saveManager.SaveData();
	}
}
