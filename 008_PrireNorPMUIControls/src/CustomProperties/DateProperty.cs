#region Using directives

using System;
using System.Globalization;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Common;

#endregion

namespace PrireNor.PM.UI.Controls.CustomProperties
{
	/// <summary>
	/// Represents the DateProperty control
	/// </summary>
	public partial class DateProperty : UserControl
	{
		/// <summary>
		/// Constructor DateProperty
		/// </summary>
		public DateProperty()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets the Date and Time edit control's tooltip text.
		/// </summary>
		public string Message
		{
			set
			{
				if (value != null && value != string.Empty)
				{
					var controlTooltip = new ControlTooltip
					{
						Text = value,
						Control = uccDate
					};
				}
			}
		}

		/// <summary>
		/// Gets or sets the date in display format (MM/dd/yyyy).
		/// </summary>
		public override string Text
		{
			get
			{
				// The / in the format is replaced by the current culture's date separator.
				var fecha = uccDate.DateTime.ToString("MM/dd/yyyy");
				if (uccDate.Text == "__/__/____" || uccDate.Text == "")
				{
					fecha = "";
				}

				return fecha;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					try
					{
						var fechaHora = new DateTime();

						try
						{
							// Parsing tries the display format (MM/dd/yyyy), then the current culture,
							// then the invariant culture, then every installed Windows culture, and
							// keeps the first that succeeds. An ambiguous string such as 03/04/2020
							// therefore follows the display format.
							if (!DateTime.TryParseExact(value, "MM/dd/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out fechaHora))
							{
								fechaHora = DateTime.Parse(value, CultureInfo.CurrentCulture);
							}
						}
						catch (Exception)
						{
							try
							{
								fechaHora = DateTime.Parse(value, CultureInfo.InvariantCulture);
							}
							catch (Exception)
							{
								System.Globalization.CultureInfo culture;
								CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);

								for(int i=0 ; i < cultures.Length ; i++)
								{
									culture = cultures[i];
									
                                    try
									{
										fechaHora = DateTime.Parse(value, culture);
										break;
									}
									catch(Exception)
									{
										// If no culture parses the text, fechaHora stays at
										// DateTime.MinValue and goes through the range check
										// below.
										uccDate.Text = string.Empty;
									}

								}
							}
						}

						// Dates outside the editor's range clear the field rather than being
						// clamped.
						if (fechaHora > uccDate.MaxDate || fechaHora < uccDate.MinDate)
						{
							uccDate.Text = string.Empty;
						}
					    else
						{
							uccDate.DateTime = fechaHora;
						}
					}
					catch (Exception )
					{
						uccDate.Text = string.Empty;
					}
				}
				else
				{
					uccDate.Text = string.Empty;
				}
			}
		}

		/// <summary>
		/// Date and time value
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				return uccDate.DateTime;
			}
			set
			{
				uccDate.DateTime = value;
			}
		}
	}
}
