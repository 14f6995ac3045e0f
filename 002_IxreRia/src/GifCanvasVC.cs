/*
 * Manages a row of preview slots for picked stills and a highlight frame that marks the slot the
 * next pick will fill. When the data source reports a still and its url, NewStill crops the
 * texture to the slot's aspect ratio and passes the url and slot index to NewSelectionDelegate. It
 * then marks the slot filled and moves the highlight to the first slot still empty. Clicking a
 * slot sets Index directly, so the next still goes into that slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class GifCanvasVC : MonoBehaviour 
{
    public GifCollectionViewDataSource dataSource;
    public List<Image> PreviewImages;
    public Image HighlightImage;
    public NewSelectionAction NewSelectionDelegate;

    int index = 0;
    /// <summary>
    /// Holds one flag per preview slot, 0 for empty and 1 for filled, and no entry is set back to 0
    /// in this class.
    /// </summary>
    List<int> filled = new List<int>();

    public delegate void NewSelectionAction(string url, int index);

    void Start () 
    {
        filled.AddMultiple(0, PreviewImages.Count);
        dataSource.ClickityWithStillDelegate += NewStill;
        SetHighlightImage();
	}

    void OnEnable()
    {
        
    }

    public void Clickity(int i)
    {
        Index = i;
        SetHighlightImage();
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
            SetHighlightImage();
        }
    }

    void NewStill(Texture2D tex, string url)
    {
        RectTransform rT = PreviewImages[Index].GetComponent<RectTransform>();
        // This is the slot's width over its height, so a 200x100 slot gives 2.
        float ratio = rT.sizeDelta.x / rT.sizeDelta.y;

        Debug.Log(ratio);

        // When the texture is taller than the slot's shape, the full width is kept and the height
        // is cropped around the centre; otherwise the full height is kept and the width is
        // cropped. For example, with ratio 2 and a 400x300 texture, 400/2 = 200 <= 300, so the
        // rect starts at y = (300-200)/2 = 50 with height 200.
        if (tex.width / ratio <= tex.height)
        {
            Debug.Log("1");
            PreviewImages[Index].overrideSprite = Sprite.Create(tex, 
                new Rect(0 ,
                    (tex.height - (tex.width / ratio)) / 2, 
                    tex.width, 
                    (tex.width / ratio)), 
                new Vector2(0, 0));
        }
        else
        {
            Debug.Log("2");
            PreviewImages[Index].overrideSprite = Sprite.Create(tex, 
                new Rect((tex.width - (tex.height * ratio)) / 2, 
                    0,
                    (tex.height * ratio), 
                    tex.height), 
                new Vector2(0, 0));
        }

        if (NewSelectionDelegate != null)
        {
            NewSelectionDelegate.Invoke(url, Index);
        }

        // The slot is marked before the search so the search skips it. If every slot is already
        // filled, Index stays here and the next still overwrites this slot.
        filled[Index] = 1;
        FindNextFree();

        SetHighlightImage();
    }

    void FindNextFree()
    {
        for(int i = 0; i < filled.Count; i++)
        {
            if (filled[i] == 0)
            {
                Index = i;
                SetHighlightImage();
                return;
            }
        }
    }

    void SetHighlightImage()
    {
        // Re-parents the highlight under the selected slot. It then zeroes the offset and size
        // delta and scales by 1.02, which sizes it from its anchors inside that slot and slightly
        // enlarges it.
        HighlightImage.transform.parent = PreviewImages[Index].transform;
        RectTransform HighlightPos = HighlightImage.GetComponent<RectTransform>();
        HighlightPos.anchoredPosition = Vector2.zero;
        HighlightPos.sizeDelta = Vector2.zero;
        HighlightPos.localScale = new Vector3(1.02f, 1.02f, 1.02f);
    }
    

    void Update () 
    {
		
	}
}
