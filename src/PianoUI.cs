/*
 * Shows a random lyric when the piano button is clicked and hides it after lyricsShowTime seconds,
 * counting down in Update; disabling the component hides the panel and stops the countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PianoUI : MonoBehaviour {

    public Button pianoButton;
    public GameObject pianoLyricsPanel;
    public Text pianoText;
    public float lyricsShowTime;

    private float showTimer;

	// Use this for initialization
	void Awake () {
        pianoButton.onClick.AddListener(PianoClick);

        // Hide our lyrics panel
        pianoLyricsPanel.SetActive(false);
	}

    void PianoClick()
    {
        if(enabled)
        {
            // Integer Random.Range excludes its upper bound, so keys run from SL.1 to SL.17, and
            // each " / " separator becomes a line break.
            pianoText.text = LM._("SL." + UnityEngine.Random.Range(1, 18)).Replace(" / ", "\n");
            showTimer = lyricsShowTime;
            pianoLyricsPanel.SetActive(true);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (showTimer > 0)
        {
            showTimer -= Time.deltaTime;

            if(showTimer <= 0)
            {
                pianoLyricsPanel.SetActive(false);
            }
        }
	}

    void OnDisable()
    {
        pianoLyricsPanel.SetActive(false);
        showTimer = 0f;
    }
}
