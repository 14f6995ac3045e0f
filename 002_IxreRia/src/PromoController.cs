/*
 * Runs the rotating promo banner. Each OnEnable reads the next promo index from PlayerPrefs
 * "CurrentPromo", skips offers that no longer apply, shows the sprite from sprites_en for English
 * or sprites_es for any other language, and stores the following index. A click acts on the index
 * shown: 0 is triple coins, 1 is remove ads and 2 is rating. After an offer click, OnEnable is
 * called again to move to the next promo. On the first package view, the banner turns transparent
 * and the tutorial object shows instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PromoController : MonoBehaviour {

    Image mainImage;
    public Sprite[] sprites_en;
    public Sprite[] sprites_es;

    int currentSprite;

    GameControl gameControl;

    public GameObject tutorial;


    public Purchaser purchaser;

    void Awake(){
		gameControl = Camera.main.GetComponent<GameControl> ();
        mainImage = GetComponent<Image> ();
		GetComponent<Button> ().onClick.AddListener (() => {
			// When the shown offer is already owned (multiplier already 3, or ads already off),
			// the click falls back to the Rate action.
			switch(currentSprite){
			case 0:
				if (GameModel.instance.CoinMultiplier != 3) {
					Purchaser.instance.kTripleClick ();
					OnEnable();
				} else {
					gameControl.Clickity ("Rate");
				}
				break;

			case 1:
				if (GameModel.instance.ShouldShowAds) {
					Purchaser.instance.kRemoveAdsClick ();
					OnEnable();
				} else {
					gameControl.Clickity ("Rate");
				}
				break;

            case 2:
                    gameControl.Clickity("Rate");
                    OnEnable();
				break;
			}
			
		});
    }

    void OnEnable()
    {
        

            if (gameControl.isFirstPackagesView)
            {
                mainImage.color = new Color(1, 1, 1, 0);
                tutorial.SetActive(true);
            }
            else
            {
                tutorial.SetActive(false);
                mainImage.color = new Color(1, 1, 1, 1);
                currentSprite = PlayerPrefs.GetInt("CurrentPromo", 0);
                if (currentSprite >= sprites_en.Length)
                { currentSprite = 0; }

                // Example: with stored index 0, CoinMultiplier 3 and ads turned off, 0 moves to 1
                // and then to 2, and 3 is saved. With three sprites, that 3 wraps back to 0 on the
                // next enable.
                if (currentSprite == 0 && GameModel.instance.CoinMultiplier == 3)
                { currentSprite++; }

                if (currentSprite == 1 && !GameModel.instance.ShouldShowAds)
                { currentSprite++; }

                mainImage.sprite = GameModel.instance.Language.ToLower() == "en" ? sprites_en[currentSprite] : sprites_es[currentSprite];

                PlayerPrefs.SetInt("CurrentPromo", (currentSprite + 1));
            }
        

    }

    void Update()
    {

    }

}
