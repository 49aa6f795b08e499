/*
 * Checks the text ProgressAnalyzer gives after one progress update, both when a time estimate is
 * possible and when it is not.
 */
using System.Threading;
using Xunit;

namespace UpdateServer.Tests
{
    public class ProgressAnalyzerTests
    {
        [Fact]
        public void EstimatesRemainingMinutes()
        {
            ProgressAnalyzer analyzer = new ProgressAnalyzer();
            // The sleep gives the analyzer elapsed time, so 1 percent done in about 200 ms leads
            // to an estimate measured in seconds.
            Thread.Sleep(200);
            analyzer.update(1);
            Assert.StartsWith("Approximately ", analyzer.ToString());
            Assert.EndsWith(" seconds remaining", analyzer.ToString());
        }

        [Fact]
        public void ShowsDashesWhenNoEstimateCanBeMade()
        {
            ProgressAnalyzer analyzer = new ProgressAnalyzer();
            Thread.Sleep(200);
            // At 100 percent nothing remains to estimate, so the text is dashes.
            analyzer.update(100);
            Assert.Equal("--", analyzer.ToString());

            analyzer = new ProgressAnalyzer();
            // This update comes right after construction, with no sleep, and still gives dashes.
            analyzer.update(60);
            Assert.Equal("--", analyzer.ToString());
        }
    }
}
