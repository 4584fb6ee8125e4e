using Microsoft.VisualStudio.TestTools.UnitTesting;
using TALTALOR.Common.ResultHandling;

namespace TALTALOR.Common.Base.Tests
{
    [TestClass]
    public class TestReportParseTests
    {
        /// <summary>
        /// A text that is no test report gives false and no report, and does not throw.
        /// </summary>
        [TestMethod]
        public void FromCsvString_TextThatIsNoReport_ReturnsFalse()
        {
            Assert.IsFalse(TestReport.TryParseCsvString("", out TestReport emptyReport));
            Assert.IsNull(emptyReport);
            Assert.IsFalse(TestReport.TryParseCsvString("Wafer,Thickness\nwafer01,1021.5\n", out TestReport otherReport));
            Assert.IsNull(otherReport);
        }
    }
}
