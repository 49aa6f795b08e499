/*
 * Checks that a field is read from the tagged summary text, that the fallback comes back when the
 * tag is absent, and that a package path with nothing to read gives an empty summary.
 */
using System.IO;
using Xunit;

namespace UpdateServer.Tests
{
    public class CommonFunctionsTests
    {
        const string Summary = "<appid>demo</appid><whatsnew>first line\r\nsecond line</whatsnew>";

        [Fact]
        public void ParamIsReadFromSummary()
        {
            Assert.Equal("demo", CommonFunctions.getParamFromSummary(Summary, Args.AppID, "--"));
            Assert.Equal("first line\r\nsecond line", CommonFunctions.getParamFromSummary(Summary, Args.WhatsNew, "--"));
            // Summary has no company tag, so the third argument "--" is returned as it stands.
            Assert.Equal("--", CommonFunctions.getParamFromSummary(Summary, Args.Company, "--"));
        }

        [Fact]
        public void UnreadableSummaryGivesEmptyText()
        {
            Assert.Equal("", CommonFunctions.getProjectSumamry(Path.Combine(Path.GetTempPath(), "no such package")));
        }
    }
}
