using Prirenor.AutoTesting.Contracts.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace Prirenor.AutoTesting.Scenario.Logger
{
    /// <summary>
    /// Shared helpers for log writers: reading logging attributes, resolving file target and
    /// element label, and ordering the properties written.
    /// </summary>
    internal abstract class LoggerBase
    {
        #region Constants

        protected const string FileExtension = ".log";

        #endregion

        #region Properties
        
        /// <summary>
        /// Enables and disables the logging functionality
        /// </summary>
        public bool Enabled { get; internal set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        protected LoggerBase()
        {
            // The setting is read once at construction; later configuration changes do not affect
            // an existing logger.
            Enabled = CheckLoggingEnabled();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if the logging mechanism should be enabled
        /// </summary>
        /// <returns></returns>
        protected bool CheckLoggingEnabled()
        {
            var setting = Utils.ReadConfigurationSetting("AutoTestingLoggingEnabled");
            int val;
            // Logging is on only when AutoTestingLoggingEnabled is exactly the integer 1; a
            // missing, empty, non-numeric or other value disables it.
            return !string.IsNullOrEmpty(setting) && int.TryParse(setting, out val) && val == 1;
        }

        /// <summary>
        /// Obtains the specified attribute from the specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        protected static T GetAttribute<T>(Type type)
            where T : Attribute
        {
            var attribute = (T)Attribute.GetCustomAttribute(type, typeof(T));
            return attribute;
        }

        /// <summary>
        /// /// Obtains the specified attribute from the specified object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        protected static T GetAttribute<T>(MemberInfo memberInfo)
            where T : Attribute
        {
            var attribute = (T)Attribute.GetCustomAttribute(memberInfo, typeof(T));
            return attribute;
        }

        /// <summary>
        /// Obtains the target string representation by retrieving the Target property from the ILoggeable object or the target attribute from the behavior attribute
        /// </summary>
        /// <param name="att"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        protected static string GetTargetString(LoggeableBehaviorAttribute att, ILoggeable info)
        {
            var targetable = info as ITargetable;
            if (targetable != null)
            {
                return targetable.Target;
            }

            if (att == null)
            {
                return "";
            }

            return att.Target;
        }

        /// <summary>
        /// Obtains the string representation of the element which is being logged
        /// </summary>
        /// <param name="att"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        protected string GetElementString(LoggeableBehaviorAttribute att, LoggeableBase info, LogLevel level)
        {
            if (att == null)
            {
                if (level == LogLevel.Error)
                {
                    return "ERROR";
                }

                return info.Element;
            }
            return att.Descriptor;
        }

        /// <summary>
        /// Sorts the input array of properties following this sort order:
        ///     1. We should ignore all the properties that have decorate with the Ignore = true option
        ///     2. We should sort by the Order property of the LogPropertyAttribute, start by propertie with the lower Order value
        ///     3. Properties without the attribute take the order value -1, so they come first.
        ///     4. Properties with the same order value are sorted by property name.
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        protected PropertyInfo[] SortProperties(IEnumerable<PropertyInfo> properties)
        {
            // For example, an unmarked Foo (-1), Level (1) and Context (2) come out as Foo, Level,
            // Context; properties marked Ignore are dropped, and name breaks ties.
            var props =
                (from x in properties
                 select new {Property = x, Attribute = GetAttribute<LogPropertyAttribute>(x) }
                 into x
                 where (x.Attribute == null || !x.Attribute.Ignore)
                 orderby (x.Attribute != null ? x.Attribute.Order : -1), x.Property.Name
                 select x.Property
                ).ToArray();

            return props;
        }

        /// <summary>
        /// Gets the environment information to be used in the logger
        /// </summary>
        /// <returns></returns>
        protected string GetEnvironmentInfoForLog()
        {
            var environment = new Model.Log.EnvironmentModel();
            var environmentInfo = environment.GetInfo();
            return environmentInfo;
        }
        #endregion
    }
}
