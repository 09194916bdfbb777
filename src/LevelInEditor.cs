/*
 * Lets a level be edited outside play mode. It spawns the character and target under their marker
 * transforms when the Level has none yet. It rescales them from Adjustment's settings at Start
 * and, outside play mode, on every editor update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelInEditor : MonoBehaviour {
    public Level level;
    void Awake()
    {
        level = GetComponent<Level>();
        if (level.character == null)
        {
            level.character = Instantiate(level.characterPrefab, level.characterPosition.position, Quaternion.identity).GetComponent<Character>();
            level.character.name = "Character";
            // Parented to the marker at its local origin, so moving the marker in the scene moves
            // the spawned object too.
            level.character.transform.parent = level.characterPosition.transform;
            level.character.transform.localPosition = Vector3.zero;
        }

        if (level.target == null)
        {
            level.target = Instantiate(level.targetPrefab, level.targetPosition.position, Quaternion.identity).GetComponent<Target>();
            level.target.name = "Target";
            level.target.transform.parent = level.targetPosition.transform;
            level.target.transform.localPosition = Vector3.zero;
        }

    }

    void Start () {
        updateCATSize();
    }
	
	// Update is called once per frame
	void Update () {
        if (Application.isEditor && !Application.isPlaying)
        {
            UpdateOnEditor();//在编辑器模式下的更新函数
        }
    }

    void UpdateOnEditor()//专门运行在编辑器模式下的函数
    {
        updateCATSize();
        
    }

    public void updateCATSize()
    {
        var characterScale = Adjustment.instance.characterScale;
        var targetScale = Adjustment.instance.targetScale;
        level.character.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
        level.target.transform.localScale = new Vector3(targetScale, targetScale, targetScale);
    }
}
