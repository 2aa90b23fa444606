/*
 * Declares a cipher class whose only member is a key size constant of 256.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace EncryptStringSample
{
	public class StringCipher
	{
		private const int Keysize = 256;
	}
}
