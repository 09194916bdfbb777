/*
 * Tracks the ink spent on drawing. Each frame, InputHelper polls mouse and touch and calls back
 * into this component. While a stroke moves, the committed usedInk plus two units per vertex of
 * the drawing manager's current line is reported through onInkUsing. On release, that running
 * value becomes the new usedInk.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using System;

public class InkController : MonoBehaviour {
    public DrawingManager drawingManager;

    int lastonTouchMoveInkUsed;

    [HideInInspector]
    public int usedInk;

    [HideInInspector]
    public int limitInk = 100;

    public Delegates.CallBackWith1Params<int> onInkUsing;
    InputHelper inputHelper = new InputHelper();
    void Awake()
    {
        initInput();
    }

    void Start ()
    {
    }
	
	void Update () {
        inputHelper.mouseInput();
        inputHelper.touchInput();
    }

    public void initInput()
    {
        inputHelper.onTouchDown = onTouchDown;
        inputHelper.onTouchMove = onTouchMove;
        inputHelper.onTouchUp = onTouchUp;
    }
    private void onTouchDown(Vector3 position)
    {

    }
    private void onTouchUp(Vector3 position)
    {
        if (!drawingManager.isActiveAndEnabled)
        {
            return;
        }

        usedInk = lastonTouchMoveInkUsed;
    }
    private void onTouchMove(Vector3 position)
    {
        if (!drawingManager.isActiveAndEnabled)
        {
            return;
        }
        if (limitInk > 0 && onInkUsing != null)
        {
            // For example, 30 committed ink and a 12-vertex line report 54.
            lastonTouchMoveInkUsed = usedInk + InkHelper.drawingManagerLineToInk(drawingManager.newVerticies.Count);
            onInkUsing.Invoke(lastonTouchMoveInkUsed);
        }
    }
}
