/*
 * Forwards clicks as masterString to GameControl.Clickity. When NeedsInternet is set, it first
 * runs GameModel's online check and shows the "no_internet" toast instead when offline. Each
 * enable hides the button if GameModel says it should not be shown.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class NonLocalizedButton : MonoBehaviour {
	
	public string masterString;
	
	private GameControl gameControl;

	public bool NeedsInternet;
	
	void Awake() {
		gameControl = Camera.main.GetComponent<GameControl>();
		
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {

			if(NeedsInternet) {
				Debug.Log ("checking internet for: " + masterString);
				
				StartCoroutine(GameModel.instance.IsOnlineConnection (connected => {
					if (connected) { 
						gameControl.Clickity(masterString);
					} else {
						ToastController.instance.Pop("no_internet");
					}
				}));

			} else {
				gameControl.Clickity(masterString);
			}
		});
	}

	void OnEnable(){
		if(!GameModel.instance.ShowButton(masterString)) {
			gameObject.SetActive(false);
		}
	}
}
