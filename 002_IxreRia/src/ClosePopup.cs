/*
 * Hooks the attached Button so each click asks the main camera's GameControl to handle
 * "closePopup".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClosePopup : MonoBehaviour 
{
	void Awake ()
    {
		GetComponent<Button> ().onClick.AddListener (
            () => 
            {
                Camera.main.GetComponent<GameControl>().Clickity("closePopup");
            }
        );
	}
	
	void Update () 
	{
		
	}

    
}
