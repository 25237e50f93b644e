/*
 * Holds the label and button for one selectable choice in a bar event.
 */
using UnityEngine.UI;

public class BarEventChoiceUI : UnityEngine.MonoBehaviour 
{
	public Text choiceText;
	public Button choiceButton;
}
