/*
 * Pushes a child RectTransform 5 units left and down while a pointer holds the button, and
 * restores it on release or exit. Entering again while still held presses it again, because only a
 * pointer down sets clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveItemOnClick : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
	UnityEngine.UI.Button button;
	Vector2 initialLocation;

	public RectTransform childTransform;
	

	void Awake ()
	{
		initialLocation = childTransform.anchoredPosition;
	}

	private bool clicked;

	private bool pressed{
		set{
			// Press requests without a held pointer are ignored. Release always restores the
			// original position.
			if(!clicked && value){
				return;
			}

			childTransform.anchoredPosition =  value ? new Vector2(initialLocation.x - 5,initialLocation.y - 5) : new Vector2(initialLocation.x,initialLocation.y);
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
