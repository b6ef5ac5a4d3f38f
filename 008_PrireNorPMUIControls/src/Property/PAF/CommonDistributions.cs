/*
 * A user control that edits the parameters of one probability distribution in up to four numeric
 * fields and converts between those fields and a DistributionParameter entity. Assigning
 * DistributionType runs Initialize, which relabels the fields, shows only the panels that type
 * needs and resizes the control. GetParameterValue and SetParameterValue then map field positions
 * to entity properties using the same per-type order, so the three switches must agree.
 * IsDistributionEmpty decides when GetParameterValue returns null instead of an entity, and the
 * Variable type throws InvalidDistributionType wherever the type is switched on.
 */
namespace PrireNor.PM.UI.Controls.Property.PAF
{
	using System;
	using Prirenor.PM.BusinessEntities.PAF;

	public partial class CommonDistributions : PrireNor.PM.UI.Controls.Property.PAF.ParameterValueUserControl
	{
		/// <summary>
		/// Defaults to Beta, but the constructor does not call Initialize, so the designer layout
		/// (four panels, 100 pixels high, "Property N" labels) stays until DistributionType is
		/// assigned.
		/// </summary>
		private DistributionType _distributionType = DistributionType.Beta;
		
		/// <summary>
		/// Distribution type.
		/// </summary>
		public DistributionType DistributionType
		{
			get
			{
				return _distributionType;
			}
			set
			{
				// The field is stored before Initialize runs because Initialize switches on it;
				// for Variable the field keeps that value even though Initialize then throws from
				// the setter.
				this._distributionType = value;
				// Re-assigning any type re-runs the layout but leaves the editors' current values
				// in place.
				this.Initialize();
			}
		}
		
		public CommonDistributions()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		/// <summary>
		/// Limpia los controles del panel.
		/// </summary>
		public override void Clean()
		{
			// All four editors are cleared, including hidden ones, so afterwards
			// IsDistributionEmpty returns true for every handled type.
			this.uneFirstProperty.Value = null;
			this.uneSecondProperty.Value = null;
			this.uneThirdProperty.Value = null;
			this.uneQuarterProperty.Value = null;
		}

		/// <summary>
		/// Obtiene el parámetro configurado para la distribución.
		/// </summary>
		/// <returns></returns>
		public override ParameterValue GetParameterValue()
		{
			if (this.IsDistributionEmpty())
				return null;

			DistributionParameter parameter = null;
			// Each case reads fields in the same positions that Initialize labels and
			// SetParameterValue fills; a type not listed here leaves parameter null.
			switch (this._distributionType)
			{
				case DistributionType.Beta:
					BetaDistribution betaDistribution = new BetaDistribution();

					// Field 1 is Shape and field 2 is Scale, matching the Beta labels set in
					// Initialize.
					betaDistribution.Shape = Convert.ToDouble(this.uneFirstProperty.Value);
					betaDistribution.Scale = Convert.ToDouble(this.uneSecondProperty.Value);

					// The Specified flags are raised unconditionally, so a blank field converted
					// to 0 is still marked as set.
					betaDistribution.ScaleSpecified = true;
					betaDistribution.ShapeSpecified = true;

					parameter = betaDistribution;
					break;

				case DistributionType.Binomial:
					BinomialDistribution binomialDistribution = new BinomialDistribution();

					binomialDistribution.Probability = Convert.ToDouble(this.uneFirstProperty.Value);
					// Initialize switches this editor to Integer with mask "nnnnnnnnn" for
					// Binomial, so the value already holds a whole number before Convert.ToInt64.
					binomialDistribution.Trials = Convert.ToInt64(this.uneSecondProperty.Value);

					binomialDistribution.ProbabilitySpecified = true;
					binomialDistribution.TrialsSpecified = true;

					parameter = binomialDistribution;
					break;

				case DistributionType.Erlang:
					ErlangDistribution erlangDistribution = new ErlangDistribution();

					erlangDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);
					// K is read as a double, because Initialize leaves the second editor as Double
					// for Erlang.
					erlangDistribution.K = Convert.ToDouble(this.uneSecondProperty.Value);

					erlangDistribution.MeanSpecified = true;
					erlangDistribution.KSpecified = true;

					parameter = erlangDistribution;
					break;

				case DistributionType.Gamma:
					GammaDistribution gammaDistribution = new GammaDistribution();

					gammaDistribution.Shape = Convert.ToDouble(this.uneFirstProperty.Value);
					gammaDistribution.Scale = Convert.ToDouble(this.uneSecondProperty.Value);

					gammaDistribution.ScaleSpecified = true;
					gammaDistribution.ShapeSpecified = true;

					parameter = gammaDistribution;
					break;

				case DistributionType.LogNormal:
					LogNormalDistribution logNormalDistribution = new LogNormalDistribution();

					logNormalDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);
					logNormalDistribution.StandardDeviation = Convert.ToDouble(this.uneSecondProperty.Value);

