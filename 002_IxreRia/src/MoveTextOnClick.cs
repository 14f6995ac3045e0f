/*
 * Shifts every RectTransform under this object, including its own, 5 units left and down while a
 * pointer is held. Awake stores the starting positions, and exit or release restores them.
 * Re-entry presses again only while clicked is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MoveTextOnClick : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
	List<RectTransform> childTransform = new List<RectTransform>();
	List<Vector2> initialLocation = new List<Vector2>();

	private bool clicked;

	void Awake ()
	{
		foreach(RectTransform rt in this.GetComponentsInChildren<RectTransform>()) {
			childTransform.Add (rt);
			initialLocation.Add(rt.anchoredPosition);
		}
	}

	private bool pressed{
		set{
			if(!clicked && value){
				return;
			}
			
			for(int i = 0; i < childTransform.Count; i++){
				childTransform[i].anchoredPosition =  value ? new Vector2(initialLocation[i].x - 5,initialLocation[i].y - 5) : initialLocation[i];
			}
		}
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		clicked = true;
		pressed = true;
	}
	
	public void OnPointerEnter (PointerEventData eventData)
	{
		pressed = true;
	}
	
	public void OnPointerExit (PointerEventData eventData)
	{
		pressed = false;
	}
	
	public void OnPointerUp (PointerEventData eventData)
	{
		clicked = false;
		pressed = false;
	}
}
