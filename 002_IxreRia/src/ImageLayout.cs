/*
 * Shows each game picture in its matching Image slot, cropping the texture around its centre to
 * the slot's aspect ratio so it fills the slot without stretching. Slot i takes
 * gameInfo.images[i], and null entries leave the slot's sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLayout : MonoBehaviour {

	public Image[] images;

	public void loadImages () {
		GameModel gameModel = GameModel.instance;
		gameObject.SetActive(true);
		for (int i = 0; i < images.Length; i++) {
			images[i].gameObject.SetActive(true);
			if (gameModel.gameInfo.images[i] != null) {
				try {
					Vector2 imageSize = images[i].rectTransform.sizeDelta;
					float originalWidthHeightRatio = imageSize.x / imageSize.y;
					float resizedWidthHeightRatio = ((float)gameModel.gameInfo.images[i].width) / gameModel.gameInfo.images[i].height;
					// If the slot is wider than the texture, use the full width and a centred band
					// of the height. For example, a 200x100 slot (ratio 2) and a 400x400 texture
					// give a 400x200 rect starting at y=100.
					if (originalWidthHeightRatio >= resizedWidthHeightRatio)
					{
						images[i].sprite = Sprite.Create(gameModel.gameInfo.images[i], new Rect(0, (gameModel.gameInfo.images[i].height - gameModel.gameInfo.images[i].width / originalWidthHeightRatio) / 2, gameModel.gameInfo.images[i].width, gameModel.gameInfo.images[i].width / originalWidthHeightRatio), Vector2.zero);
					}
					else
					{
						// If the slot is narrower, use the full height and a centred strip of
						// width height*ratio.
						images[i].sprite = Sprite.Create(gameModel.gameInfo.images[i], new Rect((gameModel.gameInfo.images[i].width - gameModel.gameInfo.images[i].height * originalWidthHeightRatio) / 2, 0, gameModel.gameInfo.images[i].height * originalWidthHeightRatio, gameModel.gameInfo.images[i].height), Vector2.zero);
					}
				} catch {
					// If anything above throws, show the whole texture uncropped.
					images[i].sprite = Sprite.Create(gameModel.gameInfo.images[i], new Rect(0, 0, gameModel.gameInfo.images[i].width, gameModel.gameInfo.images[i].height), Vector2.zero);
				}
			}
		}
	}
}
