/*
 * Converts simulation distribution parameters to and from the editor's ParameterValueItem, which
 * keeps the distribution kind as text in DataType and its arguments as strings in the slots Value1
 * to Value4. BuildDistributionParameterValueItem goes from entity to item by switching on
 * ParameterValueType. GetDistributionParameterValue goes back by comparing DataType with the enum
 * names and parsing each slot. Both directions must agree on slot order; for example, a triangular
 * distribution keeps Mode, Minimum and Maximum in slots 1, 2 and 3. No state is kept between
 * calls.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using System;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CommonServices
{
    /// <summary>
    /// The attribute gives this implementation of IDistributionsValueMapper a transient lifetime
    /// scope.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DistributionsValueMapper : IDistributionsValueMapper
    {
        /// <summary>
        /// Builds the distribution parameter value item.
        /// </summary>
        /// <param name="distributionParameter">The distribution parameter.</param>
        /// <returns></returns>
        public ParameterValueItem BuildDistributionParameterValueItem(DistributionParameter distributionParameter)
        {
            ParameterValueItem parameterValueItem = new ParameterValueItem();
            // DataType takes the enum name, such as "BetaDistribution".
            // GetDistributionParameterValue matches on exactly this text, so the enum names and
            // both methods must stay in step.
            parameterValueItem.DataType = distributionParameter.ParameterValueType.ToString();

            // Each case casts with "as" to the concrete class named by the enum value. The
            // object's runtime type must match its ParameterValueType, or the cast yields null and
            // reading its properties throws NullReferenceException.
            switch (distributionParameter.ParameterValueType)
            {
                // Slot 1 holds Shape and slot 2 holds Scale. double.ToString uses the current
                // culture, so 2.5 may be written as "2,5". ConvertValueToDouble parses with the
                // current culture as well, so the value survives the round trip under one culture.
                case ParameterValueType.BetaDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as BetaDistribution).Shape.ToString(),
                            Value2 = (distributionParameter as BetaDistribution).Scale.ToString()
                        }
                    };
                    break;
                // Slot 1 holds Probability; slot 2 holds Trials as whole-number text, which is
                // parsed back as Int64.
                case ParameterValueType.BinomialDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as BinomialDistribution).Probability.ToString(),
                            Value2 = (distributionParameter as BinomialDistribution).Trials.ToString()
                        }
                    };
                    break;
                // Slot 1 holds Mean; slot 2 holds the integer K, which is read back with
                // ConvertValueToInt64.
                case ParameterValueType.ErlangDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as ErlangDistribution).Mean.ToString(),
                            Value2 = (distributionParameter as ErlangDistribution).K.ToString()
                        }
                    };
                    break;
                case ParameterValueType.GammaDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as GammaDistribution).Shape.ToString(),
                            Value2 = (distributionParameter as GammaDistribution).Scale.ToString()
                        }
                    };
                    break;
                case ParameterValueType.LogNormalDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as LogNormalDistribution).Mean.ToString(),
                            Value2 = (distributionParameter as LogNormalDistribution).StandardDeviation.ToString()
                        }
                    };
                    break;
                // Only slot 1 is filled, with Mean; slots 2 to 4 keep whatever a new
                // DistributionValue starts with.
                case ParameterValueType.NegativeExponentialDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as NegativeExponentialDistribution).Mean.ToString()
                        }
                    };
                    break;
                case ParameterValueType.NormalDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as NormalDistribution).Mean.ToString(),
                            Value2 = (distributionParameter as NormalDistribution).StandardDeviation.ToString()
                        }
                    };
                    break;
                // Only slot 1 is filled, with Mean, in the same way as the negative exponential
                // case.
                case ParameterValueType.PoissonDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as PoissonDistribution).Mean.ToString()
                        }
                    };
                    break;
                // Mode comes first, before Minimum and Maximum. Callers reading the slots must not
                // assume slot 1 is the lower bound.
                case ParameterValueType.TriangularDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as TriangularDistribution).Mode.ToString(),
                            Value2 = (distributionParameter as TriangularDistribution).Minimum.ToString(),
                            Value3 = (distributionParameter as TriangularDistribution).Maximum.ToString()
                        }
                    };
                    break;
                // This is the only case that uses all four slots: Mean, StandardDeviation,
                // Minimum, Maximum.
                case ParameterValueType.TruncatedNormalDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as TruncatedNormalDistribution).Mean.ToString(),
                            Value2 = (distributionParameter as TruncatedNormalDistribution).StandardDeviation.ToString(),
                            Value3 = (distributionParameter as TruncatedNormalDistribution).Minimum.ToString(),
                            Value4 = (distributionParameter as TruncatedNormalDistribution).Maximum.ToString()
                        }
                    };
                    break;
                case ParameterValueType.UniformDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as UniformDistribution).Minimum.ToString(),
                            Value2 = (distributionParameter as UniformDistribution).Maximum.ToString()
                        }
                    };
                    break;
                case ParameterValueType.WeibullDistribution:
                    parameterValueItem.Value = new ParamValue()
                    {
                        DistributionValue = new DistributionValue()
                        {
                            Value1 = (distributionParameter as WeibullDistribution).Shape.ToString(),
                            Value2 = (distributionParameter as WeibullDistribution).Scale.ToString()
                        }
                    };
                    break;

                // Any other enum value leaves Value as ParameterValueItem's default, so the item
                // carries only DataType.
                default:
                    break;
            }

            // The item is a new object on every call; editing it does not change the
            // DistributionParameter.
            return parameterValueItem;
        }

        /// <summary>
        /// Gets the distribution parameter value.
        /// </summary>
        /// <param name="validFor">The valid for.</param>
        /// <param name="parameterValueItem">The parameter value item.</param>
        /// <returns></returns>
        public DistributionParameter GetDistributionParameterValue(string validFor, ParameterValueItem parameterValueItem)
        {
            // This instance is replaced at once by the overload's result; the overload alone picks
            // the concrete type.
            DistributionParameter distributionParameter = new DistributionParameter();
            distributionParameter = GetDistributionParameterValue(parameterValueItem);
            // ValidFor is set on whatever object comes back, including the plain
            // DistributionParameter returned for an unknown DataType.
            distributionParameter.ValidFor = validFor;
            return distributionParameter;
        }

        /// <summary>
        /// Gets the distribution parameter value.
        /// </summary>
        /// <param name="parameterValueItem">The parameter value item.</param>
        /// <returns></returns>
        public DistributionParameter GetDistributionParameterValue(ParameterValueItem parameterValueItem)
        {
            // This plain instance is returned unchanged when DataType matches no known
            // distribution name, so callers get an object with no distribution values rather than
            // null.
            DistributionParameter distributionParameter = new DistributionParameter();

            // string.Equals is ordinal and case-sensitive, so "betadistribution" matches nothing.
            // A null DataType throws. For any matched type, Value and Value.DistributionValue must
            // be non-null.
            if (parameterValueItem.DataType.Equals(ParameterValueType.BetaDistribution.ToString()))
            {
                // Every Specified flag is set to true even when parsing failed, so unreadable text
                // comes through as a specified 0.
                distributionParameter = new BetaDistribution()
                {
                    Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    ShapeSpecified = true,
                    Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    ScaleSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.GammaDistribution.ToString()))
            {
                distributionParameter = new GammaDistribution()
                {
                    Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    ShapeSpecified = true,
                    Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    ScaleSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.WeibullDistribution.ToString()))
            {
                distributionParameter = new WeibullDistribution()
                {
                    Shape = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    ShapeSpecified = true,
                    Scale = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    ScaleSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.BinomialDistribution.ToString()))
            {
                // Trials is parsed as a whole number, so "3.5" fails and becomes 0, while
                // Probability is parsed as a double.
                distributionParameter = new BinomialDistribution()
                {
                    Probability = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    ProbabilitySpecified = true,
                    Trials = ConvertValueToInt64(parameterValueItem.Value.DistributionValue.Value2),
                    TrialsSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.ErlangDistribution.ToString()))
            {
                // K goes through ConvertValueToInt64, so fractional text becomes 0; Mean stays a
                // double.
                distributionParameter = new ErlangDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true,
                    K = ConvertValueToInt64(parameterValueItem.Value.DistributionValue.Value2),
                    KSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.LogNormalDistribution.ToString()))
            {
                distributionParameter = new LogNormalDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true,
                    StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    StandardDeviationSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.NormalDistribution.ToString()))
            {
                distributionParameter = new NormalDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true,
                    StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    StandardDeviationSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.UniformDistribution.ToString()))
            {
                distributionParameter = new UniformDistribution()
                {
                    Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MinimumSpecified = true,
                    Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    MaximumSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.NegativeExponentialDistribution.ToString()))
            {
                // Only slot 1 is read, matching the single slot that
                // BuildDistributionParameterValueItem writes for this type.
                distributionParameter = new NegativeExponentialDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.PoissonDistribution.ToString()))
            {
                distributionParameter = new PoissonDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.TriangularDistribution.ToString()))
            {
                // Mode is paired with MostLikelySpecified, since there is no ModeSpecified flag.
                // Slots 1 to 3 mirror the order written by BuildDistributionParameterValueItem.
                distributionParameter = new TriangularDistribution()
                {
                    Mode = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MostLikelySpecified = true,
                    Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    MinimumSpecified = true,
                    Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value3),
                    MaximumSpecified = true
                };
            }
            else if (parameterValueItem.DataType.Equals(ParameterValueType.TruncatedNormalDistribution.ToString()))
            {
                // All four slots are read, in the order Mean, StandardDeviation, Minimum, Maximum.
                distributionParameter = new TruncatedNormalDistribution()
                {
                    Mean = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value1),
                    MeanSpecified = true,
                    StandardDeviation = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value2),
                    StandardDeviationSpecified = true,
                    Minimum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value3),
                    MinimumSpecified = true,
                    Maximum = ConvertValueToDouble(parameterValueItem.Value.DistributionValue.Value4),
                    MaximumSpecified = true
                };
            }

            // This returns the subtype built above, or the plain fallback from the start of the
            // method.
            return distributionParameter;
        }

        /// <summary>
        /// Converts the value to double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private double ConvertValueToDouble(string value)
        {
            // TryParse's success flag is ignored, and it sets result to 0 on failure. Null, empty
            // or unreadable text such as "abc" therefore gives 0.0 with no exception. Parsing
            // follows the current culture.
            double result;
            double.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// Converts the value to int64.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private Int64 ConvertValueToInt64(string value)
        {
            // The same pattern applies for whole numbers: "12" gives 12, while "1.5", empty text
            // or a value beyond the Int64 range gives 0.
            Int64 result;
            Int64.TryParse(value, out result);
            return result;
        }
    }
}