					logNormalDistribution.MeanSpecified = true;
					logNormalDistribution.StandardDeviationSpecified = true;

					parameter = logNormalDistribution;
					break;

				case DistributionType.NegativeExponential:
					NegativeExponentialDistribution negativeExponentialDistribution = new NegativeExponentialDistribution();

					// Only field 1 is read; Initialize hides the second panel for this type, as it
					// also does for Poisson.
					negativeExponentialDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);

					negativeExponentialDistribution.MeanSpecified = true;


					parameter = negativeExponentialDistribution;
					break;

				case DistributionType.Normal:
					NormalDistribution normalDistribution = new NormalDistribution();

					normalDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);
					normalDistribution.StandardDeviation = Convert.ToDouble(this.uneSecondProperty.Value);

					normalDistribution.MeanSpecified = true;
					normalDistribution.StandardDeviationSpecified = true;

					parameter = normalDistribution;
					break;

				case DistributionType.Poisson:
					PoissonDistribution poissonDistribution = new PoissonDistribution();

					poissonDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);

					poissonDistribution.MeanSpecified = true;

					parameter = poissonDistribution;
					break;
		
				case DistributionType.Triangular:
					TriangularDistribution triangularDistribution = new TriangularDistribution();

					// The order is MostLikely, Minimum, Maximum in fields 1 to 3, not minimum
					// first; this must match the Triangular labels and SetParameterValue.
					triangularDistribution.MostLikely = Convert.ToDouble(this.uneFirstProperty.Value);
					triangularDistribution.Minimum = Convert.ToDouble(this.uneSecondProperty.Value);
					triangularDistribution.Maximum = Convert.ToDouble(this.uneThirdProperty.Value);
					
					triangularDistribution.MostLikelySpecified = true;
					triangularDistribution.MinimumSpecified = true;
					triangularDistribution.MaximumSpecified = true;

					parameter = triangularDistribution;
					break;

				case DistributionType.TruncatedNormal:
					TruncatedNormalDistribution truncatedNormalDistribution = new TruncatedNormalDistribution();

					// Truncated normal is the only type that reads all four fields: mean, standard
					// deviation, minimum, maximum.
					truncatedNormalDistribution.Mean = Convert.ToDouble(this.uneFirstProperty.Value);
					truncatedNormalDistribution.StandardDeviation = Convert.ToDouble(this.uneSecondProperty.Value);
					truncatedNormalDistribution.Minimum = Convert.ToDouble(this.uneThirdProperty.Value);
					truncatedNormalDistribution.Maximum = Convert.ToDouble(this.uneQuarterProperty.Value);

					truncatedNormalDistribution.MeanSpecified = true;
					truncatedNormalDistribution.StandardDeviationSpecified = true;
					truncatedNormalDistribution.MinimumSpecified = true;
					truncatedNormalDistribution.MaximumSpecified = true;

					parameter = truncatedNormalDistribution;
					break;

				case DistributionType.Uniform:
					UniformDistribution uniformDistribution = new UniformDistribution();
					
					// Uniform uses field 1 as Minimum and field 2 as Maximum.
					uniformDistribution.Minimum = Convert.ToDouble(this.uneFirstProperty.Value);
					uniformDistribution.Maximum = Convert.ToDouble(this.uneSecondProperty.Value);

					uniformDistribution.MinimumSpecified = true;
					uniformDistribution.MaximumSpecified = true;

					parameter = uniformDistribution;
					break;

				case DistributionType.Variable:
					// Variable cannot be edited with this control; it never gets here from a
					// normal path because IsDistributionEmpty throws first for this type.
					throw new PrireNor.PM.BusinessEntities.Exceptions.InvalidDistributionType("The distribution type is invalid for this control.");

				case DistributionType.Weibull:
					WeibullDistribution weibullDistribution = new WeibullDistribution();

					weibullDistribution.Shape = Convert.ToDouble(this.uneFirstProperty.Value);
					weibullDistribution.Scale = Convert.ToDouble(this.uneSecondProperty.Value);

					weibullDistribution.ScaleSpecified = true;
					weibullDistribution.ShapeSpecified = true;

					parameter = weibullDistribution;

					break;
			}

			// Null either from an unlisted type or, earlier, from an empty distribution.
			return parameter;
		}

		/// <summary>
		/// Establece los valores de la distribución a mostrar.
		/// </summary>
		/// <param name="parameterValue"></param>
		public override void SetParameterValue(ParameterValue parameterValue)
		{

			// The switch uses the control's current type, not the runtime type of parameterValue.
			// A null or mismatched entity makes the as cast yield null, and the fields keep their
			// previous values rather than being cleared. For example, with type Normal and a
			// GammaDistribution passed in, nothing changes.
			switch (this._distributionType)
			{
                case DistributionType.Beta:
					BetaDistribution betaDistribution = parameterValue as BetaDistribution;

                    if (betaDistribution != null)
					{
						// Writes into the same field positions that GetParameterValue reads for
						// Beta.
						this.uneFirstProperty.Value = betaDistribution.Shape;
						this.uneSecondProperty.Value = betaDistribution.Scale;
					}

					return;

				case DistributionType.Binomial:
					BinomialDistribution binomialDistribution = parameterValue as BinomialDistribution;

					if (binomialDistribution != null)
					{
						this.uneFirstProperty.Value = binomialDistribution.Probability;
						// Trials, a long, goes into the second editor, which Initialize has set to
						// Integer for Binomial.
						this.uneSecondProperty.Value = binomialDistribution.Trials;
					}

					return;

				case DistributionType.Erlang:
					ErlangDistribution erlangDistribution = parameterValue as ErlangDistribution;

					if (erlangDistribution != null)
					{
						this.uneFirstProperty.Value = erlangDistribution.Mean;
						this.uneSecondProperty.Value = erlangDistribution.K;
					}

					return;

				case DistributionType.Gamma:
					GammaDistribution gammaDistribution = parameterValue as GammaDistribution;

					if (gammaDistribution != null)
					{
						this.uneFirstProperty.Value = gammaDistribution.Shape;
						this.uneSecondProperty.Value = gammaDistribution.Scale;
					}

					return;

				case DistributionType.LogNormal:
					LogNormalDistribution logNormalDistribution = parameterValue as LogNormalDistribution;

					if (logNormalDistribution != null)
					{
						this.uneFirstProperty.Value = logNormalDistribution.Mean;
						this.uneSecondProperty.Value = logNormalDistribution.StandardDeviation;
					}

					return;


				case DistributionType.NegativeExponential:
					NegativeExponentialDistribution negativeExponentialDistribution = parameterValue as NegativeExponentialDistribution;

					if (negativeExponentialDistribution != null)
					{
						// Only the first editor is written; the hidden second editor keeps
						// whatever value it had.
						this.uneFirstProperty.Value = negativeExponentialDistribution.Mean;
					}

					return;

				case DistributionType.Normal:
					NormalDistribution normalDistribution = parameterValue as NormalDistribution;

					if (normalDistribution != null)
					{
						this.uneFirstProperty.Value = normalDistribution.Mean;
						this.uneSecondProperty.Value = normalDistribution.StandardDeviation;
					}

					return;

				case DistributionType.Poisson:
					PoissonDistribution poissonDistribution = parameterValue as PoissonDistribution;

					if (poissonDistribution != null)
					{
						this.uneFirstProperty.Value = poissonDistribution.Mean;
					}

					return;

				case DistributionType.Triangular:
					TriangularDistribution triangularDistribution = parameterValue as TriangularDistribution;

					if (triangularDistribution != null)
					{
						// Field 1 gets MostLikely, field 2 Minimum and field 3 Maximum, the same
						// order GetParameterValue uses.
						this.uneFirstProperty.Value = triangularDistribution.MostLikely;
						this.uneSecondProperty.Value = triangularDistribution.Minimum;
						this.uneThirdProperty.Value = triangularDistribution.Maximum;
					}

					return;

				case DistributionType.TruncatedNormal:
					TruncatedNormalDistribution truncatedNormalDistribution = parameterValue as TruncatedNormalDistribution;

					if (truncatedNormalDistribution != null)
					{
						// All four editors are filled for truncated normal, in the order mean,
						// standard deviation, minimum, maximum.
						this.uneFirstProperty.Value = truncatedNormalDistribution.Mean;
						this.uneSecondProperty.Value = truncatedNormalDistribution.StandardDeviation;
						this.uneThirdProperty.Value = truncatedNormalDistribution.Minimum;
						this.uneQuarterProperty.Value = truncatedNormalDistribution.Maximum;
					}

					return;

				case DistributionType.Uniform:
					UniformDistribution uniformDistribution = parameterValue as UniformDistribution;

					if (uniformDistribution != null)
					{
						this.uneFirstProperty.Value = uniformDistribution.Minimum;
						this.uneSecondProperty.Value = uniformDistribution.Maximum;
					}

					return;

				case DistributionType.Variable:
					// Variable throws here too, even when parameterValue is null.
					throw new PrireNor.PM.BusinessEntities.Exceptions.InvalidDistributionType("The distribution type is invalid for this control.");

				case DistributionType.Weibull:

					WeibullDistribution weibullDistribution = parameterValue as WeibullDistribution;

					if (weibullDistribution != null)
					{
						this.uneFirstProperty.Value = weibullDistribution.Shape;
						this.uneSecondProperty.Value = weibullDistribution.Scale;
					}
					
					return;
			}
		}

        /// <summary>
        /// Validates that all the fields are empety
        /// </summary>
        /// <returns>True if all the fields are empty than the distribution too</returns>
        public bool IsDistributionEmpty()
        {
            // All four values are read up front, but each case only tests the fields that its type
            // shows, so values left in hidden editors do not count.
            object firstProperty = this.uneFirstProperty.Value;
            object secondProperty = this.uneSecondProperty.Value;
            object thirdProperty = this.uneThirdProperty.Value;
            object quarterProperty = this.uneQuarterProperty.Value;
            switch (this._distributionType)
            {
                case DistributionType.Beta:
                case DistributionType.Binomial:
                case DistributionType.Erlang:
                case DistributionType.Gamma:
                case DistributionType.LogNormal:
                case DistributionType.Normal:
                case DistributionType.Uniform:
                case DistributionType.Weibull:
                    // Emptiness requires every relevant field to be null. For Normal with mean 5
                    // and standard deviation blank this is false, and GetParameterValue then
                    // builds a StandardDeviation of 0.
                    if (firstProperty == null && secondProperty == null)
                        return true;
                    break;

                case DistributionType.NegativeExponential:
                case DistributionType.Poisson:
                    if (firstProperty == null)
                        return true;
                    break;

                case DistributionType.Triangular:
                    // Triangular checks three fields and TruncatedNormal checks four, matching the
                    // panels Initialize shows.
                    if (firstProperty == null && secondProperty == null && thirdProperty == null)
                        return true;
                    break;

                case DistributionType.TruncatedNormal:
                    if (firstProperty == null && secondProperty == null && thirdProperty == null && quarterProperty == null)
                        return true;
                    break;

                case DistributionType.Variable:
                    // Because GetParameterValue calls this method first, Variable throws from here
                    // before that method's own switch is reached.
                    throw new PrireNor.PM.BusinessEntities.Exceptions.InvalidDistributionType("The distribution type is invalid for this control.");
            }
            // Reached when at least one relevant field holds a value, or for a type not listed
            // above.
            return false;
        }

		/// <summary>
		/// Inicializa el control.
		/// </summary>
		private void Initialize()
		{
			// Every call resets to the two-panel baseline so that extra panels shown for a
			// previous type are hidden again; editor values are not cleared.
			this.pnlFirstProperty.Visible = true;
			this.pnlSecondProperty.Visible = true;
			this.pnlThirdProperty.Visible = false;
			this.pnQuarterProperty.Visible = false;

			// The baseline is two panel heights; with the designer's 25-pixel panels that is 50.
			this.Height = this.pnlFirstProperty.Height * 2;

			this.uneFirstProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.uneSecondProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			// The second editor's type and mask are restored on every call because the Binomial
			// case changes them; otherwise integer entry would carry over to the next type.
			this.uneSecondProperty.MaskInput = "{LOC}-nnnnnnnnnn.nn";

			// Each case adjusts newHeight from the baseline: with 25-pixel panels, Poisson gives
			// 50 - 25 = 25, Triangular gives 75 and TruncatedNormal gives 100.
			int newHeight = this.Height;

			switch (this._distributionType)
			{
				case DistributionType.Beta:
				case DistributionType.Gamma:
				case DistributionType.Weibull:
					// Beta, Gamma and Weibull share Shape and Scale labels, matching their shared
					// field order in GetParameterValue.
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Shape;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Scale;
					break;

				case DistributionType.Binomial:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Probability;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Trials;
					// Binomial trials are whole numbers, so the second editor takes digits only
					// and is read with Convert.ToInt64.
					this.uneSecondProperty.MaskInput = "nnnnnnnnn";
					this.uneSecondProperty.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Integer;
					break;

				case DistributionType.Erlang:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Mean;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.K;
					break;

				case DistributionType.LogNormal:
				case DistributionType.Normal:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Mean;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.StandardDeviation;
					break;
		
				case DistributionType.NegativeExponential:
				case DistributionType.Poisson:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Mean;
					// The panels are docked to the top, so hiding the second panel and subtracting
					// its height leaves only the first row visible.
					this.pnlSecondProperty.Visible = false;
					newHeight = newHeight - this.pnlSecondProperty.Height;
				    break;

				case DistributionType.Triangular:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.MostLikely;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Minimum;
					this.lbThirdProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Maximum;

					// The third label and panel are used only here and for TruncatedNormal; in
					// other cases they stay hidden and keep stale label text.
					this.pnlThirdProperty.Visible = true;
					newHeight = newHeight + this.pnlThirdProperty.Height;
					break;

				case DistributionType.TruncatedNormal:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Mean;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.StandardDeviation;
					this.lbThirdProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Minimum;
					this.lbQuarterProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Maximum;

					this.pnlThirdProperty.Visible = true;
					this.pnQuarterProperty.Visible = true;
					newHeight = newHeight + this.pnlThirdProperty.Height;
					newHeight = newHeight + this.pnQuarterProperty.Height;
					break;

				case DistributionType.Uniform:
					this.lbFirstProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Minimum;
					this.lbSecondProperty.Text = PrireNor.PM.Resources.PAF.DistributionFields.Maximum;
					break;

				case DistributionType.Variable:
					// Variable is rejected here as well, so assigning it through the
					// DistributionType setter throws after the baseline layout has already been
					// applied.
					throw new PrireNor.PM.BusinessEntities.Exceptions.InvalidDistributionType("The distribution type is invalid for this control.");
			}

			// The final height is applied once with layout suspended, after all visibility changes
			// have been made.
			this.SuspendLayout ();
			this.Height = newHeight;
			this.ResumeLayout ();
		}
	}
}
