using UnityEngine;
using UnityEngine.UI;

public class SwipeDetector : MonoBehaviour
{
    GameControl gameControl;
    Level level;

    // the message width and height
    private const int mMessageWidth = 200;
    private const int mMessageHeight = 64;

    // we define a "left" or a "right" swipe as within AngleRange degrees of the correct direction
    private const float mAngleRange = 30;

    // min swipe distance (a parameter to be tweaked)
    private const float mMinSwipeDist = 40f;

    // min velocity (a parameter)
    private const float mMinVelocity = 1500f;

    // position of first touch
    private Vector2 mStartPosition;

    // time when first touch occurred
    private float mSwipeStartTime;

    // a unit vector in the "x" direction
    private readonly Vector2 mXAxis = new Vector2(1f, 0f);

    private bool validDown;

    void Awake()
    {
        gameControl = Camera.main.GetComponent<GameControl>();
        level = Camera.main.GetComponent<Level>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            validDown = RectTransformUtility.RectangleContainsScreenPoint(gameControl.GameCanvas.AnswerWrapper, Input.mousePosition, Camera.main);
            mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            mSwipeStartTime = Time.time;
        }

        if (Input.GetMouseButtonUp(0) && validDown)
        {
            float endSwipeTime = Time.time - mSwipeStartTime;
            Vector2 endSwipePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 swipeVector = endSwipePosition - mStartPosition;
            float velocity = swipeVector.magnitude / endSwipeTime;
            if ((velocity > mMinVelocity) && (swipeVector.magnitude > mMinSwipeDist))
            {
                swipeVector.Normalize();
                float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
                angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;

                if (angleOfSwipe < mAngleRange)
                {
                    // swiped right
                    level.ClearPad(false);
                }
                else if ((180.0f - angleOfSwipe) < mAngleRange)
                {
                    // swiped left
                    level.ClearPad(true);
                }
            }
        }
    }
}
