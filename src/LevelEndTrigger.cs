/*
 * Completes the level whenever a collider whose root is tagged Player enters this trigger.
 */
using UnityEngine;

public class LevelEndTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.CompareTag("Player"))
        {
            GameObject.FindObjectOfType<GameController>().LevelCompleted();
        }
    }
}
