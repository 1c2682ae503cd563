/*
 * Same arrangement as AppleTangle, with its own Base64 bytes, order table and key. Data returns
 * null only if IsPopulated is false, which it never is as declared; otherwise it returns what the
 * helper builds from the three fields.
 */
using System;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public GooglePlayTangle()
		{
		}

		public static byte[] Data()
		{
			if (!GooglePlayTangle.IsPopulated)
			{
				return null;
			}
			return Obfuscator.DeObfuscate(GooglePlayTangle.data, GooglePlayTangle.order, GooglePlayTangle.key);
		}

		/// <summary>
		/// Decoded once, when the type's static fields are set up.
		/// </summary>
		private static byte[] data = Convert.FromBase64String("pw1n7+wDD5K93wHa2RaCl1JbK5rUQp3O0hcpZP8QFn8pZaKHyXtlTWMWTM+vPWPHfSHVW4AXlG9NeP9Gp68a4GnAdNJE8dr2SE20TP8lta2E6Pyp3Pye73q6dQw4yRiUzpecWez5h8+qC0/cJUZL69ZLK2JiTRiZNHKnRg3LweO219aTVJRln2qe9OvPp4766jon+qgQw3ttECWsbPZGpFflZkVXamFuTeEv4ZBqZmZmYmdkdVQa73cF9QAO+4VDEwepysROB/cO/PI5/mFEXxV9RHauqkYDlJOyi+VmaGdX5WZtZeVmZmf+VQUpwwT1/f+AhIk1QYGuswPunYiYhh399QQA53Tw+Lv1UMQvnSH4t303M+Scir056HPP/fpp+GVkZmdm");

		private static int[] order = new int[]
		{
			8,
			6,
			4,
			7,
			12,
			7,
			10,
			13,
			8,
			13,
			11,
			11,
			13,
			13,
			14
		};

		private static int key = 103;

		public static readonly bool IsPopulated = true;
	}
}
