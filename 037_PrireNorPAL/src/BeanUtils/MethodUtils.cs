using System;
using System.Reflection;
using PrireNor.Util;

namespace PrireNor.PAL.BeanUtils
{
	/// <summary>
	/// Utility to find methods
	/// </summary>
	public class MethodUtils
	{
		/// <summary>
		/// Invokes a method
		/// </summary>
		/// <param name="bean">Instance</param>
		/// <param name="methodName">Method name</param>
		/// <param name="parameterTypes">Values</param>
		/// <param name="parameters">Param Values</param>
		public static object invokeMethod(object bean,string methodName,System.Type[] parameterTypes,object[] parameters)
		{
			// Only access and invalid-operation failures are wrapped. MissingMethodException and
			// exceptions thrown by the invoked method propagate unchanged.
			try
			{
				// Matches the exact parameter type list. Passing null for parameterTypes makes
				// GetMethod throw ArgumentNullException.
				MethodInfo theMethod=bean.GetType().GetMethod(methodName,parameterTypes);
				if(theMethod==null)
				{
					throw new System.MissingMethodException("Method '" + methodName + "' not found in class "+bean.GetType().FullName);
				}
				return theMethod.Invoke(bean,parameters);
			}			
			catch(System.MemberAccessException memberAccess)
			{
				throw new PrireNorRuntimeException(memberAccess);
			}
			catch(System.InvalidOperationException invalidOp)
			{
				throw new PrireNorRuntimeException(invalidOp);
			}
			
		}

		/// <summary>
		/// Gets a method from a specific instance
		/// </summary>
		/// <param name="obj">Obj instance</param>
		/// <param name="methodName">Method name</param>
		/// <returns>Method Info</returns>
		public static MethodInfo getMethod(object obj,String methodName)
		{
			return MethodUtils.getMethod(obj.GetType(), methodName);
		}
		
		/// <summary>
		/// Gets a method from a specific type
		/// </summary>
		/// <param name="type">Reflexion type</param>
		/// <param name="methodName">Method name</param>
		/// <returns>Method Info</returns>
		public static MethodInfo getMethod(System.Type type, string methodName)
		{
			// Finds only a public method with no parameters. Returns null when none matches.
			return type.GetMethod(
				methodName,
				new System.Type[0]
			);
		}
	} // End of MethodUtils

}
