/*
 * Turns catalog objects into one holiday row for relational scripts. The first object is cast to
 * Holidays, and its Id and display name fill the single HolidayRelationalAdapter in the returned
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.Mappers
{
	class HolidaysMapper : IAdapterMapper<HolidayRelationalAdapter>
	{
		public IEnumerable<HolidayRelationalAdapter> BuildRelationalObjects(IEnumerable<MetadataObjectAdapter> catalogObjects)
		{
			var holidaysRelationalObject = new List<HolidayRelationalAdapter>();
			// Only the first catalog object is read and it must be a Holidays; any others are
			// ignored.
			var holidaySchema = (Holidays)catalogObjects.FirstOrDefault();

			holidaysRelationalObject.Add(new HolidayRelationalAdapter
			{
				GuidHolidaySchema = ((MetadataObjectAdapter)holidaySchema).Id.Value,
				HolidaySchemaName = holidaySchema.DisplayName,
			});
			return holidaysRelationalObject;
		}
	}
}
