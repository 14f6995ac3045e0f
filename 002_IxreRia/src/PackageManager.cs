/*
 * Builds the pack list. LoadPackages destroys the current cells and creates one PackageCell for
 * each GameModel package: category 1 packs use the normal prefab under RegularLevels, and all
 * others use the special prefab under SpecialLevels. ReloadCompletedLevels refreshes every cell
 * through updateDone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackageManager : MonoBehaviour{

	public LayoutElement bufferItem;
	public LayoutElement bufferItem2;

	bool tryOnce;

	public PackageCell SpecialCellPrefab;
	public PackageCell NormalCellPrefab;

	public RectTransform RegularLevels;
	public RectTransform SpecialLevels;
	public HorizontalLayoutGroup Horizontal;
	public RectTransform CanvasSize;

	List<PackageCell> cellList;

	void Awake(){
	}

	void OnEnable(){
	}

	public void ReloadCompletedLevels(){
		if (cellList == null)
			return;
		for (int i = 0; i < cellList.Count; i++) {
			cellList[i].updateDone();
		}
	}

	/// <summary>
	/// When there is no package data, it asks GameModel to load once and then calls itself again.
	/// tryOnce blocks a second retry until a later successful build clears it.
	/// </summary>
	public void LoadPackages(){
		if (cellList == null) {
			cellList = new List<PackageCell> ();
		}
		while (cellList.Count > 0) {
			GameObject cell = cellList [0].gameObject;
			cellList.RemoveAt (0);
			Destroy (cell);
		}

		if (GameModel.instance.packages != null && GameModel.instance.packages.packages != null) {
			for (int i = 0; i < GameModel.instance.packages.packages.Count; i++) {
				PackageCell t;

				if (GameModel.instance.packages.packages [i].Category == 1) {
					t = Instantiate (NormalCellPrefab, Vector3.zero, Quaternion.identity);
					t.initialize (GameModel.instance.packages.packages [i]);

					RectTransform rt = t.GetComponent<RectTransform> ();
					rt.SetParent (RegularLevels);
					// SetParent keeps world scale by default, so the local scale is reset to 1
					// here.
					rt.localScale = new Vector3 (1, 1, 1);
				} else {
					t = Instantiate (SpecialCellPrefab, Vector3.zero, Quaternion.identity);
					t.initialize (GameModel.instance.packages.packages [i]);
					RectTransform rt = t.GetComponent<RectTransform> ();
					rt.SetParent (SpecialLevels);
					rt.localScale = new Vector3 (1, 1, 1);
				}
				cellList.Add (t);
			}
			tryOnce = false;
		} else if (!tryOnce) {
			GameModel.instance.loadPackage ();
			tryOnce = true;
			LoadPackages ();
		}
	}

	void Update(){
		
	}
		
}
