using UnityEngine;
using UnityEngine.UI;

public class WinDialog : MonoBehaviour
{
    public Text levelText;
    public GameObject[] stars;

    public void show(int level, int stars)
    {
        levelText.text = "Level " + level;
        for (int i = 0; i < this.stars.Length; i++)
        {
            this.stars[i].SetActive(i < stars);
        }
        // The rating backdrop shows with the dialog; the prompt itself follows a second later.
        GameUIController.instance.dealRateBg();
        StartCoroutine(CoroutineHelper.StartCoroutineDelay(1f, GameUIController.instance.dealRate));
    }
}
