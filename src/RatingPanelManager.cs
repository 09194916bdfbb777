/*
 * Runs the rating panel. Awake publishes the component as the shared instance, and Start finds the
 * panel and its two buttons by child position and wires up their clicks. StarChanging sets grade
 * from outside. OK with grade 5 opens url, and either way the grade is reported through
 * ratingBtnClick. Close calls ratingClose and then has RatingPlugins disable rating.
 */
using UnityEngine;
using UnityEngine.UI;


public delegate void OnRatingOkBtnClick(int rating);
public delegate void OnRatingClose();

public class RatingPanelManager : MonoBehaviour
{
    static RatingPanelManager _instance;

    public int grade;
    public GameObject ratingPanel;

    public Button OKBtn;
    public Button CloseBtn;

    [Header("评分链接")]

    public string url = "market://details?id=com.line.physics";
    public OnRatingOkBtnClick ratingBtnClick;
    public OnRatingClose ratingClose;

    public static RatingPanelManager Instance
    {
        get
        {
            return _instance;
        }
    }


    private void Awake()
    {

        // The last instance to run Awake replaces any earlier one.
        _instance = this;
    }


    void Start()
    {
        // Depends on hierarchy order: child 1 is the panel, whose child 0 is the close button and
        // child 1 the OK button.
        ratingPanel = transform.GetChild(1).gameObject;
        CloseBtn = ratingPanel.transform.GetChild(0).GetComponent<Button>();
        CloseBtn.onClick.AddListener(OnCloseClick);
        OKBtn = ratingPanel.transform.GetChild(1).GetComponent<Button>();
        OKBtn.onClick.AddListener(OnOKClick);
    }


    public void OnCloseClick()
    {
        if (ratingClose != null)
        {
            ratingClose();
        }
        RatingPlugins.Instance.DisableRating();
    }

    public void OnOKClick()
    {
        // Only grade 5 opens the url. Any other grade, including 0 when no star was ever chosen,
        // is only reported.
        if (grade == 5)
        {
            Application.OpenURL(url);

            if (ratingBtnClick != null)
            {
                ratingBtnClick(5);
            }
        }
        else
        {
            if (ratingBtnClick != null)
            {
                ratingBtnClick(grade);
            }
            Debug.Log(grade);
        }
    }
}
