using System;
using System.Reflection;
using System.Text;
using System.IO;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using System.Runtime;
using System.Runtime.CompilerServices;


namespace Activation
{
	class ActivationHelper
	{
		static byte[] stringTable = new byte[0];

		[MethodImpl(MethodImplOptions.NoInlining)]
		[TagAttribute(typeof(TagAttribute.TagHolder<object>[]))]
		internal static string LookupString(int offset)
		{
			// The check for an empty table means the first caller pays for reading and decrypting
			// the resource. Concurrent first calls may each decrypt, and the last one to assign
			// the table wins.
			if (stringTable.Length == 0x0)
			{
				var reader = new BinaryReader(typeof(ActivationHelper).GetTypeInfo().Assembly.GetManifestResourceStream("OMwGa57knXgJq4XZfQ.GS6FmNqW5qqhKkyvja"));
				reader.BaseStream.Position = 0L;
				var encrypted = reader.ReadBytes((int)reader.BaseStream.Length);

				var key = new byte[32];
				var iv = new byte[16];
				// Reversing an all-zero array leaves it unchanged. Only the token bytes written
				// below change the IV.
				Array.Reverse(iv);

				var token = typeof(ActivationHelper).GetTypeInfo().Assembly.GetName().GetPublicKeyToken();
				// An unsigned assembly has a null or empty token, so the token bytes are skipped.
				// The table then decrypts with a different IV than a signed build uses.
				if (token != null && token.Length > 0)
				{
					// The first 8 token bytes fill the odd IV positions 1, 3, ..., 15, and the
					// even positions stay zero. A token shorter than 8 bytes would throw here.
					for (var index = 0; index < 8; index++)
					{
						iv[index * 2 + 1] = token[index];
					}
				}

				// Because of PKCS7 padding, Decrypt throws when the key or IV does not match the
				// data. A re-signed assembly therefore fails here and never returns a garbage
				// table.
				var provider = SymmetricKeyAlgorithmProvider.OpenAlgorithm("AES_CBC_PKCS7");
				var cryptoKey = provider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(key));
				var decrypted = CryptographicEngine.Decrypt(cryptoKey, CryptographicBuffer.CreateFromByteArray(encrypted), CryptographicBuffer.CreateFromByteArray(iv));
				byte[] table = null;
				CryptographicBuffer.CopyToByteArray(decrypted, out table);
				stringTable = table;
			}
			// The table is decrypted once and cached, and every later call only reads from it. The
			// offset must point at a 4-byte little-endian length followed by that many bytes of
			// UTF-16 text. For example, offset 100 reads the length from bytes 100..103, and the
			// text starts at 104.
			var length = BitConverter.ToInt32(stringTable, offset);
			try
			{
				// If the stored length runs past the end of the table, this returns an empty
				// string rather than throwing. A bad offset at line 51 still throws.
				return Encoding.Unicode.GetString(stringTable, offset + 4, length);
			}
			catch
			{
				return "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[TagAttribute(typeof(TagAttribute.TagHolder<object>[]))]
		internal static string DecodeBase64Text(string text)
		{
			var bytes = System.Convert.FromBase64String(text);
			return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static byte[] ComputeMd5(byte[] data)
		{
			var input = CryptographicBuffer.CreateFromByteArray(data);
			var provider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
			var hashed = provider.HashData(input);
			byte[] result;
			CryptographicBuffer.CopyToByteArray(hashed, out result);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type ResolveType(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToTypeInfo(Type type)
		{
			return IntrospectionExtensions.GetTypeInfo(type);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyOf(object typeInfo)
		{
			return ((TypeInfo)typeInfo).Assembly;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenResourceStream(object assembly, object name)
		{
			return ((Assembly)assembly).GetManifestResourceStream((string)name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetBaseStream(object reader)
		{
			return ((BinaryReader)reader).BaseStream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStreamPosition(object stream, long position)
		{
			((Stream)stream).Position = position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamLength(object stream)
		{
			return ((Stream)stream).Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadBytesFrom(object reader, int count)
		{
			return ((BinaryReader)reader).ReadBytes(count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReverseArray(object array)
		{
			Array.Reverse((Array)array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyName(object assembly)
		{
			return ((Assembly)assembly).GetName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPublicKeyTokenOf(object assemblyName)
		{
			return ((System.Reflection.AssemblyName)assemblyName).GetPublicKeyToken();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object OpenSymmetricAlgorithm(object algorithmName)
		{
			return SymmetricKeyAlgorithmProvider.OpenAlgorithm((string)algorithmName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateBuffer(object data)
		{
			return CryptographicBuffer.CreateFromByteArray((byte[])data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateSymmetricKey2(object provider, object keyMaterial)
		{
			return ((SymmetricKeyAlgorithmProvider)provider).CreateSymmetricKey((Windows.Storage.Streams.IBuffer)keyMaterial);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DecryptWithKey(object key, object data, object iv)
		{
			return CryptographicEngine.Decrypt((CryptographicKey)key, (Windows.Storage.Streams.IBuffer)data, (Windows.Storage.Streams.IBuffer)iv);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadInt32At(object data, int offset)
		{
			return BitConverter.ToInt32((byte[])data, offset);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUnicodeEncoding()
		{
			return Encoding.Unicode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUnicodeString(object encoding, object data, int index, int count)
		{
			return ((System.Text.Encoding)encoding).GetString((byte[])data, index, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse()
		{
			return false;
		}

		internal class TagAttribute : Attribute
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[TagAttribute(typeof(TagAttribute.TagHolder<object>[]))]
			public TagAttribute(object value)
			{
				// Any use of this attribute or of its nested holder runs the bootstrap
				// initialization.
				Bootstrap.Bootstrapper.Initialize();
			}

			internal class TagHolder<T>
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				public TagHolder()
				{
					Bootstrap.Bootstrapper.Initialize();
				}
			}
		}

		internal class IntegrityChecker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[TagAttribute(typeof(TagAttribute.TagHolder<object>[]))]
			internal static void VerifyIntegrity()
			{
				// Base64 of the running assembly's signing token, to be compared after encryption
				// with the expected value stored in the table.
				var token = Convert.ToBase64String(typeof(ActivationHelper).GetTypeInfo().Assembly.GetName().GetPublicKeyToken());
				var ivSeed = LookupString(12456);
				// On a mismatch, the loop recurses without end, so the app stops through stack
				// exhaustion instead of continuing.
				if (EncryptPayload(token, ivSeed) != LookupString(13220))
				{
					while (true)
					{
						VerifyIntegrity();
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[TagAttribute(typeof(TagAttribute.TagHolder<object>[]))]
			internal static string EncryptPayload(string text, string ivSeed)
			{
				var textBytes = System.Text.Encoding.Unicode.GetBytes(text);
				byte[] data = textBytes;
				var key = new byte[32];
				// The MD5 of the seed's UTF-16 bytes gives exactly 16 bytes, which matches the AES
				// block size the IV needs.
				var ivBytes = ComputeMd5(System.Text.Encoding.Unicode.GetBytes(ivSeed));
				// The algorithm name comes from the string table, so this needs LookupString to
				// succeed first.
				var provider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(LookupString(13228));
				var cryptoKey = provider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(key));
				var iv = CryptographicBuffer.CreateFromByteArray(ivBytes);
				var input = CryptographicBuffer.CreateFromByteArray(data);
				// The same inputs always produce the same base64 output, which lets the result be
				// compared with a fixed stored string.
				var encrypted = CryptographicEngine.Encrypt(cryptoKey, input, iv);
				return CryptographicBuffer.EncodeToBase64String(encrypted);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public IntegrityChecker()
			{
				Bootstrap.Bootstrapper.Initialize();
			}
		}
	}
}
