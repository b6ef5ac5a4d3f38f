/*
 * Looks up strings in an assembly's embedded resources through ResourceManager, and returns a
 * fallback when the id is absent or the lookup throws. The overloads differ in where the base name
 * and assembly come from. Either an explicit base name is given, or it is the assembly's simple
 * name plus ".Resources.TxtRsrc", with the assembly passed in or taken as the caller's. Each call
 * builds its own ResourceManager, so calls share no state.
 */
using System;
using System.Windows;
using System.Xml.Schema;
using System.Management;
using System.Reflection;


namespace Prirenor.UtilCommon
{
	/// <summary>
	/// Summary description for CResources.
	/// </summary>
	public abstract class CResources
	{
		/// <summary>
		/// Uses sResourceName as the full base name, so it must name the embedded resources in
		/// assembly. With bShowDefaultMsg false, a missing id yields String.Empty rather than a
		/// message.
		/// </summary>
		public static string GetResourceStringFromAssembly(string sResourceId, string sResourceName, Assembly assembly, bool bShowDefaultMsg)
		{
			System.Resources.ResourceManager _objResMngr = null;
			try
			{
                _objResMngr = new System.Resources.ResourceManager(sResourceName, assembly);
				if (_objResMngr.GetString(sResourceId) == null)
				{
					return bShowDefaultMsg ? "Message not defined in resources: " + sResourceId : String.Empty;
				}
				else
				{
					return _objResMngr.GetString(sResourceId);
				}
			}
			catch
			{
				// Catches any failure, such as a base name with no matching resources or a null
				// assembly, and returns the same fallback as a missing id.
				return bShowDefaultMsg ? "Message not defined in resources: " + sResourceId : String.Empty;
			}
			finally
			{
				if (_objResMngr != null)
				{
					_objResMngr = null;
				}
			}
		}


		public static string GetResourceStringFromAssembly(string sResourceId, Assembly assembly, bool bShowDefaultMsg)
		{
            System.Resources.ResourceManager _objResMngr = null;
			try
			{
                // Takes the text before the first comma or space of FullName, the assembly's
                // simple name, to build the base name "<name>.Resources.TxtRsrc".
                string assemblyName = assembly.FullName.Trim().Split(new char[] { ',', ' ' })[0];
                _objResMngr = new System.Resources.ResourceManager(assemblyName + ".Resources.TxtRsrc", assembly);
                
                if (_objResMngr.GetString(sResourceId) == null)
				{
					return bShowDefaultMsg ? "Message not defined in resources: " + sResourceId : String.Empty;
				}
				else
				{
					return _objResMngr.GetString(sResourceId);
				}
			}
			catch
			{
				return bShowDefaultMsg ? "Message not defined in resources: " + sResourceId : String.Empty;
			}
			finally
			{
				if (_objResMngr != null)
				{
					_objResMngr = null;
				}
			}
		}

		/// <summary>
		/// Does the same lookup as the previous overload, but the caller picks the fallback, which
		/// is returned unchanged even when null or empty.
		/// </summary>
		public static string GetResourceStringFromAssembly(string sResourceId, Assembly assembly, string sDefaultMsg)
		{
			System.Resources.ResourceManager _objResMngr = null;
			try
			{
                string assemblyName = assembly.FullName.Trim().Split(new char[] { ',', ' ' })[0];
				_objResMngr = new System.Resources.ResourceManager(assemblyName + ".Resources.TxtRsrc", assembly);

				if (_objResMngr.GetString(sResourceId) == null)
				{
					return sDefaultMsg;
				}
				else
				{
					return _objResMngr.GetString(sResourceId);
				}
			}
			catch
			{
				return sDefaultMsg;
			}
			finally
			{
				if (_objResMngr != null)
				{
					_objResMngr = null;
				}
			}
		}

        

		public static string GetResourceString(string sResourceId, string sDefaultMsg)
		{
			System.Resources.ResourceManager _objResMngr = null;
			try
			{
                //Obtener el assembley que invoca
                Assembly assIn = Assembly.GetCallingAssembly();

                // The calling assembly supplies both the base name and the resources, so the
                // string comes from the assembly whose code called this method.
                string assemblyName = assIn.FullName.Trim().Split(new char[] { ',', ' ' })[0];
                _objResMngr = new System.Resources.ResourceManager(assemblyName + ".Resources.TxtRsrc",assIn);
				string strResourceMessage = _objResMngr.GetString (sResourceId);
		
				if (strResourceMessage == null)
				{
					return sDefaultMsg;
				}
				else
				{
					return strResourceMessage;
				}
			}
			catch 
			{
				return sDefaultMsg;
			}
			finally
			{
				if (_objResMngr != null)
				{
					_objResMngr = null;
				}
			}
		}
		
		public static string GetResourceString(string sResourceId, string sDefaultMsg, System.Globalization.CultureInfo sCultureInfo)
		{
			System.Resources.ResourceManager _objResMngr = null;
			try
			{
                //Obtener el assembley que invoca
                Assembly assIn = Assembly.GetCallingAssembly();

                string assemblyName = assIn.FullName.Trim().Split(new char[] { ',', ' ' })[0];
                
                _objResMngr = new System.Resources.ResourceManager(assemblyName.Trim() + ".Resources.TxtRsrc",assIn);
                // Looks up sResourceId for sCultureInfo; ResourceManager treats a null culture as
                // the current UI culture.
                string strResourceMessage = _objResMngr.GetString(sResourceId, sCultureInfo);

				if (strResourceMessage == null)
				{
					return sDefaultMsg;
				}
				else
				{
					return strResourceMessage;
				}
			}
			catch 
			{
				return sDefaultMsg;
			}
			finally
			{
				if (_objResMngr != null)
				{
					_objResMngr = null;
				}
			}
		}

	}
}
