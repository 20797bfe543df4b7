/*
 * Keeps a fixed-size ring of recent float samples plus the latest one, and clears the ring once a
 * run of small samples arrives. Save writes a sample, advances the ring and counts the streak;
 * MaxAbsValue reads the largest-magnitude sample, and Reset clears the ring.
 */
using UnityEngine;


public class DelayCounter
{
    /// <summary>
    /// Samples whose magnitude is below 5 count toward the reset streak; larger ones end it.
    /// </summary>
    const float ignore = 5.0f;
    float[] history;

    int resetCount;
    readonly int resetMAX;

    int pos;

    public float Latest;

    public DelayCounter(int keepMAX, int reset)
    {
        this.resetMAX = reset;
        this.history = new float[keepMAX];
        // add v.5.5.0 初期化が必要
        for (int i = 0; i < this.history.Length;i++)
        {
            this.history[i] = 0;
        }
    }

    public void Save(float val)
    {
        this.history[pos] = val;
        this.Latest = val;
        this.pos++;
        // Wraps the write index: with keepMAX 6, the index goes from 5 back to 0, so the oldest
        // sample is overwritten next.
        this.pos = this.pos % this.history.Length;


        if (Mathf.Abs(val) < ignore)
        {
            this.resetCount++;
            // With reset 3, the third small sample in a row clears the ring, including the sample
            // just written, while Latest still holds it.
            if (this.IsReset)
            {
                Reset();
            }
        }
        else
        {
            // Any sample of magnitude 5 or more restarts the streak count.
            this.resetCount = 0;
        }
    }

    public void Reset()
    {
        this.pos = 0;
        this.resetCount = 0;
        for (int i = 0; i < this.history.Length; i++)
        {
            this.history[i] = 0;
        }
    }

    public float MaxAbsValue
    {
        get
        {
            // Starts at 0, so an all-zero or freshly reset ring yields 0.
            float posi = 0;
            foreach (float val in this.history)
            {
                // Compares magnitudes but keeps the sign: {2, -7, 4} yields -7.
                if (Mathf.Abs(posi) < Mathf.Abs(val))
                {
                    posi = val;
                }
            }
            return posi;
        }
    }

    public bool IsReset
    {
        get
        {
            return this.resetCount >= this.resetMAX;
        }
    }
}
