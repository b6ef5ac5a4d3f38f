/*
 * Applies edits posted from a localization admin form and then sends the browser back. Page_Load
 * reads a comma-separated list of input ids and a type flag from the query or form, and stores the
 * split ids in sArrIdInputs. It then picks one worker by type: "Metadata" goes to the metadata
 * routine, "Extended" to the extended routine, and anything else to the entity routine. Each
 * worker walks the shared id array and reads the posted value whose field name is that id. The id
 * itself decides whether CLanguageManager creates, updates or deletes a row. The redirect to
 * ReturnURL follows once the chosen worker has handled every id.
 */
namespace PrireNor.UI.WFBiz
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Prirenor.DataServices;
	using System.Web.UI;

	using PrireNor.UI.WFBase;
	using PrireNor.Resources;
    using PrireNor.UI.Util;

	/// <summary>
	/// Clase encargada de realizar las operaciones administrativas correspondientes 
	/// cuando se realiza el cambio de los recursos culturales en el sitio
	/// </summary>
	public class CAdminLocOperations : CSite
	{
		#region Private Fields
		/// <summary>
		/// Ids of the posted inputs, filled by Page_Load before any worker runs. Each id is itself
		/// a '|'-separated key with at least four parts.
		/// </summary>
		private String [] sArrIdInputs;
		#endregion Private Fields

		#region Constructors
		public CAdminLocOperations()
		{
		}
		#endregion Constructors

		#region Methods, Event Handlers
		/// <summary>
		/// Obtiene los datos enviados desde la página y ejecuta sus operaciones correspondientes
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			// Toma la información de la forma enviada
			String sIdInputs = this.ReadQFString("sIdInputs","");
			// The type comparison is exact and case-sensitive, so an empty or unknown type falls
			// through to the entity branch.
			String sType = this.ReadQFString("type","");
			String sURLRetorno = this.ReturnURL;

			// Obtiene la información de los campos de entrada
			sArrIdInputs = sIdInputs.Split(',');

			// Ejecuta las operaciones para las tablas de metadata

			if(sType == "Metadata")
			{
				ExecuteOperationsMetadata();
			}
            else if (sType == "Extended")
            {
                ExecuteOperationsExtended();
            }
			else
			{
				ExecuteOperationsEntity();
			}

			// Response.Redirect with a single argument ends the response, so nothing else runs in
			// this request after it.
			this.Response.Redirect(sURLRetorno);

		}// Fin Event Page_Load

		/// <summary>
		/// Realiza las operaciones relacionadas con tablas de metadata
		/// </summary>
		private void ExecuteOperationsMetadata()
		{

			CLanguageManager cLanguageManager = new CLanguageManager();
			String [] sArrTempFields;
			String sValue;

			// Each id encodes the row key in its '|'-separated parts. Parts 0 to 2 are numeric
			// keys, and part 3 is "0" when no row exists yet. For id "5|7|9|0" with posted value
			// "abc", the insert branch calls CreateMDData(7, 9, 5, "abc").
			for(int i=0;i<sArrIdInputs.Length;i++)
			{
				// The id string is also the name of the form field holding the value. Single
				// quotes are doubled, so a posted O'Neil is passed on as O''Neil.
				sValue = this.ReadQFString(sArrIdInputs.GetValue(i).ToString()).Replace("'","''");
				sArrTempFields = sArrIdInputs.GetValue(i).ToString().Split('|');

				// Realiza un insert de los datos
				if(sArrTempFields.GetValue(3).ToString() == "0" && sValue.Replace(",","") != String.Empty)
				{
					// New rows are inserted only when the value is not made up only of commas. A
					// posted "," becomes empty after Replace and is skipped, while "a,b" is
					// inserted unchanged.
					cLanguageManager.CreateMDData(Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
												  Convert.ToInt32(sArrTempFields.GetValue(2).ToString()),
												  Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
												  sValue);
				}

				// Realiza un update de los datos
				if(sArrTempFields.GetValue(3).ToString() != "0" && sValue != String.Empty)
				{
					// An existing row (part 3 not "0") with any non-empty value is updated. The
					// three branches never overlap, because they split on part 3 and on whether
					// the value is empty.
					cLanguageManager.UpdateMDData(Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
												  Convert.ToInt32(sArrTempFields.GetValue(2).ToString()),
												  Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
												  sValue);
				}

				// Realiza el delete de los datos
				if(sArrTempFields.GetValue(3).ToString()!="0" && sValue == String.Empty)
				{
                    // An existing row whose field was posted empty is deleted. Here the keys go in
                    // the order part 0, 1, 2, while create and update use 1, 2, 0.
                    cLanguageManager.DeleteMDData(Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
                                                  Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
                                                  Convert.ToInt32(sArrTempFields.GetValue(2).ToString()));

				}

			}

			cLanguageManager = null;

		}// Fin Function ExecuteOperationsMetadata

        /// <summary>
        /// Realiza las operaciones relacionadas con tablas extendidas
        /// </summary>
        private void ExecuteOperationsExtended()
        {
            CLanguageManager cLanguageManager = new CLanguageManager();
            String[] sArrTempFields;
            String sValue;

            for (int i = 0; i < sArrIdInputs.Length; i++)
            {
                sValue = this.ReadQFString(sArrIdInputs.GetValue(i).ToString()).Replace("'", "''");
                sArrTempFields = sArrIdInputs.GetValue(i).ToString().Split('|');
            }
        }
		/// <summary>
		/// Realiza las operaciones relacionadas con tablas de secciones en el entebility
		/// </summary>
		private void ExecuteOperationsEntity()
		{

			CLanguageManager cLanguageManager = new CLanguageManager();
			String [] sArrTempFields;
			String sValue;

			// Uses the same id layout as the metadata routine, except that part 2 is passed on as
			// a string rather than a number. For id "5|7|key|3" with an empty value,
			// DeleteEntityData(7, 5, "key") runs.
			for(int i=0;i<sArrIdInputs.Length;i++)
			{
				sValue = this.ReadQFString(sArrIdInputs.GetValue(i).ToString()).Replace("'","''");
				sArrTempFields = sArrIdInputs.GetValue(i).ToString().Split('|');

				// Realiza un insert de los datos
				if(sArrTempFields.GetValue(3).ToString() == "0" && sValue.Replace(",","") != String.Empty)
				{
					// Create, update and delete all pass part 1, then part 0, then part 2; create
					// and update add the value last.
					cLanguageManager.CreateEntityData(Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
													  Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
													  sArrTempFields.GetValue(2).ToString(),
													  sValue);
				}

				// Realiza un update de los datos
				if(sArrTempFields.GetValue(3).ToString() != "0" && sValue != String.Empty)
				{
					cLanguageManager.UpdateEntityData(Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
													  Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
													  sArrTempFields.GetValue(2).ToString(),
													  sValue);
				}

				// Realiza el delete de los datos
				if(sArrTempFields.GetValue(3).ToString()!="0" && sValue == String.Empty)
				{
					cLanguageManager.DeleteEntityData(Convert.ToInt32(sArrTempFields.GetValue(1).ToString()),
													  Convert.ToInt32(sArrTempFields.GetValue(0).ToString()),
													  sArrTempFields.GetValue(2).ToString());

				}
			}

			cLanguageManager = null;

		}// Fin Function ExecuteOperationsEntity
	

	

		#region Codigo generado por el Diseñador de Web Forms de ASP.NET
		/// <summary>
		///    Método necesario para admitir el Diseñador. No se puede modificar
		///    el contenido del método con el editor de código.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: esta llamada es requerida por el Diseñador de Web Forms de ASP.NET.
			//
			this.InitializeComponent();
			// InitializeComponent attaches Page_Load before base.OnInit, so the handler is in
			// place before the page reaches its Load stage.
			base.OnInit(e);

		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		#endregion Methods, Event Handlers

	}// Fin Class CAdminLocOperations
}
