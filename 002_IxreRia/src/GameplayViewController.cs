/*
 * Shows the remaining skip and reveal counts from GameModel on two bubble buttons and registers a
 * button handler on the GameControl attached to the main camera. Awake does the registration, so
 * the handler is in place before Start fills in the counts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class GameplayViewController : GOHelper 
{
	public RectTransform AnswerWrapper;
	public RectTransform KeyboardWrapper;
	public RectTransform AnswerPosition;
    public Tutorial tutorial;
    public BubbleButton SkipText;
    public BubbleButton LetterText;
    public GameObject HelpButtons;

    public Text madetext;

    [Header("All Images Config")]
    public List<GameObject> Images;
    [Header("Config 5 Images")]
    public List<Image> config_five_Images;


    private GameControl gameControl;
	
    // Use this for initialization
    void Start () 
	{
        // The counts are read once here, and nothing in this class refreshes them afterwards.
        SkipText.TextInv = GameModel.instance.Skips.ToString();
        LetterText.TextInv = GameModel.instance.Reveals.ToString();
    }
	
    void Awake()
    {
        // The main camera must carry a GameControl; if Camera.main or GetComponent returns null,
        // the next line throws a NullReferenceException.
        gameControl = Camera.main.GetComponent<GameControl>();
        gameControl.ClickityActionDelgate += Clickity;
    }

    void Clickity(string button)
    {
        switch (button)
        {
            case "Skip":
                break;
            case "Reveal":
                break;

        }
    }

	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnEnable()
	{

	}
}
