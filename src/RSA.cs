/*
 * Pulls the RSA modulus and exponent out of a base64 DER public key, using Mono's ASN1 class
 * through reflection.
 */
using System;
using System.Security.Cryptography;
using System.Reflection;

class RSA {

	public RSA()
	{
	}

	public static void SimpleParseASN1 (string publicKey, ref byte[] modulus, ref byte[] exponent) {
		byte[] publicKeyBytes = Convert.FromBase64String(publicKey);
		
		Type asn1Type = Type.GetType("Mono.Security.ASN1");
		ConstructorInfo asn1Constructor = asn1Type.GetConstructor(new Type[]{ typeof(byte[]) });
		PropertyInfo asn1Value = asn1Type.GetProperty("Value");
		PropertyInfo asn1ItemField = asn1Type.GetProperty("Item");
		object asn1 = asn1Constructor.Invoke(new object[]{ publicKeyBytes });
		
		// Item 1 of the outer sequence is the BIT STRING holding the encoded RSA key.
		object asn2 = asn1ItemField.GetValue(asn1, new object[]{1}); //ok das ist die Bit-Kodierung
		
		byte[] Keys = (byte[]) asn1Value.GetValue(asn2, null); // get first public Key
		
		// The first BIT STRING byte is the unused-bits count, so it is dropped before the rest is
		// reparsed as a sequence.
		byte[] Keys2 = new byte[Keys.Length -1];
		Array.Copy(Keys, 1, Keys2, 0, Keys.Length -1);
		
		asn1 = asn1Constructor.Invoke(new object[]{ Keys2 });
		
		// That inner sequence holds the modulus at item 0 and the public exponent at item 1.
		object mod = asn1ItemField.GetValue(asn1, new object[]{0});
		object exp = asn1ItemField.GetValue(asn1, new object[]{1});
		
		modulus = (byte[]) asn1Value.GetValue(mod, null);
		exponent = (byte[]) asn1Value.GetValue(exp, null);
	}
}
