/*
 * Wins the level when the character's body collides with this object.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<Character>() != null)
        {
            GameController.instance.levelWin();
        }
    }
}
