using System;
using System.Collections.Generic;
using System.Linq;
using Cimetrix.Value;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TALTALOR.Common.Recipes;
using TALTALOR.Common.ResultHandling;

namespace TALTALOR.Common.Base.Tests
{
    /// <summary>
    /// Test Class for cx test results
    /// </summary>
    [TestClass]
    public class CxTestResultTests
    {
        /// <summary>
        /// Test to make sure the correct cx names are retrieved from the CxTestResult.
        /// </summary>
        [TestMethod]
        public void GetCxParameterNames()
        {
            // Five properties are set, and the name list must hold exactly those five, each as a
            // string value.
            var cxTestResult = new CxTestResult()
            {
                Sequence = "1-1",
                X = 1.2,
                Y = 2.1,
                GOF = 3.2,
                MSE = 4.3,
            };

            // Get the names
            LValue names = cxTestResult.GetCxParameterNames();

            // Assert
            Assert.AreEqual(5, names.Value.Count);
            for (int i = 0; i < names.Value.Count; i++)
            {
                CxValue name = names.Value[i];
                Assert.AreEqual(CxValueType.ATString, name.ValueType);
                string nameValue = ((AValue)name).Value;
                // Every name must also appear in the plain-string parameter list, so the two name
                // sources have to agree.
                Assert.IsTrue(cxTestResult.GetParameterNames().Contains(nameValue));
            }
        }

        /// <summary>
        /// Test to make sure the correct cx names are retrieved from the CxTestResult's additional parameters.
        /// </summary>
        [TestMethod]
        public void GetCxParametersAdditionalParameters()
        {
            // With no standard property set, only the additional parameters show up, which means
            // unset properties are left out of the names.
            var cxTestResult = new CxTestResult();
            cxTestResult.AdditionalParameters.Add("par1", 1);
            cxTestResult.AdditionalParameters.Add("par2", 2);

            // Get the names
            LValue names = cxTestResult.GetCxParameterNames();

            // Assert
            Assert.AreEqual(2, names.Value.Count);
            for (int i = 0; i < names.Value.Count; i++)
            {
                CxValue name = names.Value[i];
                Assert.AreEqual(CxValueType.ATString, name.ValueType);
                string nameValue = ((AValue)name).Value;
                Assert.IsTrue(cxTestResult.GetParameterNames().Contains(nameValue));
            }
        }

        /// <summary>
        /// Test to make sure the correct values are retrieved from the CxTestResult.
        /// </summary>
        [TestMethod]
        public void GetCxParameterValues()
        {
            var cxTestResult = new CxTestResult
            {
                Sequence = "1-1",
                X = 1.2,
                Y = 2.1,
                GOF = 3.2,
                MSE = 4.3,
            };

            // Values are matched to properties by name, so each name must match a property name
            // exactly, or SingleOrDefault returns null and the lookup fails.
            var properties = cxTestResult.GetCxPropertyInfo();

            // Get the names
            LValue names = cxTestResult.GetCxParameterNames();

            // Get the values
            LValue values = cxTestResult.GetCxParameterValues();

            // Check each value
            Assert.AreEqual(names.Value.Count, values.Value.Count);
            // Relies on index i in the names list pairing with index i in the values list.
            for (int i = 0; i < names.Value.Count; i++)
            {
                // Get the values
                Assert.AreEqual(
                    properties.SingleOrDefault(
                     x => x.Name == ((AValue)names.Value[i]).Value).GetValue(cxTestResult),
                     (object)values.Value[i].GetValue());
            }
        }

        /// <summary>
        /// Test to make sure the correct values are retrieved from the CxTestResult's additional parameters.
        /// </summary>
        [TestMethod]
        public void GetCxParameterValuesAdditionalParameters()
        {
            var cxTestResult = new CxTestResult();
            cxTestResult.AdditionalParameters.Add("par1", 1);
            cxTestResult.AdditionalParameters.Add("par2", 2);

            // Get the names
            LValue names = cxTestResult.GetCxParameterNames();

            // Get the values
            LValue values = cxTestResult.GetCxParameterValues();

            // Check each value
            Assert.AreEqual(2, values.Value.Count);
            // Additional parameter values are looked up by key, which also requires the name at
            // each index to be a key that exists.
            Assert.AreEqual(names.Value.Count, values.Value.Count);
            for (int i = 0; i < names.Value.Count; i++)
            {
                // Get the values
                Assert.AreEqual(
                    cxTestResult.AdditionalParameters[((AValue)names.Value[i]).Value],
                    (object)values.Value[i].GetValue());
            }
        }

