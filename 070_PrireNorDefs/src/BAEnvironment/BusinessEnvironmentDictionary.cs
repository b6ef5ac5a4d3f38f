using System;
using System.Collections;

namespace PrireNor.Defs.BAEnvironment
{

    /// <summary>
    /// This class represents a collection of type BusinessEnvironment
    /// for containing/holding purposes. 
    /// It uses an underlying dictionary as internal storage mechanism
    /// </summary>
    public class BusinessEnvironmentDictionary : DictionaryBase
    {
        /// <summary>
        /// Returns the value stored in the Dictionary with the
        /// specified Environment Identifier as the key.
        /// </summary>
        public BusinessEnvironment this[int iIdEnv]
        {
            // Through IDictionary, a missing key returns null rather than throwing.
            get { return (BusinessEnvironment)Dictionary[iIdEnv]; }
            // The indexer adds or replaces an entry, and does not check that the key matches
            // value.Id.
            set { Dictionary[iIdEnv] = value; }
        }

        /// <summary>
        /// Returns a collection containing all the keys in the dictionary
        /// </summary>
        public ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        /// <summary>
        /// Returns a collection containing all the values in the dictionary
        /// </summary>
        public ICollection Values
        {
            get { return Dictionary.Values; }
        }

        /// <summary>
        /// Adds an element with the specified environment identifier and value into the dictionary.
        /// </summary>
        /// <param name="iIdEnv">The environment identifier of the BusinessEnvironment. </param>
        /// <param name="oVal">The BusinessEnvironment corresponding to the value</param>
        public void Add(int iIdEnv, BusinessEnvironment oVal)
        {
            // Adding a key that already exists throws ArgumentException.
            Dictionary.Add(iIdEnv, oVal);
        }

        /// <summary>
        /// Adds an element with the specified environment value into the dictionary.
        /// </summary>		
        /// <param name="oVal">The BusinessEnvironment corresponding to the value</param>
        public void Add(BusinessEnvironment oVal)
        {
            // This throws when oVal is null, and throws on a duplicate Id.
            Dictionary.Add(oVal.Id, oVal);
        }
        
        /// <summary>
        /// Removes an element from the dictionary with the specified key
        /// </summary>
        /// <param name="iIdEnv">The environment identifier that defines the element to remove</param>
        public void Remove(int iIdEnv)
        {
            Dictionary.Remove(iIdEnv);
        }        

        /// <summary>
        /// Determines whether the dictionary contains environment with the specific key.
        /// </summary>
        /// <param name="iIdEnv">The environment identifier that defines the element to find</param>
        /// <returns>True if the dictionary contains an element with the specified key; otherwise, this function returns false</returns>
        public bool Contains(int iIdEnv)
        {
            return Dictionary.Contains(iIdEnv);
        }

        /// <summary>
        /// Returns the BuisinessEnvironment object which is the one enabled for edition in Studio app
        /// </summary>
        /// <returns>The current BusinessEnvironment</returns>
        public BusinessEnvironment GetCurrentEnv()
        {
            BusinessEnvironment oResult = null;

            // The loop returns the first current environment it finds, but the order of dictionary
            // values is not defined, so if more than one is marked current the result can vary. If
            // none is marked current, the method returns null.
            foreach(BusinessEnvironment oEnv in Dictionary.Values)
            {
                if (oEnv.IsCurrentEnv)
                {
                    oResult = oEnv;
                    break;
                }
            }

            return oResult;
        }
    }
}
