/*
 * Keeps five star images in step with the chosen grade and makes OK clickable once a grade is
 * picked. StarClickHandler sends ChangeStar upward to this component. Disabling the object turns
 * off every star and OK again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarChanging : MonoBehaviour {

    int grade;

    public int Grade
    {
        get
        {
            return grade;
        }
    }
    public GameObject[] Stars;
    public Button OKBtn;

    void Start () {
        Stars=new GameObject[5];
        // The stars are children 5 to 9, in hierarchy order.
        for(int i = 5; i < 10; i++)
        {
            Stars[i - 5] = transform.GetChild(i).gameObject;
        }
        OKBtn.interactable = false;
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        Debug.Log("OnDisable Call!");
        foreach (GameObject star in Stars)
        {
            star.SetActive(false);

        }
        OKBtn.interactable = false;
    }

    public void ChangeStar(int index)
    {
        // An out-of-range index is only logged. The loop still runs and the index is still stored,
        // so 0 clears every star and 7 lights all five.
        if (index < 1 || index > 5)
        {
            Debug.LogError("Star index out of range.");
        }
        for (int i = 0; i < 5; i++)
        {
            if (i < index)
            {
                Stars[i].SetActive(true);
            }
            else
            {
                Stars[i].SetActive(false);
            }
        }
        // The grade goes to the shared rating panel, which reads it when OK is clicked.
        RatingPanelManager.Instance.grade = index;
        OKBtn.interactable = true;
    }
}
