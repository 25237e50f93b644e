/*
 * Shows a random bar customer and a random subset of table customers when the door opens, and
 * hides them all at start and on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomerUI : MonoBehaviour
{
	public Image barCustomer;
	public Button barCustomerButton;
	public Image[] tableCustomers;
    public Sprite[] barCustomerSprites;

	private void Start()
	{
		HideCustomers();
	}
    
	public void ShowCustomers()
	{
		barCustomer.gameObject.SetActive(true);
        barCustomer.sprite = barCustomerSprites.PickRandom();

		foreach (Image img in tableCustomers)
		{
			// Random.value above .3 leaves each table seat filled about 70% of the time.
			img.gameObject.SetActive(Random.value > .3f);
		}
	}

	public void HideCustomers()
	{
		barCustomer.gameObject.SetActive(false);
		
		foreach (Image img in tableCustomers)
		{
			img.gameObject.SetActive(false);
		}
	}
}
