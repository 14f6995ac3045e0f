/*
 * Unity component whose public price labels and buy and close buttons are set in the Inspector for
 * a promotional popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxreRia.Popup
{
	public class PromoPopupVC : MonoBehaviour
	{
		public Text Price;
		public Text AlternatePrice;
		public Button BuyButton;
		public Button CloseButton;
		// Use this for initialization
		void Start()
		{
		
		}
	
		// Update is called once per frame
		void Update()
		{
		
		}
	}
}
