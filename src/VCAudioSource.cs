using UnityEngine;

/// <summary>
/// Engine audio sources and the tuning RoarCar uses to drive their pitch and volume.
/// </summary>
[System.Serializable]
public class VCAudioSource
{
    public AudioSource audio_eng_1;
    public AudioSource audio_eng_2;

    [Header("Rpm axis")]
    public float axisMin = 1000f;
    public float axisMax = 6500f;
    public float axisAccGain = 500f;
    public float axisRevUpRes = 2f;
    public float axisRevDownRes = 4f;

    [Header("Pitch and volume")]
    public float low_min_pitch = 0.6f;
    public float low_max_pitch = 1.6f;
    public float min_engineVolAdd = 0.3f;
    public float max_engineVolAdd = 0.8f;
    public float oppositeRunSE_volume_add = 0.2f;
    public float minSentitivity = 2f;
    public float maxSentitivity = 4f;
}
