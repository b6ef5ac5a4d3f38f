/*
 * Writes logged element changes to the BAXPATHLOG table and clears the form-data flag on earlier
 * rows. save walks a list of Element objects and, for each one that is form data or has changed,
 * adds eleven parameters in the order of the INSERT columns and runs the statement on one shared
 * provider. removeXPathLogDA zeroes the form-data flag on a work item's rows whose path contains a
 * given text. getStringValue turns the old and new values into stored text.
 */
using System;
using System.Collections;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.Log.Extended.DA
{
	public class XPathLogDA
	{
		public XPathLogDA()
		{
		}

        /// <summary> Save the Element information which varied in the database.</summary>
        public void save(ArrayList elements)
		{
			IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			string sql = "INSERT INTO BAXPATHLOG (XLBEANCLASS, XLBEANID, XLXPATH, XLOLDVALUE, XLNEWVALUE, XLENTRYDATE, IDWORKITEM, XLPBEANCLASS, XLPBEANID, XLXPTARGET, XLFORMDATA) ";
			// The eleven ? markers follow the column list above, so the AddParameter calls below
			// must keep that same order.
			sql = sql + "VALUES               (?,\t\t\t?,\t\t?,\t\t? ,\t\t?,\t\t\t?,\t\t    ?,        ?        ,   ?    ,    ?,     ?)";

			try
			{
				foreach (Element element in elements)
				{
					// A row is written when the element is form data or its values differ. For
					// example, old "a", new "a", no force update and no form data gives no row.
					// Two nulls always count as changed.
					if (true == element.isFormData() || element.isChangedElement())
					{
						dp.AddParameter("XLBEANCLASS", EDataType.VarChar, 100, element.getBeanClass());
						dp.AddParameter("XLBEANID", Convert.ToInt64(element.getBeanId()));
						dp.AddParameter("XLXPATH", EDataType.VarChar, 255, Convert.ToString(element.getXPath()));
						dp.AddParameter("XLOLDVALUE", EDataType.Text, 1000, getStringValue(element.getOldValue(), element.getBeanId()));
						dp.AddParameter("XLNEWVALUE", EDataType.Text, 1000, getStringValue(element.getNewValue(), element.getBeanId()));
						dp.AddParameter("XLENTRYDATE", EDataType.SmallDateTime, 0, element.getEntryDate());
						dp.AddParameter("IDWORKITEM", element.getIdWorkItem());

						// If the parent entity is not null, refered to workitems that belongs
						// to a parent root entity
						if (element.getParentEntity() != null)
						{
							// Only the text after the last dot of the parent's type name is
							// stored. For example, "A.B.Order" becomes "Order".
							dp.AddParameter("XLPBEANCLASS", EDataType.VarChar, 100, Convert.ToString(element.getParentEntity().GetType().FullName.Substring(element.getParentEntity().GetType().FullName.LastIndexOf(".") + 1)));
							dp.AddParameter("XLPBEANID", Convert.ToInt64(element.getBeanId()));
							dp.AddParameter("XLXPTARGET", EDataType.VarChar, 100, Convert.ToString(element.getXpathTargetEntity()));
						}
						else
						{
							// With no parent, the three parent columns still get typed DBNull
							// parameters, so each row binds all eleven values.
							dp.AddParameter("XLPBEANCLASS", EDataType.VarChar, 100, System.DBNull.Value);
							dp.AddParameter("XLPBEANID", EDataType.BigInt, 8, System.DBNull.Value);
							dp.AddParameter("XLXPTARGET", EDataType.VarChar, 100, System.DBNull.Value);
						}

						// Save the form data to avoid write the form when it is empty
						bool blnFormData;
						if (element.isFormData())
						{
							blnFormData = true;
						}
						else
						{
							blnFormData = false;
						}
						dp.AddParameter("XLFORMDATA", EDataType.Boolean, 0, blnFormData);
						
						dp.ExecuteQuery(sql);
					}
				}
			}
			catch (Exception exception)
			{
				throw exception;
			} 
		}

		/// <summary> Delete the Element information which varied in the database.</summary>
		public void removeXPathLogDA(string Path, long idWorkitem)
		{
			try
			{
				IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider();

				// Rows are kept and only their form-data flag is set to 0.
				string sql = "UPDATE BAXPATHLOG SET xlFormData = 0 " +
					"WHERE idWorkItem = ? " +
					"AND xlxPath like ?";
				dp.AddParameter("IDWORKITEM", idWorkitem);
				// The path is wrapped in % so it matches anywhere. For example, "Order/Line"
				// matches "/Root/Order/Line[2]".
				dp.AddParameter("XLXPATH", EDataType.VarChar, 255, "%" + Path + "%");
				dp.ExecuteQuery(sql);

			}
			catch (Exception exception)
			{
				throw exception;
			} 
		}

		/// <summary> Returns the string representation of the object.</summary>
		private string getStringValue(object objvalue, long BeanId)
		{
			string result;
			// This is an exact match on the type name, so subclasses fall through. The stored name
			// is then always "BaseEntity", with an empty EntityId.
			if (objvalue != null && objvalue.GetType().FullName.Equals("PrireNor.EntityManager.Entities.BaseEntity"))
			{
				result = "<Entity><EntityName>" + objvalue.GetType().FullName.Substring(objvalue.GetType().FullName.LastIndexOf(".") + 1) + "</EntityName><EntityId></EntityId></Entity>";
			}
			else if (objvalue is float)
			{
				result = objvalue.ToString();
			}
			else if (objvalue is Array || objvalue is ArrayList)
			{
				// Every array or ArrayList is stored as this fixed text, whatever it contains.
				result = "[Byte array]";
			}
			else
			{
				result = CDAUtil.GetInsertValue(objvalue);
			}

			return result;
		}
	}
}
