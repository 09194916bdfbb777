/*
 * Builds a level at load time. Awake spawns the character and target prefabs at their marker
 * transforms, removes the markers, creates the tutorial pen, and fits the camera size and level
 * position to the screen's aspect ratio.
 */
using UnityEngine;

public class Level : MonoBehaviour {
    public Transform characterPosition;
    public Transform targetPosition;

    public GameObject characterPrefab;

    public GameObject targetPrefab;

    public TutorialSetting tutorialSetting;

    public GameObject tutorialPen;

    [HideInInspector]
    public Character character;

    [HideInInspector]
    public Target target;

    void Awake()
    {
        var cha = Instantiate(characterPrefab, transform);
        cha.transform.position = characterPosition.position;
        character = cha.GetComponent<Character>();
        character.name = "Character";

        var tar = Instantiate(targetPrefab, transform);
        tar.transform.position = targetPosition.position;
        target = tar.GetComponent<Target>();
        target.name = "Target";

        // The markers only serve for placement and are destroyed once the spawned objects have
        // copied their positions.
        Destroy(characterPosition.gameObject);
        Destroy(targetPosition.gameObject);

        tutorialSetting.penPicture = Instantiate(tutorialPen);


        setView();
    }

    void Start () {
        // Mass is applied in Start, after Awake has set character.
        character.rigidbody2D.mass = Adjustment.instance.characterMass;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void setView()
    {
        float posterMapYScale = 1.77f;
        float screenYScale = Screen.height * 1f / Screen.width;
        float cameraSize = 5;

        // For a 1080 by 2340 screen, the ratio 2.17 exceeds 1.77. The scale is then about 1922,
        // the orthographic size about 5.0, and the offset about 0.62 upward.
        if (screenYScale > posterMapYScale)
        {
            float scale = 887f * screenYScale;

            Camera.main.orthographicSize = cameraSize * (scale / 1920);

            Vector2 offset = Vector2.zero;
            if(GlobalConfig.IS_IPHONEX)
            {
                offset.y = ((scale / 2) - 736f - 105f - 105f) * (10f / scale);
            }
            else
            {
                offset.y = ((scale / 2) - 736f - 105f) * (10f / scale);
            }

            // Relies on GameUIController.instance already being set.
            GameUIController.instance.eitorEdges.transform.position = offset;
            transform.position = offset;
        }
        else
        {
            // At 1536 by 2048 the ratio is 1.33, h is about 1183 and the orthographic size about
            // 4.21. Since h minus editPartHeight is always 105, the offset is -525 / h, about
            // -0.44.
            Vector2 size = Vector2.zero;
            size.x = 4.6197915f;
            size.y = 7.6666665f;

            float h = 887f * screenYScale;
            float editPartHeight = h - 105f;
            float orthoScale = editPartHeight * 10 / h;
            float sizeScale = orthoScale / size.y;

            Camera.main.orthographicSize = cameraSize / sizeScale;

            Vector2 offset = Vector2.zero;
            offset.y = -(h / 2 - editPartHeight / 2) * (10f / h);
            GameUIController.instance.eitorEdges.transform.position = offset;
            transform.position = offset;
        }
    }
}
