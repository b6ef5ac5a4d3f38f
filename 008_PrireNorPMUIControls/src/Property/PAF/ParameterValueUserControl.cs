/*
 * Maps a parameter value type to a new editing control, and provides a base control whose virtual
 * members do nothing until they are overridden. The static factory switches on the
 * ParameterValueType. Six value kinds (boolean, date-time, duration, floating, integral and
 * string) each get their own control, and the expression type gets an expression control. Twelve
 * named distributions share one CommonDistributions control, which a second switch configures by
 * translating the enum into a DistributionType. Arrivals in an interval and any unlisted value
 * produce null, and a non-null control is docked to fill its host before it is returned.
 */
using Prirenor.PM.BusinessEntities.PAF;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    /// <summary>
    /// Its three virtual members are empty or return null here, so this class on its own neither
    /// clears, reads nor loads any configuration.
    /// </summary>
    public class ParameterValueUserControl : UserControl
    {
        #region Factory method

        /// <summary>
        /// Never throws for an unexpected value and returns null instead, so callers must check the
        /// result before adding it to a form. For example, NormalDistributionOptions gives a
        /// CommonDistributions with DistributionType set to Normal and DockStyle.Fill.
        /// </summary>
        internal static UserControl CreateParameterValueTypeControl(ParameterValueType parameterValueType)
        {
            // Starting at null means any branch that assigns nothing ends with the factory
            // returning null.
            UserControl newControl = null;

            switch (parameterValueType)
            {
                case ParameterValueType.BooleanDistributionOptions:
                    // Booleans.
                    newControl = new BooleanParametersControl();

                    break;
                case ParameterValueType.DateTimeDistributionOptions:
                    // DateTimes.
                    newControl = new DateTimeParametersControl();
                    
                    break;
                case ParameterValueType.DurationDistributionOptions:
                    // Durations.
                    newControl = new DurationParametersControl();

                    break;
                case ParameterValueType.FloatingDistributionOptions:
                    // Floatings.
                    newControl = new FloatingParameterControl();

                    break;
                case ParameterValueType.IntegralDistributionOptions:
                    // Integers.
                    newControl = new NumericParameterControl();
                    
                    break;
                case ParameterValueType.StringDistributionOptions:
                    // Strings.
                    newControl = new StringParametersControl();

                    break;
                // All twelve distributions share one control class, so the DistributionType set
                // just below is the only thing that tells them apart.
                case ParameterValueType.BernouilliDistributionOptions:
                case ParameterValueType.BetaDistributionOptions:
                case ParameterValueType.BinomialDistributionOptions:
                case ParameterValueType.ErlangDistributionOptions:
                case ParameterValueType.ExponentialDistributionOptions:
                case ParameterValueType.GammaDistributionOptions:
                case ParameterValueType.LogNormalDistributionOptions:
                case ParameterValueType.NormalDistributionOptions:
                case ParameterValueType.PoissonDistributionOptions:
                case ParameterValueType.TriangularDistributionOptions:
                case ParameterValueType.UniformDistributionOptions:
                case ParameterValueType.WeibullDistributionOptions:
                    // Distribution Paramater Control
                    newControl = new CommonDistributions();
                    (newControl as CommonDistributions).DistributionType = ParameterValueTypeToDistributionType(parameterValueType);
                    break;
                // Gives no control, which the caller cannot tell apart from the unknown-value case
                // below.
                case ParameterValueType.FromArrivalsInIntervalDistributionOptions:
                    //Arrivals in Interval
                    newControl = null;
                    break;
                case ParameterValueType.ExpressionDistributionOptions:
                    newControl = new ExpressionParametersControl();
                    break;
                default:
                    // Unknown parameter value type!
                    newControl = null;

                    break;
            }
                       
            // Docking is skipped for the null results, which avoids a null dereference for
            // arrivals-in-interval and unknown types.
            if (newControl!=null)
                newControl.Dock = DockStyle.Fill;

            return newControl;
        }
        #endregion Factory method

        #region Private Methods

        /// <summary>
        /// Maps each of the twelve distribution options one-to-one onto its DistributionType, so
        /// adding a distribution means extending both this switch and the case list in the factory.
        /// </summary>
        private static DistributionType ParameterValueTypeToDistributionType(ParameterValueType selectedParameterValueType)
        {
            switch(selectedParameterValueType)
            {
                case ParameterValueType.BernouilliDistributionOptions :
                    return DistributionType.Bernouilli ;
                case ParameterValueType.BetaDistributionOptions :
                    return DistributionType.Beta ;
                case ParameterValueType.BinomialDistributionOptions :
                    return DistributionType.Binomial ;
                case ParameterValueType.ErlangDistributionOptions :
                    return DistributionType.Erlang ;
                case ParameterValueType.ExponentialDistributionOptions :
                    return DistributionType.Exponential ;
                case ParameterValueType.GammaDistributionOptions :
                    return DistributionType.Gamma ;
                case ParameterValueType.LogNormalDistributionOptions :
                    return DistributionType.LogNormal ;
                case ParameterValueType.NormalDistributionOptions :
                    return DistributionType.Normal ;
                case ParameterValueType.PoissonDistributionOptions :
                    return DistributionType.Poisson ;
                case ParameterValueType.TriangularDistributionOptions :
                    return DistributionType.Triangular;
                case ParameterValueType.UniformDistributionOptions :
                    return DistributionType.Uniform ;
                case ParameterValueType.WeibullDistributionOptions :
                    return DistributionType.Weibull ;
            }

            // Any value outside the switch falls back to Bernouilli rather than throwing. The
            // factory only passes the twelve listed values, so it never reaches this line.
            return DistributionType.Bernouilli;
        }

        #endregion Private Methods

        #region IParameterValueTypeControl Members

        /// <summary>
        /// Cleans all user interface configuration.
        /// </summary>
        public virtual void Clean()
        {
        }

        /// <summary>
        /// Returns a new parameter value based on the user's configuration.
        /// </summary>
        /// <returns>Returns the new parameter value.</returns>
        public virtual ParameterValue GetParameterValue()
        {
            // The base implementation gives no parameter value, so a caller using a control that
            // does not override this gets null.
            return null;
        }

        /// <summary>
        /// Sets the current configuration based on a parameter value.
        /// </summary>
        /// <param name="parameterValue"></param>
        public virtual void SetParameterValue(ParameterValue parameterValue)
        {
        }

        #endregion IParameterValueTypeControl Members
    }
}
