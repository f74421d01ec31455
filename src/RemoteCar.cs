/*
 * Drives a car's visuals from the RtmPlayerSync component on the same object: each frame it reads
 * that component's flags and steering value to light the body material, play the impact sound,
 * toggle the boost effect, and spin and steer the wheels. Wheel spin comes from the distance moved
 * since the previous frame. Start must run first to cache the start position, sync component and
 * body material, and to launch two coroutines: one refreshes the labels and one keeps bobbing the
 * steering wheel.
 */
using UnityEngine;
using System.Collections;

public class RemoteCar : MonoBehaviour
{
    #region 外部引用 External Reference
    public Transform 轮前左;        // 左前轮
    public Transform 轮后左;        // 左后轮
    public Transform 轮前右;        // 右前轮
    public Transform 轮后右;        // 右后轮
    public Transform 转向轴;        // 方向盘
    public Camera cam;              // 跟随镜头
    public UILabel rank;            // 小车的排名
    public UILabel label;           // 小车的玩家ID
    public Renderer bodyRender;     // 小车身体
    public int bodyMatId;           // 小车身体材质ID
    public AudioSource club;        // 撞击音效
    public GameObject speedBoost;   // 加速效果特效物体
    #endregion

    #region 私有变量 Private Variable
    Material bodyMat;               // 小车身体材质实体
    RtmPlayerSync sync;
    Vector3 x0;                     // 上一帧小车的位置
    float steer;                    // 期望的转向角度（缓动插值用）
    float steerVelocity;            // 当前的转向角速度（缓动插值用）
    bool prevFlagClub;              // 前一帧撞击状态
    #endregion

    #region Unity内建事件 Unity Build-in Event
    void Start()
    {
        x0 = transform.position;
        sync = GetComponent<RtmPlayerSync>();
        // Renderer.materials gives this renderer its own material instances, so later _Intensity
        // writes change only this car; bodyMatId must index into that array.
        bodyMat = bodyRender.materials[bodyMatId];  // 取得材质实体
        HideCam(false);
        StartCoroutine(RankLoop());         // 开始队列更新
        StartCoroutine(wheel1stupdate());   // 先把轮胎转到特定位置
    }

    void Update()
    {
        if (null != bodyMat)
        {
            if (true == sync.GetFlag(RtmPlayerSync.Flag.crash))
            {   // 刹车灯亮起
                bodyMat.SetFloat("_Intensity", 3.0f);
            }
            else
            {    // 不开灯
                bodyMat.SetFloat("_Intensity", 0.0f);
            }
        }

        if (null != club)
        {
            bool flag_club = sync.GetFlag(RtmPlayerSync.Flag.club);
            // Sound plays only on a false-to-true change, so a flag held over many frames plays it
            // once.
            if (!prevFlagClub && flag_club)
            {
                club.Play();    // 沿上升沿发出撞击声
            }
            prevFlagClub = flag_club;
        }

        if (null != speedBoost)
        {    // 加速时，开启特效物体
            speedBoost.SetActive(sync.GetFlag(RtmPlayerSync.Flag.boost));
        }

        // Raw displacement over one frame, not scaled by deltaTime.
        Vector3 motion = transform.position - x0;            // 作差取速度矢量
        Vector3 cross = Vector3.Cross(transform.right, motion);  // 投影到横向
        float dir = 1.0f;
        // Moving along transform.forward gives Cross(right, forward).y = -1, so dir stays 1;
        // reversing flips the sign.
        if (cross.y > 0.0f) dir = -1.0f;
        // Squared distance, so 0.1 units moved adds 0.01 × 2000 = 20 degrees of spin this frame.
        float degree = motion.sqrMagnitude * dir * 2000.0f;  // 弄出转速
        // Eases toward GetHandle over about 0.25 s; steerVelocity carries the damping state
        // between frames.
        steer = Mathf.SmoothDamp(steer, sync.GetHandle(), ref steerVelocity, 0.25f);
        轮前左.localEulerAngles = new Vector3(
            轮前左.localEulerAngles.x + degree, steer, 0.0f);
        轮前右.localEulerAngles = new Vector3(
            轮前右.localEulerAngles.x + degree, steer, 0.0f);
        // Rear wheels only spin; their yaw is held at zero.
        轮后左.localEulerAngles = new Vector3(
            轮后左.localEulerAngles.x + degree, 0.0f, 0.0f);
        轮后右.localEulerAngles = new Vector3(
            轮后右.localEulerAngles.x + degree, 0.0f, 0.0f);
        // Saved last so the next frame's difference covers exactly one frame.
        x0 = transform.position;
    }

    #endregion

    #region 普通方法 Normal Method
    /// <summary>
    /// Runs for the object's lifetime, writing the same GetRank result to both labels every 3 s.
    /// </summary>
    IEnumerator RankLoop()
    {
        while (true)
        {
            if (null != rank)
            {
                rank.text = _02_传送带.Standings.GetRank();
            }
            if (null != label)
            {
                label.text = _02_传送带.Standings.GetRank();
            }
            yield return new WaitForSeconds(3.0f);
        }
    }

    /// <summary>
    /// Each frame it zeroes the world rotation and bobs local y by up to ±0.5 around the start
    /// position; n grows 3 per second, so one cycle lasts about 2.1 s.
    /// </summary>
    IEnumerator wheel1stupdate()
    {
        if (null != 转向轴)
        {    // 让转向轴转回0位置，否则一开始可能有偏差
            Vector3 pos = 转向轴.localPosition;

            float offset;
            float n = 0.0f;
            while (true)
            {
                转向轴.eulerAngles = Vector3.zero;
                offset = Mathf.Sin(n) * 0.5f;
                n += Time.deltaTime * 3;
                转向轴.localPosition
                    = new Vector3(pos.x, pos.y + offset, pos.z);
                yield return null;
            }
        }
        yield break;
    }

    /// <summary>
    /// Start passes false, so the camera stays off until called with true.
    /// </summary>
    public void HideCam(bool b)
    {
        if (null != cam) cam.gameObject.SetActive(b);
    }
    #endregion
}
