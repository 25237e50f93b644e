/*
 * Lets the player type a bar name or fill in a random one from a text asset with one name per
 * line, then stores it in the save data and ends the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BarNameUI : MonoBehaviour
{
	public InputField barNameInput;
	public TextAsset barNamesList;
	public Button okButton;
	public Button randomButton;

	List<string> barNames;

	public void Start()
	{
		barNames = new List<string>(barNamesList.text.Split('\n'));

		randomButton.onClick.AddListener(RandomName);

		okButton.onClick.AddListener(SetBarName);
	}

	void RandomName()
	{
		barNameInput.text = barNames.PickRandom();
	}

	void SetBarName()
	{
		// An empty name is ignored, so the tutorial cannot finish until a name is entered.
		if (!string.IsNullOrEmpty(barNameInput.text))
		{
			GameManager.I.SaveGame.BarName = barNameInput.text;
			
			GameManager.I.TutorialDone();
		}
	}
}
