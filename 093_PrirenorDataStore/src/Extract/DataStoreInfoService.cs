using System;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.DataStore.Extract
{
	public class DataStoreInfoService
	{
		/// <summary>
		/// Determina si el proceso de extracción debe ser completo o incremental
		/// </summary>
		/// <param name="configuration">Parámetros de configuración de la base de datos destino</param>
		/// <returns>True si el proceso de actualización debe ser completo, False de lo contrario</returns>
		public static bool IsFullExtract(CConfiguration configuration)
		{
			return Convert.ToInt32(CDatabaseFactory.getDatabaseFactory()
				.createDataProvider(configuration)
				.RunQueryScalar("SELECT isFullExtraction from DataStoreInfo")) > 0;
		}

		/// <summary>
		/// Actualiza la configuración inicial del área de DataStore
		/// </summary>
		/// <param name="configuration">Parámetros de configuración de la base de datos destino</param>
		/// <param name="isFullExtract">Indica si el último proceso ejecutado fue una totalización de los datos</param>
		public static void UpdateDataStoreInfoExtract(CConfiguration configuration, bool isFullExtract)
		{
			// Updates every row of DataStoreInfo and stamps it with the server time from GETDATE.
			IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
			provider.AddParameter("@isFullExtraction", EDataType.Boolean, 0, isFullExtract);
			provider.RunQuery("UPDATE DataStoreInfo SET isFullExtraction = @isFullExtraction, lastExtractionDate = GETDATE()");
		}
	}
}
