// Stand-in for the first-person kit: the fields that the scripts set and read, and how the player and an NPC die.
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputControl : MonoBehaviour
{
    public bool isMobileControl;
    public float touchSensitivityX, touchSensitivityY;
}

public class CameraControl : MonoBehaviour
{
    public GameObject playerObj;
}

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100f;

    public void HealPlayer(float healAmount, bool overMaximum) =>
        hitPoints = overMaximum ? hitPoints + healAmount : Math.Min(hitPoints + healAmount, 100f);

    public void ApplyDamage(float damage)
    {
        if (hitPoints > 0f)
        {
            hitPoints = Math.Max(hitPoints - damage, 0f);
            if (hitPoints == 0f)
            {
                GameController.instance.StartCoroutine("PlayerDied");
            }
        }
    }
}

public class NPCRegistry : MonoBehaviour
{
    public List<NPC> Npcs = new List<NPC>();
}

public class NPC : MonoBehaviour
{
    void Start() => FindObjectOfType<NPCRegistry>().Npcs.Add(this);

    public void Die()
    {
        FindObjectOfType<NPCRegistry>().Npcs.Remove(this);
        gameObject.SetActive(false);
        GameController.instance.EnemieDie();
    }
}
