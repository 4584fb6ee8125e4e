/*
 * Unit tests for how TestReport is turned into CSV text by ToCsv and read back by
 * TryParseCsvString. Each test builds its own report, sets ResultCollection to a
 * CxTestResultCollection wrapping a list of CxTestResult or CxFilmTestResult objects, and calls
 * ToCsv. Some tests then search the text for substrings that must or must not appear. Others parse
 * the text back and compare header or result properties with the originals. No state is shared
 * between tests, so they can run in any order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TALTALOR.Common.ResultHandling;
using Cimetrix.Value;
using TALTALOR.Common.Recipes;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace TALTALOR.Common.Base.Tests
{
	[TestClass]
	public class TestReportTests
	{
		[TestMethod]
		public void ToCsvTest_SingleResult()
		{
			// Header fields are strings even for counts; the succeeded and failed counts 6 and 4
			// add up to the total of 10.
			var testReport = new TestReport()
			{
				WaferDiameter = "300mm",
				RecipeName = "test.seq",
				WaferID = "wafer01",
				LotID = "lot01",
				Status = ResultStatus.Success,
				RecipeType = RecipeType.Thickness,
				NumberOfTestPoints = "10",
				NumberOfSucceededTestPoints = "6",
				NumberOfFailedTestPoints = "4",
				ZeroRz = 0,
				Sigma = "1",                
			};
			// Fixed timestamps an hour apart keep the generated text the same on every run.
			testReport.SetStartDateTime(new DateTime(2020, 4, 7, 9, 0, 0));
			testReport.SetEndDateTime(new DateTime(2020, 4, 7, 10, 0, 0));

			var filmResult = new CxFilmTestResult()
			{
				Sequence = "1-1",
				X = 0,
				Y = 1,
				WSSystemCordRz = 2,
				Z = 3,
				ZFS = 4,
				GOF = 5,
				MSE = 6,
				LayerCount = 2,				
				FieldAlignment = true,
				AlignmentScore = 8,
				Sigma = 15,
				Average = 9,
				Intensity = 10,
				Message = "test message",
				PixXDifference = 11,
				PixYDifference = 12,
				CordXDifference = 13,
				CordYDifference = 14,
				RecipeName = "filmrecipe",
				RecipeType = "Film",
			};
			filmResult.SetThickness(0, 1, true);
			filmResult.SetThickness(1, 2, true);

			// The report carries exactly one result row, the film result built above.
			testReport.ResultCollection = new CxTestResultCollection(new List<CxTestResult>() { filmResult });

			var csvText = testReport.ToCsv();
		}

		[TestMethod]
		public void FromCsvString_ReportPropertiesAreRestored()
		{
			var now = new DateTime(2020, 4, 7, 9, 0, 0);
			var later = new DateTime(2020, 4, 7, 10, 0, 0);

			var originalReport = new TestReport()
			{
				WaferDiameter = "300mm",
				RecipeName = "test.seq",
				WaferID = "wafer01",
				LotID = "lot01",
				Status = ResultStatus.Success,
				RecipeType = RecipeType.Thickness,
				NumberOfTestPoints = "10",
				NumberOfSucceededTestPoints = "6",
				NumberOfFailedTestPoints = "4",
				ZeroRz = 0,
				Sigma = "1",
			};			

			originalReport.SetStartDateTime(now);
			originalReport.SetEndDateTime(later);

			TestReport newReport;

			// This round trip feeds ToCsv output straight into the parser, so any column the
			// writer emits must be one the parser accepts.
			var success = TestReport.TryParseCsvString(originalReport.ToCsv(), out newReport);

			// Checking success first means a failed parse stops the test before the comparisons
			// below read newReport.
			Assert.IsTrue(success);
			// CompanyName is never set on the original, so this compares whatever default value
			// survives the write and parse.
			Assert.AreEqual(originalReport.CompanyName, newReport.CompanyName);
			// Only the calendar day of Date is compared, so a time-of-day difference in Date does
			// not fail the test.
			Assert.AreEqual(originalReport.Date.Date, newReport.Date.Date);
			Assert.AreEqual(originalReport.End, newReport.End);
			Assert.AreEqual(originalReport.Start, newReport.Start);
			Assert.AreEqual(originalReport.NumberOfFailedTestPoints, newReport.NumberOfFailedTestPoints);
			Assert.AreEqual(originalReport.NumberOfSucceededTestPoints, newReport.NumberOfSucceededTestPoints);
			Assert.AreEqual(originalReport.NumberOfTestPoints, newReport.NumberOfTestPoints);
		}

		[TestMethod]
		public void FromCsvString_ThicknessResultPropertiesAreRestored()
		{
			var now = new DateTime(2020, 4, 7, 9, 0, 0);
			var later = new DateTime(2020, 4, 7, 10, 0, 0);

			// This report keeps default header values, so the test covers only how the result row
			// is restored.
			var originalReport = new TestReport();

			var filmResult = new CxFilmTestResult()
			{
				Sequence = "1-1",
				X = 0,
				Y = 1,
				WSSystemCordRz = 2,
				Z = 3,
				ZFS = 4,
				GOF = 5,
				MSE = 6,				
				FieldAlignment = true,
				AlignmentScore = 8,
				Sigma = 15,
				Average = 9,
				Intensity = 10,
				Message = "test message",
				PixXDifference = 11,
				PixYDifference = 12,
				CordXDifference = 13,
				CordYDifference = 14,
				RecipeName = "filmrecipe",
				RecipeType = "Film",
			};
			filmResult.SetThickness(0, 1, true);
			filmResult.SetThickness(1, 2, true);

			originalReport.ResultCollection = new CxTestResultCollection(new List<CxTestResult>() { filmResult });

			TestReport newReport;

			var success = TestReport.TryParseCsvString(originalReport.ToCsv(), out newReport);

			Assert.IsTrue(success);
			// With ?. a null ResultCollection gives null, which fails this assert instead of
			// throwing a NullReferenceException.
			Assert.AreEqual(1, newReport.ResultCollection?.Count);

			var newFilmResult = newReport.ResultCollection[0];

			// The type is asserted before the cast below, so a wrong type fails with an assert
			// message rather than an InvalidCastException.
			Assert.IsInstanceOfType(newFilmResult, typeof(CxFilmTestResult));

			var typedResult = (CxFilmTestResult)newFilmResult;

			Assert.AreEqual(filmResult.AlignmentScore, typedResult.AlignmentScore);
			Assert.AreEqual(filmResult.Average, typedResult.Average);
			Assert.AreEqual(filmResult.CordXDifference, typedResult.CordXDifference);
			Assert.AreEqual(filmResult.CordYDifference, typedResult.CordYDifference);
			Assert.AreEqual(filmResult.PixXDifference, typedResult.PixXDifference);
			Assert.AreEqual(filmResult.PixYDifference, typedResult.PixYDifference);
			Assert.AreEqual(filmResult.FieldAlignment, typedResult.FieldAlignment);
			Assert.AreEqual(filmResult.GOF, typedResult.GOF);
			Assert.AreEqual(filmResult.Intensity, typedResult.Intensity);
			Assert.AreEqual(filmResult.LayerCount, typedResult.LayerCount);
			Assert.AreEqual(filmResult.Message, typedResult.Message);
			Assert.AreEqual(filmResult.MSE, typedResult.MSE);
			// PatternOrientation is never set above, so both sides hold the value a new
			// CxFilmTestResult starts with.
			Assert.AreEqual(filmResult.PatternOrientation, typedResult.PatternOrientation);
			Assert.AreEqual(filmResult.RecipeName, typedResult.RecipeName);
			Assert.AreEqual(filmResult.Sequence, typedResult.Sequence);
			Assert.AreEqual(filmResult.Sigma, typedResult.Sigma);
			// CollectionAssert.AreEqual compares the elements in order, so the parser must restore
			// the thickness values in the same order that SetThickness added them.
			CollectionAssert.AreEqual(filmResult.Thickness.Values, typedResult.Thickness.Values);			
			Assert.AreEqual(filmResult.X, typedResult.X);
			Assert.AreEqual(filmResult.Y, typedResult.Y);
			Assert.AreEqual(filmResult.Z, typedResult.Z);
			Assert.AreEqual(filmResult.ZFS, typedResult.ZFS);
		}

		[TestMethod]
		public void TestReport_ToCSV_IncludesRecipeType()
		{
			// Arrange
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxTestResult
				{
					// A plain CxTestResult is used here, unlike the film result in the tests
					// below, and the assert needs its recipe type written as text.
					RecipeType = "OCD",
				},
			});

			// Act
			var result = sut.ToCsv();

			// Assert
			Assert.IsTrue(result.Contains("OCD"));
		}

		[TestMethod]
		public void TestReport_ToCsv_DoNotRoundGOF()
		{
			// Arrange
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxTestResult
				{
					// If the value were formatted with two decimals, it would become "100.00" and
					// the Contains check would fail.
					RecipeType = "OCD",
					GOFPercentage = 99.999999
				},
			});

			// Act
			var result = sut.ToCsv();

			// Assert
			Assert.IsTrue(result.Contains("99.999999"));
		}

		/// <summary>
		/// Lowercasing the output catches "True" as written by bool.ToString(). It also means no
		/// other text anywhere in the CSV may contain "true".
		/// </summary>
		[TestMethod]
		public void TestReport_ToCsv_DoNotWriteFieldAlignmentValue()
		{
			// Arrange
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxTestResult
				{
					RecipeType = "OCD",
					FieldAlignment = true,
				},
			});

			// Act
			var result = sut.ToCsv();

			// Assert
			Assert.IsTrue(!result.ToLowerInvariant().Contains("true"));
		}

		[TestMethod]
		public void TestReport_ToCsv_GOFPercentageShouldNotBeCutOff()
		{
			// Arrange
			double gof = 99.999999999999;
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxTestResult
				{
					GOFPercentage = gof
				},
			});

			// Act
			var result = sut.ToCsv();

			// Assert
			Assert.IsTrue(result.Contains(gof.ToString()));
		}

		/// <summary>
		/// The collection holds only a CxFilmTestResult, in contrast to the OCD test above with a
		/// plain CxTestResult, and the header "Recipe type" must then be absent.
		/// </summary>
		[TestMethod]
		public void TestReport_ToCsv_NoCxTestResult_ShouldNotIncludeColumnRecipeType()
		{
			// Arrange
			double gof = 99.999999999999;
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxFilmTestResult
				{
					// The GOF value does not affect this assert and only gives the result row some
					// content.
					GOFPercentage = gof
				},
			});

			// Act
			string result = sut.ToCsv();

			// Assert
			Assert.IsFalse(result.Contains("Recipe type"));
		}

		/// <summary>
		/// Same setup as the previous test. Here the text must not contain a "GOFDisplayPercentage"
		/// column name.
		/// </summary>
		[TestMethod]
		public void TestReport_ToCsv_ShouldNotContainGOFDisplayPercentageColumn()
		{
			// Arrange
			double gof = 99.999999999999;
			var sut = new TestReport();
			sut.ResultCollection = new CxTestResultCollection(new List<CxTestResult>
			{
				new CxFilmTestResult
				{
					GOFPercentage = gof
				},
			});

			// Act
			string result = sut.ToCsv();

			// Assert
			Assert.IsFalse(result.Contains("GOFDisplayPercentage"));
		}
	}
}
