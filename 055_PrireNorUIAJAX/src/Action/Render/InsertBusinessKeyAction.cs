/*
 * Creates an entity from packed request strings. BusinessKey holds comma-separated key|value pairs
 * for the logical keys, and BusinessValues holds tilde-separated attribute|value pairs. Both go to
 * CBLEntity.AddEntity, which returns the new surrogate key; on failure the reply carries -1 and a
 * text.
 */
using System;
using System.Collections;
using PrireNor.UI.WFBase;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger;
using Prirenor.DA.Exceptions;
using PrireNor.BL;


namespace PrireNor.UI.AJAX.Action.Render
{
	/// <summary>
	/// InsertBusinessKeyAction
	/// </summary>
	public class InsertBusinessKeyAction : AJAXAction {
		
		public InsertBusinessKeyAction(CSite context):base(context){
		}

		override public JSONObject execute(Hashtable htParams )
		{	
			JSONObject jsonResponse = new JSONObject();
			Hashtable htBusinessValues = new Hashtable();

			
			
			//Get Params
			int idEntity = (htParams["idEntity"]==null)? -1: int.Parse(htParams["idEntity"].ToString());
			// One delimiter array is reused throughout; its single character is rewritten before
			// each Split.
			char[] del = {','}; 
			// BusinessKey is required: a missing value throws NullReferenceException on ToString.
			string[] arLogicalKeyValue = htParams["BusinessKey"].ToString().Split(del);
			Hashtable htLogicalKeys=new Hashtable();
			del[0] = '|';
			for(int i=0;i<arLogicalKeyValue.Length;i++)
			{
				string[] kval=arLogicalKeyValue[i].Split(del);				
				//if key has been set with value
				if(kval.Length==2)
				{					
					// Pieces that do not split into exactly two parts are skipped, so
					// "1|A,2,3|C|D" keeps only 1→A. A repeated key keeps its last value.
					htLogicalKeys[kval[0]]=kval[1];
				}
			}
			
			//Get the value to business attributes
			if((htParams["BusinessValues"]!=null) && htParams["BusinessValues"].ToString().Length>0 )
			{
				del[0] = '~'; 
				string[] arBusinessValues = htParams["BusinessValues"].ToString().Split(del);
				del[0] = '|';
				for(int attrs=0;attrs<arBusinessValues.Length;attrs++)
				{
					string[] attrValue = arBusinessValues[attrs].Split(del);
					// Each item needs a '|', or attrValue[1] throws IndexOutOfRangeException
					// outside the try. Extra parts are dropped, so "a|1|2" stores a→1.
					htBusinessValues[attrValue[0]] = attrValue[1];
				}
			}
			
			CBLEntity BLEntity = new CBLEntity();
			try
			{
				//Add the entity with its logical keys and business values
				int idSurrogateKey = BLEntity.AddEntity(idEntity,htLogicalKeys, htBusinessValues);
				
				//Sets the logical entity with the key into the jsonResponse
				jsonResponse.put("idSurrogateKey",idSurrogateKey);				
			}
			catch (IntegrityConstraintException ex)
			{
				// Constraint violations report under "Message" and all other failures under
				// "Error", so the two cases stay distinguishable.
				jsonResponse.put("idSurrogateKey",-1);
				jsonResponse.put("Message",ex.Message);
				
			}
			catch(Exception ex)
			{
				jsonResponse.put("idSurrogateKey",-1);
				jsonResponse.put("Error",ex.Message);

			}
			return jsonResponse;
		}
	}
}
