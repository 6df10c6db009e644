/*
 * Percentages are scaled to tenths and sent through BackgroundWorker.ReportProgress, with repeated
 * values skipped separately for each range. Values for the second range are shifted by
 * ProgressOffset. Text and bool messages use negative codes, so a ProgressChanged handler can tell
 * each kind apart from ProgressPercentage alone.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

// Background worker that reports progress in tenths of a percent, on a main and a second progress range.
public class ProgressReporter : System.ComponentModel.BackgroundWorker
{
    /// <summary>
    /// These negative codes lie below the 0–1000 values produced from 0–100%.
    /// </summary>
    public static readonly int BoolMessageCode = -2;
    public static readonly int StringMessageCode = -1;
    /// <summary>
    /// With this offset, 0–100% on the second range arrives as 2000–3000.
    /// </summary>
    public static readonly int ProgressOffset = 2000;

    /// <summary>
    /// Starting at MinValue means the first report for each range is always sent.
    /// </summary>
    private int lastProgressPosition = Int32.MinValue;
    private int BackgroundWorker_ReportProgress_lastCount = Int32.MinValue;

    public virtual void ReportProgress(int position, int max, bool second = false)
    {
        // For example, position 3 with max 8 gives 37.5%, which is sent as 375.
        ReportPercent((double)position / max * 100, second);
    }

    public virtual void ReportProgress(long position, long max, bool second = false)
    {
        ReportPercent(position * 100.0 / max, second);
    }

    public void ReportPercent(double percentage, bool second = false)
    {
        // Truncation drops fractions of a tenth, so 37.56% becomes 375, and changes smaller than
        // that are suppressed.
        int newProgressPosition = (int)(percentage * 10);

        if (false == second)
        {
            // A stored value of zero or less never suppresses a report, so repeated 0% reports are
            // all sent.
            if (lastProgressPosition <= 0 || lastProgressPosition != newProgressPosition)
            {
                base.ReportProgress(newProgressPosition);

                lastProgressPosition = newProgressPosition;
            }
        }
        else
        {
            if (BackgroundWorker_ReportProgress_lastCount <= 0 || BackgroundWorker_ReportProgress_lastCount != newProgressPosition)
            {
                base.ReportProgress(newProgressPosition + ProgressReporter.ProgressOffset);

                BackgroundWorker_ReportProgress_lastCount = newProgressPosition;
            }
        }
    }

    /// <summary>
    /// This works like ReportPercent but carries message as UserState. When the position is a
    /// repeat, the message is dropped along with it.
    /// </summary>
    public void ReportPercentWithUserState(double percentage, object message, bool second = false)
    {
        int newProgressPosition = (int)(percentage * 10);

        if (false == second)
        {
            if (lastProgressPosition <= 0 || lastProgressPosition != newProgressPosition)
            {
                base.ReportProgress(newProgressPosition, message);

                lastProgressPosition = newProgressPosition;
            }
        }
        else
        {
            if (BackgroundWorker_ReportProgress_lastCount <= 0 || BackgroundWorker_ReportProgress_lastCount != newProgressPosition)
            {
                base.ReportProgress(newProgressPosition + ProgressReporter.ProgressOffset, message);

                BackgroundWorker_ReportProgress_lastCount = newProgressPosition;
            }
        }
    }

    /// <summary>
    /// Messages bypass the duplicate check and leave both stored positions unchanged.
    /// </summary>
    public void ReportMessage(string message)
    {
        base.ReportProgress(StringMessageCode, message);
    }

    public void ReportBoolMessage(bool showed)
    {
        base.ReportProgress(BoolMessageCode, showed);
    }
}
