/*
 * Writes a wafer test report with a film result and a plain result as CSV, prints the text, parses
 * it back and prints each result's type and parameters. The output shows which result class the
 * parser chose and the values after they are converted back from text.
 */
using System;
using System.Collections.Generic;
using Cimetrix.Value;
using TALTALOR.Common.Recipes;
using TALTALOR.Common.ResultHandling;

namespace TALTALOR.Common.Base.Example
{
    /// <summary>
    /// Writes a wafer test report as CSV, reads it back and prints the parameters of each result read
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var report = new TestReport()
            {
                WaferDiameter = "300mm",
                RecipeName = "test.seq",
                WaferID = "wafer01",
                LotID = "lot01",
                Status = ResultStatus.Success,
                RecipeType = RecipeType.Thickness,
                NumberOfTestPoints = "2",
                NumberOfSucceededTestPoints = "2",
                NumberOfFailedTestPoints = "0",
            };
            // Date keeps only the day of the start, and Start and End keep only the time as
            // HH:mm:ss, so the day of the end is not stored.
            report.SetStartDateTime(new DateTime(2020, 4, 7, 9, 0, 0));
            report.SetEndDateTime(new DateTime(2020, 4, 7, 10, 0, 0));

            var filmResult = new CxFilmTestResult()
            {
                Sequence = "1-1",
                X = 0,
                Y = 1,
                GOF = 0.98,
                RecipeName = "filmrecipe",
                RecipeType = "Film",
            };
            // Layer indexes 0 and 1 become the columns Thickness1(Å) and Thickness2(Å), and
            // passing true sets LayerCount to 2 after the second call.
            filmResult.SetThickness(0, 1021.5, true);
            filmResult.SetThickness(1, 350.25, true);

            // This result is exactly of type CxTestResult, so it keeps the Recipe type column in
            // the CSV, and its thickness cells stay empty.
            var ocdResult = new CxTestResult()
            {
                Sequence = "1-2",
                X = 10,
                Y = 1,
                GOFPercentage = 97.5,
                RecipeName = "ocdrecipe",
                RecipeType = "OCD",
            };

            report.ResultCollection = new CxTestResultCollection(new List<CxTestResult>() { filmResult, ocdResult });

            string csv = report.ToCsv();
            Console.WriteLine(csv);

            if (!TestReport.TryParseCsvString(csv, out TestReport readReport))
            {
                Console.WriteLine("The text is no test report");
                return;
            }

            // A row with thickness cells comes back as CxFilmTestResult and other rows come back
            // as CxTestResult, so the film result prints first under its own type.
            foreach (CxTestResult result in readReport.ResultCollection)
            {
                Console.WriteLine(result.GetType().Name);
                // Names and values are parallel lists, so index i pairs each name with its value.
                LValue names = result.GetCxParameterNames();
                LValue values = result.GetCxParameterValues();
                for (int i = 0; i < names.Value.Count; i++)
                {
                    Console.WriteLine($"  {((AValue)names.Value[i]).Value} = {values.Value[i].GetValue()}");
                }
            }
        }
    }
}
