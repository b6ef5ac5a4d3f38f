/*
 * Defines a fixed set of five assignation methods as static instances, each holding an id, a name
 * and an AssignationMethodDefinition value. The private constructor keeps outside code from
 * creating any other instances. AssignationRule refers to these objects, and Constants maps a
 * stored id back to the matching shared instance.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    /// <summary>
    /// Class that represents a AssignationMethod 
    /// </summary>
    /// <remarks>
    /// The AssignationMethod objects are read only instances
    /// </remarks>
	[TableAttribute("AssignationMethod",TableContentType.Metadata)]
    public class AssignationMethod
    {
        #region Constants

        /// <summary>
        /// The ids run from 1 to 5 with no repeats, so each one maps to exactly one method in
        /// Constants.
        /// </summary>
        public static readonly AssignationMethod Everyone_TakenByUser = 
            new AssignationMethod(1, "Everyone_TakenByUser", AssignationMethodDefinition.Everyone_TakenByUser);
        public static readonly AssignationMethod Secuential =
        new AssignationMethod(2, "Secuential", AssignationMethodDefinition.Secuential);
        public static readonly AssignationMethod Load =
        new AssignationMethod(3, "Load", AssignationMethodDefinition.Load);
        public static readonly AssignationMethod Manual =
        new AssignationMethod(4, "Manual", AssignationMethodDefinition.Manual);
		public static readonly AssignationMethod First_Taker =
		new AssignationMethod(5, "First_Taker", AssignationMethodDefinition.First_Taker);

        #endregion

        #region Properties

        ///<summary>
        /// Gets all assignation method instances
        /// </summary>
        public static CDictionary<int, AssignationMethod> Constants
        {
            get{
                // The dictionary is created on the first access and then reused, so every caller
                // receives the same dictionary object.
                if (_constants == null)
                {
                    _constants = new CDictionary<int, AssignationMethod>();
                    // Keys come from each instance's Id, so looking up 4 returns Manual and
                    // looking up 5 returns First_Taker.
                    _constants.Add(Everyone_TakenByUser.Id, Everyone_TakenByUser);
                    _constants.Add(Secuential.Id, Secuential);
                    _constants.Add(Load.Id, Load);
                    _constants.Add(Manual.Id, Manual);
					_constants.Add(First_Taker.Id, First_Taker);
                }

                return _constants;
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Has no initializer and stays null until Constants fills it; the instance fields above
        /// are assigned only by the constructor.
        /// </summary>
        private static CDictionary<Int32, AssignationMethod> _constants;
        private Int32 _id;
        private String _assigMethodName;
        private AssignationMethodDefinition _type;

        #endregion

        #region Constructors

        /// <summary>
        /// The name argument repeats the field name in each call above; only Id and AssigMethodName
        /// are mapped to columns, so the definition value exists only in memory.
        /// </summary>
        private AssignationMethod(Int32 idAssigMethod, String assigMethodName, AssignationMethodDefinition type)
        {
            _id = idAssigMethod;
            _assigMethodName = assigMethodName;
            _type = type;
        }

        #endregion

        #region Instance Properties
        
        /// <summary>
        /// Identifies the structure as an Identity
        /// </summary>
		[Column("idAssigMethod", CanBeNull = false)]
        public Int32 Id { get { return _id; } }

        /// <summary>
        /// The description of the AssignationMethod
        /// </summary>
		[Column("assigMethodName", CanBeNull = false)]
        public String AssigMethodName { get { return _assigMethodName; } }

        /// <summary>
        /// Gets a constant that identifies the assignation method
        /// </summary>
        public AssignationMethodDefinition Type {get { return _type; } }

        #endregion

        
    }
}
