using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cimetrix.Value;

namespace TALTALOR.Common.ResultHandling
{
    /// <summary>
    /// The result of one test point, given to and taken from the host as Cimetrix values.
    /// A property that is null is not set and is no parameter.
    /// </summary>
    public class CxTestResult
    {
        public string Sequence { get; set; }
        public double? X { get; set; }
        public double? Y { get; set; }
        public double? Z { get; set; }
        public double? ZFS { get; set; }
        public double? WSSystemCordRz { get; set; }
        public double? GOF { get; set; }
        public double? GOFPercentage { get; set; }
        public double? MSE { get; set; }
        public bool? FieldAlignment { get; set; }
        public double? AlignmentScore { get; set; }
        public double? Sigma { get; set; }
        public double? Average { get; set; }
        public double? Intensity { get; set; }
        public string Message { get; set; }
        public double? PixXDifference { get; set; }
        public double? PixYDifference { get; set; }
        public double? CordXDifference { get; set; }
        public double? CordYDifference { get; set; }
        public string RecipeName { get; set; }
        public string RecipeType { get; set; }
        public double? PatternOrientation { get; set; }

        /// <summary>
        /// Parameters that are no property, by name
        /// </summary>
        public Dictionary<string, object> AdditionalParameters { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The set parameters as Cimetrix values, by name
        /// </summary>
        public Dictionary<string, CxValue> CxValueDictionary => GetParameters().ToDictionary(x => x.Key, x => ToCxValue(x.Value));

        /// <summary>
        /// Gets the properties that become parameters, those of this class first, in the order they are declared
        /// </summary>
        public PropertyInfo[] GetCxPropertyInfo()
        {
            return GetType().GetProperties()
                .Where(x => x.CanWrite)
                .OrderBy(x => x.DeclaringType != typeof(CxTestResult))
                .ToArray();
        }

        public List<string> GetParameterNames()
        {
            return GetParameters().Select(x => x.Key).ToList();
        }

        public LValue GetCxParameterNames()
        {
            return new LValue(GetParameters().Select(x => new AValue(x.Key)));
        }

        public LValue GetCxParameterValues()
        {
            return new LValue(GetParameters().Select(x => ToCxValue(x.Value)));
        }

        /// <summary>
        /// Gets each value as display text by its name, and GOFDisplayPercentage: GOFPercentage cut to three decimals
        /// </summary>
        public Dictionary<string, string> GetCxValueAsFormattedStringDictionary(LValue names, LValue values)
        {
            var dictionary = new Dictionary<string, string>();
            for (int i = 0; i < names.Value.Count; i++)
            {
                string name = ((AValue)names.Value[i]).Value;
                object value = values.Value[i].GetValue();
                dictionary[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
                if (name == nameof(GOFPercentage))
                {
                    // Cut, never rounded, so that a percentage below 100 never shows as 100
                    decimal percentage = Math.Truncate((decimal)(double)value * 1000) / 1000;
                    dictionary["GOFDisplayPercentage"] = percentage.ToString("0.000", CultureInfo.InvariantCulture);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Rebuilds a result from parameter names and values; names that are no property become additional parameters
        /// </summary>
        public static CxTestResult GetCxTestResult(LValue names, LValue values)
        {
            return Fill(new CxTestResult(), ToParameters(names, values));
        }

        /// <summary>
        /// Gets the set parameters by name, in order: the properties, then the additional parameters
        /// </summary>
        protected internal virtual IEnumerable<KeyValuePair<string, object>> GetParameters()
        {
            return GetCxPropertyInfo()
                .Select(x => new KeyValuePair<string, object>(x.Name, x.GetValue(this)))
                .Where(x => x.Value != null)
                .Concat(AdditionalParameters);
        }

        /// <summary>
        /// Sets the property of that name, converting the value to its type, or else the additional parameter
        /// </summary>
        internal virtual void SetParameter(string name, object value)
        {
            PropertyInfo property = GetCxPropertyInfo().SingleOrDefault(x => x.Name == name);
            if (property == null)
            {
                AdditionalParameters[name] = value;
            }
            else
            {
                property.SetValue(this, ToType(value, property.PropertyType));
            }
        }

        /// <summary>
        /// Pairs parameter names with their values, leaving out GOF: it is a calculated value and is not set again
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, object>> ToParameters(LValue names, LValue values)
        {
            return names.Value
                .Select((x, i) => new KeyValuePair<string, object>(((AValue)x).Value, values.Value[i].GetValue()))
                .Where(x => x.Key != nameof(GOF));
        }

        /// <summary>
        /// Creates a result from its parameters: a film result where they hold thickness layers
        /// </summary>
        internal static CxTestResult Create(IEnumerable<KeyValuePair<string, object>> parameters)
        {
            List<KeyValuePair<string, object>> list = parameters.ToList();
            return Fill(CxFilmTestResult.HoldsLayers(list.Select(x => x.Key)) ? new CxFilmTestResult() : new CxTestResult(), list);
        }

        protected static T Fill<T>(T result, IEnumerable<KeyValuePair<string, object>> parameters) where T : CxTestResult
        {
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                result.SetParameter(parameter.Key, parameter.Value);
            }

            return result;
        }

        /// <summary>
        /// Converts a value, such as a text, to the type, or to the type a nullable type holds
        /// </summary>
        internal static object ToType(object value, Type type)
        {
            Type valueType = Nullable.GetUnderlyingType(type) ?? type;
            return valueType.IsEnum
                ? Enum.Parse(valueType, (string)value)
                : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
        }

        private static CxValue ToCxValue(object value)
        {
            return value switch
            {
                string text => new AValue(text),
                double number => new F8Value(number),
                int number => new I4Value(number),
                bool flag => new BoolValue(flag),
                _ => throw new NotSupportedException($"No Cimetrix value holds a {value.GetType()}"),
            };
        }
    }
}
