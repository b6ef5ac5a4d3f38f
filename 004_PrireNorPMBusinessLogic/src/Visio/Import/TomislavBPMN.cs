/*
 * Turns Visio pool and connector shapes into value objects through the two importer overrides.
 * Pools get an integer box whose Y axis runs down from the page top; connectors carry only id,
 * text and master name.
 */
using PrireNor.PM.BusinessEntities.Visio.ValueObjects;
using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Import
{
	class TomislavBPMN : Importer
	{
		protected override ShapeVO ImportParticipant (Shape shape, Page page)
		{
			var participant = new ShapeVO ();
			var widthCell = shape.get_Cells ("Width");
			var heightCell = shape.get_Cells ("Height");
			var pinXCell = shape.get_Cells ("PinX");
			var pinYCell = shape.get_Cells ("PinY");

			var pageHeightCell = page.PageSheet.get_Cells ("PageHeight");
			var pageHeight = pageHeightCell.get_ResultInt (50, 2);

			// Only these three master names get geometry; any other master leaves size and
			// position unset.
			if (shape.Master.Name == "Pool, 2 lanes" || shape.Master.Name == "Pool, 3 lanes") {
				participant.Width = widthCell.get_ResultInt (50, 2);
				participant.Height = heightCell.get_ResultInt (50, 2);
				participant.X = pinXCell.get_ResultInt (50, 2) - participant.Width / 2;
				// PinY is measured up from the page bottom, so this flips it and treats the pin as
				// the centre: page 200, PinY 150, height 40 gives Y 30.
				participant.Y = pageHeight - pinYCell.get_ResultInt (50, 2) - participant.Height / 2;
			}
			else if (shape.Master.Name == "Pool") {
				// Width and height are read swapped for this master.
				participant.Width = heightCell.get_ResultInt (50, 2);
				participant.Height = widthCell.get_ResultInt (50, 2);
				participant.X = pinXCell.get_ResultInt (50, 2) - participant.Width / 2;
				participant.Y = pageHeight - pinYCell.get_ResultInt (50, 2) - participant.Height / 2;
			}

			participant.Id = shape.get_UniqueID (1);
			participant.Text = shape.Text;
			participant.Master = shape.Master.Name;

			return participant;
		}

		protected override ConnectorVO ImportConnector (Shape shape)
		{
			var connector = new ConnectorVO {
				Id = shape.get_UniqueID (1),
				Text = shape.Text,
				Master = shape.Master.Name
			};

			return connector;
		}
	}
}
