/*
 * Controls an attack-range sprite effect. show places it on a soldier, draws it on the "Top"
 * sorting layer, and plays the animation once; the object deactivates itself when the animation
 * ends.
 */
using UnityEngine;

public class AttackField : MonoBehaviour
{
    public SpriteAnimation ani;
    public Transform tf;

    public void init()
    {
        this.gameObject.SetActive(true);
        tf.GetComponent<SpriteRenderer>().sortingLayerName = "Top";
        ani.play(-1, false);
        tf.localScale = Vector3.one;
    }
        
	public void show(Transform soldier, float range)
	{
        tf.gameObject.SetActive(true);
        tf.position = soldier.position;
        tf.localScale = Vector3.one;
        tf.GetComponent<SpriteRenderer>().sortingLayerName = "Top";
		ani.play(1, false, (arg0) => {
			this.gameObject.SetActive(false);
		});
	}

	public void hide()
	{
		ani.stop(false);
	}
}
