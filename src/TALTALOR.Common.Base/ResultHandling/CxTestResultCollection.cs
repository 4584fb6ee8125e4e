using System.Collections.Generic;
using System.Linq;
using Cimetrix.Value;

namespace TALTALOR.Common.ResultHandling
{
    /// <summary>
    /// The results of the test points, given to and taken from the host as one Cimetrix value
    /// </summary>
    public class CxTestResultCollection : List<CxTestResult>
    {
        public CxTestResultCollection(IEnumerable<CxTestResult> results) : base(results)
        {
        }

        /// <summary>
        /// Gets the parameter names of all results, each once
        /// </summary>
        public List<string> GetAllParameterNames()
        {
            return this.SelectMany(x => x.GetParameterNames()).Distinct().ToList();
        }

        /// <summary>
        /// Gets a list that holds for each result the list of its parameter names and the list of its values
        /// </summary>
        public CxValue GetCxValue()
        {
            return new LValue(this.Select(x => new LValue(new CxValue[] { x.GetCxParameterNames(), x.GetCxParameterValues() })));
        }

        /// <summary>
        /// Rebuilds the results from the value of GetCxValue
        /// </summary>
        public static CxTestResultCollection GetResultCollection(CxValue value)
        {
            return new CxTestResultCollection(((LValue)value).Value.Select(x =>
                CxTestResult.Create(CxTestResult.ToParameters((LValue)((LValue)x).Value[0], (LValue)((LValue)x).Value[1]))));
        }
    }
}
