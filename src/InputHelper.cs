/*
 * Turns mouse input or the first touch into world-space down, move, up and click callbacks. The
 * owner must call mouseInput or touchInput every frame. Both convert screen positions through
 * Camera.main and pass them to onUserTouchDown, onUserTouchMove and onUserTouchUp, which record
 * times and raise the public delegates. A release within 140 ms of the press also raises onClick.
 * Presses over UI objects are not passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;


//global mouse and touch input manager
public class InputHelper
{

    public delegate void TouchOperation(Vector3 vector3Position);

    public TouchOperation onTouchDown;
    public TouchOperation onTouchMove;
    public TouchOperation onTouchUp;
    public TouchOperation onClick;

    /// <summary>
    /// Milliseconds since the Unix epoch, set on each press and compared with touchUpTime to detect
    /// a click.
    /// </summary>
    public long touchDownTime;

    public long touchUpTime;

    /// <summary>
    /// Set only by touchInput from the first touch; it stays 1 when only mouseInput is used.
    /// </summary>
    [HideInInspector]
    public float pressure = 1;

    /// <summary>
    /// True between a game-side press and its release, so moves and releases are reported only for
    /// presses that began outside the UI.
    /// </summary>
    bool fixMouseBegan = false;
    /// <summary>
    /// Phase of the first touch on the previous touchInput call.
    /// </summary>
    TouchPhase preTouchPhase;



    public  void mouseInput()
    {
        EventSystem current = EventSystem.current;
        if (current != null)
        {
            // Presses over UI elements are left to the UI and not passed to the game; a release
            // there still ends a press that began in the game.
            if (current.IsPointerOverGameObject() && !Input.GetMouseButtonUp(0))
            {
                return;
            }
        }

        // Moves are checked before the press, so the press frame reports no move because
        // fixMouseBegan is still false.
        if (Input.GetMouseButton(0) && fixMouseBegan)
        {
            Vector3 position = getCurrentMousePosition();
            onUserTouchMove(position);
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 position = getCurrentMousePosition();
            onUserTouchDown(position);
            fixMouseBegan = true;
        }

        if (Input.GetMouseButtonUp(0) && fixMouseBegan)
        {
            Vector3 position = getCurrentMousePosition();
            onUserTouchUp(position);
            fixMouseBegan = false;
        }
    }

    public  void touchInput()
    {
        if (Input.touchCount > 0)
        {
            pressure = Input.GetTouch(0).pressure;

            // Only the first touch is considered; a touch over a UI object is skipped entirely,
            // including its release.
            bool isInGameCanvas = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
            if (isInGameCanvas)
            {
                return;
            }
            else
            {
                //do game stuffs.
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
                    onUserTouchDown(position);
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
                    onUserTouchMove(position);
                }
                // The previous phase stops a second release from being reported if Ended is seen
                // on consecutive calls.
                if (touch.phase == TouchPhase.Ended && preTouchPhase != TouchPhase.Ended)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
                    onUserTouchUp(position);
                }
                // A finger held still is reported as a move so listeners keep getting its position
                // each frame.
                if (touch.phase == TouchPhase.Stationary && preTouchPhase != TouchPhase.Ended)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, -Camera.main.transform.position.z));
                    onUserTouchMove(position);
                }
                preTouchPhase = touch.phase;
            }
        }
    }

    private void onUserTouchDown(Vector3 position)
    {
        touchDownTime = getTimestamp();
        if (onTouchDown != null)
        {
            onTouchDown(position);
        }
    }

    private void onUserTouchMove(Vector3 position)
    {
        if (onTouchMove != null)
        {
            onTouchMove(position);
        }
     }

    private void onUserTouchUp(Vector3 position)
    {
        touchUpTime = getTimestamp();

        if (onTouchUp != null)
        {
            onTouchUp(position);
        }

        // Example: press at 1000 and release at 1120 gives 120, which is within 140, so onClick
        // follows onTouchUp; a release at 1200 raises no click.
        if ((touchUpTime - touchDownTime) <= 140L)
        {
            onUserClick(position);
        }
    }

    private void onUserClick(Vector3 position)
    {
        if (onClick != null)
        {
            onClick(position);
        }
    }

    /// <summary>
    /// The depth is the camera's distance to z 0: a camera at z -10 gives depth 10, so a camera
    /// facing along +z maps the pointer onto the z 0 plane.
    /// </summary>
    public static Vector3 getCurrentMousePosition()
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
    }

    public static long getTimestamp()
    {
        return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
    }
}
