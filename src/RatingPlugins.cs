using UnityEngine;

public class RatingPlugins : MonoBehaviour
{
    private static RatingPlugins _instance;
    public static RatingPlugins Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Creates the persistent rating object once the first scene has loaded. It requires a
    /// RatingCanvas prefab under Resources.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void InitRatingPlugins()
    {
        GameObject ratingObj = new GameObject();
        DontDestroyOnLoad(ratingObj);
        ratingObj.name = "RatingPlugins";
        _instance = ratingObj.AddComponent<RatingPlugins>();
        _instance.ratingCanvas = Instantiate(Resources.Load<GameObject>("RatingCanvas"));
        _instance.ratingCanvas.transform.SetParent(ratingObj.transform);
    }
    public GameObject ratingCanvas;

    public OnRatingClose closeClick;

    public int grade; //最终评分

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    public void DisableRating()
    {
        // Copies the grade and runs closeClick before hiding the canvas.
        grade = RatingPanelManager.Instance.grade;
        if (closeClick != null)
        {
            closeClick();
        }
        ratingCanvas.SetActive(false);
    }

    public void ShowRating()
    {
        ratingCanvas.SetActive(true);
    }
}
