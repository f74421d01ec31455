/*
 * Records the car's pose and race distance on every physics step. Once the race reaches
 * MainRaceEnd it keeps recording for one more second, then stops and may save the run. The save
 * uses the binary layout CarRecordPlayer reads, and the best distance and car name go into
 * PlayerPrefs per level.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CarRecorder : MonoBehaviour
{
    public const float recInterval = 1.0f;

    private List<RecordData> recordStack;

    private RoarCar car;

    private float currDist = 0;

    private int index = 0;

    private bool isStop = false;

    private bool isPlay = true;

    private void Start()
    {
        recordStack = new List<RecordData>();
        car = GetComponent<RoarCar>();
        currDist = 0;
        isPlay = true;
        isStop = false;
        index = 0;
    }

    private void FixedUpdate()
    {
        if (!isPlay)
        {
            return;
        }
        currDist = GameManager.getInstance().getDistance();
        // isStop makes doStop start only once; recording continues until it clears isPlay.
        if (GameManager.getInstance().getAI() == GameManager.AISpeed.MainRaceEnd && !isStop)
        {
            isStop = true;
            StartCoroutine(doStop());
        }
        RecordData dat = new RecordData();
        dat.dist = currDist;
        Vector3 pos = transform.position;
        dat.posX = pos.x;
        dat.posY = pos.y;
        dat.posZ = pos.z;
        Quaternion rot = transform.rotation;
        dat.dirW = rot.w;
        dat.dirX = rot.x;
        dat.dirY = rot.y;
        dat.dirZ = rot.z;
        // One 32-byte sample per physics step, so a 0.02 s step adds 50 samples and 1600 bytes per
        // second.
        recordStack.Add(dat);
        index++;
    }

    IEnumerator doStop()
    {
        yield return new WaitForSeconds(1.0f);
        isPlay = false;
        SaveHighScore();
    }

    private void SaveHighScore()
    {
        string level = Application.loadedLevelName;
        string output = "best_" + level;
        float best = PlayerPrefs.GetFloat("bestdistance_" + level, 0.0f);
        // A run is saved when it beats the stored distance. It is also saved when a positive best
        // exists but its file is missing; then only the file is written. For example, best 500,
        // file gone, run 300 rewrites the file with the 300 run and keeps 500.
        bool updatePosition = (car.Distance > best);
        bool newScore = updatePosition;
        if (!updatePosition && best > 0 && !File.Exists(Application.persistentDataPath + "/" + output))
        {
            newScore = true;
        }
        if (newScore)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            // Layout: an Int32 count, then per sample dist, posX, posY, posZ, dirX, dirY, dirZ,
            // dirW.
            writer.Write(recordStack.Count);
            foreach (RecordData dat in recordStack)
            {
                writer.Write(dat.dist);
                writer.Write(dat.posX);
                writer.Write(dat.posY);
                writer.Write(dat.posZ);
                writer.Write(dat.dirX);
                writer.Write(dat.dirY);
                writer.Write(dat.dirZ);
                writer.Write(dat.dirW);
            }
            writer.Flush();
            byte[] data = ms.ToArray();
            SaveStream(output, data);
            // The GameObject name is stored; CarRepository sets it to carName on spawn. These
            // PlayerPrefs updates happen even if SaveStream failed, because it swallows errors.
            PlayerPrefs.SetString("bestcar_" + level, car.name);
            if (updatePosition)
            {
                PlayerPrefs.SetFloat("bestdistance_" + level, car.Distance);
            }
        }
    }

    static void SaveStream(string fileName, byte[] data)
    {
        try
        {
            File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, data);
        }
        catch
        {
        }
    }
}
