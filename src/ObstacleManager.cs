/*
 * Groups registered obstacles by type and controls their physics. Registration freezes an
 * obstacle's Rigidbody2D as Static, and activeObstacle later makes every registered body of one
 * type Dynamic.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour {

    public static ObstacleManager instance;
    /// <summary>
    /// Uses HashSets, so an obstacle registered twice is kept once.
    /// </summary>
    public Dictionary<ObstacleType, HashSet<Obstacle>> obstacles = new Dictionary<ObstacleType, HashSet<Obstacle>>();
    void Awake()
    {
        instance = this;
    }

    public void addObstacle(ObstacleType type, Obstacle obstacle)
    {
        if (!obstacles.ContainsKey(type))
        {
            obstacles.Add(type, new HashSet<Obstacle>{ obstacle});
        }
        else
        {
            obstacles[type].Add(obstacle);
        }

        var rigidBody = obstacle.GetComponent<Rigidbody2D>();
        if(rigidBody != null)
        {
            rigidBody.bodyType = RigidbodyType2D.Static;
        }
    }

    /// <summary>
    /// A type that was never registered does nothing, and obstacles without a Rigidbody2D are
    /// skipped.
    /// </summary>
    public void activeObstacle(ObstacleType type)
    {
        if (obstacles.ContainsKey(type))
        {
            foreach (var item in obstacles[type])
            {
                var rigidBody = item.GetComponent<Rigidbody2D>();
                if (rigidBody == null)
                {
                    continue;
                }
                rigidBody.bodyType = RigidbodyType2D.Dynamic;
            }
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
