using UnityEngine;

/// <summary>
/// A wrapper for unity timer.
/// </summary>
public class TimeCounter
{
    /// <summary>
    /// Counting adds time from Time.time; Stopped keeps the total.
    /// </summary>
    public enum STATUS
    {
        Counting,
        Stopped
    }

    private float mCounterStartTime;
    // record the time span of each timer session
    private float mTimeSpan;
    private STATUS mStatus = STATUS.Stopped;

    public STATUS status
    {
        get { return mStatus; }
    }

    /// <summary>
    /// Calling start while already counting does nothing, so the start time is not reset.
    /// </summary>
    public void start()
    {
        if (mStatus == STATUS.Stopped)
        {
            mCounterStartTime = Time.time;
            mStatus = STATUS.Counting;
        }
    }

    public void stop()
    {
        if (mStatus == STATUS.Counting)
        {
            // Each session adds to the total, e.g. runs of 3s and 5s give 8s.
            mTimeSpan += calcTimeSpan(mCounterStartTime, Time.time);
            mStatus = STATUS.Stopped;
        }
    }

    /// <summary>
    /// settime lets a saved elapsed time be restored; the counter stays stopped until start is
    /// called.
    /// </summary>
    public void reset(float settime = 0)
    {
        mStatus = STATUS.Stopped;
        mCounterStartTime = 0f;
        mTimeSpan = settime;
    }

    /// <summary>
    /// Count the time since last timer session.
    /// After the timer stop or timer reset.
    /// </summary>
    public float getTime()
    {
        if (mStatus == STATUS.Counting) {

            // While counting, the running session is included without stopping it.
            return mTimeSpan+calcTimeSpan(mCounterStartTime, Time.time);
        }
        return mTimeSpan;
    }


    private float calcTimeSpan(float startTime, float endTime)
    {
        return endTime - startTime;
    }


}
