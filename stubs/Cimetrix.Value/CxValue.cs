// Stand-in for the vendor's Cimetrix.Value library (SECS/GEM data items), which no package
// registry serves. It holds only the members that TALTALOR.Common.Base and its tests call: each
// value gives back through GetValue() the .NET value and type it was made from.
using System.Collections.Generic;
using System.Linq;

namespace Cimetrix.Value
{
    /// <summary>
    /// The SECS/GEM item formats of the values
    /// </summary>
    public enum CxValueType
    {
        ATList,
        ATString,
        ATF8,
        ATI4,
        ATBoolean,
    }

    /// <summary>
    /// A SECS/GEM value
    /// </summary>
    public abstract class CxValue
    {
        protected CxValue(CxValueType valueType)
        {
            ValueType = valueType;
        }

        public CxValueType ValueType { get; }

        /// <summary>
        /// Gets the plain .NET value
        /// </summary>
        public abstract object GetValue();
    }

    /// <summary>
    /// A SECS/GEM value holding a .NET value of type T
    /// </summary>
    public abstract class CxValue<T> : CxValue
    {
        protected CxValue(CxValueType valueType, T value) : base(valueType)
        {
            Value = value;
        }

        public T Value { get; }

        public override object GetValue() => Value;
    }

    /// <summary>
    /// A list of values
    /// </summary>
    public class LValue : CxValue<List<CxValue>>
    {
        public LValue(IEnumerable<CxValue> values) : base(CxValueType.ATList, values.ToList())
        {
        }
    }

    /// <summary>
    /// A string value
    /// </summary>
    public class AValue : CxValue<string>
    {
        public AValue(string value) : base(CxValueType.ATString, value)
        {
        }
    }

    /// <summary>
    /// An 8 byte floating point value
    /// </summary>
    public class F8Value : CxValue<double>
    {
        public F8Value(double value) : base(CxValueType.ATF8, value)
        {
        }
    }

    /// <summary>
    /// A 4 byte integer value
    /// </summary>
    public class I4Value : CxValue<int>
    {
        public I4Value(int value) : base(CxValueType.ATI4, value)
        {
        }
    }

    /// <summary>
    /// A boolean value
    /// </summary>
    public class BoolValue : CxValue<bool>
    {
        public BoolValue(bool value) : base(CxValueType.ATBoolean, value)
        {
        }
    }
}
