/*
 * Defines a closed set of test assertion kinds, each a shared instance pairing a numeric id and
 * name with a TestAssertionTypeDefinition value. The private constructor makes the two static
 * fields, ids 1 and 2, the only instances, and Constants maps each id back to its instance.
 */
using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Testing.Constant
{
	/// <summary>
	/// Enumeration object
	/// </summary>
	[Table("BATestAssertionType", TableContentType.Constant)]
	public class TestAssertionType
	{
		/// <summary>
		/// Stays null until Constants is first read, then holds both instances keyed by Id.
		/// </summary>
		private static CDictionary<int, TestAssertionType> _constants;
		
		/// <summary>Constant instance for EntityAssertion</summary>
		public static readonly TestAssertionType EntityAssertion = new TestAssertionType(1, "EntityAssertion", TestAssertionTypeDefinition.EntityAssertion);
		/// <summary>Constant instance for ProcessAssertion</summary>
		public static readonly TestAssertionType ProcessAssertion = new TestAssertionType(2, "ProcessAssertion", TestAssertionTypeDefinition.ProcessAssertion);
	#region Attributes
		private int _id;
		private string _testAssertionType;
		private TestAssertionTypeDefinition _type;
	#endregion
		public static CDictionary<int, TestAssertionType> Constants
		{
			get
			{
				// Built on first access, so a lookup of id 1 or 2 returns EntityAssertion or
				// ProcessAssertion itself.
				if (_constants==null){
					_constants = new CDictionary<int, TestAssertionType>();
					_constants.Add(EntityAssertion.Id, EntityAssertion);
					_constants.Add(ProcessAssertion.Id, ProcessAssertion);
				}
				return _constants;
			}
		}
		private TestAssertionType(int idTestAssertionType, string testAssertionType, TestAssertionTypeDefinition type)
		{
			_id = idTestAssertionType;
			_testAssertionType = testAssertionType;
			_type = type;
		}
	#region Accessors
		/// <summary>Primary key value</summary>
		[Column("idTestAssertionType", CanBeNull=false)]
		public int Id{get{return _id;}}

		[Column("testAssertionType", CanBeNull=false)]
		public string TestAssertiontype{get{return _testAssertionType;}}

		/// <summary>
		/// Carries no Column attribute, unlike Id and TestAssertiontype.
		/// </summary>
		public TestAssertionTypeDefinition Type{get{return _type;}}
		#endregion
	}
}
