/*
 * On iPhone, reads saved progress from native code and hands GameModel.CheckLeveliOS a level count
 * plus the reported level list. The coin, free-letter and level-number values are only logged. The
 * count is estimated by averaging the positions, in the bundled comma-separated level order, of
 * the reported levels. It then picks the last pack whose start is at most that average.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class iOSAdapter : MonoBehaviour {

	[DllImport("__Internal")]
	private static extern int iOSCoins();
	[DllImport("__Internal")]
	private static extern int iOSFreeLetters();
	[DllImport("__Internal")]
	private static extern int iOSLevelNum();
	[DllImport("__Internal")]
	private static extern string iOSLevels();

	public TextAsset iOSLevelsText;

	void Start () {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log("iOSCoins " + iOSCoins());
			Debug.Log("iOSFreeLetters " + iOSFreeLetters());
			Debug.Log("iOSLevelNum " + iOSLevelNum());
			Debug.Log("iOSLevels " + iOSLevels());
			int[] packageCount = {0, 181, 301, 407, 500, 550, 600, 650, 700, 750, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400, 2500, 2600, 2700, 2800, 2900, 3000, 3100, 3200, 3300, 3400};
			string iOSLevelsString = iOSLevels();

			// Nothing is imported when no level list is reported.
			if (!iOSLevelsString.Equals(String.Empty)) {
				List<string> bundledLevelOrder = iOSLevelsText.text.Split(',').ToList();
				List<string> iOSLevelList = iOSLevelsString.Split(',').ToList();
				float iOSLevelsCount = 0;
				for (int i=0; i < bundledLevelOrder.Count; i++) {
					for (int j=0; j < iOSLevelList.Count; j++) {
						if (iOSLevelList[j] == bundledLevelOrder[i]) {
							// Adds the bundled position of each matched level. For example,
							// matches at positions 10 and 20 with two reported levels average to
							// 15.
							iOSLevelsCount += i;
							break;
						}
					}
				}
				iOSLevelsCount /= iOSLevelList.Count;
				Debug.Log("iOSLevelsCount " + iOSLevelsCount);
				// Scans packs from the highest start downwards, so the first hit is the largest
				// start not above the average.
				for (int i=packageCount.Length-1; i >= 0; i--) {
					if (packageCount[i] <= iOSLevelsCount) {
						Debug.Log("iOSLevels Pack " + i + " " + packageCount[i]);
						// For example, an average of 250 picks pack 1 (start 181). With 5 reported
						// levels, the result is 181 + (301 - 181 - 5) = 296.
						int iOSLevelsLength = packageCount[i] + (packageCount[Math.Min(i+1, packageCount.Length-1)] - packageCount[i] - iOSLevelList.Count);
						Debug.Log("iOSLevels Final " + iOSLevelsLength);
						GameModel.instance.CheckLeveliOS(iOSLevelsLength, iOSLevelList);
						break;
					}
				}
			}
		}
	}
	
	void Update () {
		
	}
}
