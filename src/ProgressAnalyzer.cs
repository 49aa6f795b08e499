/*
 * Estimates the time left for a progress value that runs to 100 and keeps a text message for
 * ToString. Each update blends a rate from the latest step with the average since reset, then
 * smooths it. Call reset before a new run so timings and smoothing start fresh.
 */
using System;

namespace UpdateServer
{
    public class ProgressAnalyzer
    {
        DateTime lastTime;
        DateTime startTime;
        int last = 0;
        public ProgressAnalyzer() { reset(); }

        public void reset()
        {
            lastTime = DateTime.Now;
            startTime = DateTime.Now;
            last = 0;
            lastAnalysis = double.NaN;
        }

        string analysis = "";
        double lastAnalysis = double.NaN;
        public void update(int progress)
        {
            int change = progress - last;
            last = progress;
            if (change == 0)
                return;
            TimeSpan dif = DateTime.Now - lastTime;
            lastTime = DateTime.Now;

            int remainingProgress = 100 - progress;
            double rate = change / dif.TotalSeconds;
            double future1 = remainingProgress / rate;
            // Average pace since reset, e.g. 120 s elapsed at 40 gives 120 / 40 * 60 = 180 s left.
            double future2 = (DateTime.Now - startTime).TotalSeconds / progress * remainingProgress;
            double future = (future1 + future2) / 2 / 60;
            // Jumps above 50 per second, zero progress or completion show "--" instead.
            if (!(rate > 50) && !double.IsNaN(future) && !double.IsInfinity(future) &&
                remainingProgress >= 1 && progress != 0)
            {
                if (double.IsNaN(lastAnalysis))
                    lastAnalysis = future;
                else
                    lastAnalysis = (future * .05) + (lastAnalysis * .95);
                // Seconds round down to 15-second steps: 2.8 minutes gives 168 % 60 = 48, shown as
                // 45.
                analysis = "Approximately " +
                    ((int)lastAnalysis) + " minutes and " + ((int)(lastAnalysis * 60) % 60 / 15 * 15) + " seconds remaining";
            }
            else
                analysis = "--";
        }

        public override string ToString()
        {
            return analysis;
        }
    }
}
