/*
 * Pins a target body with this object's HingeJoint2D and replaces its own sprite with a shared pin
 * sprite as a child.
 */
using UnityEngine;

public class ObstacleFixedPoint : MonoBehaviour {

    [Header("固定的目标物体")]
    public Rigidbody2D targetRigidbody2D;

    HingeJoint2D hingeJoint2D;
    void Awake()
    {
        hingeJoint2D = GetComponent<HingeJoint2D>();
        GetComponent<SpriteRenderer>().enabled = false;
        var pinSprite = Instantiate(FixSprite.instance.ObstacleFixedPointSprite, this.transform);
        pinSprite.transform.localPosition = Vector3.zero;
        pinSprite.SetActive(true);
    }
    void Start () {
        hingeJoint2D.connectedBody = targetRigidbody2D;
	}

    public void Update()
    {
        // Without ExecuteInEditMode, this runs in play mode inside the editor and relinks every
        // frame, so a target changed in the inspector takes effect.
        if (Application.isEditor)
        {
            UpdateOnEditor();//在编辑器模式下的更新函数
        }
    }

    void UpdateOnEditor()//专门运行在编辑器模式下的函数
    {
        hingeJoint2D.connectedBody = targetRigidbody2D;
    }
}
