/*
 * Shakes this object's transform with DOTween, using three preset strengths or a custom amount,
 * and then puts it back at the position it had before the shake. Instance is set on every Awake
 * and cleared on destroy.
 */
using UnityEngine;
using DG.Tweening;

public class BCameraShake : MonoBehaviour
{
    static BCameraShake instance;

    public static BCameraShake Instance
    {
        get
        {
            return instance;
        }
        private set
        {
            instance = value;
        }
    }

    float smallMag, mediumMag, bigMag;
    float smallTime, mediumTime, bigTime;

    Vector3 positionBeforeShake;

    private void Awake()
    {
        Instance = this;
        // Preset magnitudes scale with the smaller screen side. For example, at 1920x1080 the
        // shakes are 32.4, 75.6 and 540 units.
        int min = Mathf.Min(Screen.width, Screen.height);

        smallMag = 0.03f * min;
        mediumMag = 0.07f * min;
        bigMag = 0.5f * min;

        smallTime = 0.15f;
        mediumTime = 0.25f;
        bigTime = 0.6f;
    }
    private void OnDestroy()
    {
        Instance = null;
    }
    public void SmallShake()
    {
        CustomShake(new Vector3(smallMag, smallMag, 0), smallTime);
    }
    public void MediumShake()
    {
        CustomShake(new Vector3(mediumMag, mediumMag, 0), mediumTime);
    }
    public void BigShake()
    {
        CustomShake(new Vector3(bigMag, bigMag, 0), bigTime);
    }
    public void CustomShake(Vector3 _shakeAmount, float _time)
    {
        // Completing a running shake fires its OnComplete, so the old position is restored before
        // the new base is recorded. Without this, a mid-shake offset would become the rest
        // position.
        transform.DOKill(true);
        positionBeforeShake = transform.position;
        transform.DOShakePosition(_time, _shakeAmount, 30).OnComplete(resetPosition);
    }
    void resetPosition()
    {
        transform.position = positionBeforeShake;
    }
}
