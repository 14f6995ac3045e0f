/*
 * Swaps a bubble's sprite between pressed and released looks, choosing the empty or full pair from
 * the inventory text, and shows the count only when it is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BubbleButton : MonoBehaviour, IPointerDownHandler,IPointerEnterHandler, IPointerExitHandler,IPointerUpHandler,IEventSystemHandler {
		[SerializeField]
		private Image BubbleImage;
		[SerializeField]
		private Text inventoryText;
		[SerializeField]
		private Sprite emptySpriteClicked;
		[SerializeField]
		private Sprite emptySpriteUnclicked;
		[SerializeField]
		private Sprite fullSpriteClicked;
		[SerializeField]
		private Sprite fullSpriteUnclicked;

		public string TextInv {
				get { return inventoryText.text; }
				set
				{
						// Null, empty or "0" all count as an empty inventory; the final assignment
						// reapplies the current pressed state so the image switches pair at once.
						if (value == null || value == string.Empty || value == "0") {
								inventoryText.text = string.Empty;
								clickedSprite = emptySpriteClicked;
								unclickedSprite = emptySpriteUnclicked;
								inventoryText.gameObject.SetActive(false);
						}
						else {
								inventoryText.text = value;
								clickedSprite = fullSpriteClicked;
								unclickedSprite = fullSpriteUnclicked;
								inventoryText.gameObject.SetActive(true);
						}
						pressed = _pressed;
				}
		}

		private Sprite clickedSprite;
		private Sprite unclickedSprite;
		private bool clicked;

		// Use this for initialization
		void Start () {
		}

		private bool _pressed;

		private bool pressed {
				get { return _pressed; }
				set {
						// A press only sticks while a pointer went down on this bubble, so
						// hovering alone never shows the clicked sprite, but dragging out and back
						// in while held does.
						if (!clicked && value) {
								return;
						}

						_pressed = value;
						BubbleImage.overrideSprite = value ? clickedSprite : unclickedSprite;
				}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
				clicked = true;
				pressed = true;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
				pressed = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
				pressed = false;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
				clicked = false;
				pressed = false;
		}
}
