using UnityEngine;

/// <summary>
/// The player's own state: the three weapon models that PlayerRotation shows, hides and animates, and
/// the health that it shows, checks and restores.
/// </summary>
public class PlayerProperties : MonoBehaviour
{
    public GameObject GunTT;
    public GameObject GunMachine;
    public GameObject RL;
    // 1000 is full health.
    public int playerHealth;

    public virtual void loadPlayerProperties()
    {
        playerHealth = 1000;
    }
}
