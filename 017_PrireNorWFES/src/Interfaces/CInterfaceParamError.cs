/*
 * Describes one error check on an interface parameter. It holds an XML path to test, an operator
 * and a value to compare against, a path whose content is displayed, and an action and a
 * transition ID.
 */
using System;

using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.ExceptionManagement.Interfaces;
using PrireNor.Defs;

namespace PrireNor.WFES.Interfaces{
	public class CInterfaceParamError{

		#region Fields

		private int id;

		private string name;

		private string	 xmlPathToCheck;

		private string	 xmlPathToDisplay;


		private EInterfaceOperator oper;

		private string valueToCheck;


		private EInterfaceAction		  action;

		private int						idTransition;
        #endregion

        #region Properties

		public int	Id{
			set { id = value; }
			get { return id; }    
		}

		public string Name{
			get{ return name; }
			set {	name = value; }
		}
		
		public string XmlPathToCheck{
			get{ return xmlPathToCheck; }
			set {	xmlPathToCheck = value; }
		}
		
		public string XmlPathToDisplay{
			get{ return xmlPathToDisplay; }
			set {	xmlPathToDisplay = value; }
		}
		
		public EInterfaceOperator Operator{
			get{ return oper; }
			set {	oper = value; }
		}

		public string ValueToCheck{
			get{ return valueToCheck; }
			set {	valueToCheck = value; }
		}
		public EInterfaceAction Action{
			get{ return action; }
			set {	action = value; }
		}

		public int TransitionId{
			get{ return idTransition; }
			set {	idTransition = value; }
		}
        #endregion

		/// <summary>
		/// Every field starts at its default (null, zero or the enum's zero value) and is filled in
		/// through the setters.
		/// </summary>
		public CInterfaceParamError(){}
	}
}
