/*
 * WoundOnItem is a Wound with empty Start and Update, so it behaves exactly like Wound.
 */
using UnityEngine;

public class WoundOnItem : Wound
{  
    void Start()
    {
    }

    void Update()
    {

    }

}
