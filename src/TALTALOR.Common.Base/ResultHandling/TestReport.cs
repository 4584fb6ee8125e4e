/*
 * Writes a report as CSV text: a name,value line for each report property, an empty line, a header
 * of the results' parameter names, then one row for each result. Reading walks the same layout,
 * converts each field with CxTestResult.ToType and lets CxTestResult.Create pick the result class
 * of each row from its non-empty cells.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TALTALOR.Common.Recipes;

namespace TALTALOR.Common.ResultHandling
{
    /// <summary>
    /// The report of a wafer test, written and read as CSV text: a line a report field, an empty line,
    /// then a header row and a row a result
    /// </summary>
    public class TestReport
    {
        private const char Separator = ',';
        private const string RecipeTypeColumn = "Recipe type";

        public string CompanyName { get; set; } = "TALTALOR";
        public DateTime Date { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string WaferDiameter { get; set; }
        public string RecipeName { get; set; }
        public string WaferID { get; set; }
        public string LotID { get; set; }
        public ResultStatus Status { get; set; }
        public RecipeType RecipeType { get; set; }
        public string NumberOfTestPoints { get; set; }
        public string NumberOfSucceededTestPoints { get; set; }
        public string NumberOfFailedTestPoints { get; set; }
        public double ZeroRz { get; set; }
        public string Sigma { get; set; }
        public CxTestResultCollection ResultCollection { get; set; } = new CxTestResultCollection(Array.Empty<CxTestResult>());

        /// <summary>
        /// Every public instance property except the collection becomes one report line, in the
        /// order GetProperties gives, and reading finds each line's property by its name.
        /// </summary>
        private static IEnumerable<PropertyInfo> ReportFields =>
            typeof(TestReport).GetProperties().Where(x => x.Name != nameof(ResultCollection));

        /// <summary>
        /// Sets the date and the start time
        /// </summary>
        public void SetStartDateTime(DateTime start)
        {
            Date = start.Date;
            Start = start.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public void SetEndDateTime(DateTime end)
        {
            End = end.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public string ToCsv()
        {
            var csv = new StringBuilder();
            foreach (PropertyInfo field in ReportFields)
            {
                csv.AppendLine(field.Name + Separator + Convert.ToString(field.GetValue(this), CultureInfo.InvariantCulture));
            }

            csv.AppendLine();

            // The recipe type column is only written for plain (OCD) results
            List<string> columns = ResultCollection.GetAllParameterNames();
            // The check is by exact type, so when there are only film results, the RecipeType
            // column and their recipe types are not written.
            if (!ResultCollection.Any(x => x.GetType() == typeof(CxTestResult)))
            {
                columns.Remove(nameof(CxTestResult.RecipeType));
            }

            csv.AppendLine(string.Join(Separator, columns.Select(x => x == nameof(CxTestResult.RecipeType) ? RecipeTypeColumn : x)));
            foreach (CxTestResult result in ResultCollection)
            {
                Dictionary<string, string> cells = result.GetParameters()
                    .ToDictionary(x => x.Key, x => Convert.ToString(x.Value, CultureInfo.InvariantCulture));

                // The field alignment of a plain (OCD) result is left out
                if (result.GetType() == typeof(CxTestResult))
                {
                    cells.Remove(nameof(CxTestResult.FieldAlignment));
                }

                // A parameter that the result lacks gives an empty cell, as with the plain
                // result's thickness columns, so every row has as many cells as the header.
                csv.AppendLine(string.Join(Separator, columns.Select(x => cells.GetValueOrDefault(x, ""))));
            }

            return csv.ToString();
        }

        /// <summary>
        /// Reads a report from CSV text; false where the text is no such report
        /// </summary>
        public static bool TryParseCsvString(string csv, out TestReport report)
        {
            report = new TestReport();
            try
            {
                // Splitting on both line endings reads text written with either one; the final
                // newline leaves an empty last line.
                string[] lines = csv.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                int line = 0;
                // The field block ends at the first empty line. Text without an empty line runs
                // past the end of the array and is caught as IndexOutOfRangeException, and so is
                // an empty text.
                for (; lines[line] != ""; line++)
                {
                    string[] field = lines[line].Split(Separator, 2);
                    // Single throws InvalidOperationException for a name that is no report field,
                    // such as the first word of an ordinary table, so that text gives false.
                    PropertyInfo property = ReportFields.Single(x => x.Name == field[0]);
                    if (field[1] != "")
                    {
                        property.SetValue(report, CxTestResult.ToType(field[1], property.PropertyType));
                    }
                }

                string[] columns = lines[line + 1].Split(Separator)
                    .Select(x => x == RecipeTypeColumn ? nameof(CxTestResult.RecipeType) : x).ToArray();
                // Empty lines are skipped and empty cells dropped, so their properties stay null,
                // and a row becomes a film result only if it has a thickness cell.
                report.ResultCollection = new CxTestResultCollection(lines.Skip(line + 2).Where(x => x != "").Select(row =>
                    CxTestResult.Create(columns.Zip(row.Split(Separator), (name, cell) => new KeyValuePair<string, object>(name, cell))
                        .Where(x => (string)x.Value != ""))));
                return true;
            }
            catch (Exception exception) when (exception is IndexOutOfRangeException || exception is InvalidOperationException
                || exception is FormatException || exception is ArgumentException || exception is OverflowException)
            {
                // Only the listed exception types end here; others, such as the
                // NullReferenceException of a null text, reach the caller.
                report = null;
                return false;
            }
        }
    }
}
