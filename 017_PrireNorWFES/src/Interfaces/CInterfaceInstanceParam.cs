/*
 * Carries one parameter of an interface instance: its name and type, the XPaths, schemas and XSLs
 * for its input and output side, a fallback value and its error handlers. CInterfaceInstance
 * filters its array of these objects by Direction to build its input, output, header, query and
 * in-out lists.
 */
using System;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;
namespace PrireNor.WFES.Interfaces
{
	public class CInterfaceInstanceParam
	{

		#region Fields

		private int							id;
		private string						paramName;
		private string						ParamType;
		private string						entityOutputXPath;
		private string						entityInputXPath;
		private string						outputSchema;
        private string						outputXsl;

		private string						inputSchema;
		private string						inputXsl;
		/// <summary>
		/// The value that should be used if there is no value provided for an input parameter
        /// </summary>
        private string defaultValue;
		/// <summary>
		/// Input / Output / Or Both?
		/// </summary>
		private EInterfaceParamDirection	direction;

		/// <summary>
		/// List of errors for a given parameter.
		/// </summary>
		private CInterfaceParamError[] interfaceErrors;

        #endregion

        #region Properties
		public int	Id
		{
			set { id = value; }
			get { return id; }    
		}

		public string Name
		{
			get{ return paramName; }
			set {	paramName = value; }
		}
		
		public string Type
		{
			get{ return ParamType; }
			set {	ParamType = value; }
		}
		
		public string OutputXPath
		{
			get{ return entityOutputXPath; }
			set {	entityOutputXPath = value; }
		}
		
		public string InputXPath
		{
			get{ return entityInputXPath; }
			set {	entityInputXPath = value; }
		}
		
		public string OutputSchema
		{
			get{ return outputSchema; }
			set {	outputSchema = value; }
		}
		
		public string OutputXSL
		{
			get{ return outputXsl; }
			set {	outputXsl = value; }
		}
		
		public string InputXSL
		{
			get{ return inputXsl; }
			set {	inputXsl = value; }
		}
		
		public string DefaultValue
		{
			get{ return defaultValue; }
			set {	defaultValue = value; }
		}
		
		public string InputSchema
		{
			get{ return inputSchema; }
			set {	inputSchema = value; }
		}
		
		/// <summary>
		/// Compared with the requested direction in CInterfaceInstance.getSpecifiedParams. When
		/// that method is asked for Input or Output with headers included, InputHeader and
		/// OutputHeader entries are picked up as well.
		/// </summary>
		public EInterfaceParamDirection Direction
		{
			get{ return direction; }
			set {	direction = value; }
		}
		
		/// <summary>
		/// May be null, because the parameterless constructor leaves every field at its default
		/// until a setter is called.
		/// </summary>
		public CInterfaceParamError[] ErrorHandlers
		{
			get{ return interfaceErrors; }
			set {	interfaceErrors = value; }
		}
        #endregion

		public CInterfaceInstanceParam()
		{
		}

    }

}
