/*
 * Switches between two overlapping clipboard panels by moving the other one to first sibling so it
 * draws underneath; every enable starts on the upkeep panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClipboardUI : MonoBehaviour
{
	public Button upkeepButton;
	public Button upgradeButton;
	public GameObject upkeepPanel;
	public GameObject upgradePanel;

	void Awake()
	{
		upkeepButton.onClick.AddListener(ShowUpkeep);
		upgradeButton.onClick.AddListener(ShowUpgrade);
	}
	
	void OnEnable()
	{
		ShowUpkeep();
	}

	void ShowUpkeep()
	{
		upgradePanel.transform.SetAsFirstSibling();
	}

	void ShowUpgrade()
	{
		upkeepPanel.transform.SetAsFirstSibling();
	}
}
