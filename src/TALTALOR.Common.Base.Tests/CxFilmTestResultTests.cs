/*
 * Tests for CxFilmTestResult: its dictionary keys have one entry per thickness layer, it can be
 * rebuilt through GetCxTestResult from its own parameter name and value lists, and it returns
 * values in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;
using Cimetrix.Value;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TALTALOR.Common.Recipes;
using TALTALOR.Common.ResultHandling;

namespace TALTALOR.Common.Base.Tests
{
    /// <summary>
    /// Test Fixture for CxFilmTestResult
    /// </summary>
    [TestClass]
    public class CxFilmTestResultTests
    {
        [TestMethod]
        public void GetCxTestResultTest_Thickness()
        {
            var cxTestResult = new CxFilmTestResult();
            // The first argument is a zero-based layer index, while the expected dictionary keys
            // count from one, so index 0 becomes "Thickness1(Å)" and index 1 becomes
            // "Thickness2(Å)".
            cxTestResult.SetThickness(0, 1, true);
            cxTestResult.SetThickness(1, 2, true);

            var names = cxTestResult.GetCxParameterNames();

            var nameDictionary = cxTestResult.CxValueDictionary;

            Assert.IsTrue(nameDictionary.ContainsKey("Thickness1(Å)"));
            Assert.IsTrue(nameDictionary.ContainsKey("Thickness2(Å)"));
        }

        [TestMethod]
        public void ConvertToAndBack()
        {
            CxFilmTestResult cxTestResult = new CxFilmTestResult();
            cxTestResult.SetThickness(0, 1, true);
            cxTestResult.SetThickness(1, 2, true);

            var names = cxTestResult.GetCxParameterNames();
            var values = cxTestResult.GetCxParameterValues();

            // Only the Thickness values are compared after the round trip, so other properties are
            // not checked here.
            CxFilmTestResult result2 = CxFilmTestResult.GetCxTestResult(names, values);

            // Test that the thickness can be retrieved
            CollectionAssert.AreEqual(cxTestResult.Thickness.Values, result2.Thickness.Values);
        }

        [TestMethod]
        public void CxFilmTestResult_LayerShouldBeBeforeThicknessButAfterOtherParameters()
        {
            // Arrange
            CxFilmTestResult result = new CxFilmTestResult()
            {
                Sequence = "1-1",
            };
            result.SetThickness(0, 1, true);
            result.SetThickness(1, 2, true);

            // Get the CxParameterValues
            List<object> values = ((IEnumerable<CxValue>)result.GetCxParameterValues().GetValue()).Select(x => (object)x.GetValue()).ToList();

            // Assert
            Assert.AreEqual(result.Sequence, values[0]);
            // LayerCount is never set directly, yet it must come second, after Sequence and before
            // any thickness value.
            Assert.AreEqual(result.LayerCount, values[1]);
            // Thickness is read with the same zero-based index that was given to SetThickness.
            Assert.AreEqual(result.Thickness[0], values[2]);
            Assert.AreEqual(result.Thickness[1], values[3]);
        }

    }
}
