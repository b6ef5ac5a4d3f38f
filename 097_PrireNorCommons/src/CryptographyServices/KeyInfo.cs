/*
 * Carries key bytes to the encryption code, which wipes them with Clean when each call ends.
 */
using System;

namespace PrireNor.Commons.CryptographyServices
{
    
    public struct KeyInfo
    {
        
        private byte[] _keyData;

        public KeyInfo(int size) : this()
        {
            
            KeyData = new byte[size];
        }

        
        public byte[] KeyData
        {
            get { return _keyData; }
            internal set { _keyData = value; }
        }

        
        /// <summary>
        /// Zeroing reaches every copy of this struct, since the copies share the array, but setting
        /// null affects only this copy.
        /// </summary>
        public void Clean()
        {
            if (_keyData != null)
            {
                Array.Clear(_keyData, 0, _keyData.Length);
            }
            _keyData = null;
        }
    }
}
