using UnityEngine;

/// <summary>
/// The gun's reflection effect on the main camera; Drama turns it off while a drama plays.
/// </summary>
public class GunReflection : MonoBehaviour
{
}
