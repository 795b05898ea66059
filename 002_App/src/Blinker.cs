/*
 * Produces a blink value between 0 and 1 from a cosine wave, frame by frame, and reports it
 * through callbacks. Configure supplies the handler, period and optional start and stop callbacks,
 * StartBlinking and Stop switch phases, and Update advances time and calls the handler with each
 * new value. After Stop, blinking runs to the end of the current cycle, then the value returns to
 * 1 and the stopped callback fires.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    private const int PHASE_INACTIVE = 0;
    private const int PHASE_BLINKING = 1;
    private const int PHASE_STOPPING = 2;

    private System.Action<Blinker> m_BlinkHandler = null;
    private System.Action<Blinker> m_BlinkStarted = null;
    private System.Action<Blinker> m_BlinkStopped = null;

    /// <summary>
    /// Seconds since the last StartBlinking; Update adds the frame delta in every phase, including
    /// inactive.
    /// </summary>
    private float m_Time = 0;
    private float m_BlinkPeriod = 0;
    private float m_BlinkStart = 0;
    private float m_BlinkEnd = 0;

    private int m_Phase = PHASE_INACTIVE;
    private float m_Value = 1;

    public Blinker Configure(System.Action<Blinker> blinker_handler, float blink_period,
        System.Action<Blinker> blink_started = null, System.Action<Blinker> blink_stopped = null)
    {
        m_BlinkHandler = blinker_handler;
        m_BlinkPeriod = blink_period;
        m_BlinkStarted = blink_started;
        m_BlinkStopped = blink_stopped;

        return this;
    }

    public float CurrentValue
    {
        get
        {
            return m_Value;
        }
    }

    /// <summary>
    /// Calling StartBlinking while already blinking is ignored, so the wave does not restart
    /// mid-cycle.
    /// </summary>
    public void StartBlinking()
    {
        if (m_Phase != PHASE_BLINKING)
        {
            m_Phase = PHASE_BLINKING;
            // Time restarts at zero, so the wave begins at its low point. Calling this while
            // stopping cancels the stop, restarts the cycle and fires the started callback again.
            m_Time = 0;
            m_BlinkStart = m_Time;

            if (m_BlinkStarted != null)
            {
                m_BlinkStarted(this);
            }
        }
    }

    public void Stop()
    {
        if (m_Phase == PHASE_BLINKING)
        {
            m_Phase = PHASE_STOPPING;
            // Rounds the elapsed time up to whole periods so the current cycle finishes. Example:
            // period 2 and Stop at time 3.1 give ceil(1.55) = 2, so blinking ends at 4. Stop at
            // exactly 4 ends at 4, and the next Update goes inactive.
            m_BlinkEnd = m_BlinkStart + Mathf.Ceil((m_Time - m_BlinkStart) / m_BlinkPeriod) * m_BlinkPeriod;
        }
    }

    protected void Update()
    {
        m_Time += Time.deltaTime;
        float t = m_Time;
        switch (m_Phase)
        {
            case PHASE_BLINKING:
                {
                    m_Value = EvaluateWave(t);
                    if (m_BlinkHandler != null)
                    {
                        m_BlinkHandler(this);
                    }
                }
                break;

            case PHASE_STOPPING:
                if (t < m_BlinkEnd)
                {
                    m_Value = EvaluateWave(t);
                    if (m_BlinkHandler != null)
                    {
                        m_BlinkHandler(this);
                    }
                }
                else
                {
                    // The handler runs once more with the value reset to 1, before the stopped
                    // callback.
                    m_Phase = PHASE_INACTIVE;
                    m_Value = 1;
                    if (m_BlinkHandler != null)
                    {
                        m_BlinkHandler(this);
                    }

                    if (m_BlinkStopped != null)
                    {
                        m_BlinkStopped(this);
                    }
                }
                break;
        }
    }

    private float EvaluateWave(float t)
    {
        // Raised cosine: 0 at the start of each period, 1 at half a period and 0 again at a full
        // period. With period 2, t = 1 gives 0.5 - 0.5·cos(π) = 1.
        return 0.5f - 0.5f * Mathf.Cos((t - m_BlinkStart) * 2 * Mathf.PI / m_BlinkPeriod);
    }
}
