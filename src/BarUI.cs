/*
 * Drives the bar scene's visuals: lighting, door, pianist, phone, phonograph, upgrade props and
 * tutorial arrows. GameManager switches the arrows on and calls the public methods as its states
 * change, while this class hides the scroll arrows as the player drags. DoorOpen and DoorClose
 * also show or hide customers through the CustomerUI component that Awake fetches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BarUI : MonoBehaviour, IDragHandler
{
	public Text barName;
	public ScrollRect barScroll;
	public Image barLights;
	public Image barLightingOverlay;
	
	public GameObject pianist;
	public Button clipboardButton;
	public Button newspaperButton;
	public Button phoneButton;
	public GameObject phoneRing;

	public Sprite doorOpenSprite;
	public Sprite doorClosedSprite;

	public Button phonograph;
	public Sprite phonoOnSprite;
	public Sprite phonoOffSprite;
	public Button doorButton;
	
	public GameObject[] upgradeObjects;
	
	[Header("Tutorial Arrows")]
	public GameObject clipboardArrow;
	public GameObject doorArrowOpen;
	public GameObject doorArrowClose;
	public GameObject barScrollLeftArrow;
	public GameObject barScrollRightArrow;
	
	public CustomerUI customerUI { get; set; }

	private void Awake()
	{
		customerUI = GetComponent<CustomerUI>();
	}

	private void Start()
	{
		newspaperButton.onClick.AddListener(GameManager.I.ui.newsUI.NewsClick);

		phonograph.onClick.AddListener(PhonographToggle);
		
		// toggle music twice so its off by default but we can track t/f here
		PhonographToggle();
		PhonographToggle();

		InitUpgrades();
	}

	/// <summary>
	/// Each scroll arrow is hidden once the player drags toward it and the content's world x has
	/// moved past one unit from zero: leftward drags past -1 hide the right arrow, and rightward
	/// drags past 1 hide the left one.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
		if (eventData.delta.x < 0)
		{
			if (barScroll.content.position.x < -1)
			{
				barScrollRightArrow.SetActive(false);
			}
		}
		
		if (eventData.delta.x > 0)
		{
			if (barScroll.content.position.x > 1)
			{
				barScrollLeftArrow.SetActive(false);
			}
		}
	}

	void InitUpgrades()
	{
		foreach (var u in GameManager.I.SaveGame.Upgrades)
		{
			// GameObject.Find only returns active objects, so each upgrade prop must start active
			// in the scene, looked up by the upgrade's Name, before locked ones can be hidden.
			GameObject.Find(u.Name).SetActive(u.Unlocked);
		}
	}

	public void LightsOn()
	{
		barLightingOverlay.color = Color.clear;
		barLights.color = Color.white;
	}

	public void LightsOff()
	{
		// Multiplying Color.black by .5f also halves alpha, so both images become half-transparent
		// black.
		barLights.color = barLightingOverlay.color = Color.black * .5f;
	}
	
	public void DoorOpen()
	{
		doorButton.image.sprite = doorOpenSprite;

		pianist.SetActive(true);

		customerUI.ShowCustomers();
	}

	public void DoorClose()
	{
		doorButton.image.sprite = doorClosedSprite;
		pianist.SetActive(false);
		customerUI.HideCustomers();
	}
	
	public void PhoneRinging()
	{
		phoneRing.SetActive(true);

		((RectTransform)phoneButton.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 700);
	}

	public void PhoneOff()
	{
		phoneRing.SetActive(false);

		((RectTransform)phoneButton.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 430);
	}

	/// <summary>
	/// ToggleMusic returns whether music is now on, which picks the sprite; SetNativeSize then
	/// resizes the image to that sprite's own pixel size.
	/// </summary>
	void PhonographToggle()
	{
		if (MusicManager.ToggleMusic())
		{
			phonograph.image.sprite = phonoOnSprite;
			phonograph.image.SetNativeSize();
		}
		else
		{
			phonograph.image.sprite = phonoOffSprite;
			phonograph.image.SetNativeSize();
		}
	}
}
