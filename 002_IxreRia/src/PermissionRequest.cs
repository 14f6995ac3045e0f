/*
 * Prompts for Android external storage read and write permissions. It listens to GameControl state
 * changes and clicks. On DoneLoading every fifth launch, and once while Playing on the second
 * launch, it checks both permissions; when both can still be requested, it opens the
 * "ExternalPermRequestpopup" through a click. The "ExternalPermRequest" click then sends the
 * actual request, and the AndroidBuddy callback handles the results.
 */
using System.Collections.Generic;
using UnityEngine;
using Signalphire;
using Signalphire.AndroidBuddyPermissions;
using Signalphire.AndroidBuddyUtils;


public class PermissionRequest : MonoBehaviour
{

	GameControl gc;

	private static System.Action<List<AndroidPermissionRequestResult>> permissionCallback;

	bool Shouldask = true;

    void Awake()
    {
		gc = Camera.main.GetComponent<GameControl> ();
		gc.GameStateChangedDelgate += CurrentGameState;
		gc.ClickityActionDelgate += Clickity;
		// If any permission in the result is marked never-ask-again, the app settings screen
		// opens, since the system dialog can no longer appear.
		// The handler is kept in permissionCallback, so a scene loaded again replaces it instead of adding another.
		AndroidBuddy.OnAndroidPermissionCallback -= permissionCallback;
		permissionCallback = delegate (List<AndroidPermissionRequestResult> requestResult){
			bool shouldredirect = false;
			foreach (AndroidPermissionRequestResult p in requestResult) {
				Debug.Log (p.ToString ());
				if (p.NeverAskAgain) {
					shouldredirect = true;
				}
			}
			if (shouldredirect) {
				AndroidBuddy.Instance.GotoAppSettings ();
			}
		};
		AndroidBuddy.OnAndroidPermissionCallback += permissionCallback;
    }
		
	public void OnPermissionRequestWriteExternal ()
	{
		StatusResponse writeStatus = AndroidBuddy.Instance.GetAndroidPermissionStatus ("android.permission.WRITE_EXTERNAL_STORAGE");
		StatusResponse readStatus = AndroidBuddy.Instance.GetAndroidPermissionStatus ("android.permission.READ_EXTERNAL_STORAGE");

		// Both permissions must report can-request. If either reports anything else, no popup is
		// shown.
		if (writeStatus == StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST && readStatus == StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST) {
			gc.Clickity ("ExternalPermRequestpopup");
		}
	}

	void Clickity(string click){
		switch (click) {
		case "ExternalPermRequest":
			AndroidRequestExternal ();
			break;
		}
	}

	public void AndroidRequestExternal ()
	{
		string[] permissionsFromManifest = {
			"android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE"
		};
		AndroidBuddy.Instance.RequestAndroidPermissions (permissionsFromManifest);
	}

	void CurrentGameState(GameStateEnum CurrentGameState){
		switch (CurrentGameState) {
		case GameStateEnum.DoneLoading:
			// Launch counts of 5, 10, 15 and so on pass this check, and so does 0.
			if (GameModel.instance.NumLaunches % 5 == 0) {
				OnPermissionRequestWriteExternal ();
			}
			break;
		case GameStateEnum.Playing:
			if (Shouldask && GameModel.instance.NumLaunches == 2) {
				Shouldask = false;
				OnPermissionRequestWriteExternal ();
			}
			break;
		default:
			break;
		}
	}
}
