/*
 * Joins three strings with fixed separators and a fixed suffix, encodes the text as ASCII, and
 * returns the MD5 digest of those bytes as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SolroNex.Shared
{
	class HashEngine
	{
        public static string Calculate( string s1, string s2, string s3 ) 
        {
            using (MD5CryptoServiceProvider x = new MD5CryptoServiceProvider()) 
            {
                return Convert.ToBase64String( x.ComputeHash( Encoding.ASCII.GetBytes(s1 + "/" + s2 + "-" + s3 + "_pol") ) );
            }
        }
    }
}
