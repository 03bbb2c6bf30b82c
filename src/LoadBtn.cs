/*
 * Cooldown fill for a button: startCD stores the duration, and onUpdate sets the fill to 1 minus
 * remaining over max. With max 4 and 1 second remaining the fill is 0.75; at or below 0 remaining
 * it is full. startCD must run before onUpdate so _max is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadBtn : MonoBehaviour
{
    public Image cd;

    float _max;
    float _countDownTime;

    // Use this for initialization
    void Start()
    {
        cd.fillAmount = 1f;
    }

    public void startCD(float max)
    {
        _max = max;
        _countDownTime = _max;
    }

    public void onUpdate(float countDownTime)
    {
        _countDownTime = countDownTime;
        if (_countDownTime <= 0f)
        {
            _countDownTime = 0f;
        }
        cd.fillAmount = 1f - _countDownTime / _max;
    }

    public void stopCd()
    {
        cd.fillAmount = 1f;
    }
}
