using UnityEngine;

public class PenController : MonoBehaviour
{
    public MoveToEnd moveToEnd;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnMoveToEnd()
    {
        Debug.Log("moveto finish from pen!");
        // Increments the shared animation index and passes the new value to the next move.
        StartCoroutine(moveToEnd(++TutorialSetting.currentAniIndex));
    }
}
