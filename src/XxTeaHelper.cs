using System;
using System.Text;

/// <summary>
/// XXTEA (Corrected Block TEA) over UTF-8 text with Base64 output. Used for every server request
/// and for the question columns of the bundled database. Has no Unity dependency, so the server
/// can compile this file on its own.
/// </summary>
public class XxTeaHelper
{
	public string XXTEAKey = "HrmMarifa7Qx2Tk9";

	private const uint DELTA = 0x9E3779B9;

	/// <summary>
	/// Encrypts the UTF-8 bytes of data. The plain byte length is stored in the last word, so
	/// decryption gives back exactly the original bytes. Empty or null input gives "".
	/// </summary>
	public string XxteaEncryptToBase64(string data, string key)
	{
		if (string.IsNullOrEmpty(data)) return String.Empty;
		byte[] plain = Encoding.UTF8.GetBytes(data);
		uint[] v = ToUInt32Array(plain, true);
		Encrypt(v, KeyWords(key));
		return Convert.ToBase64String(ToByteArray(v, false));
	}

	/// <summary>
	/// Reverses XxteaEncryptToBase64. Empty input or a wrong key give "".
	/// </summary>
	public string XxteaDecryptFromBase64(string data, string key)
	{
		if (string.IsNullOrEmpty(data)) return String.Empty;
		uint[] v = ToUInt32Array(Convert.FromBase64String(data), false);
		Decrypt(v, KeyWords(key));
		byte[] plain = ToByteArray(v, true);
		return plain == null ? String.Empty : Encoding.UTF8.GetString(plain);
	}

	/// <summary>
	/// The key's UTF-8 bytes, padded with zeros or cut to 16 bytes, as four words.
	/// </summary>
	private static uint[] KeyWords(string key)
	{
		byte[] k = new byte[16];
		if (key != null) {
			byte[] kb = Encoding.UTF8.GetBytes(key);
			Array.Copy(kb, k, Math.Min(kb.Length, 16));
		}
		return ToUInt32Array(k, false);
	}

	private static uint MX(uint sum, uint y, uint z, int p, int e, uint[] k)
	{
		return unchecked((((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z)));
	}

	private static void Encrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		uint z = v[n], y, sum = 0;
		int p, e, q = 6 + 52 / (n + 1);
		while (q-- > 0) {
			sum = unchecked(sum + DELTA);
			e = (int)((sum >> 2) & 3);
			for (p = 0; p < n; p++) {
				y = v[p + 1];
				z = unchecked(v[p] += MX(sum, y, z, p, e, k));
			}
			y = v[0];
			z = unchecked(v[n] += MX(sum, y, z, p, e, k));
		}
	}

	private static void Decrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		uint z, y = v[0], sum;
		int p, e, q = 6 + 52 / (n + 1);
		sum = unchecked((uint)q * DELTA);
		while (sum != 0) {
			e = (int)((sum >> 2) & 3);
			for (p = n; p > 0; p--) {
				z = v[p - 1];
				y = unchecked(v[p] -= MX(sum, y, z, p, e, k));
			}
			z = v[n];
			y = unchecked(v[0] -= MX(sum, y, z, p, e, k));
			sum = unchecked(sum - DELTA);
		}
	}

	/// <summary>
	/// Packs bytes little-endian into words; with includeLength the byte count is added as a last word.
	/// </summary>
	private static uint[] ToUInt32Array(byte[] data, bool includeLength)
	{
		int n = (data.Length + 3) >> 2;
		uint[] result = new uint[includeLength ? n + 1 : n];
		for (int i = 0; i < data.Length; i++) {
			result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
		}
		if (includeLength) result[n] = (uint)data.Length;
		return result;
	}

	/// <summary>
	/// Unpacks words into bytes. With includeLength the last word gives the byte count; null if it
	/// does not fit, as after a wrong key.
	/// </summary>
	private static byte[] ToByteArray(uint[] data, bool includeLength)
	{
		int n = data.Length << 2;
		if (includeLength) {
			uint m = data[data.Length - 1];
			n -= 4;
			if (m < (uint)Math.Max(n - 3, 0) || m > (uint)n) return null;
			n = (int)m;
		}
		byte[] result = new byte[n];
		for (int i = 0; i < n; i++) {
			result[i] = (byte)((data[i >> 2] >> ((i & 3) << 3)) & 0xFF);
		}
		return result;
	}
}
