using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public Text infoText;

    /// <summary>
    /// Each showing hides itself 2 seconds later.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(CoroutineHelper.StartCoroutineDelay(2f, hide));
    }

    void hide()
    {
        gameObject.SetActive(false);
    }
}
