/*
 * Replays a saved best run as a ghost. Start loads samples of distance, position and rotation from
 * a per-level file. FixedUpdate picks the next sample whose recorded distance lies ahead of the
 * current race distance, and Update blends the transform toward it. The file layout is the one
 * CarRecorder writes: a 32-bit count followed by eight 32-bit floats per sample. With no usable
 * samples the ghost destroys itself.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class CarRecordPlayer : MonoBehaviour
{
    public GameObject ghostParticle;

    /// <summary>
    /// Samples are kept in file order; nextIndex only moves forward through them.
    /// </summary>
    private List<RecordData> recordStack;

    private float currDist = 0;

    private int nextIndex = 0;

    private Vector3 nextPos;

    private Vector3 prevPos;

    private Quaternion nextRot;

    private Quaternion prevRot;

    /// <summary>
    /// The blend fraction resets to 0 when a new target is chosen. Update raises it by 4.25 per
    /// second, so a blend completes in about 0.24 s; Lerp clamps values above 1.
    /// </summary>
    private float lerp = 0.0f;

    private void Start()
    {
        recordStack = new List<RecordData>();
        currDist = 0;
        nextIndex = 0;
        LoadPosition();
        if (recordStack.Count == 0)
        {
            Destroy(this.gameObject);
        }
        else
        {
            RecordData first = recordStack[0];
            transform.position = new Vector3(first.posX, first.posY, first.posZ);
            transform.rotation = new Quaternion(first.dirX, first.dirY, first.dirZ, first.dirW);
        }
        nextRot = transform.rotation;
        prevRot = transform.rotation;
    }

    private void FixedUpdate()
    {
        currDist = GameManager.getInstance().getDistance();
        if (recordStack.Count == 0)
        {
            return;
        }
        for (int i = nextIndex; i < recordStack.Count; i++)
        {
            // A sample counts as ahead when its distance is at least the current distance plus
            // 10·deltaTime; a 0.02 s step gives a 0.2 lookahead.
            if (recordStack[i].dist >= currDist + 10.0f * Time.deltaTime)
            {
                // The sample already blended toward keeps its blend running.
                if (i == nextIndex && lerp > 0.0f)
                {
                    break;
                }
                nextIndex = i;
                RecordData target = recordStack[nextIndex];
                nextPos = new Vector3(target.posX, target.posY, target.posZ);
                // The blend starts from the ghost's current pose rather than the previous sample,
                // so changing target mid-blend causes no jump.
                prevPos = transform.position;
                nextRot = new Quaternion(target.dirX, target.dirY, target.dirZ, target.dirW);
                prevRot = transform.rotation;
                lerp = 0.0f;
                break;
            }
        }
    }

    private void Update()
    {
        if (recordStack.Count == 0)
        {
            return;
        }
        // The ghost particle stays hidden while the AI state is Ready.
        ghostParticle.SetActive(GameManager.getInstance().getAI() != GameManager.AISpeed.Ready);
        lerp += Time.deltaTime * 4.25f;
        transform.position = Vector3.Lerp(prevPos, nextPos, lerp);
        transform.rotation = Quaternion.Lerp(prevRot, nextRot, lerp);
    }

    private void LoadPosition()
    {
        string level = Application.loadedLevelName;
        // Same name and folder that CarRecorder saves to: "best_" plus the level name under
        // persistentDataPath.
        byte[] data = LoadStream("best_" + level);
        if (data == null || data.Length < 4)
        {
            return;
        }
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
        {
            int count = reader.ReadInt32();
            // Negative counts are rejected, as is any length other than exactly 4 + 32·count; 100
            // samples must be 3204 bytes. The long cast keeps count·32 from overflowing int.
            if (count < 0 || data.Length != 4 + (long) count * 32)
            {
                return;
            }
            List<RecordData> records = new List<RecordData>(count);
            for (int i = 0; i < count; i++)
            {
                RecordData dat = new RecordData();
                dat.dist = reader.ReadSingle();
                dat.posX = reader.ReadSingle();
                dat.posY = reader.ReadSingle();
                dat.posZ = reader.ReadSingle();
                dat.dirX = reader.ReadSingle();
                dat.dirY = reader.ReadSingle();
                dat.dirZ = reader.ReadSingle();
                dat.dirW = reader.ReadSingle();
                records.Add(dat);
            }
            // recordStack is replaced only after every sample has been read.
            recordStack = records;
        }
    }

    static byte[] LoadStream(string fileName)
    {
        try
        {
            // Any IO exception is swallowed and returns null, which LoadPosition treats as no
            // recording.
            string path = Application.persistentDataPath + "/" + fileName;
            if (File.Exists(path))
            {
                return File.ReadAllBytes(path);
            }
        }
        catch
        {
        }
        return null;
    }
}
