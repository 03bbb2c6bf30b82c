/*
 * RandomController holds one inspector-set hpIncreaseRate and has no logic.
 */
using UnityEngine;

public class RandomController : MonoBehaviour
{
    public float hpIncreaseRate;
}
