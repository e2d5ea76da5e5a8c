/*
 * The constructor runs the key schedule once into myPermOrg. EnDeCode copies that state and XORs
 * the input with the generated keystream. Every call starts from the same state, so the same key
 * and input always give the same output, and running EnDeCode on its own output restores the data.
 */
using System;
using System.Text;  

namespace SolroNex.Shared
{ 	
	/// <summary> 
	/// RC4 Encryption Algorithem
	/// </summary> 
	internal class RC4Engine
	{ 
		private byte[] myPassword; 
		private byte[] myPermOrg = new byte[256]; 
		
		public RC4Engine(string password)
		{ 
			// An empty password throws DivideByZeroException in the modulo below.
			myPassword = Encoding.Default.GetBytes(password); 
			
			int intIndexB;
			
			for (int i = 0; i < 256; i++)
			{ 
				myPermOrg[i] = (byte) i; 
			} 
			
			intIndexB = 0; 
			
			for (int i = 0; i < 256; i++)
			{ 
				intIndexB = (intIndexB + myPermOrg[i] + myPassword[i % myPassword.Length]); 
				if ( intIndexB > 255 )
				{
                    // Masking with 255 keeps the low eight bits, the same as mod 256. Example: 300
                    // becomes 44.
                    intIndexB = (255 & intIndexB); 
				}
				{ 
					byte k = myPermOrg[i]; 
					myPermOrg[i] = myPermOrg[intIndexB]; 
					myPermOrg[intIndexB] = k; 
				} 
			} 
		} 
		
		public byte[] EnDeCode(byte[] buf)
		{ 
			byte[] myPerm = new byte[256]; 
			// Works on a copy, so the key schedule stays untouched for the next call.
			Array.Copy( myPermOrg, myPerm, 256);

			int intIndexI = 0; 
			int intIndexJ = 0; 
			int intIndexT = 0; 
			byte[] bResult = new byte[buf.Length]; 
			
            for (int intIndexX = 0; intIndexX < buf.Length; intIndexX++)
            {
                intIndexI++;
                if (intIndexI > 255)
                {
                    intIndexI = 0;
                }
                intIndexJ = (intIndexJ + myPerm[intIndexI]);
                if (intIndexJ > 255)
                {
                    intIndexJ = (255 & intIndexJ);
                }
                {
                    byte k = myPerm[intIndexI];
                    myPerm[intIndexI] = myPerm[intIndexJ];
                    myPerm[intIndexJ] = k;
                }
                intIndexT = (myPerm[intIndexI] + myPerm[intIndexJ]);
                if (intIndexT > 255)
                {
                    intIndexT = (255 & intIndexT);
                }
                // The output is as long as the input; an empty buffer gives an empty array.
                bResult[intIndexX] = (byte)(buf[intIndexX] ^ myPerm[intIndexT]);
            } 
			
			return bResult; 
		} 
	} 
}
