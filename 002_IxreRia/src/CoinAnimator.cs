/*
 * Shows the reward popup. On enable it picks the multiplier badge and main image from GameModel's
 * multiplier and coin value. It then pops the background, coins and banners in from zero scale
 * with an overshooting ease. Coins are hidden when the coin value is 0 and otherwise appear one
 * after another. Disabling kills the tweens on those transforms, so the next enable starts fresh.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CoinAnimator : MonoBehaviour 
{
	[SerializeField]private List<RectTransform> CoinsList;
	[SerializeField]private RectTransform CoinBG;
	[SerializeField]private List<RectTransform> Banner;
    public Texture2D doubleMultiplier;
    public Texture2D TripleMultiplier;
    public Image MultiplierImage;

    public Image MainImage;
    public Texture2D NoCoinValue;
    public Texture2D SomeCoinValue;

    private void PlayAnimation()
	{
		float animTime = 0.6f;

		CoinBG.localScale = Vector3.zero;
		// The background scales to 1 over 0.6 s with no delay, and its rotation eases back to
		// zero.
		CoinBG.DOScale (1, animTime).SetEase (Ease.OutBack);
		CoinBG.DOLocalRotate (Vector3.zero, animTime).SetEase (Ease.OutBack);
		for(int i = 0; i < CoinsList.Count; i++)
		{
            CoinsList[i].gameObject.SetActive(GameModel.instance.gameInfo.CoinValue != 0);

            if (CoinsList[i].gameObject.activeSelf)
            {
                CoinsList[i].localScale = Vector3.zero;
                // Each coin waits (i + 1) × 0.2 s, so three coins start at 0.2, 0.4 and 0.6 s.
                CoinsList[i].DOScale(1, animTime).SetDelay((i + 1) * animTime / 3).SetEase(Ease.OutBack);
                CoinsList[i].DOLocalRotate(Vector3.zero, animTime).SetDelay((i + 1) * animTime / 3).SetEase(Ease.OutBack);
            }
		}
		if (Banner != null) 
		{
			for (int i = 0; i < Banner.Count; i++) 
			{
				Banner [i].localScale = Vector3.zero;
				Banner [i].DOScale (1, animTime).SetEase (Ease.OutBack);
				Banner [i].DOLocalRotate (Vector3.zero, animTime).SetEase (Ease.OutBack);
			}
		}
	}

    void OnEnable()
    {
        Rect myRect;
        Sprite TexSprite = null;
        // Only multipliers 2 and 3 get a sprite, and any other value leaves it null.
        if (GameModel.instance.CoinMultiplier == 2)
        {
            myRect = new Rect(0, 0, doubleMultiplier.width, doubleMultiplier.height);
            // The sprite covers the whole texture, with a centred pivot at 100 pixels per unit.
            TexSprite = Sprite.Create(doubleMultiplier, myRect, new Vector2(0.5f, 0.5f), 100.0f);
        }
        else if (GameModel.instance.CoinMultiplier == 3)
        {
            myRect = new Rect(0, 0, TripleMultiplier.width, TripleMultiplier.height);
            TexSprite = Sprite.Create(TripleMultiplier, myRect, new Vector2(0.5f, 0.5f), 100.0f);
        }

        if (MultiplierImage != null)
        {
            // The badge shows only for a multiplier other than 1 together with a nonzero coin
            // value.
            MultiplierImage.gameObject.SetActive(GameModel.instance.CoinMultiplier != 1 && GameModel.instance.gameInfo.CoinValue != 0);
        
            MultiplierImage.sprite = TexSprite;
        }

        DetermineAnimation();
		// Sprites are assigned before the tweens start.
		PlayAnimation ();
    }

    void DetermineAnimation()
    {
        Rect myRect;
        Sprite TexSprite = null;
        if(GameModel.instance.gameInfo.CoinValue == 0)
        {
            myRect = new Rect(0, 0, NoCoinValue.width, NoCoinValue.height);
            TexSprite = Sprite.Create(NoCoinValue, myRect, new Vector2(0.5f, 0.5f), 100.0f);
        }
        else
        {
            myRect = new Rect(0, 0, SomeCoinValue.width, SomeCoinValue.height);
            TexSprite = Sprite.Create(SomeCoinValue, myRect, new Vector2(0.5f, 0.5f), 100.0f);
        }

        MainImage.sprite = TexSprite;
    }

	void OnDisable()
	{
		// Killing by target stops tweens still running if the popup closes mid-animation.
		DOTween.Kill (CoinBG);
		for(int i = 0; i < CoinsList.Count; i++)
			DOTween.Kill (CoinsList [i]);
		if (Banner != null) 
		{
			for (int i = 0; i < Banner.Count; i++) 
				DOTween.Kill (Banner [i]);
		}
	}

}
