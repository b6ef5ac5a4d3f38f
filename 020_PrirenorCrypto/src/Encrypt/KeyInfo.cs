/*
 * Value type that wraps a byte buffer for key material, where Clean zeroes the buffer and then
 * drops it. Because it is a struct, copies share one array: Clean on any copy zeroes those shared
 * bytes, but only that copy's field is set to null.
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.Crypto.Encrypt
{
    public struct KeyInfo
    {
        private byte[] _keyData;

        public KeyInfo(int size)
            : this()
        {
            KeyData = new byte[size];
        }

        public byte[] KeyData
        {
            get
            {
                return this._keyData;
            }
            internal set
            {
                this._keyData = value;
            }
        }

        public void Clean()
        {
            if (this._keyData != null)
                Array.Clear(this._keyData, 0, this._keyData.Length);

            this._keyData = null;
        }
    }
}
