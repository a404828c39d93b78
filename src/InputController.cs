/*
 * Detects single-finger swipes on release and maps horizontal ones to stepping through trainings
 * on the TranningManager of the same object. Began stores the touch start in both fields, Ended
 * stores the end point in fingerDown, and checkSwipe compares the two along the dominant axis.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
    /// <summary>
    /// Holds the end position of the touch being examined.
    /// </summary>
    private Vector2 fingerDown;
    /// <summary>
    /// Holds the start position; after a recognized swipe it is set to the end point.
    /// </summary>
    private Vector2 fingerUp;
    public float SWIPE_THRESHOLD = 20f;

    void Update () {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                fingerUp = touch.position;
                fingerDown = touch.position;
            }

            //Detects swipe after finger is released from screen
            if (touch.phase == TouchPhase.Ended)
            {
                fingerDown = touch.position;
                checkSwipe();
            }
        }
    }



    //////////////////////////////////Detect Functions///////////////////////////////////


    void checkSwipe()
    {
        // The larger axis must also exceed SWIPE_THRESHOLD pixels; start (100,100) and end
        // (40,110) give 60 horizontal and 10 vertical, a left swipe. Equal movement on both axes
        // matches neither branch.
        if (verticalMove() > SWIPE_THRESHOLD && verticalMove() > horizontalValMove())
        {
            if (fingerDown.y - fingerUp.y > 0)//up swipe
            {
                OnSwipeUp();
            }
            else if (fingerDown.y - fingerUp.y < 0)//Down swipe
            {
                OnSwipeDown();
            }
            fingerUp = fingerDown;

        }

        //Check if Horizontal swipe
        else if (horizontalValMove() > SWIPE_THRESHOLD && horizontalValMove() > verticalMove())
        {
            if (fingerDown.x - fingerUp.x > 0)//Right swipe
            {
                OnSwipeRight();
            }
            else if (fingerDown.x - fingerUp.x < 0)//Left swipe
            {
                OnSwipeLeft();
            }
            fingerUp = fingerDown;
        }
    }

    float verticalMove()
    {
        return Mathf.Abs(fingerDown.y - fingerUp.y);
    }

    float horizontalValMove()
    {
        return Mathf.Abs(fingerDown.x - fingerUp.x);
    }

    //////////////////////////////////Output Functions///////////////////////////////////

    void OnSwipeUp()
    {
    }

    void OnSwipeDown()
    {
    }

    /// <summary>
    /// A left swipe advances and a right swipe goes back.
    /// </summary>
    void OnSwipeLeft()
    {
        GetComponent<TranningManager>().OnNextTranning();
    }

    void OnSwipeRight()
    {
        GetComponent<TranningManager>().OnPrevTranning();
    }
}
