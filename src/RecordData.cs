/// <summary>
/// One recorded sample of a run: the distance driven, the position and the rotation.
/// </summary>
public class RecordData
{
    public float dist;

    public float posX, posY, posZ;

    public float dirX, dirY, dirZ, dirW;
}
