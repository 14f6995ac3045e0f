/*
 * Shows the promotion list from PromotedModel as a horizontal row of buttons that pages by itself
 * or by swipe. The model's loaded event builds one button per item and fades the row in over the
 * placeholder. The invalid event destroys the buttons and resets to page 0. Every five seconds a
 * coroutine moves to the next page, wrapping back to the first. Dragging pauses this until the
 * drag ends, and Update eases the content toward the chosen page each frame.
 */
using DG.Tweening;
using IxreRia.Promo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PromotedSlider : GOHelper, IDragHandler, IEndDragHandler
{
    public ScrollRect FeatureRect;
    public HorizontalLayoutGroup LayoutGroup;
    public RectTransform Content;

    public List<Button> SliderItems;
    public Button ItemPrefab;

    public GOHelper PlaceHolder;

    bool sliderLoaded = false;
    bool isReload = false;

    public RectTransform FeatureRectTransform;

    Coroutine WaitForPageCoroutine;

    /// <summary>
    /// While the object is inactive, a first load only records that data exists, and OnEnable
    /// builds the buttons later. After SliderInvalid, isReload lets the rebuild go ahead even when
    /// inactive.
    /// </summary>
    public void SliderLoaded()
    {
        if (!isReload && !gameObject.activeInHierarchy)
        {
            sliderLoaded = true;

            PushingToPage = true;
            return;
        }
        isReload = false;

        if (PromotedModel.instance.SliderItems != null)
        {
            foreach (var item in PromotedModel.instance.SliderItems)
            {
                Button newItem = Instantiate(ItemPrefab.gameObject, Vector3.zero, Quaternion.identity).GetComponent<Button>();
                newItem.transform.SetParent(Content, true);

                var tex = item.Image;
                // The sprite covers the whole texture, with its pivot at the centre.
                newItem.image.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                SliderItems.Add(newItem);
                newItem.transform.localScale = Vector3.one;

                newItem.onClick.AddListener(() => { item.actionClass.RunTrigger(); });
            }

            DOTween.Kill(this);
            canvasGroup.alpha = 0;

            DOTween.To(() => canvasGroup.alpha, (v) => canvasGroup.alpha = v, 1, 1).SetTarget(this);
            DOTween.To(() => PlaceHolder.canvasGroup.alpha, (v) => PlaceHolder.canvasGroup.alpha = v, 0, 1).SetTarget(this);

            sliderLoaded = true;
            PushingToPage = true;

            if (gameObject.activeInHierarchy)
            {
                if (WaitForPageCoroutine == null)
                    WaitForPageCoroutine = StartCoroutine(WaitForPage());
            }
        }
    }

    /// <summary>
    /// The row shows at once if it was already loaded; buttons are built now if a load came while
    /// inactive or the model already has items. The auto-advance coroutine restarts because
    /// OnDisable stopped it.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log("sliderLoaded " + sliderLoaded);
        if (sliderLoaded)
        {
            if(SliderItems.Count == 0)
            {
                Debug.Log("in sliderLoaded");
                SliderLoaded();
            }
            canvasGroup.alpha = 1;
            PlaceHolder.canvasGroup.alpha = 0;
        }
        else
        {
            if (PromotedModel.instance.SliderItems.Count > 0)
            {
                SliderLoaded();
            }
            canvasGroup.alpha = 0;
            PlaceHolder.canvasGroup.alpha = 1;
        }

        if (WaitForPageCoroutine == null)
        {
            WaitForPageCoroutine = StartCoroutine(WaitForPage());
        }
    }

    private void OnDisable()
    {
        if (WaitForPageCoroutine != null)
        {
            StopCoroutine(WaitForPageCoroutine);
            WaitForPageCoroutine = null;
        }
            
    }

    /// <summary>
    /// Undoes SliderLoaded: it stops paging, jumps back to the first page and destroys every
    /// button. isReload makes the next load rebuild even while the object is inactive.
    /// </summary>
    public void SliderInvalid()
    {
        isReload = true;
        PushingToPage = false;
        sliderLoaded = false;

        if (WaitForPageCoroutine != null)
        {
            StopCoroutine(WaitForPageCoroutine);
            WaitForPageCoroutine = null;
        }

        Content.anchoredPosition = Vector3.zero;
        pageNum = 0;

        for (int i = 0; i < SliderItems.Count; i++)
        {
            Destroy(SliderItems[i].gameObject);
        }
        SliderItems = new List<Button>();
    }


    // Use this for initialization
    void Start()
    {
        PromotedModel.instance.SliderLoadedDelegate += SliderLoaded;
        PromotedModel.instance.SliderInvalidDelegate += SliderInvalid;

         // Page width is the rect height times a fixed factor plus 10, and equal side padding
         // centres one page. Example: height 200 and width 600 give pageWidth 327.27 and offset
         // 136.36, so the padding is 136 on each side.
         pageWidth = FeatureRectTransform.rect.height * 1.586331222f + 10;
         offset = (FeatureRectTransform.rect.width - pageWidth) / 2;

        LayoutGroup.padding = new RectOffset((int)offset, (int)offset, 0, 0);

        
    }

    float offset;

    /// <summary>
    /// Each run waits five seconds, moves forward one page (wrapping from the last to the first),
    /// and starts the next run, storing it so it can be stopped.
    /// </summary>
    IEnumerator WaitForPage()
    {
        yield return new WaitForSeconds(5);
        // This run is over; a run that does not go on leaves no handle, so a later load starts one.
        WaitForPageCoroutine = null;
        if (PushingToPage)
        {
            if (pageNum == SliderItems.Count - 1)
                pageNum = 0;
            else
                pageNum++;

            WaitForPageCoroutine = StartCoroutine(WaitForPage());
        }
    }

    bool valueIsChanging;

    float pageWidth;
    int pageNum;

    bool PushingToPage = false;

    /// <summary>
    /// Stops both auto-advance and Update's easing, so the content follows the finger alone.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (WaitForPageCoroutine != null)
            StopCoroutine(WaitForPageCoroutine);

        PushingToPage = false;
    }


    int Clamp(int min, int max, int value)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;

        return value;
    }

    /// <summary>
    /// A horizontal velocity above 1100 counts as a swipe and moves one page against the velocity
    /// sign, so dragging left (negative x) goes to the next page. A slower release snaps to the
    /// nearest page, which Update places at x = -pageWidth * page. Example: x = -700 with the
    /// widths above gives 700 / 327.27 = 2.14, which rounds to page 2. Zeroing the velocity stops
    /// ScrollRect inertia from fighting the easing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (Mathf.Abs(FeatureRect.velocity.x) > 1100)
        {
            Debug.Log("Swipe");
            pageNum = Clamp(0, SliderItems.Count - 1, pageNum - (int)Mathf.Sign(FeatureRect.velocity.x));
        }
        else
        {
            Debug.Log("FeatureRect.velocity " + FeatureRect.velocity);
            float page = -Content.anchoredPosition.x / pageWidth;
            pageNum = Clamp(0, SliderItems.Count - 1, Mathf.RoundToInt(page));
        }

        FeatureRect.velocity = Vector2.zero;
        PushingToPage = true;

        WaitForPageCoroutine = StartCoroutine(WaitForPage());
    }

    // Update is called once per frame
    void Update()
    {
       
             // Each frame covers 10% of the remaining distance to the target page, so the movement
             // slows as it gets close.
             if (PushingToPage && sliderLoaded )
            {
                if (pageNum == -1)
                    Content.anchoredPosition = new Vector3(Mathf.Lerp(Content.anchoredPosition.x, 0, 0.1f), 0, 0);
                else
                    Content.anchoredPosition = new Vector3(Mathf.Lerp(Content.anchoredPosition.x, -pageWidth * pageNum, 0.1f), 0, 0);
            }
        
    }
}