        /// <summary>
        /// Tests to make sure results are transferred accurately
        /// </summary>
        [TestMethod]
        public void GetCxTestResult()
        {
            // Test data
            var testA = new CxTestResult()
            {
                Sequence = "1-1",
                X = 1.2,
                Y = 2.1,
                GOF = 3.2,
                MSE = 4.3,
            };

            var properties = testA.GetCxPropertyInfo();

            // Get the names
            LValue names = testA.GetCxParameterNames();

            // Get the values
            LValue values = testA.GetCxParameterValues();

            // Get the result
            CxTestResult testB = CxTestResult.GetCxTestResult(names, values);

            // Check each value
            Assert.AreEqual(testA.Sequence, testB.Sequence);
            // Only Sequence, X and Y are compared, because GOF is not restored on the way back, as
            // the next test shows.
            Assert.AreEqual(testA.X, testB.X);
            Assert.AreEqual(testA.Y, testB.Y);
        }

        /// <summary>
        /// Tests to make sure GOF is not reconstructed from the cx parameter names and values
        /// </summary>
        [TestMethod]
        public void GetCxTestResult_CannotReconstructGOFFromCxParameterNamesAndValues()
        {
            // Test data
            var testA = new CxTestResult()
            {
                GOF = 3.2,
            };

            // GOF is written out as a name and value, but reading it back must leave it null
            // rather than setting it again.
            var properties = testA.GetCxPropertyInfo();

            // Get the names
            LValue names = testA.GetCxParameterNames();

            // Get the values
            LValue values = testA.GetCxParameterValues();

            // Get the result
            CxTestResult testB = CxTestResult.GetCxTestResult(names, values);

            // Check
            // GOF is no longer element of CxTestResult, but a calculated value (do not want to set it again)
            Assert.IsNull(testB.GOF);
        }

        /// <summary>
        /// Tests to make sure results are transferred accurately while additional parameters are set
        /// </summary>
        [TestMethod]
        public void GetCxTestResult_AdditionalParametersShouldBePreserved()
        {
            // Test data
            var testA = new CxTestResult()
            {
                AdditionalParameters =
                {
                    {"par1", 1},
                }
            };

            // Get the names
            LValue names = testA.GetCxParameterNames();

            // Get the values
            LValue values = testA.GetCxParameterValues();

            // Get the result
            CxTestResult testB = CxTestResult.GetCxTestResult(names, values);

            // Check
            Assert.IsTrue(testB.AdditionalParameters.ContainsKey("par1"));
        }

        /// <summary>
        /// Collection names are the union of all results' names without duplicates, so X counts
        /// once even though both results set it, giving 4 in all.
        /// </summary>
        [TestMethod]
        public void CxTestResultCollectionTest()
        {
            CxTestResult result = new CxTestResult()
            {
                X = 1,
                Y = 2,
            };
            // The additional parameter values differ in type here, string in one result and int in
            // the other, so the collection must accept mixed value types.
            result.AdditionalParameters.Add("par1", "somthing");
            CxTestResult result2 = new CxTestResult()
            {
                X = 1,
            };
            result2.AdditionalParameters.Add("par2", 1);

            CxTestResultCollection collection = new CxTestResultCollection(new CxTestResult[] { result, result2 });

            List<string> names = collection.GetAllParameterNames();

            Assert.AreEqual(4, names.Count);
            Assert.IsTrue(names.Contains("par1"));
            Assert.IsTrue(names.Contains("par2"));
            Assert.IsTrue(names.Contains("X"));
            Assert.IsTrue(names.Contains("Y"));
        }

        [TestMethod]
        public void GetCxValueTest()
        {
            CxTestResult result = new CxTestResult()
            {
                X = 1,
                Y = 2,
            };
            result.AdditionalParameters.Add("par1", "somthing");
            CxTestResult result2 = new CxTestResult()
            {
                X = 1,
            };
            result2.AdditionalParameters.Add("par2", 1);

            CxTestResultCollection collection = new CxTestResultCollection(new CxTestResult[] { result, result2 });

            // Round trip through a single combined value must keep every child's parameters, so
            // the union is still 4 names afterwards.
            CxTestResultCollection children = CxTestResultCollection.GetResultCollection(collection.GetCxValue());

            List<string> names = children.GetAllParameterNames();

            Assert.AreEqual(4, names.Count);
        }


        /// <summary>
        /// The formatted percentage keeps three decimals without rounding up, so 99.999999999999
        /// must show as "99.999" and never "100.000" or "100".
        /// </summary>
        [TestMethod]
        public void GOFDisplayPercentage_StringDictionary_ShouldNeverBe100Procent()
        {
            // Arrange
            CxTestResult result = new CxTestResult()
            {
                GOFPercentage = 99.999999999999,
            };

            // Act
            LValue names = result.GetCxParameterNames();
            LValue values = result.GetCxParameterValues();
            var dictionary = result.GetCxValueAsFormattedStringDictionary(names, values);
            // The display key is derived from GOFPercentage when formatting and is never set
            // directly on the result.
            var percentage = dictionary["GOFDisplayPercentage"];

            // Assert
            Assert.AreEqual("99.999", percentage);
        }
    }
}
