/// <summary>
/// Average of the last N values handed to it; 0 before any.
/// </summary>
public class SmoothFilter
{
    private readonly float[] values;
    private int count;
    private int next;

    public SmoothFilter(int size)
    {
        values = new float[size];
    }

    public void AddValue(float value)
    {
        values[next] = value;
        // next wraps around, so once the buffer is full each new value overwrites the oldest; with
        // size 3, the fourth value goes into slot 0.
        next = (next + 1) % values.Length;
        if (count < values.Length)
        {
            count++;
        }
    }

    public float GetValue()
    {
        if (count == 0)
        {
            return 0f;
        }
        float sum = 0f;
        // Before the buffer fills, next equals count, so slots 0 to count-1 hold exactly the
        // values added; once it is full, every slot is summed.
        for (int i = 0; i < count; i++)
        {
            sum += values[i];
        }
        return sum / count;
    }
}
