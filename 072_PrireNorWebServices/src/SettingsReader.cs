/*
 * Reads web-service options from the application settings store under fixed key names. The two
 * flag methods treat "1", or "true" in any letter case, as enabled and every other value as
 * disabled. Credential and certificate getters return the stored string unchanged, so callers
 * parse store names, locations, find types and modes themselves.
 */
using System;
using System.Linq;
using System.Web;

using PrireNor.Defs;
using Prirenor.BusinessEntities;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Clase que se encarga de obtener las configuraciones de los servicios web
    /// </summary>
    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class SettingsReader : ISettingsReader
    {
        /// <summary>
        /// Determina si los servicios son llamados de forma normal o se pasa por el IServiceHost  
        /// </summary>        
        public bool IsLegacyServiceEnabled()
        {
            string isEnabled = Prirenor.Settings.CSettingsFactory.Settings["WsLegacyEnabled"];

            // For example, "True" or "TRUE" yields true through ToLower, while "yes" or "0" yields
            // false. If the store returns null for the key, ToLower throws.
            if (isEnabled == "1" || isEnabled.ToLower() == "true")
                return true;
            else
                return false;

        }
        /// <summary>
        /// Determina si los servicios web utilizan una capa de seguridad
        /// </summary>        
        public bool IsWSSecurityEnabled()
        {
            string isEnabled = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityEnabled"];

            // Same rule as IsLegacyServiceEnabled, applied to the WsSecurityEnabled key.
            if (isEnabled == "1" || isEnabled.ToLower() == "true")
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Determina si WCF fue configurado para utilizar la capa de seguridad
        /// </summary>        
		public bool IsWSSecurityInConfig(string configContent)
		{           
            //Verify if <services> is in context to enable Service
            if (configContent.Contains("<services>"))
            {
                // This is a plain case-sensitive substring test, so "<services>" anywhere in the
                // text counts, even inside an XML comment.
                return true;
            }

            return false;
		}
		
        /// <summary>
        /// Obtiene el UserName de la seguridad de los WS
        /// </summary>        
		public string GetUserName()
		{            
            // Returned as stored, with no trimming or default value.
            return Prirenor.Settings.CSettingsFactory.Settings["WsSecurityUserName"];
		}
		
        /// <summary>
        /// Obtiene el Password de la capa de seguridad de los WS
        /// </summary>        
        public string GetPassword()
        {
            // Returned as stored, with no trimming or default value.
            return Prirenor.Settings.CSettingsFactory.Settings["WsSecurityPassword"];
        } 
		
        /// <summary>
        /// Retorna el valor a buscar en el certificado para hacer las validaciones de seguridad
        /// </summary>       
		public string GetFindValue()
		{
            // Holds the certificate find value setting, whatever the variable name says.
            string storeLocation = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityX509CertFindValue"];
            
            return storeLocation;            
		}

        /// <summary>
        /// Retorna el TipoDeSotras a buscar en el certificado para hacer las validaciones de seguridad
        /// </summary>
		public string GetStoreLocation()
		{
            // Raw string; the caller must map it to a certificate store location.
            string storeLocation = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityX509CertStoreLocation"];
            
            return storeLocation;
		}
		
        /// <summary>
        /// Retorna el StoreName del certificado
        /// </summary>
		public string GetStoreName()
		{
            // Raw string; the caller must map it to a certificate store name.
            string storeName = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityX509CertStoreName"];
            
            return storeName;
		}

        /// <summary>
        /// Retorna el FindType del certificado
        /// </summary>
		public string GetFindType()
		{
            // Raw string; the caller must map it to a certificate find type.
            string findType = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityX509CertFindType"];
            
            return findType;
		}

        /// <summary>
        /// Retorna el tipo de validacion del certificado
        /// </summary>
		public string GetCertValidationMode()
		{           
            // Raw string; the caller must map it to a certificate validation mode.
            string mode = Prirenor.Settings.CSettingsFactory.Settings["WsSecurityX509CertValidationMode"];
            
            return mode;
		}
    }
}
