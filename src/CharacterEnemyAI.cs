using UnityEngine;

public class CharacterEnemyAI : MonoBehaviour
{
    // While this is set, PlayerRotation draws no pause menu.
    public static bool isCheckPointsClear;
}
