using UnityEngine;

/// <summary>
/// The floating supply items of a level; each GAS supply that arrives shows the next hidden one.
/// </summary>
public class SupplyFloatGroup : MonoBehaviour
{
    public SupplyFloatItem[] items;

    public void onSupply()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (!items[i].gameObject.activeSelf)
            {
                items[i].gameObject.SetActive(true);
                return;
            }
        }
    }
}
