using System;

namespace PrireNor.WFES
{
	/// <summary>
	///   Class for create the Context for the creation of a Subprocess
	/// </summary>
	[Serializable]
	public class CSubProcessContext
	{
		#region atributes

		/// <summary>
		/// Serializable, because an asynchronous sub-case request stores it as a byte array and
		/// restores it later.
		/// </summary>
		private string targetAttributeName = null;
		private object targetAttributeValue = null;
		private string groupByAttributeName = null;
		/// <summary>
		/// Group-by value: for grouped multi-instance creation it is written into the sub-case so
		/// that sub-case stands for its group.
		/// </summary>
		private object groubByAttributeValue = null;
		private bool bIsMultiInstance = false;

		#endregion

		#region properties

		/// <summary>
		///   Gets or sets parent id to communicate with a sub process.
		/// </summary>
		public string TargetAttributeName
		{
			get
			{
				return targetAttributeName;
			}
			set
			{
				targetAttributeName = value;
			}
		}

		/// <summary>
		///   Gets or sets parent entity object.
		/// </summary>
		public object TargetAttributeValue
		{
			get
			{
				return targetAttributeValue;
			}
			set
			{
				targetAttributeValue = value;
			}
		}

		/// <summary>
		///   Gets or sets parent attribute name to group and create subprocess.
		/// </summary>
		public string GroupByAttributeName
		{
			get
			{
				return groupByAttributeName;
			}
			set
			{
				groupByAttributeName = value;
			}
		}

		/// <summary>
		///   Gets or sets parent attribute value to group and create subprocess.
		/// </summary>
		public object GroubByAttributeValue
		{
			get
			{
				return groubByAttributeValue;
			}
			set
			{
				groubByAttributeValue = value;
			}
		}

		/// <summary>
		/// True when the context comes from a multi-instance task.
		/// </summary>
		public bool IsMultiInstance
		{
			get
			{
				return bIsMultiInstance;
			}
			set
			{
				bIsMultiInstance = value;
			}
		}
		#endregion

		#region constructors

		/// <summary>
		/// Empty context for a single sub-case, where no target or group-by value is set.
		/// </summary>
		public CSubProcessContext()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="targetAttributeName">parent attribute name to communicate with the subprocess.</param>
		/// <param name="targetAttributeValue">parent attribute value to communicate with the subprocess.</param>
		/// <param name="groupByAttributeName">parent attribute name to group and create subprocess.</param>
		/// <param name="groubByAttributeValue">parent attribute value to group and create subprocess.</param>
		public CSubProcessContext(string targetAttributeName, object targetAttributeValue, string groupByAttributeName, object groubByAttributeValue, bool bIsMultiInstance)
		{
			this.targetAttributeName = targetAttributeName;
			this.targetAttributeValue = targetAttributeValue;
			this.groupByAttributeName = groupByAttributeName;
			this.groubByAttributeValue = groubByAttributeValue;
			this.bIsMultiInstance = bIsMultiInstance;
		}
		#endregion
	}
}
