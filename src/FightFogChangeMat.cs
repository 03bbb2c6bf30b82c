using UnityEngine;
public class FightFogChangeMat : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Relies on FightFog's Awake having already set the instance.
        FightFog.instance.addChangeItem(this.GetComponent<SpriteRenderer>());
	}
}
