/*
 * Serializable bundle of car tuning values: sounds, engine power with rise and fall rates, rpm and
 * boost scaling, grip, and steering smoothing and range. Another component can expose it as an
 * inspector field, and the Space attributes separate the groups there.
 */
using UnityEngine;

namespace _02_传送带
{
    [System.Serializable]
    public class CarSettings
    {
        public AudioSource 不让用的; // 禁止使用（不想载这一块音效）
        public AudioSource engineSound;   // 引擎音效(嗡嗡)
        [Space(5)]
        public float power = 600.0f;
        public float powerRise = 0.25f;
        public float powerFall = 0.4f;
        [Space(5)]
        public float maxRpm = 6000.0f;  // 最大转速
        public float rpmFactor = 1.5f;
        public float boostFactor = 0.6f;     // 氮气肯定会提升马力/转速
        [Space(5)]
        public float gripForce = 500.0f;
        public float tireGrip = 0.4f;     // 轮胎抓地力
        [Space(5)]
        public float steerSmooth = 5.0f;     // 转向的平滑化
        public float smoothSpeed = 6.0f;     // 平滑化速度
        public float steerRange = 48.0f;
        public float maxCurvature = 16.0f;    // 最大曲率
    }
}
