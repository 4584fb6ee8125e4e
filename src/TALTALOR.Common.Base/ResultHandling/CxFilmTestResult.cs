using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cimetrix.Value;

namespace TALTALOR.Common.ResultHandling
{
    /// <summary>
    /// The result of one film thickness test point: its thickness layers come after all other parameters
    /// </summary>
    public class CxFilmTestResult : CxTestResult
    {
        private static readonly Regex ThicknessName = new Regex(@"^Thickness(\d+)\(Å\)$");

        public int? LayerCount { get; set; }

        /// <summary>
        /// The thickness by layer index
        /// </summary>
        public SortedDictionary<int, double> Thickness { get; } = new SortedDictionary<int, double>();

        /// <summary>
        /// Sets the thickness of a layer, and where asked LayerCount to the number of layers
        /// </summary>
        public void SetThickness(int layerIndex, double thickness, bool updateLayerCount)
        {
            Thickness[layerIndex] = thickness;
            if (updateLayerCount)
            {
                LayerCount = Thickness.Count;
            }
        }

        /// <summary>
        /// Rebuilds a film result from parameter names and values
        /// </summary>
        public static new CxFilmTestResult GetCxTestResult(LValue names, LValue values)
        {
            return Fill(new CxFilmTestResult(), ToParameters(names, values));
        }

        /// <summary>
        /// Tells whether parameter names hold a thickness layer
        /// </summary>
        internal static bool HoldsLayers(IEnumerable<string> names)
        {
            return names.Any(ThicknessName.IsMatch);
        }

        protected internal override IEnumerable<KeyValuePair<string, object>> GetParameters()
        {
            // Layer index 0 is named Thickness1(Å)
            return base.GetParameters().Concat(
                Thickness.Select(x => new KeyValuePair<string, object>($"Thickness{x.Key + 1}(Å)", x.Value)));
        }

        internal override void SetParameter(string name, object value)
        {
            Match match = ThicknessName.Match(name);
            if (match.Success)
            {
                SetThickness(int.Parse(match.Groups[1].Value) - 1, (double)ToType(value, typeof(double)), false);
            }
            else
            {
                base.SetParameter(name, value);
            }
        }
    }
}
